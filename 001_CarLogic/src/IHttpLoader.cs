/*
 * Loader contract: pause, a byte-per-second setting, a CanLoad check, and Load reporting through a
 * callback.
 */
using System;

/// <summary>
/// 加载器接口
/// </summary>
public interface IHttpLoader
{
    void SetPause(bool val);

    void SetBytePerSec(int val);

    bool CanLoad(CachesCfgVo vo);

    void Load(CachesCfgVo vo, Action<object> cb);
}
