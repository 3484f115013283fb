using System;

/// <summary>
/// 单个缓冲区内容
/// </summary>
public class ICacheInfo<T> : IComparable
{
    /// <summary>
    /// 1越大缓冲区 越大
    /// </summary>
    protected long _priority;
    /// <summary>
    /// 索引面  Name--item
    /// </summary>
    protected string _name;
    /// <summary>
    /// 保存内容
    /// </summary>
    protected T _item;

    /// <summary>
    /// 缓冲区内容
    /// </summary>
    public ICacheInfo()
    {
    }
    /// <summary>
    /// 比较排序法方法
    /// </summary>
    public virtual int CompareTo(object obj)
    {
        // Base entries all compare equal, so sorting does not order them.
        return 0;
    }
    public virtual void RefreshPriority()
    {
    }
    /// <summary>
    /// 1越大缓冲区 越大
    /// </summary>
    public virtual long Priority
    {
        get { return _priority; }
        set { _priority = value; }
    }
    /// <summary>
    /// 索引面  Name--item
    /// </summary>
    public virtual string Name
    {
        get { return _name; }
        set { _name = value; }
    }
    /// <summary>
    /// 保存内容
    /// </summary>
    public virtual T Item
    {
        get { return _item; }
        set { _item = value; }
    }
}
