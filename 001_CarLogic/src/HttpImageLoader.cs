/*
 * Loads png, jpg and jpeg images over HTTP with a local cache, checking a cached file against an
 * expected MD5 before it hands over the texture. A cache hit goes through LoadFromLocal. A cache
 * miss or an MD5 mismatch goes through LoadFromNet, which downloads the file to the cache path and
 * then reads it back through LoadFromLocal. Downloads still in progress are kept in a list so they
 * can be paused or throttled together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HttpCore;
using System.IO;

public class HttpImageLoader : IHttpLoader
{
    private LinkedList<HttpCore.HttpHandle> list = new LinkedList<HttpCore.HttpHandle>();
    public virtual void SetPause(bool val)
    {
        for(var it = list.First;it != null;it = it.Next)
        {
            it.Value.Pause = val;
        }
    }

    /// <summary>
    /// Applies only to downloads already in the list; each new download starts at 1024 * 500 =
    /// 512000 bytes per second.
    /// </summary>
    public virtual void SetBytePerSec(int val)
    {
        for (var it = list.First; it != null; it = it.Next)
        {
            it.Value.downBytePerSec = val;
        }
    }

    public virtual bool CanLoad(CachesCfgVo vo)
    {
        if (vo == null)
        {
            return false;
        }
        var url = vo.url;
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        // Path.GetExtension keeps everything after the last dot, so "a.png?v=1" gives ".png?v=1"
        // and the URL is refused.
        var extension = Path.GetExtension(url).ToLower();
        return extension == ".png" || extension == ".jpg" || extension == ".jpeg";
    }
    public virtual void Load(CachesCfgVo vo,Action<object> cb)
    {
        // A null vo returns without calling cb, while an empty url calls cb with null.
        if(vo == null)
        {
            return;
        }
        var url = vo.url;
        var md5 = vo.md5;
        if (string.IsNullOrEmpty(url))
        {
            if (cb != null)
            {
                cb(null);
            }
            return;
        }
        try
        {
            if (HttpUtil.IsCaches(url))
            {
                LoadFromLocal(url, md5, (tex) =>
                {
                    if(tex != null)
                    {
                        if(cb != null)
                        {
                            cb(tex);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("MD5不符合，请求网络重新下载");
                        // If the MD5 still differs after the download, cb gets null; there is no
                        // further retry.
                        LoadFromNet(url, md5, cb);
                    }
                });
            }
            else
            {
                LoadFromNet(url, md5, cb);
            }
        }
        catch (Exception ex)
        {
            D.LogError("业务回调逻辑出错" + ex.StackTrace);
        }
    }

    private void LoadFromLocal(string url,string md5,Action<object> cb)
    {
        HttpUtil.LoadImageFromCacheOrDownload(url, (Texture2D tex) =>
        {
            // With no expected MD5, the cached texture is passed on unchecked; otherwise both MD5
            // strings are compared in lower case.
            if (string.IsNullOrEmpty(md5))
            {
                if (cb != null)
                {
                    cb(tex);
                }
            }
            else
            {
                var fileName = HttpUtil.CachePath(url);
                var fileMd5 = FileTool.GetFileMd5(fileName);
                var _md5 = md5.ToLower();
                var _fileMd5 = fileMd5.ToLower();
                if (cb != null)
                {
                    cb( _md5 == _fileMd5 ? tex : null);
                }
            }
        },false);
    }

    private void LoadFromNet(string url,string md5,Action<object> cb)
    {
        HttpCore.HttpHandle handle = null;
        // handle is declared before the call so the completion lambda can remove that same handle.
        // The status is not checked, so the file is read back whatever the outcome.
        handle = HttpHelper.DownloadFile(url, HttpUtil.CachePath(url), (status, bs) =>
        {
            list.Remove(handle);
            LoadFromLocal(url, md5, cb);
        }, null, true);
        handle.downBytePerSec = 1024 * 500;
        list.AddLast(handle);
    }
}
