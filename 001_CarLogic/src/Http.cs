/*
 * Each instance runs one HTTP request on an HttpSocket and exposes the outcome as properties:
 * status, headers, body bytes, size, progress and error. The GET path reads the response stream in
 * 8192-byte blocks inside the socket's callback. It writes to a file, to memory, or to both, and
 * supports resuming from an existing file, pausing and a read-rate limit. HEAD and upload requests
 * report only status and headers. Except in the HttpWebRequest upload, finish and progress
 * callbacks are queued through Singleton<GlobalDelegate>.Instance.View.Attach, and isDone is
 * already true when the finish callback is queued.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;
using System.Text;
using CarLogic;
using Glow11;
using UnityEngine;

public sealed class Http : IDisposable
{
    /// <summary>
    /// The body handed over is an empty array for outcomes that produced none, because Init and the
    /// error paths set bytes to a new empty array.
    /// </summary>
    public delegate void FinishAction(HttpStatusCode code, byte[] bytes);
    public delegate void ProgressAction(float progress, int totalSize, int finishSize);
    public delegate void UploadAction(HttpStatusCode code, string text);
    // 下载Cache大小
    private const int BUFF_SIZE = 8192;

    /// <summary>
    /// Set by Abort or by Dispose. The read loop checks it before each block, and TryWriteToFile
    /// drops writes once it is true.
    /// </summary>
    private bool canceled;
    private Dictionary<string, string> requestHeaders;
    /// <summary>
    /// This is the body for the upload paths; the public UploadDataAsync falls back to it when
    /// called without data.
    /// </summary>
    private byte[] postData;
    /// <summary>
    /// A null or empty value selects memory mode. Otherwise the download is written to this path.
    /// </summary>
    private string savePath;
    private Thread thread;

    // 请求返回的头信息
    public WebHeaderCollection responseHeaders;
    // response返回状态码
    public HttpStatusCode status { get; internal set; }
    // 下载数据
    public byte[] bytes { get; internal set; }
    // 下载数据的整体大小
    public int size { get; internal set; }
    // 错误信息
    public string error { get; internal set; }
    // HTTP Url
    public string url { get; internal set; }
    /// <summary>
    /// Decodes bytes using the charset from the response Content-Type and falls back to UTF-8. It
    /// throws until isDone, so it cannot be read in the middle of a transfer.
    /// </summary>
    public string text
    {
        get
        {
            if (!isDone)
            {
                throw new UnityEngine.UnityException("Http is not ready downloading yet");
            }

            return GetTextEncoder().GetString(bytes, 0, bytes.Length);
        }
    }

    // HTTP传输是否完成
    public bool isDone { get; internal set; }
    // 当前下载进度, 0f - 1f
    public float progress { get; internal set; }

    //当次下载的bytes数量,应该是可以下载Http里的某一部分内容
    public int bytesDownloaded { get; internal set; }
    /// <summary>
    /// When no save path was given, nothing is written to disk; the body is collected in a
    /// MemoryStream and returned in bytes.
    /// </summary>
    public bool isMemoryMode { get { return string.IsNullOrEmpty(savePath); } }

    /// <summary>
    /// Each request method creates a new socket here. The throttle and pause properties below
    /// forward to it, and while it is null they report -1 or true and ignore writes.
    /// </summary>
    private HttpSocket httpSocket;

    /// <summary>
    /// A value set before a request has created the socket is dropped, because the setter only
    /// forwards to an existing socket. The read loop throttles only when this is positive.
    /// </summary>
    public int downBytePerSec
    {
        get
        {
            if (httpSocket == null)
            {
                return -1;
            }
            return httpSocket.downBytePerSec;
        }
        set
        {
            if (httpSocket != null)
            {
                httpSocket.downBytePerSec = value;
            }
        }
    }
    /// <summary>
    /// Follows the same forwarding rule as downBytePerSec; -1 means no socket exists yet.
    /// </summary>
    public int upBytePerSec
    {
        get
        {
            if (httpSocket == null)
            {
                return -1;
            }
            return httpSocket.upBytePerSec;
        }
        set
        {
            if (httpSocket != null)
            {
                httpSocket.upBytePerSec = value;
            }
        }
    }

    /// <summary>
    /// Reports true when there is no socket. During a download, the read loop sleeps 100 ms per
    /// check while this is true and keeps the connection open.
    /// </summary>
    public bool Pause
    {
        get
        {
            if (httpSocket == null)
            {
                return true;
            }
            return httpSocket.Pause;
        }
        set
        {
            if (httpSocket != null)
            {
                httpSocket.Pause = value;
            }
        }
    }

    // 中断请求,余下数据将被清理掉
    public void Abort()
    {
        // The flag is set first, so the read loop and file writes stop even if no socket has been
        // created yet.
        canceled = true;
        if (httpSocket != null)
        {
            httpSocket.Abort();
        }
    }

    // HTTPWatcher使用, 取消长连接阻塞
    public void Dispose()
    {
        // Passing true also sets canceled, so an in-flight download stops after its current block.
        // The body is released only if the request had already finished.
        DestroyWWW(true);
    }

    /// <summary>
    /// Resets the per-request state shared by all constructors. bytes starts as an empty array
    /// rather than null, so the finish callback of a failed request still receives an array.
    /// </summary>
    void Init(string vUrl, string vSavePath = null, byte[] vPostData = null, Dictionary<string, string> vRequestHeaders = null)
    {
        url = vUrl;
        savePath = vSavePath;
        isDone = false;
        bytes = new byte[0];
        requestHeaders = vRequestHeaders;
        postData = vPostData;
    }

    /// <summary>
    /// 获取长度，Content-Type，Type
    /// </summary>
    /// <param name="vUrl"></param>
    /// <param name="onFinish"></param>
    /// <param name="onProgress"></param>
    public Http(string url, FinishAction onFinish = null, ProgressAction onProgress = null)
    {
        // With both callbacks given, the GET starts at once. Otherwise the instance only holds the
        // URL for a later GetHeadAsync or GetSizeAsync call, which is how HttpHelper.GetHeadInfo
        // uses it.
        Init(url);
        if (onFinish != null && onProgress != null)
        {
            DownloadDataAsync(onFinish, onProgress);
        }
    }



    /// <summary>
    /// 异步GET下载数据
    /// </summary>
    /// <param name="vUrl"></param>
    /// <param name="savePath"></param>
    /// <param name="appendFile"></param>
    /// <param name="onFinish"></param>
    /// <param name="onProgress"></param>
    public Http(string url, string savePath, bool appendFile = false, FinishAction onFinish = null, ProgressAction onProgress = null)
    {
        // This form always starts the download. A null or empty savePath still works but falls
        // into memory mode.
        Init(url, savePath);
        DownloadDataAsync(onFinish, onProgress, appendFile);
    }

    /// <summary>
    /// 异步POST提交数据
    /// </summary>
    /// <param name="vUrl"></param>
    /// <param name="vPostData"></param>
    public Http(string url, byte[] postData, Dictionary<string, string> headers = null)
    {
        // Nothing is sent here; the body and headers wait for UploadDataAsync.
        Init(url, null, postData, headers);
    }

    ~Http()
    {
        // Releases the body of a finished request without marking the request as canceled.
        DestroyWWW(false);
    }

    /// <summary>
    /// 异步GET下载数据
    /// </summary>
    /// <param name="onFinish"></param>
    /// <param name="onProgress"></param>
    void DownloadDataAsync(FinishAction onFinish = null, ProgressAction onProgress = null, bool appendFile = false)
    {
        // 设置全局委托初始化
        Singleton<GlobalDelegate>.Instance.Init();

        // Every later step of the download uses this socket, and it becomes the target of Pause,
        // Abort and the rate properties.
        httpSocket = HttpSocket.Create(new Uri(url));
        // 断点续传起点
        long position = 0;
        if (appendFile && File.Exists(savePath))
        {
            // A resume backs off one buffer from the end of the existing file and downloads that
            // tail again. For example, a 20000-byte file resumes at 11808, and a file of 8192
            // bytes or less restarts at 0.
            position = System.Math.Max(0, new FileInfo(savePath).Length - BUFF_SIZE);
        }

        // 填充Http的头请求
        if (requestHeaders != null)
        {
            foreach (KeyValuePair<string, string> header in requestHeaders)
            {
                httpSocket.Headers.Add(header.Key, header.Value);
            }
        }

        if (position > 0)
        {
            // Requests everything from the resume point onward with an open-ended range, for
            // example bytes=11808-.
            var range = System.String.Format("bytes={0}-", position);
            D.Log(range);
            httpSocket.Headers["Range"] = range;
        }

        // 发送异步下载请求
        httpSocket.GetResponseAsync((response) =>
        {
            try
            {
                // 返回下载头请求之后的响应
                responseHeaders = response.Headers;
                status = response.StatusCode;

                //状态码为200或者206返回正确
                if (status == HttpStatusCode.OK || status == HttpStatusCode.PartialContent)
                {
                    // 下载响应处理
                    status = HttpStatusCode.OK;
                    // Because 206 has just been folded into OK, later checks and the finish
                    // callback see OK for both codes.
                    using (Stream stream = response.GetResponseStream())
                    {
                        // 设置断点续传后的 Size,右边这行：position为0，size为contentLength
                        this.size = (int)(position + response.ContentLength);
                        // size holds the full file length, not just this response. Resuming at
                        // 11808 with a Content-Length of 8192 gives 20000; a fresh download has
                        // position 0, so size equals Content-Length.
                        D.Log("size: {0}", this.size);
                        // 未知长度时contentLength为-1
                        bool isChunked = (response.ContentLength == -1);
                        //Cache数据区域
                        byte[] cache = new byte[BUFF_SIZE];
                        // 当次下载的数据起点
                        bytesDownloaded = (int)position;
                        // 内存/文件模式开启下载
                        FileStream fileOutput = null;
                        // This applies in file mode only. In memory mode fileOutput stays null and
                        // TryWriteToFile skips it.
                        if (!isMemoryMode)
                        {
                            // 断点续传则在后面append，
                            if (appendFile && File.Exists(savePath))
                            {
                                // OpenWrite does not truncate, and seeking to position makes the
                                // resent tail overwrite the last bytes in place instead of being
                                // appended after them.
                                fileOutput = File.OpenWrite(savePath);
                                if (fileOutput.CanSeek)
                                {
                                    fileOutput.Position = position;
                                }
                            }
                            // 不然先删了文件，再从0开始写
                            else
                            {
                                if (File.Exists(savePath))
                                {
                                    // A fresh download deletes any old file first, because
                                    // OpenWrite alone would leave stale bytes beyond the new
                                    // length.
                                    File.Delete(savePath);
                                }
                                fileOutput = File.OpenWrite(savePath);
                            }
                        }

                        MemoryStream chunkedStream = null;
                        // An unknown length buffers everything in memory. In memory mode with a
                        // known length, each block is also mirrored here so the body can be
                        // returned at the end.
                        if (isChunked || isMemoryMode)
                        {
                            // 若是请求未知长度内容，则采用内存流的方式写入Http数据，然后最后统一写入
                            chunkedStream = new MemoryStream();
                        }

                        int bytesRead = 0;
                        try
                        {
                            D.Log("read start");
                            // lastReadTime anchors the rate limit below and is refreshed only
                            // after a limited read.
                            DateTime lastReadTime = DateTime.Now;
                            // The loop ends on cancel, on a lost connection, on a read of zero
                            // bytes, or by an exception that falls to the catch below.
                            while (!canceled && response.Connected && stream.CanRead)
                            {
                                // While paused, the connection stays open and nothing is read;
                                // canceled still ends the loop at the next check.
                                if (Pause)
                                {
                                    Thread.Sleep(100);
                                    continue;
                                }
                                bytesRead = stream.Read(cache, 0, BUFF_SIZE);
                                // 不存在下载数据时推出循环
                                if (bytesRead <= 0)
                                {
                                    break;
                                }

                                // 缓存数据
                                if (isChunked)
                                {
                                    //由于请求的总长度不一定知道，所以先将数据内存buffer直到结束；否则是文件的话，位置是不正确的
                                    chunkedStream.Write(cache, 0, bytesRead);
                                    bytesDownloaded += bytesRead;
                                    // Without a total length no real fraction can be computed, so
                                    // progress stays at 0.5 until the end sets it to 1.
                                    progress = 0.5f;
                                }
                                // 直接写入文件
                                else
                                {
                                    // With a known length, data goes to the file as it arrives, so
                                    // a cancel or failure part-way leaves a partial file on disk
                                    // until the checks below run.
                                    TryWriteToFile(fileOutput, cache, 0, bytesRead);
                                    if (chunkedStream != null)
                                    {
                                        chunkedStream.Write(cache, 0, bytesRead);
                                    }
                                    bytesDownloaded += bytesRead;
                                    // Progress includes resumed bytes. With 11808 bytes already on
                                    // disk, one 8192-byte block of a 20000-byte total gives 1.0.
                                    progress = (float)bytesDownloaded / size;
                                }

                                //回调进度
                                InvokeProgress(onProgress, progress, size, bytesDownloaded);
                                // 读取速度限制
                                if (downBytePerSec > 0)
                                {
                                    TimeSpan timeSpan = DateTime.Now - lastReadTime;
                                    // When no elapsed time is measured, the wait is skipped for
                                    // this block.
                                    if (timeSpan.TotalSeconds > 0)
                                    {
                                        // waiteTime is how much sooner than the limit allows the
                                        // bytes came: 8192 bytes at 100000 B/s take 81 ms, so a
                                        // read in 4 ms waits 77 ms, capped at 5000 ms.
                                        long waiteTime = (long)(bytesRead * 1000L / downBytePerSec - timeSpan.TotalMilliseconds);
                                        if (waiteTime > 0)
                                        {
                                            int time = (int)Math.Min(waiteTime, 5000);
                                            Thread.Sleep(time);
                                        }
                                        lastReadTime = System.DateTime.Now;
                                    }
                                }
                            }
                            // 下载数据字节数和本地数据字节数不符终中断
                            if (!isChunked && bytesDownloaded != size)
                            {
                                // A short known-length transfer ends here, including one stopped
                                // by Abort. It reports ResetContent and skips the file checks
                                // below, while the finally blocks still close the streams and fire
                                // onFinish.
                                status = HttpStatusCode.ResetContent;
                                error = string.Format("File is not complete, is expected to download {0} bytes, the actual download {1} bytes", size, bytesDownloaded);
                                return;
                            }

                            //读取数据结束，关闭网络流
                            D.Log("read end");
                            stream.Close();
                            D.Log("下载完成");

                            // contentLength为-1的情况，文件写入在最后，注意
                            if (isChunked)
                            {
                                // Chunked bodies reach the file only now, in a single write. size
                                // becomes the counted total because the header gave none.
                                this.bytes = chunkedStream.ToArray();
                                // memory mode
                                cache = null;
                                TryWriteToFile(fileOutput, this.bytes, 0, this.bytes.Length);
                                this.size = bytesDownloaded;
                            }
                            else
                            {
                                // memory mode
                                this.bytes = isMemoryMode ? chunkedStream.ToArray() : cache;
                                cache = null;
                            }

                            //保存路径，判断删除下载异常或从暂停中退出的文件
                            if (fileOutput != null)
                            {
                                //如果文件大小不匹配，删除本地文件
                                long saveFileSize = fileOutput.Length;
                                // The file on disk must match size exactly. A canceled or
                                // mismatched download is reported and its file deleted, so no
                                // partial file is left for a later append.
                                if (canceled || saveFileSize != this.size)
                                {
                                    if (canceled)
                                    {
                                        // RequestTimeout marks a cancel, which keeps it apart from
                                        // the size mismatch handled below.
                                        status = HttpStatusCode.RequestTimeout;
                                        error = string.Format("下载被取消! Path: {0}", savePath);
                                        D.LogError(error);
                                    }
                                    else
                                    {
                                        status = HttpStatusCode.PartialContent;
                                        error = string.Format("下载的文件不完整! 预期size: {0}, 实际size: {1}, Path: {2}", size, saveFileSize, savePath);
                                        D.LogError(error);
                                    }

                                    if (File.Exists(savePath))
                                    {
                                        D.Log("删除文件: {0}", savePath);
                                        File.Delete(savePath);
                                    }
                                }
                            }
                            //修改文件size大小
                            size = this.bytesDownloaded;
                            //设置进度为1
                            progress = 1f;
                        }
                        //try catch和finally避免异常中断时没有调用onFinish去调用该函数
                        catch (System.Exception ex)
                        {
                            // Read and write errors end as BadRequest with an empty body; the
                            // outer finally still delivers them to onFinish.
                            D.LogError("下载出现异常: error.message: {0}", ex.Message);
                            CloseStream(chunkedStream, fileOutput);
                            this.status = HttpStatusCode.BadRequest;
                            this.error = ex.Message;
                            this.bytes = new byte[0];
                        }
                        finally
                        {
                            //关闭网络流
                            CloseStream(chunkedStream, fileOutput);
                            cache = null;
                            // isDone is set here as well as in the outer finally; the text getter
                            // and DestroyWWW both depend on it.
                            isDone = true;
                        }
                    }
                }
                else
                {
                    // Any other status is kept as the server sent it, only error is filled in, and
                    // the body stays empty.
                    error = response.StatusDescription;
                }
            }
            catch (System.Exception ex)
            {
                // Failures outside the body read, such as reading the headers, also map to
                // BadRequest.
                this.status = HttpStatusCode.BadRequest;
                this.error = ex.Message;
                D.LogError(ex.StackTrace);
            }
            finally
            {
                // This runs for every outcome of the response handler, so each one queues a single
                // finish callback.
                response.Close();
                isDone = true;
                InvokeFinish(onFinish, status, bytes);
            }
        }, "GET");

    }

    //释放流
    static void CloseStream(MemoryStream memStream, FileStream fileStream)
    {
        // Failures while closing are logged, not thrown. On the error path this runs from both the
        // catch and the finally, and closing an already-closed MemoryStream or FileStream has no
        // effect.
        try
        {
            if (memStream != null)
                memStream.Close();
            if (fileStream != null)
                fileStream.Close();
        }
        catch (System.Exception e)
        {
            D.LogError(e);
        }
        finally
        {
            memStream = null;
            fileStream = null;
        }

    }
    /// <summary>
    /// Takes Content-Type and Content-Length from a HEAD request. onFinish is queued through the
    /// dispatcher again after GetHeadAsync's own dispatch, so it runs one dispatch later than the
    /// header callback.
    /// </summary>
    public void GetSizeAsync(System.Action<HttpStatusCode, string, int> onFinish = null)
    {
        // 设置全局委托初始化
        Singleton<GlobalDelegate>.Instance.Init();

        GetHeadAsync((header) =>
        {
            string type = header.Get("Content-Type");
            int length = header.Get<int>("Content-Length");
            Singleton<GlobalDelegate>.Instance.View.Attach(() =>
            {
                if (onFinish != null)
                {
                    onFinish(this.status, type, length);
                }
            });
        });
    }

    /// <summary>
    /// 异步获取头内容，不包含结果内容, 此方法只屏蔽 Mono 不能够获取 HTTP 头的情况，实际上标准组件还是可用的
    /// </summary>
    /// <param name="vOnFinish"></param>
    public void GetHeadAsync(Action<WebHeaderCollection> onFinish)
    {
        // 设置全局委托初始化
        Singleton<GlobalDelegate>.Instance.Init();

        // A HEAD response has no body, so only the headers, the status and Content-Length are
        // taken.
        httpSocket = HttpSocket.Create(new Uri(url));
        httpSocket.GetResponseAsync((response) =>
        {
            try
            {
                this.responseHeaders = response.Headers;
                this.status = response.StatusCode;
                // Only 200 counts as done. Any other code leaves isDone false and puts the
                // description into error.
                if (this.status == HttpStatusCode.OK)
                {
                    this.size = (int)response.ContentLength;
                    this.isDone = true;
                    this.progress = 1;
                }
                else
                {
                    D.LogError(response.StatusCode);
                    this.error = response.StatusDescription;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are only logged. The callback below still runs, and responseHeaders
                // keeps whatever value it had if reading the headers threw.
                D.LogError(ex);
            }
            finally
            {
                response.Close();
                // The callback runs for every outcome and receives only responseHeaders; callers
                // read status from this instance.
                Singleton<GlobalDelegate>.Instance.View.Attach(() =>
                {
                    if (onFinish != null)
                    {
                        onFinish(responseHeaders);
                    }
                });
            }
        }, "HEAD");
    }

    /// <summary>
    /// 异步POST提交数据 若data为空，默认传递内部数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="onFinish"></param>
    public void UploadDataAsync(byte[] datas = null, System.Action<HttpStatusCode> onFinish = null, string method = "POST")
    {
        // 设置全局委托初始化
        Singleton<GlobalDelegate>.Instance.Init();

        // Each call replaces any earlier socket, so rate and pause settings applied to an old
        // socket do not carry over.
        httpSocket = HttpSocket.Create(new Uri(url));
        // requestHeaders may be null, since the constructors that take no headers leave it null.
        if (requestHeaders != null)
        {
            foreach (KeyValuePair<string, string> header in requestHeaders)
            {
                httpSocket.Headers[header.Key] = header.Value;
            }
        }
        // The body is written to the stream taken from the response object only after the server's
        // status is known, and only a 200 leads to a write.
        httpSocket.GetResponseAsync((response) =>
        {
            try
            {
                this.responseHeaders = response.Headers;
                this.status = response.StatusCode;
                if (this.status == HttpStatusCode.OK)
                {
                    // An explicit datas takes precedence, and null falls back to the constructor's
                    // postData. If both are null, nothing is written and the call still ends as
                    // OK.
                    datas = datas ?? postData;
                    if (datas != null)
                    {
                        Stream dataStream = response.GetResponseStream();
                        if (dataStream != null && dataStream.CanWrite)
                        {
                            dataStream.Write(datas, 0, datas.Length);
                        }
                        else
                        {
                            D.LogError("网络流不可写");
                            // Failures are recorded on the response object and on this.status,
                            // which onFinish receives.
                            response.StatusCode = HttpStatusCode.ExpectationFailed;
                            response.StatusDescription = "网络流不可写";
                            this.status = HttpStatusCode.ExpectationFailed;
                            this.error = "网络流不可写";
                        }
                    }

                    this.isDone = true;
                    this.progress = 1;
                }
                else
                {
                    D.LogError(response.StatusCode);
                    this.error = response.StatusDescription;
                }
            }
            catch (System.Exception ex)
            {
                D.LogError(ex);
                // Any exception is reported as ExpectationFailed, with the exception message in
                // error.
                response.StatusCode = HttpStatusCode.ExpectationFailed;
                response.StatusDescription = "数据传输异常";
                this.status = HttpStatusCode.ExpectationFailed;
                this.error = ex.Message;
            }
            finally
            {
                response.Close();
                // onFinish receives status as it stands when the queued action runs.
                Singleton<GlobalDelegate>.Instance.View.Attach(() =>
                {
                    if (onFinish != null)
                    {
                        onFinish(status);
                    }
                });
            }
        }, method);
    }

    /// <summary>
    /// 异步POST提交数据 若data为空，默认传递内部数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="onFinish"></param>
    void UploadDataAsync(UploadAction onFinish = null, ProgressAction onProgress = null)
    {

        // A missing or empty body returns NoContent and empty text immediately, without making any
        // request.
        if (postData == null || postData.Length == 0)
        {
            onFinish(HttpStatusCode.NoContent, string.Empty);
            return;
        }
        // This path uses HttpWebRequest directly instead of HttpSocket, so the rate and pause
        // properties have no effect on it.
        HttpWebRequest request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
        request.Method = "POST";
        request.KeepAlive = true;
        request.Credentials = System.Net.CredentialCache.DefaultCredentials;

        if (requestHeaders != null)
        {
            foreach (KeyValuePair<string, string> header in requestHeaders)
            {
                request.Headers.Add(header.Key, header.Value);
            }
        }

        byte[] data = null;
        // ContentLength is taken from the stream length, which equals postData.Length.
        using (MemoryStream stream = new MemoryStream())
        {
            stream.Write(postData, 0, postData.Length);
            request.ContentLength = stream.Length;
            data = stream.GetBuffer();
        }

        // The body is written inside the request-stream callback, and the response is then read
        // synchronously on that same callback thread.
        request.BeginGetRequestStream(result =>
        {
            using (Stream stream = request.EndGetRequestStream(result))
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
            }

            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    return;
                }
                //返回内容
                D.Log(response.StatusCode);
                var text = String.Empty;
                status = response.StatusCode;
                // Only a 200 reads the response body as text, using StreamReader's default UTF-8
                // decoding rather than GetTextEncoder.
                if (status == HttpStatusCode.OK)
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            StreamReader sr = new StreamReader(stream);
                            text = sr.ReadToEnd();
                            stream.Close();
                        }
                    }
                    this.isDone = true;
                    this.progress = 1;
                }
                else
                {
                    this.error = response.StatusDescription;
                }
                response.Close();

                // onFinish is called directly on this thread, not through the GlobalDelegate
                // dispatcher.
                if (onFinish != null)
                {
                    onFinish(status, text);
                }
            }
        }, request);
    }

    /// <summary>
    /// code and bytes are captured when the action is queued, so later changes to status or bytes
    /// do not affect what this callback receives.
    /// </summary>
    void InvokeFinish(FinishAction action, HttpStatusCode code, byte[] bytes)
    {
        // 延迟到主线程分发委托，不然线程挂死
        Singleton<GlobalDelegate>.Instance.View.Attach(() =>
        {
            if (action != null)
            {
                action(code, bytes);
            }
        });
    }

    /// <summary>
    /// Values are captured per call, so each queued callback reports its own block even if more
    /// blocks arrive before it runs.
    /// </summary>
    void InvokeProgress(ProgressAction action, float progress, int totalSize, int finishSize)
    {
        // 延迟到主线程分发委托，不然线程挂死
        Singleton<GlobalDelegate>.Instance.View.Attach(() =>
        {
            if (action != null)
            {
                action(progress, totalSize, finishSize);
            }
        });
    }

    /// <summary>
    /// After a cancel, writes are dropped silently. Write errors are logged and rethrown, so the
    /// download's catch turns them into BadRequest.
    /// </summary>
    void TryWriteToFile(FileStream fileStream, byte[] buffer, int offset, int count)
    {
        if (canceled)
        {
            D.LogWarning("下载Abort, 忽略文件写入操作");
            return;
        }

        try
        {
            if (fileStream != null)
            {
                fileStream.Write(buffer, offset, count);
                fileStream.Flush();
            }
        }
        catch (System.Exception ex)
        {
            D.LogError(ex.StackTrace);
            throw;
        }
    }

    /// <summary>
    /// For example, "text/plain; charset=gbk; q=1" yields the text after '=', cut at ';' to "gbk".
    /// A name the platform does not know is logged and UTF-8 is used, as it is when the header or
    /// charset is missing.
    /// </summary>
    Encoding GetTextEncoder()
    {
        if (responseHeaders != null)
        {
            var contentType = responseHeaders.Get("CONTENT-TYPE");
            if (!string.IsNullOrEmpty(contentType))
            {
                int index = contentType.IndexOf("charset", System.StringComparison.OrdinalIgnoreCase);
                if (index > -1)
                {
                    int p1 = contentType.IndexOf('=', index);
                    if (p1 > -1)
                    {
                        var charsetName = contentType.Substring(p1 + 1).Trim().Trim('\'', '"').Trim();
                        int p2 = charsetName.IndexOf(';');
                        if (p2 > -1)
                        {
                            charsetName = charsetName.Substring(0, p2);
                        }

                        try
                        {
                            return System.Text.Encoding.GetEncoding(charsetName);
                        }
                        catch (System.Exception)
                        {
                            D.Log("Unsupported encoding: '" + charsetName + "'");
                        }
                    }
                }
            }
        }

        return System.Text.Encoding.UTF8;
    }

    /// <summary>
    /// 除数据外的小内存资源的清理工作
    /// </summary>
    void DestroyWWW(bool cancel)
    {
        // The body is dropped only once the request is done, so it stays in place while a download
        // may still assign or return it.
        canceled = cancel;
        if (isDone)
        {
            bytes = null;
        }
    }
}
