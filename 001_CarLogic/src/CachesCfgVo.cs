/*
 * Holds one cached download entry: its URL, id, subid, priority, titles, md5 and the loaded object
 * in res. A non-null res marks the entry as loaded. Release resets the settings to -1, 0 and
 * empty, and drops res through DestoryRes.
 */
using System;
using UnityEngine;

public class CachesCfgVo
{
    public int id;
    public int subid;
    public int priority;
    public string url;
    public string titles;
    public string md5;


    public object res;

    public CachesCfgVo()
    {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        Release();
    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Release()
    {
        id = -1;
        subid = -1;
        priority = 0;
        url = string.Empty;
        titles = string.Empty;
        DestoryRes();
    }

    public bool IsDoned
    {
        get
        {
            return this.res != null;
        }
    }

    /// <summary>
    /// 销毁资源
    /// </summary>
    public void DestoryRes()
    {
        if (res != null)
        {
            UnityEngine.Object.Destroy(res as GameObject);
        }
        res = null;
    }
}
