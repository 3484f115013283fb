/*
 * Caches objects downloaded by URL and hands them to callbacks. Get keeps one CachesCfgVo per full
 * URL in resCaches. Load<T> answers from res when it is already set; otherwise it starts a
 * download with the first registered IHttpLoader whose CanLoad accepts the entry, and queues later
 * callbacks for the same URL in loadingCbs until that download finishes. ReqConfig asks the
 * gateway for a picture list, fills entries and an id,subId to URL map, and starts every download;
 * LoadImage reads that map to fill a UITexture. Loaders are paused while a CommonRace scene is
 * active.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using NetModule;

public class HttpDownloadCaches : IData
{
    public HttpDownloadCaches()
    {

    }

    /// <summary>
    /// The setter pushes the rate to each loader registered so far; loaders added afterwards don't
    /// receive it.
    /// </summary>
    public int BytPerSecond
    {
        get
        {
            throw new NotImplementedException("未实现");
        }
        set
        {
            for (LinkedListNode<IHttpLoader> node = loaders.First; node != null; node = node.Next)
            {
                node.Value.SetBytePerSec(value);
            }
        }
    }
    /// <summary>
    /// The setter forwards to every registered loader; OnSceneChange is what sets it.
    /// </summary>
    public  bool Pause
    {
        get
        {
            throw new NotImplementedException("未实现");
        }
        set
        {
            for (LinkedListNode<IHttpLoader> node = loaders.First; node != null; node = node.Next)
            {
                node.Value.SetPause(value);
            }
        }
    }
    

    /// <summary>
    /// Instance held by the GlobalData singleton; OnSceneChange goes through this rather than
    /// through this object.
    /// </summary>
    public static HttpDownloadCaches Data
    {
        get { return Singleton<CarRaceGlobal.GlobalData>.Instance.TheHttpDownloadData; }
    }

    /// <summary>
    /// The -= before += keeps a repeated Init from subscribing twice to scene changes, but each
    /// call still appends another HttpImageLoader.
    /// </summary>
    public void Init()
    {
        AddLoader(new HttpImageLoader());

        SceneManager.OnChange -= OnSceneChange;
        SceneManager.OnChange += OnSceneChange;
    }
    public void Release()
    {
    }

    /// <summary>
    /// Neither flag is reset by Release or UnLoadAll, so each guarded call runs once per instance.
    /// </summary>
    private bool hadReq = false;    // 保证只请求一次
    private bool hadAdvert = false; // 保证广告图库缓存只执行一次

    /// <summary>
    /// 添加加载器
    /// </summary>
    /// <param name="loaderImp"></param>
    public void AddLoader(IHttpLoader loaderImp)
    {
        if (loaderImp == null) { return; }
        this.loaders.AddLast(loaderImp);
    }

    /// <summary>
    /// 移除加载器
    /// </summary>
    /// <param name="loadImp"></param>
    public void RemoveLoader(IHttpLoader loadImp)
    {
        if (loadImp == null) { return; }
        this.loaders.Remove(loadImp);
    }

    /// <summary>
    /// 预加载广告图
    /// </summary>
    /// <param name="ads"></param>
    /// <returns></returns>
    public void PreLoadAdvert(AdvertVo[] ads)
    {
        if (ads == null) return;
        if (hadAdvert) return;
        hadAdvert = true;

        string[] urls = new string[ads.Length];
        for (int i = 0, size = urls.Length; i < size; i++)
        {
            AdvertVo cfg = ads[i];
            string path = cfg.ImageUrl;
            if (string.IsNullOrEmpty(path))
            {
                continue;
            }
            CachesCfgVo info = this.Get(path, true);
            info.md5 = cfg.md5;// 这里的广告的MD5和其他图片公用一个cache
            if (!info.IsDoned)
            {
                Load<object>(info, null);
            }
        }
    }

    /// <summary>
    /// 预加载
    /// </summary>
    /// <param name="files"></param>
    public void PreLoad(params string[] files)
    {
        if (files == null || files.Length <= 0) return;

        for (int i = 0, size = files.Length; i < size; i ++)
        {
            string path = files[i];
            if (string.IsNullOrEmpty(path))
            {
                continue;
            }
            CachesCfgVo info = this.Get(path, true);
            if (!info.IsDoned)
            {
                Load<object>(info, null);
            }
        }
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="info"></param>
    /// <param name="cb"></param>
    private void Load<T>(CachesCfgVo info, Action<T> cb) where T : class
    {
        if (info == null)
        {
            if(cb != null)
                cb(null);
            return;
        }

        string path = info.url;
        if (string.IsNullOrEmpty(path))
        {
            if (cb != null)
                cb(null);
            return;
        }

        if (info.IsDoned)
        {
            T tempInfo = (T)info.res;
            if (cb != null)
                cb(tempInfo);
            return;
        }

        // 从网络上下载
        string fileName = Path.GetFileName(path);
        string extension = Path.GetExtension(path);

        // 根据文件类型获取加载器
        LinkedListNode<IHttpLoader> node = loaders.First;
        IHttpLoader loader = node.Value;
        for (; node != null; node = node.Next)
        {
            loader = node.Value;
            if (loader.CanLoad(info))
            {
                break;
            }
        }

        if (loader == null || !loader.CanLoad(info))
        {
            D.LogError("没法加载的资源 path = " + path);
            if (cb != null)
                cb(null);
            return;
        }

        // A download already running for this URL gets the callback queued instead of a second one.
        List<Action<object>> waiting;
        if (loadingCbs.TryGetValue(path, out waiting))
        {
            waiting.Add(delegate (object o) { if (cb != null) cb((T)o); });
            return;
        }
        // An empty list marks the URL as in flight. The completion callback removes it, so a
        // request after completion finds the entry loaded instead.
        loadingCbs[path] = new List<Action<object>>();

        // On completion, res is replaced and the in-flight mark is removed. The original cb then
        // runs before the queued callbacks, and all of them get the same obj. Example: three Load
        // calls for one URL before it finishes cause one loader.Load and three callbacks.
        loader.Load(info, delegate (object obj)
        {
            // 开发期间，OnDestory可能会被调用，但是还没进行Destory掉，导致info.res是Unity Null；
            if (info.res != null)
            {
                info.DestoryRes();
            }
            info.res = obj;
            List<Action<object>> queued;
            if (loadingCbs.TryGetValue(path, out queued))
                loadingCbs.Remove(path);
            T tempInfo = (T)info.res;
            if (cb != null)
                cb(tempInfo);
            if (queued != null)
            {
                for (int j = 0; j < queued.Count; j++)
                    queued[j](obj);
            }
        });
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="path"></param>
    /// <param name="cb"></param>
    public void Load(string path, Action<object> cb)
    {
        Load<object>(path, cb);
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="path"></param>
    /// <param name="cb"></param>
    public void Load<T>(string path, Action<T> cb)
        where T : class
    {
        if (string.IsNullOrEmpty(path))
        {
            if (cb != null)
                cb(null);
            return;
        }

        CachesCfgVo info = this.Get(path, true);

        if (TryNotifly(info, cb))
            return;

        Load<T>(info, cb);
    }

    /// <summary>
    /// Removes and releases the entry, destroying res; a later Load of the same URL creates a fresh
    /// entry and downloads again. configCaches keeps its mapping to this URL.
    /// </summary>
    public void UnLoad(string path)
    {
        CachesCfgVo info = this.Get(path, false);
        if (info == null) return;
        this.resCaches.Remove(path);
        info.Release();
    }

    public void UnLoadAll(bool disposing)
    {
        // 删除资源
        List<CachesCfgVo> tempCfgInfoList = new List<CachesCfgVo>(this.resCaches.Values);
        for (int i = 0, size = tempCfgInfoList.Count; i < size; i++)
        {
            CachesCfgVo info = tempCfgInfoList[i];
            if (info != null)
                info.Release();
        }
        tempCfgInfoList.Clear();
        this.resCaches.Clear();

        tempCfgInfoList = null;
    }

    /// <summary>
    /// Returns false without calling cb when the entry isn't loaded, leaving the download to the
    /// caller.
    /// </summary>
    private bool TryNotifly<T>(CachesCfgVo info, Action<T> cb)
    {
        if (info.IsDoned)
        {
            T tempInfo = (T)info.res;
            if (cb != null)
                cb(tempInfo);
            return true;
        }

        return false;
    }


    /// <summary>
    /// 从缓存中获取指定的真实信息
    /// </summary>
    /// <param name="path"></param>
    /// <param name="createWhenNoExits"></param>
    /// <returns></returns>
    public CachesCfgVo Get(string path, bool createWhenNoExits)
    {
        if (!createWhenNoExits && !this.resCaches.ContainsKey(path))
        {
            return null;
        }

        if(!this.resCaches.ContainsKey(path))
        {
            CachesCfgVo info = new CachesCfgVo();
            info.url = path;
            this.resCaches.Add(path, info);
        }
        return this.resCaches[path];
    }

    private LinkedList<IHttpLoader> loaders = new LinkedList<IHttpLoader>();

    /// <summary>
    /// Callbacks waiting on a download in progress, keyed by full URL.
    /// </summary>
    private Dictionary<string, List<Action<object>>> loadingCbs = new Dictionary<string, List<Action<object>>>();

    /// <summary>
    ///     方便查找
    ///     <p></p>
    ///     key：完整路径
    /// </summary>
    private Dictionary<string, CachesCfgVo> resCaches = new Dictionary<string, CachesCfgVo>();

    /// <summary>
    /// Maps keys such as "3,0" to URLs; ReqConfig fills it and LoadImage reads it.
    /// </summary>
    private Dictionary<string, string> configCaches = new Dictionary<string, string>();
    /// <summary>
    /// Entering CommonRace pauses every loader and leaving it resumes them; other transitions leave
    /// the pause state as it is.
    /// </summary>
    private void OnSceneChange(SceneGame oldSc, SceneGame newSc)
    {
        if (newSc != null && newSc.Id == SceneId.CommonRace)
        {
            Data.Pause = true;
        }
        else if (oldSc != null && oldSc.Id == SceneId.CommonRace)
        {
            Data.Pause = false;
        }
    }

    public void Dispose()
    {
        UnLoadAll(true);
    }

    ~HttpDownloadCaches()
    {
        UnLoadAll(false);
    }

    #region

    /// <summary>
    /// hadReq is set before sending, so an unanswered request is not retried. The reply handler
    /// fills entries by index, records each id,subId key, and starts a download with no callback
    /// for each entry.
    /// </summary>
    public void ReqConfig()
    {
        if (hadReq) return;
        hadReq = true;
        configCaches.Clear();

        NetPacket pkg = new NetPacket();

        NetManager.GateWay.Request(
            pkg,
            Protocol.MAIN_SYSPUSH, Protocol.SYSPUSH_GetGamePictureUrls, Protocol.SYSPUSH_GetGamePictureUrlsOK,
            recPkg =>
            {
                List<int> ids = recPkg.GetField<List<int>>("ids");
                List<int> subIds = recPkg.GetField<List<int>>("subIds");
                List<int> prioritys = recPkg.GetField<List<int>>("priorities");
                List<string> urls = recPkg.GetField<List<string>>("urls");
                List<string> titless = recPkg.GetField<List<string>>("titles");

                // The five lists are read by the same index, so ids must not be longer than any of
                // the others. Dictionary.Add throws on a duplicate id/subId pair, and a URL already
                // cached reuses its existing entry.
                for (int i = 0; i < ids.Count; i ++)
                {
                    CachesCfgVo info = this.Get(urls[i], true);
                    info.id = ids[i];
                    info.subid = subIds[i];
                    info.priority = prioritys[i];
                    info.url = urls[i];
                    info.titles = titless[i];
                    // 缓存key
                    string key = ids[i].ToString() + ',' + subIds[i].ToString();

                    // 缓存
                    configCaches.Add(key, urls[i]);
                    resCaches[urls[i]] = info;


                    // 优先级
                    Load<object>(info, null);
                }
                return true;
            },
            null
            );
    }

    /// <summary>
    /// 根据BG类型从缓存中获取
    /// </summary>
    /// <param name="id"></param>
    /// <param name="subId"></param>
    /// <param name="texture"></param>
    /// <returns></returns>
    public void LoadImage(raceModelBGType id, int subId, UITexture texture)
    {
        string key = ((int)id) + "," + subId;
        if (configCaches.ContainsKey(key))
        {
            string url = configCaches[key];
            if (!string.IsNullOrEmpty(url))
            {
                Load(url, (Texture2D tex) =>
                {
                    if (texture != null && tex != null)
                        texture.mainTexture = tex;
                });
            }
        }
    }

    /// <summary>
    /// Uses subId 0, so it matches entries whose subIds value was 0.
    /// </summary>
    public void LoadImage(raceModelBGType id, UITexture texure)
    {
        LoadImage(id, 0, texure);
    }

    #endregion
}
