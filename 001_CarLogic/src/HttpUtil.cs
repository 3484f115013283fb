/*
 * Runs HTTP requests through a queue that allows at most MAX_DOWNLOAD_TASK requests at once, with
 * stall timeouts, retries, an optional file cache and callbacks. Every public entry point builds
 * an HttpConfig that owns an HttpHandle and puts it in waitQueue. It then calls TryDownloadNext,
 * which moves configs into downloadQueue and starts a CoDownload coroutine for each. CoDownload
 * drives the handle until success, cancellation, a timeout or an error. It then either restarts
 * itself for a retry, keeping its slot, or calls CallbackAndNext. CallbackAndNext invokes the
 * callback, frees the slot and pulls the next waiting request. HangUp pauses dispatch, and
 * HttpWatcher mirrors the active URLs as scene objects in the editor.
 */
using System;
using System.Text;
using System.IO;
using System.Security;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Collections;

public static class HttpUtil
{
    /// <summary>
    /// Receives the handle's monotonic progress, its upload size and the product of the two, once
    /// per polled frame.
    /// </summary>
    public delegate void ProgressAction(float progress, int totalSize, int upDownSize);

    private const int FAST_RETRY_TIMES = 3; // 快速重试次数, 超过该次数后需要等待重试
    /// <summary>
    /// With forceRetry, the counter resets after this many retries, so this bounds consecutive
    /// waits between resets rather than the total number of attempts.
    /// </summary>
    private const int MAX_RETRY_TIMES = 3; // 最大重试次数(每个网络请求最大重试次数)
    private const int ZERO_SIZE_TIME_OUT = 10; // 资源总大小未知状态下, 最大等待时间
    private const int WAIT_SIZE_TIME_OUT = 15; // 资源已知大小, 但进度为 0 时, 最大等待时间, 超过该值进入重试状态
    private const int MAX_DOWNLOAD_TASK = 8; // 最大并发请求数量

    private static int alertCount;
    private static bool hangUp; // 挂起标记, 为 true 时不从等待队列拉取任务

    /// <summary>
    /// Clearing the flag dispatches waiting requests immediately. Setting it does not stop running
    /// coroutines, although one that has not yet built its WWW waits while the flag is set.
    /// </summary>
    public static bool HangUp
    {
        get { return hangUp; }
        set
        {
            hangUp = value;
            if (!hangUp)
            {
                TryDownloadNext();
            }
        }
    }

    /// <summary>
    /// FIFO of requests that have not started yet.
    /// </summary>
    private static readonly Queue<HttpConfig> waitQueue = new Queue<HttpConfig>();
    /// <summary>
    /// Requests that have started and have not yet been called back, compared by reference. A
    /// retrying request stays in this set, so its count limits concurrency.
    /// </summary>
    private static readonly HashSet<HttpConfig> downloadQueue = new HashSet<HttpConfig>();

    /// <summary>
    ///     清空当前状态队列, 不再回调
    /// </summary>
    public static void ClearQueue()
    {
        // Only empties the collections; coroutines that are already running keep going and still
        // reach their callbacks.
        waitQueue.Clear();
        downloadQueue.Clear();
    }

    public static bool IsCaches(string url)
    {
        // Uses the same URL-to-name mapping as HttpConfig.CheckCache and SaveCache, so it reports
        // whether a cached request will be served locally.
        var name = FileTool.UrlToFileName(url);
        var path = PathExtensions.Combine(AssetPath.temporaryCachePath, name);
        return File.Exists(path);
    }

    public static string CachePath(string url)
    {
        var name = FileTool.UrlToFileName(url);
        var path = PathExtensions.Combine(AssetPath.temporaryCachePath, name);
        return path;
    }

    /// <summary>
    /// A result counts as success only when the body parses as JSON and contains rtCode equal to
    /// the string "0". Unparseable bodies give NotJson, and any other rtCode gives Failure with the
    /// parsed object so the caller can read it. The loading indicator is dismissed on every
    /// completion.
    /// </summary>
    public static HttpHandle LoadJson(string url, Action<HttpStatus, JsonData> callback, bool forceRetry = true)
    {
        return LoadBytesWithStatus(url, ((status, bytes) =>
        {
            Loading.DismissSimple();
            // error
            if (status != HttpStatus.Success)
            {
                callback(status, new JsonData());
                return;
            }

            // parser json
            var content = Encoding.UTF8.GetStringWithoutBom(bytes);
            JsonData json;
            try
            {
                // A parse exception is folded into the null check below, so it reports NotJson
                // instead of propagating.
                json = JsonMapper.ToObject(content);
            }
            catch (Exception)
            {
                json = null;
            }
            if (json == null)
            {
                callback(HttpStatus.NotJson, new JsonData());
                return;
            }

            // response failed
            if (!json.ContainsKey("rtCode") || !json.Get<string>("rtCode").Equals("0"))
            {
                if (json.ContainsKey("rtMsg"))
                {
                    D.LogError("服务器返回rtMsg: {0}", json.Get<string>("rtMsg"));
                }

                callback(HttpStatus.Failure, json);
            }
            else
            {
                callback(status, json);
            }
        }), forceRetry: forceRetry);
    }

    public static HttpHandle Load(string url, Action<string> callback)
    {
        return LoadBytesWithStatus(url, ((status, bytes) =>
        {
            // Drops the status, so callers cannot tell a failure from an empty response.
            callback(Encoding.UTF8.GetStringWithoutBom(bytes));
        }));
    }

    /// <summary>
    /// Sets cache so the body is stored on success and read locally next time. With forceRetry, a
    /// failure that is not a cancellation is retried, and a cancellation produces no callback at
    /// all.
    /// </summary>
    public static HttpHandle LoadFromCacheOrDownload(string url, Action<byte[]> callback, bool forceRetry = true)
    {
        return LoadBytesWithStatus(url, ((status, bytes) =>
        {
            if (status == HttpStatus.Success)
            {
                callback(bytes);
            }
            else if (!forceRetry)
            {
                callback(new byte[] { });
            }
        }),cache: true, forceRetry:forceRetry);
    }

    /// <summary>
    /// Sizes the texture from the image header before LoadImage fills it. Any exception hands the
    /// callback null, and with the default forceRetry of false, so does a network failure.
    /// </summary>
    public static HttpHandle LoadImageFromCacheOrDownload(string url, Action<Texture2D> callback, bool forceRetry = false)
    {
        return LoadBytesWithStatus(url, ((status, bytes) =>
        {
            if (status == HttpStatus.Success)
            {
                Texture2D texture2D = null;
                var size = new Rect(0, 0, 0, 0);
                try
                {
                    size = ImageTool.GetImageSize(bytes);
                    D.Log(string.Format("图片读取尺寸: width {0}, height {1}", size.width, size.height));
                    texture2D = new Texture2D((int) size.width, (int) size.height, TextureFormat.ARGB32, false) {name = url};
                    texture2D.LoadImage(bytes);
                }
                catch (Exception e)
                {
                    TryGetSizeFromUrl(url, size);

                    D.LogError("图片加载失败: {0}", e.Message);
                    texture2D = null;
                }
                callback(texture2D);
            }
            else if (!forceRetry)
            {
                callback(null);
            }
        }), cache: true, forceRetry: forceRetry);
    }


    public static HttpHandle LoadImageFromCacheOrDownloadFacebook(string url, Action<Texture2D> callback, bool forceRetry = false,  bool facebookIco = false)
    {
        return LoadBytesWithStatus(url, ((status, bytes) =>
        {
            if (status == HttpStatus.Success)
            {
                Texture2D texture2D = null;
                var size = new Rect(0, 0, 0, 0);
                try
                {
                    // Starts from a fixed 50x50 texture, because LoadImage replaces the size with
                    // that of the decoded image.
                    texture2D = new Texture2D(50, 50, TextureFormat.ARGB32, false) { name = url };     
                    texture2D.LoadImage(bytes);
                }
                catch (Exception e)
                {
                    TryGetSizeFromUrl(url, size);

                    D.LogError("图片加载失败: {0}", e.Message);
                    texture2D = null;
                }
                callback(texture2D);
            }
            else if (!forceRetry)
            {
                callback(null);
            }
        }), cache: true, forceRetry: forceRetry);
    }


    /// <summary>
    /// Splits on '&amp;' and parses the integer after '=' in pieces that begin with width= or
    /// height=, so "a?x=1&amp;width=120&amp;height=80" yields 120 and 80. Parse errors are caught
    /// and logged.
    /// </summary>
    private static void TryGetSizeFromUrl(string url, Rect size)
    {
        try
        {
            if (url.Contains("width") && url.Contains("height"))
            {
                var arr = url.Split('&');
                foreach (var str in arr)
                {
                    if (str.StartsWith("width="))
                    {
                        size.width = int.Parse(str.Split('=')[1]);
                    }
                    if (str.StartsWith("height="))
                    {
                        size.height = int.Parse(str.Split('=')[1]);
                    }
                }
            }
        }
        catch (Exception e)
        {
            D.LogError(e.Message);
        }
    }

    public static HttpHandle LoadBytes(string url, Action<byte[]> callback)
    {
        return LoadBytesWithStatus(url, ((status, bytes) => { callback(bytes); }));
    }

    public static HttpHandle LoadWithStatus(string url, Action<HttpStatus, string> callback, bool forceRetry = true)
    {
        return LoadBytesWithStatus(url, (status, bytes) => { callback(status, Encoding.UTF8.GetStringWithoutBom(bytes)); }, forceRetry :forceRetry);
    }

    /// <summary>
    /// Core GET entry point. It returns the handle at once, and the callback fires later from the
    /// coroutine. Init is repeated on every call but only creates the watcher once.
    /// </summary>
    public static HttpHandle LoadBytesWithStatus(string url, Action<HttpStatus, byte[]> callback, ProgressAction progressAction = null, bool forceRetry = true, bool cache = false)
    {
        HttpWatcher.Init();
        var handle = new HttpHandle();
        var httpConfig = new HttpConfig
        {
            Url = url,
            Cache = cache,
            ProgressAction = progressAction,
            Callback = callback,
            ForceRetry = forceRetry,
            RetryCount = 0,
            HttpHandle = handle
        };
        // Runs before queuing, so a cached request is fetched from the local cache URL and is not
        // saved again.
        httpConfig.CheckCache();
        waitQueue.Enqueue(httpConfig);
        // May start this request right away if a slot is free and dispatch is not paused.
        TryDownloadNext();
        return handle;
    }

    public static HttpHandle DownloadFile(string url, Action<HttpDownloadStatus, byte[]> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
    {
        return DownloadFile(url, null, callback, progressAction, forceRetry);
    }

    public static HttpHandle DownloadFile(string url, string savePath, Action<HttpDownloadStatus, byte[]> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
    {
        return DownloadFile(url, null, savePath, callback, progressAction, forceRetry);
    }

    /// <summary>
    /// On success, writes the body to savePath, creating its directory, and maps each write
    /// exception to an HttpDownloadStatus. An empty savePath skips the write and reports Success.
    /// </summary>
    public static HttpHandle DownloadFile(string url, Dictionary<string, string> headers, string savePath, Action<HttpDownloadStatus, byte[]> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
    {
        HttpWatcher.Init();
        return LoadBytesWithStatus(url, ((status, bytes) =>
        {
            if (status == HttpStatus.Success)
            {
                var dlStstus = HttpDownloadStatus.Success;
                try
                {
                    D.Log("savePath: {0}", savePath);
                    if (!string.IsNullOrEmpty(savePath))
                    {
                        var directoryName = Path.GetDirectoryName(savePath);
                        if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        File.WriteAllBytes(savePath, bytes);
                    }
                }
                catch (ArgumentException e)
                {
                    dlStstus = HttpDownloadStatus.PathNotFind;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                catch (PathTooLongException e)
                {
                    dlStstus = HttpDownloadStatus.PathTooLong;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                catch (DirectoryNotFoundException e)
                {
                    dlStstus = HttpDownloadStatus.PathNotFind;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                catch (IOException e)
                {
                    dlStstus = HttpDownloadStatus.NotWrite;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                catch (UnauthorizedAccessException e)
                {
                    dlStstus = HttpDownloadStatus.NotWrite;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                catch (NotSupportedException e)
                {
                    dlStstus = HttpDownloadStatus.PathNotFind;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                catch (SecurityException e)
                {
                    dlStstus = HttpDownloadStatus.NotWrite;
                    D.LogError("文件写入出错 Exception: {0}", e.Message);
                }
                finally
                {
                    // Runs in finally, so the callback fires once whether or not the write
                    // succeeded. An exception not listed above still propagates after this and is
                    // logged by CallbackAndNext.
                    if (callback != null)
                    {
                        callback(dlStstus, bytes);
                    }
                }
                D.Log("dlStstus: {0}", dlStstus);
            }
            else
            {
                if (callback != null)
                {
                    callback(HttpDownloadStatus.NetFailure, bytes);
                }
            }
        }), progressAction, forceRetry);
    }

    public static HttpHandle UploadFile(string url, string filePath, Action<HttpDownloadStatus, string> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
    {
        return UploadFile(url, null, filePath, callback, progressAction, forceRetry);
    }

    public static HttpHandle UploadFile(string url, Dictionary<string, string> headers, string filePath, Action<HttpDownloadStatus, string> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
    {
        // A missing file fails at once, without queuing. The returned handle has no request, so
        // IsDownloadDone is already true.
        if (!File.Exists(filePath))
        {
            D.LogError("UploadFile 文件不存在 {0}", filePath);
            if (callback != null)
            {
                callback(HttpDownloadStatus.PathNotFind, string.Empty);
            }
            return new HttpHandle();
        }
        // Reads the whole file into memory and sends it as a binary body. The response body is
        // decoded to text for the callback.
        var bytes = File.ReadAllBytes(filePath);
        return UploadBytes(url, headers, bytes, ((status, bytes1) =>
        {
            if (status == HttpStatus.Success)
            {
                if (callback != null)
                {
                    callback(HttpDownloadStatus.Success, Encoding.UTF8.GetStringWithoutBom(bytes1));
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(HttpDownloadStatus.NetFailure, string.Empty);
                }
            }
        }), progressAction,forceRetry: forceRetry);
    }

    public static HttpHandle UploadBytes(string url, byte[] postData, Action<HttpStatus, byte[]> callback, ProgressAction progressAction, bool forceRetry = true, bool showErrTips = true)
    {
        return UploadBytes(url, null, postData, callback, progressAction, forceRetry, showErrTips);
    }
    
    /// <summary>
    /// Sends PostData as application/octet-stream, with caller headers layered on top. It skips the
    /// cache check, and ShowErrTips controls the toasts.
    /// </summary>
    public static HttpHandle UploadBytes(string url, Dictionary<string, string> headers, byte[] postData, Action<HttpStatus, byte[]> callback, ProgressAction progressAction, bool forceRetry = true, bool showErrTips = true)
    {
        HttpWatcher.Init();
        var handle = new HttpHandle();
        var httpConfig = new HttpConfig
        {
            Url = url,
            PostData = postData,
            Headers = headers,
            ProgressAction = progressAction,
            Callback = callback,
            ForceRetry = forceRetry,
            RetryCount = 0,
            HttpHandle = handle,
            ShowErrTips = showErrTips,
        };
        waitQueue.Enqueue(httpConfig);
        TryDownloadNext();
        return handle;
    }

    /// <summary>
    /// Leaves IsWwwForm false, so HttpHandle.New sends the text as text/plain.
    /// </summary>
    public static HttpHandle UploadText(string url, string postText, Action<HttpStatus, byte[]> callback,
        ProgressAction progressAction, bool forceRetry = true)
    {
        HttpWatcher.Init();
        var handle = new HttpHandle();
        var httpConfig = new HttpConfig
        {
            Url = url,
            PostText = postText,
            ProgressAction = progressAction,
            Callback = callback,
            ForceRetry = forceRetry,
            RetryCount = 0,
            HttpHandle = handle
        };
        waitQueue.Enqueue(httpConfig);
        TryDownloadNext();
        return handle;
    }

    /// <summary>
    /// Builds a key=value body joined with '&amp;', for example {a:1, b:2} gives "a=1&amp;b=2", and
    /// marks it as form-urlencoded.
    /// </summary>
    public static HttpHandle PostDatas(string url, Dictionary<string, string> postParams, Action<HttpStatus, byte[]> callback,
        ProgressAction progressAction, bool forceRetry = true)
    {
        HttpWatcher.Init();
        var handle = new HttpHandle();

        List<string> list = new List<string>();
        foreach (var pair in postParams)
        {
            list.Add(pair.Key + "=" + pair.Value);
        }
        var postText = list.Join("&");

        var httpConfig = new HttpConfig
        {
            Url = url,
            IsWwwForm = true,
            PostText = postText,
            ProgressAction = progressAction,
            Callback = callback,
            ForceRetry = forceRetry,
            RetryCount = 0,
            HttpHandle = handle
        };
        waitQueue.Enqueue(httpConfig);
        TryDownloadNext();
        return handle;
    }

    private static void TryDownloadNext()
    {
        // Free slots below the limit. For example, with 6 running and 5 waiting, restCount is 2,
        // so two requests start and three keep waiting.
        var restCount = Math.Max(0, MAX_DOWNLOAD_TASK - downloadQueue.Count);
        if (restCount > 0)
        {
            for (int i = 0; i < restCount; i++)
            {
                if (waitQueue.Count > 0 && !HangUp)
                {
                    RetryNewDownload(waitQueue.Dequeue());
                }
            }
        }
    }

    private static void RetryNewDownload(HttpConfig httpConfig)
    {
        // Added before the coroutine starts, so the slot is counted even if the coroutine finishes
        // within the same call.
        downloadQueue.Add(httpConfig);
        AsyncManager.Instance.StartCoroutine(CoDownload(httpConfig));
    }

    /// <summary>
    /// Restarts the coroutine for the same config without touching either queue, so the request
    /// keeps its slot.
    /// </summary>
    private static void RetryThisDownload(HttpConfig httpConfig)
    {
        if (!string.IsNullOrEmpty(httpConfig.Url))
        {
            AsyncManager.Instance.StartCoroutine(CoDownload(httpConfig));
        }
    }

    /// <summary>
    /// Polls once per frame until the handle reports done, then branches on the outcome.
    /// Cancellation calls back with Failure and null. Without forceRetry, NotFound calls back with
    /// an empty array. Success saves the cache and calls back with the body. Other failures either
    /// retry or, without forceRetry, call back with their status. With forceRetry, the callback
    /// therefore runs only on success or cancellation.
    /// </summary>
    private static IEnumerator CoDownload(HttpConfig httpConfig)
    {
        var url = httpConfig.Url;
        var forceRetry = httpConfig.ForceRetry;
        var retryCount = httpConfig.RetryCount;
        // The fallback handle is not stored in the config, so the caller never sees it.
        var handle = httpConfig.HttpHandle ?? new HttpHandle();
        if (retryCount > 0)
        {
            D.Log("Start URL {0}, retryCount : {1}", url, retryCount);
        }
        else
        {
            D.Log("Start URL {0}", url);
        }

        while (HangUp)
        {
            yield return null;
        }

        // Reuses the caller's handle, so cancellation and the monotonic progress carry across
        // retries.
        handle.New(httpConfig);
        var lastTime = Time.realtimeSinceStartup;
        var lastProgress = 0f;
        while (!handle.IsDownloadDone)
        {
            if (handle.realProgress > lastProgress)
            {
                lastTime = Time.realtimeSinceStartup;
                lastProgress = handle.realProgress;
            }
            var deltaTime = Time.realtimeSinceStartup - lastTime;
            // lastTime moves whenever realProgress rises. For example, progress stuck at 0 for
            // more than 10 s times out, and progress stuck at 0.3 from t=5 to t=20.1 (15.1 s, more
            // than 15) also times out.
            var startTimeout = deltaTime > ZERO_SIZE_TIME_OUT;
            var waitTimeout = deltaTime > WAIT_SIZE_TIME_OUT;
            if ((startTimeout && handle.realProgress <= 0f) || (waitTimeout && handle.realProgress <= lastProgress))
            {
                D.Log(string.Format("下载等待超时({0}秒), 强制跳过", deltaTime));
                handle.innerStatus = HttpStatus.Timeout;
                // With forceRetry, isDone routes the timeout into the retry path, where Status
                // reads Timeout. Otherwise canceled produces an immediate Failure callback.
                if (forceRetry)
                {
                    handle.isDone = true;
                }
                else
                {
                    handle.canceled = true;
                }
                break;
            }
            httpConfig.InvokeProgressAction(handle);
            yield return new WaitForEndOfFrame();
        }

        // Reached through Cancel() or through a timeout without forceRetry.
        if (handle.canceled)
        {
            D.Log("用户取消下载");
            handle.isDone = true;
            httpConfig.CallbackAndNext(HttpStatus.Failure, null);
            yield break;
        }

        var status = handle.Status;
        // With forceRetry, NotFound falls through to the retry path below instead of calling back.
        if (status == HttpStatus.NotFound)
        {
            if (httpConfig.ShowErrTips)
            {
                Toast.ThrottleShow("当前网络不稳定, 请耐心等待~", 5);
            }
            if (!forceRetry)
            {
                D.Log("File Not Found URL: {0}", httpConfig.Url);
                httpConfig.CallbackAndNext(status, new byte[0]);
                yield break;
            }
        }

        if (status == HttpStatus.Success)
        {
            var bytes = handle.www.bytes;
            // Writes the cache file only when Cache is still set, which means CheckCache found no
            // cached copy.
            httpConfig.SaveCache(bytes);
            httpConfig.CallbackAndNext(HttpStatus.Success, bytes);
            yield break;
        }

        D.LogError("URL : {0} ,WWWError : {1}", url, handle.www.error);
        handle.isDone = true;
        if (forceRetry)
        {
            if (httpConfig.ShowErrTips && SystemInfoUtil.GetNetworkType() == NetworkType.Unknown)
            {
                Toast.ThrottleShow("当前网络异常，请检查网络设置", ZERO_SIZE_TIME_OUT);
            }
            // For example, with a known network, retries 0, 1 and 2 each wait 0.1 s and increment
            // the count. At count 3, the count resets to 0 and the request restarts with no wait.
            if (retryCount < MAX_RETRY_TIMES)
            {
                yield return new WaitForSeconds(GetRetryWaitTime(retryCount));
                httpConfig.Retry();
                // Reset so that Status on the next attempt reads the new WWW error instead of
                // repeating the forced Timeout.
                handle.innerStatus = HttpStatus.Success;
                httpConfig.RetryThisDownload();
                yield break;
            }
            httpConfig.Reset();
            handle.innerStatus = HttpStatus.Success;
            httpConfig.RetryThisDownload();
        }
        else
        {
            httpConfig.CallbackAndNext(status, null);
        }
    }

    /// <summary>
    /// Waits 1 s when there is no network, 0.1 s for the first FAST_RETRY_TIMES retries and 1.5 s
    /// after that.
    /// </summary>
    private static float GetRetryWaitTime(int retryCount)
    {
        if (SystemInfoUtil.GetNetworkType() == NetworkType.Unknown)
        {
            D.LogError("当前没有网络");
            return 1f;
        }
        if (retryCount < FAST_RETRY_TIMES)
        {
            return 0.1f;
        }
        return 1.5f;
    }

    /// <summary>
    /// Per-request state that is carried unchanged across retries. It has no equality override, so
    /// downloadQueue tracks it by reference.
    /// </summary>
    internal class HttpConfig
    {
        public HttpHandle HttpHandle { get; internal set; }

        public bool IsWwwForm;
        public string PostText;
        public byte[] PostData;
        public Dictionary<string, string> Headers;
        public string Url;
        public ProgressAction ProgressAction;
        public Action<HttpStatus, byte[]> Callback;
        public bool ForceRetry;
        public int RetryCount;
        public bool Cache;
        public bool ShowErrTips = true;

        /// <summary>
        /// On a cache hit, rewrites Url to the local cache URL and clears Cache, so SaveCache will
        /// not write the same bytes back.
        /// </summary>
        public void CheckCache()
        {
            if (Cache)
            {
                var name = FileTool.UrlToFileName(Url);
                var path = PathExtensions.Combine(AssetPath.temporaryCachePath, name);
                if (File.Exists(path))
                {
                    Url = PathExtensions.Combine(AssetUrl.CacheUrl, name);
                    Cache = false;
                }
            }
        }

        /// <summary>
        /// Url still holds the original address whenever Cache is set, so the file name matches the
        /// one CheckCache and IsCaches look for.
        /// </summary>
        public void SaveCache(byte[] bytes)
        {
            if (Cache)
            {
                var name = FileTool.UrlToFileName(Url);
                var path = PathExtensions.Combine(AssetPath.temporaryCachePath, name);
                File.WriteAllBytes(path, bytes);
            }
        }
        
        /// <summary>
        /// 重置请求重试次数
        /// </summary>
        public void Reset()
        {
            RetryCount = 0;
        }

        /// <summary>
        /// 请求重试次数 +1
        /// </summary>
        public void Retry()
        {
            RetryCount += 1;
        }

        /// <summary>
        /// Callback exceptions are caught and logged, so the slot is always freed and the next
        /// request dispatched. The request is removed only after its callback has run.
        /// </summary>
        public void CallbackAndNext(HttpStatus status, byte[] bytes = null)
        {
            if (Callback != null)
            {
                try
                {
                    if (Callback != null)
                    {
                        Callback(status, bytes);
                    }
                }
                catch (Exception e)
                {
                    D.LogError("[非HttpUtil异常, 请检查下载完成回调函数]\n{0}", e);
                }
            }
            downloadQueue.Remove(this);
            TryDownloadNext();
        }

        /// <summary>
        /// Reads the handle's values just before invoking the delegate, and logs any exception from
        /// it instead of letting it stop the polling loop.
        /// </summary>
        public void InvokeProgressAction(HttpHandle handle)
        {
            if (ProgressAction != null)
            {
                try
                {
                    var totalSize = handle.totalSize;
                    var progress = handle.progress;
                    var upDownSize = handle.upDownSize;
                    ProgressAction(progress, totalSize, upDownSize);
                }
                catch (Exception e)
                {
                    D.LogError("[非HttpUtil异常, 请检查ProgressAction回调函数]\n{0}", e);
                }
            }
        }

        public void RetryThisDownload()
        {
            HttpUtil.RetryThisDownload(this);
        }
        
        public void WriteHeaders(Dictionary<string, string> headers)
        {
            if (Headers == null)
            {
                return;
            }
            foreach (var pair in Headers)
            {
                headers[pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>
    /// Editor-only view: the root's child names show the active and alert counts, and a child
    /// exists for each active URL.
    /// </summary>
    public class HttpWatcher : MonoBehaviour
    {
        private const string GO_NAME = "HttpWatcher";

        private Transform countGo;
        private Transform alertCountGo;

        private void Update()
        {
            if (Application.isEditor)
            {
                UpdateWatcherInfo();
            }
        }

        public static void Init()
        {
            // The name lookup keeps a single watcher, and DontDestroyOnLoad keeps it alive across
            // scene loads.
            if (GameObject.Find(GO_NAME) == null)
            {
                var watcher = new GameObject(GO_NAME).AddComponent<HttpWatcher>();
                watcher.countGo = new GameObject("正在下载数: 0").transform;
                watcher.countGo.parent = watcher.transform;
                watcher.alertCountGo = new GameObject("弹窗数: 0").transform;
                watcher.alertCountGo.parent = watcher.transform;
                DontDestroyOnLoad(watcher);
            }
        }

        private void UpdateWatcherInfo()
        {
            countGo.name = string.Format("正在下载数: {0}", downloadQueue.Count);
            alertCountGo.name = string.Format("弹窗数: {0}", alertCount);
            var index = 0;
            foreach (var pair in downloadQueue)
            {
                Transform childTrans;
                // Reuses existing children and creates new ones only when there are more active
                // requests than children.
                if (index >= countGo.childCount)
                {
                    childTrans = new GameObject().transform;
                    childTrans.parent = countGo.transform;
                }
                else
                {
                    childTrans = countGo.GetChild(index);
                }
                childTrans.name = pair.Url;
                index++;
            }
            // Destroy is deferred to the end of the frame, so childCount stays stable during the
            // loop. For example, 5 children and 3 active requests destroy children 3 and 4.
            var destroyIndex = countGo.childCount - downloadQueue.Count;
            if (destroyIndex > 0)
            {
                for (int i = downloadQueue.Count; i < countGo.childCount; i++)
                {
                    Destroy(countGo.GetChild(i).gameObject);
                }
            }
        }

        private void OnApplicationQuit()
        {
            DestroyImmediate(gameObject);
        }
    }
}
