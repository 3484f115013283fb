/*
 * Wraps one Unity WWW request so the download coroutine can build it, poll it and classify how it
 * ended. New builds the request from a request config and may be called again on the same handle
 * for a retry, so the reported progress, the flags and innerStatus carry over between attempts.
 * The coroutine polls realProgress and IsDownloadDone and sets isDone, canceled or innerStatus to
 * stop the loop. Status and ErrMsg then turn the WWW error text into an HttpStatus and a user
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HttpHandle
{
    internal WWW www;
    internal bool canceled;
    internal bool isDone;
    internal HttpStatus innerStatus;
    
    /// <summary>
    /// Only the upload size: it is the PostData length, or 0 for every other request, so downloads
    /// report 0 here.
    /// </summary>
    public int totalSize { get; internal set; }

    public int upDownSize
    {
        // Scales the monotonic progress by the upload size, e.g. progress 0.5 with a 1000-byte
        // body gives 500.
        get { return (int)(progress * totalSize); }
    }

    internal void New(HttpUtil.HttpConfig httpConfig)
    {
        var postData = httpConfig.PostData;
        var postText = httpConfig.PostText;

        WWW newWww;
        // Picks the request form by precedence: a binary body first, then non-empty text, then
        // custom headers alone (an empty-body POST), and otherwise a plain GET.
        if (postData != null)
        {
            var headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/octet-stream";
            headers["Content-Transfer-Encoding"] = "Binary";
            headers["Content-Length"] = postData.Length.ToString();
            // Config headers are copied after the defaults, so a caller can override Content-Type
            // or the other defaults.
            httpConfig.WriteHeaders(headers);
            newWww = new WWW(httpConfig.Url, postData, headers);
        }
        else if(!string.IsNullOrEmpty(httpConfig.PostText))
        {
            var data = System.Text.Encoding.UTF8.GetBytes(postText);
            var headers = new Dictionary<string, string>();
            if (httpConfig.IsWwwForm)
            {
                headers["Content-Type"] = "application/x-www-form-urlencoded";
            }
            else
            {
                headers["Content-Type"] = "text/plain";
            }
            headers["Content-Transfer-Encoding"] = "identity";
            headers["Content-Length"] = data.Length.ToString();
            httpConfig.WriteHeaders(headers);
            newWww = new WWW(httpConfig.Url, data, headers);
        }
        else if (httpConfig.Headers != null)
        {
            var headers = new Dictionary<string, string>();
            httpConfig.WriteHeaders(headers);
            newWww = new WWW(httpConfig.Url, new byte[0], headers);
        }
        else
        {
            newWww = new WWW(httpConfig.Url);
        }

        // Clears the flag the coroutine set on a failed attempt, so a retried handle is not seen
        // as finished at once.
        isDone = false;
        www = newWww;
        totalSize = postData == null ? 0 : postData.Length;
    }

    private const string TIME_OUT_MSG = "The request timed out";
    private const string URL_NOT_FOUND = "404";
    private const string FILE_NOT_FOUND = "Couldn't open file";
    private const string COULD_NOT_CONNECT_HOST = "couldn't connect to host";
    private const string EXCEPTION_JAVA = "java";
    private const string CONNECT_RESET_JAVA = "ECONNRESET"; //An existing connection was forcibly closed by the remote host.
    private const string NETWORK_ERR_JAVA = "Network is unreachable";
    private const string FILE_NOT_FOUND_JAVA = "FileNotFound";
    private const string SERVER_ERROR = "500";

    /// <summary>
    /// Highest progress seen across all attempts on this handle; it is not reset in New.
    /// </summary>
    private float maxProgress;

    /// <summary>
    /// Never decreases, so a retry that restarts its WWW from 0 does not make the reported progress
    /// jump back.
    /// </summary>
    public float progress
    {
        get
        {
            if (www == null)
            {
                return maxProgress;
            }
            maxProgress = Math.Max(maxProgress, www.progress);
            return maxProgress;
        }
    }

    /// <summary>
    /// The raw progress of the current WWW, used by the coroutine to detect stalls, where a drop
    /// after a retry must be visible.
    /// </summary>
    public float realProgress
    {
        get
        {
            if (www == null)
            {
                return 0;
            }
            return www.progress;
        }
    }

    public bool IsDone()
    {
        return isDone || (www != null && www.isDone);
    }

    public void Cancel()
    {
        canceled = true;
    }

    /// <summary>
    /// Ends the coroutine's polling loop on completion, on any WWW error, on cancellation, or when
    /// no request exists.
    /// </summary>
    public bool IsDownloadDone
    {
        get
        {
            return isDone || www == null || www.isDone || !string.IsNullOrEmpty(www.error) || canceled;
        }
    }

    /// <summary>
    /// The checks run in order and the first match wins. For example, "404 Not Found" gives
    /// NotFound, "couldn't connect to host" gives Timeout, and any other non-empty error gives
    /// Failure.
    /// </summary>
    public HttpStatus Status
    {
        get
        {
            if (innerStatus != HttpStatus.Success)
            {
                return innerStatus;
            }
            var error = www.error;
            if (string.IsNullOrEmpty(error))
            {
                return HttpStatus.Success;
            }
            if (error.Contains(COULD_NOT_CONNECT_HOST))
            {
                return HttpStatus.Timeout;
            }
            if (error.StartsWith(TIME_OUT_MSG))
            {
                return HttpStatus.Timeout;
            }
            if (error.StartsWith(URL_NOT_FOUND))
            {
                return HttpStatus.NotFound;
            }
            if (error.StartsWith(FILE_NOT_FOUND))
            {
                return HttpStatus.NotFound;
            }
            if (error.Contains(FILE_NOT_FOUND_JAVA))
            {
                return HttpStatus.NotFound;
            }
            
            if (error.Contains(CONNECT_RESET_JAVA))
            {
                return HttpStatus.Failure;
            }
            if (error.StartsWith(SERVER_ERROR))
            {
                return HttpStatus.Failure;
            }
            return HttpStatus.Failure;
        }
    }

    public string ErrMsg
    {
        get
        {
            // A bad or unknown network type takes priority over the request status when choosing
            // the message.
            if(SystemInfoUtil.GetNetworkType() == NetworkType.Error ||  SystemInfoUtil.GetNetworkType() == NetworkType.Unknown)
            {
                return UIText.Str("网络异常, 请在良好的网络环境下重试!");
            }

            switch (Status)
            {
                case HttpStatus.Success:
                    return string.Empty;
                case HttpStatus.Timeout:
                    return UIText.Str("资源下载超时，请在良好的网络环境下载资源");
                case HttpStatus.NotFound:
                    return UIText.Str("资源下载失败，网络地址不存在");
                default:
                    // Debug builds append the raw WWW error to the generic retry message.
                    return UIText.Str("当前网络不稳定, 是否重试?" + (EnvUtil.IsDebug() ?  "\n[Debug版可见:"+www.error+"]" : string.Empty));
            }
        }
    }
}
