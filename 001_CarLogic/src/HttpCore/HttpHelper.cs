/*
 * Downloads are queued on top of Http and at most eight run at once. Each runs as an AsyncManager
 * coroutine that polls an HttpHandle every frame and then dispatches the result. A request waits
 * in waitQueue until a slot frees; it holds the slot in downloadQueue until CallbackAndNext, which
 * also starts the next request, so retries keep their slot. Failed forced downloads retry after a
 * short wait; past the limit, closing a message box restarts them. HangUp holds back starts, and
 * an editor-only watcher object lists the active URLs.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using Glow11;
using UnityEngine;

namespace HttpCore
{
    public static class HttpHelper
    {
        // 弹窗数
        private static int alertCount = 0;

        /// <summary>
        /// Setting this to true stops new starts from the queue and holds coroutines that have not
        /// begun; downloads already running continue. Clearing it fills free slots immediately.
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
        private static bool hangUp = false;

        // 等待列表
        private static readonly Queue<HttpConfig> waitQueue = new Queue<HttpConfig>();
        // 正在下载列表
        private static readonly HashSet<HttpConfig> downloadQueue = new HashSet<HttpConfig>();

        /// <summary>
        /// Describes one queued request. The same instance is reused across retries, and its
        /// identity is what downloadQueue tracks.
        /// </summary>
        internal class HttpConfig
        {
            public byte[] PostData;
            public string Url;
            public string SavePath;
            public ProgressAction ProgressAction;
            public Action<HttpStatusCode, byte[]> Callback;
            public bool AppendFile;
            public bool ForceRetry;
            /// <summary>
            /// Incremented for each automatic retry and reset to 0 when the message box restarts
            /// the download; CoDownload compares it with MAX_RETRY_TIMES.
            /// </summary>
            public int RetryCount;

            /// <summary>
            /// 仅用来回调
            /// </summary>
            public HttpHandle HttpHandle { get; internal set; }

            public void Reset()
            {
                RetryCount = 0;
            }
            public void Retry()
            {
                RetryCount++;
            }
            /// <summary>
            /// The user callback is deferred to the end of a frame. The slot is released and the
            /// next download started immediately, before that callback runs.
            /// </summary>
            public void CallbackAndNext(HttpStatusCode status, byte[] bytes = null)
            {
                // 完成回调
                if (Callback != null)
                {
                    Async.Start().WaitForEndOfFrame().Then(() =>
                    {
                        // Exceptions from the user callback are logged with a marker pointing at
                        // the callback and go no further.
                        try
                        {
                            if (Callback != null)
                            {
                                Callback(status, bytes);
                            }
                        }
                        catch (Exception ex)
                        {
                            D.LogError("[非HttpHelper异常, 请检查下载完成回调函数]\n{0}", ex);
                        }
                    });
                }

                // 开启下一个下载
                downloadQueue.Remove(this);
                HttpHelper.TryDownloadNext();
            }

            /// <summary>
            /// progress and upDownSize are captured now, but the total comes from handle.http.size
            /// when the deferred call runs. CoDownload calls this every frame, so one callback is
            /// queued per polled frame.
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
                        Async.Start().WaitForEndOfFrame().Then(() =>
                        {
                            ProgressAction(progress, handle.http.size, upDownSize);
                        });
                    }
                    catch (Exception ex)
                    {
                        D.LogError("[非HttpHelper异常, 请检查ProgressAction回调函数]\n{0}", ex);
                    }
                }
            }
        }

        /// <summary>
        /// 下载web信息
        /// </summary>
        /// <param name="vStrUrl"></param>
        /// <param name="vOnFinish"></param>
        public static void GetHeadInfo(string url, Action<HttpStatusCode, WebHeaderCollection> onFinish)
        {
            // This Http instance sends nothing until GetHeadAsync. onFinish arrives through that
            // method's dispatch, together with the status it recorded.
            var http = new Http(url);
            http.GetHeadAsync((header) =>
            {
                onFinish(http.status, header);
            });
        }

        /// <summary>
        /// POST提交数据
        /// </summary>
        /// <param name="vStrUrl"></param>
        /// <param name="vHttpMethod"></param>
        /// <param name="vPostData"></param>
        /// <param name="vOnFinish"></param>
        public static void UploadBytes(string url, Dictionary<string, string> headers, byte[] datas, Action<HttpStatusCode> onFinish)
        {
            // The override header picks the verb after trimming, so " PUT " becomes "PUT"; the
            // header itself is still sent with the request.
            var method = "POST";
            if (headers.ContainsKey("X-HTTP-Method-Override"))
            {
                method = headers["X-HTTP-Method-Override"].Trim();
            }

            var http = new Http(url, datas, headers);
            // Passing null makes the upload use the datas given to the constructor.
            http.UploadDataAsync(null, onFinish, method);
        }

        /// <summary>
        /// 不带断点续传
        /// </summary>
        /// <param name="vStrUrl"></param>
        /// <param name="vSavePath"></param>
        /// <param name="vCallback"></param>
        /// <param name="vProgressAction"></param>
        /// <param name="vForceRetry"></param>
        public static HttpHandle DownloadFile(string url, string savePath, Action<HttpStatusCode, byte[]> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
        {
            // 确保目录存在
            string directoryPath = Path.GetDirectoryName(savePath);
            // Creates the parent folder so Http can open the save path. A bare file name has no
            // folder and skips this step.
            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // 开始下载
            return LoadFileWithStatus(url, savePath, (status, bytes) =>
            {
                if (callback != null)
                {
                    callback(status, bytes);
                }
            }, progressAction, forceRetry);
        }

        /// <summary>
        /// 带断点续传
        /// </summary>
        /// <param name="vStrUrl"></param>
        /// <param name="vSavePath"></param>
        /// <param name="vCallback"></param>
        /// <param name="vProgressAction"></param>
        /// <param name="vForceRetry"></param>
        public static HttpHandle DownloadFileAppend(string url, string savePath, Action<HttpStatusCode, byte[]> callback = null, ProgressAction progressAction = null, bool forceRetry = true)
        {
            // 确保目录存在
            string directoryPath = Path.GetDirectoryName(savePath);
            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // 开始下载
            return LoadFileWithStatus(url, savePath, (status, bytes) =>
            {
                if (callback != null)
                {
                    callback(status, bytes);
                }
            }, progressAction, forceRetry, true);
        }

        /// <summary>
        /// 加载数据并附带完成状态（false 为正常加载）
        /// </summary>
        /// <param name="vStrUrl"></param>
        /// <param name="vCallback"></param>
        public static HttpHandle LoadFileWithStatus(string url,
                                                    string savePath,
                                                    Action<HttpStatusCode, byte[]> callback,
                                                    ProgressAction progressAction = null,
                                                    bool forceRetry = true,
                                                    bool appendFile = false)
        {
            // 初始化SocketWatcher
            HttpSocketWatcher.Init();

            // The handle is returned before the download starts; CoDownload later hands the config
            // to handler.New once a slot is free.
            var httpHandle = new HttpHandle();
            var httpConfig = new HttpConfig()
            {
                Url = url,
                SavePath = savePath,
                ProgressAction = progressAction,
                Callback = callback,
                AppendFile = appendFile,
                ForceRetry = forceRetry,
                RetryCount = 0,
                HttpHandle = httpHandle,
            };
            // The request is queued first even when a slot is free, so requests start in the order
            // they were made.
            waitQueue.Enqueue(httpConfig);
            TryDownloadNext();

            return httpHandle;
        }

        private static void TryDownloadNext()
        {
            // Only free slots are filled. With 6 downloads active and room for 8, at most 2
            // requests leave the queue, and HangUp is checked for each slot.
            var count = System.Math.Max(0, MAX_DOWNLOAD_TASK - downloadQueue.Count);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (waitQueue.Count > 0 && !HangUp)
                    {
                        var httpConfig = waitQueue.Dequeue();
                        RetryNewDownload(httpConfig);
                    }
                }
            }
        }

        /// <summary>
        /// 开始新的下载
        /// </summary>
        private static void RetryNewDownload(HttpConfig httpConfig)
        {
            // 将该下载加入下载列表
            downloadQueue.Add(httpConfig);

            // Adding to downloadQueue reserves the slot before the coroutine's first frame, so
            // TryDownloadNext counts it at once.
            AsyncManager.Instance.StartCoroutine(CoDownload(httpConfig));
        }

        private static void RetryThisDownload(HttpConfig httpConfig)
        {
            // A retry reuses the slot it already holds, so the config is not added again.
            AsyncManager.Instance.StartCoroutine(CoDownload(httpConfig));
        }

        private static System.Collections.IEnumerator CoDownload(HttpConfig httpConfig)
        {
            var url = httpConfig.Url;
            var forceRetry = httpConfig.ForceRetry;
            // RetryCount is read once here, so the retry decision below uses the value this
            // attempt started with.
            var retryCount = httpConfig.RetryCount;

            // 客户端向HttpHandle传递信息的存储结构
            var handler = httpConfig.HttpHandle ?? new HttpHandle();

            if (retryCount > 0)
            {
                D.Log("Start URL {0}, retryCount : {1}", url, retryCount);
            }
            else
            {
                D.Log("Start URL {0}", url);
            }

            // 如果全局挂起，则等待挂起解除
            while (HangUp)
            {
                // A coroutine whose slot was reserved before HangUp was set waits here and is
                // still counted as active.
                yield return null;
            }

            // 初始化HttpHandle
            handler.New(httpConfig);

            // 下载计时
            var startTime = Time.realtimeSinceStartup;
            var finishTime = 0f;

            //区分http.isDone和handler.isDown两个变量，两个变量为true终止while循环，简化流程
            // 获取下载进度
            while (!handler.IsDownloadDone)
            {
                // 下载请求超时并且强制重试为否
                if (handler.realProgress <= 0 && (Time.realtimeSinceStartup - startTime) > ZERO_SIZE_TIME_OUT && !forceRetry)
                {
                    // The 10-second timeout for no progress applies only without forceRetry;
                    // forced downloads keep waiting.
                    D.Log("下载等待超时, 强制跳过");
                    handler.innerStatus = HttpStatusCode.GatewayTimeout;
                    handler.Cancel();
                    break;
                }

                // 回调进度函数，应该可以一边下载一边数据读取
                httpConfig.InvokeProgressAction(handler);
                // Polls once per frame and queues the progress action on each pass.
                yield return new WaitForEndOfFrame();
            }

            // 取消下载，则回调
            if (handler.canceled)
            {
                // A canceled handle reports RequestTimeout with no body and releases its slot.
                D.Log("用户取消下载");
                handler.isDone = true;
                handler.http.Dispose();
                httpConfig.CallbackAndNext(HttpStatusCode.RequestTimeout);
                yield break;
            }

            var status = handler.Status;
            switch (status)
            {
                case HttpStatusCode.OK:
                    // The body is read before Dispose, because Dispose drops http.bytes once the
                    // request is done.
                    byte[] bytes = handler.http.bytes;
                    // 释放实例
                    handler.http.Dispose();
                    httpConfig.CallbackAndNext(HttpStatusCode.OK, bytes);
                    break;
                case HttpStatusCode.NotFound:
                    // A 404 is not retried. A throttled toast is shown and the callback receives
                    // an empty array.
                    Toast.ThrottleShow("当前网络不稳定, 请耐心等待~ (404)", 5);
                    D.LogWarning("File Not Found URL: {0}", httpConfig.Url);
                    handler.http.Dispose();
                    httpConfig.CallbackAndNext(status, new byte[0]);
                    break;
                //特殊情况文件不完整，返回206
                default:
                    D.LogError("URL : {0} ,WWWError : {1}", url, handler.http.error);
                    // 设置已完成等待回收，不然请求没释放掉
                    handler.isDone = true;
                    // 判断是否需要弹窗服务器需要强制下载
                    if (forceRetry)
                    {
                        // The message is taken before Dispose releases the instance.
                        var errorMsg = handler.ErrMsg;
                        // 释放实例
                        handler.http.Dispose();
                        if (SystemInfoUtil.GetNetworkType() == SystemInfoUtil.NetworkType.NOT_REACHABLE)
                        {
                            Toast.ThrottleShow("当前网络异常，请检查网络设置", 5);
                        }

                        // 避免频繁重启（最多三次）
                        if (retryCount < MAX_RETRY_TIMES)
                        {
                            // With both limits at 3, every retry here waits 0.1 s, or 1 s when
                            // there is no network.
                            float delay = GetRetryWaitTime(retryCount);
                            yield return new WaitForSeconds(delay);

                            // Attempts run with RetryCount 0, 1, 2 and 3, and the fourth failure
                            // goes to the message box instead.
                            httpConfig.Retry();
                            // 重新下载前即刻重置, 避免下次等待
                            handler.innerStatus = HttpStatusCode.OK;
                            handler.Cancel();
                            RetryThisDownload(httpConfig);
                        }
                        else
                        {
                            // Once the automatic retries are used up, the download waits for the
                            // user, and dismissing the box starts another round. Failures on this
                            // path never reach the callback, and the slot stays held meanwhile.
                            alertCount++;
                            MsgBox.Show(errorMsg, MsgBoxType.OK_ONLY, @event =>
                            {
                                alertCount--;
                                httpConfig.Reset();
                                // 重新下载前即刻重置, 避免下次等待
                                handler.innerStatus = HttpStatusCode.OK;
                                handler.Cancel();
                                RetryThisDownload(httpConfig);
                            });
                        }
                    }
                    else
                    {
                        // 释放实例
                        handler.http.Dispose();
                        // Without forceRetry, the failure status goes to the callback with no
                        // body.
                        httpConfig.CallbackAndNext(status);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a wait in seconds: 1 with no network, 0.1 for the first FAST_RETRY_TIMES
        /// retries, then 1.5.
        /// </summary>
        private static float GetRetryWaitTime(int retryCount)
        {
            if (SystemInfoUtil.GetNetworkType() == SystemInfoUtil.NetworkType.NOT_REACHABLE)
            {
                D.LogError("当前没有网络");
                return 1;
            }

            // 头几次快速尝试
            if (retryCount < FAST_RETRY_TIMES)
            {
                return 0.1f;
            }

            return 1.5f;
        }

        // 头几下载失败快速重试次数
        private const int FAST_RETRY_TIMES = 3;
        // 最多重试次数
        private const int MAX_RETRY_TIMES = 3;
        // 资源Size为0默认超时时间
        private const int ZERO_SIZE_TIME_OUT = 10;
        // 资源download完超时时间
        private const int FULL_SIZE_TIME_OUT = 3;
        // 最大并发数
        private const int MAX_DOWNLOAD_TASK = 8;


        public delegate void ProgressAction(float progress, int totalSize, int upDownSize);
        /// <summary>
        /// A scene object for inspecting the queue in the editor. Child names show the active and
        /// alert counts, and one grandchild per active download carries its URL.
        /// </summary>
        public class HttpSocketWatcher : MonoBehaviour
        {
            const string GO_NAME = "HttpSocketWatcher";

            Transform countGo;
            Transform alertCountGo;

            void Update()
            {
                // Only the editor refreshes the names; in a player the object stays as Init
                // created it.
                if (Application.isEditor)
                {
                    UpdateWatcherInfo();
                }
            }

            public static void Init()
            {
                // Finding the object by name keeps a single watcher however often downloads start.
                // The child names are placeholders until the first Update.
                if (GameObject.Find(GO_NAME) == null)
                {
                    var watcherGo = new GameObject(GO_NAME).AddComponent<HttpSocketWatcher>();
                    watcherGo.countGo = new GameObject("正在下载数: 0").transform;
                    watcherGo.countGo.parent = watcherGo.transform;
                    watcherGo.alertCountGo = new GameObject("弹窗数: 0").transform;
                    watcherGo.alertCountGo.parent = watcherGo.transform;
                }
            }

            private void UpdateWatcherInfo()
            {
                countGo.name = string.Format("正在下载数: {0}", downloadQueue.Count);
                alertCountGo.name = string.Format("弹窗数: {0}", alertCount);

                int index = 0;
                // HashSet enumeration order is not defined, so a URL may move between children
                // from frame to frame.
                foreach (var httpConfig in downloadQueue)
                {
                    Transform subGo;
                    if (index >= countGo.childCount)
                    {
                        subGo = new GameObject().transform;
                        subGo.parent = countGo.transform;
                    }
                    else
                    {
                        subGo = countGo.GetChild(index);
                    }
                    subGo.name = httpConfig.Url;
                    index++;
                }

                int remainIndex = countGo.childCount - downloadQueue.Count;
                if (remainIndex > 0)
                {
                    // Destroy takes effect at the end of the frame, so childCount does not shrink
                    // while this loop runs.
                    for (int i = downloadQueue.Count; i < countGo.childCount; i++)
                    {
                        GameObject.Destroy(countGo.GetChild(i).gameObject);
                    }
                }
            }
        }
    }
}
