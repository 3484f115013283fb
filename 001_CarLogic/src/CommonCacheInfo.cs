/*
 * Cache entry whose priority is the tick count of its last refresh, so sorting entries puts the
 * least recently touched first.
 */
using System;

/// <summary>
/// 1.全部路径加文件名
/// 2.一个通用的缓冲区类型
/// 3.缓冲区size
/// </summary>
public class CommonCacheInfo<T> : ICacheInfo<T>
{
    public CommonCacheInfo()
    {
    }

    public CommonCacheInfo(string name, T obj)
    {
        _name = name;
        _item = obj;
        RefreshPriority();
    }

    public override int CompareTo(object obj)
    {
        CommonCacheInfo<T> info = obj as CommonCacheInfo<T>;
        if (info == null)
        {
            // A null or non-CommonCacheInfo argument makes this entry compare as larger.
            return 1;
        }

        return Priority.CompareTo(info.Priority);
    }

    public override void RefreshPriority()
    {
        _priority = DateTime.Now.Ticks;
    }
}
