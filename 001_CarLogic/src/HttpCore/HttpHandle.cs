using System;
using System.Net;

namespace HttpCore
{
    /// <summary>
    /// Caller-facing view of one HttpHelper download; the same instance is reused across retries,
    /// and each attempt gets a fresh Http from New. Pause and the rate cap carry over to it.
    /// </summary>
    public class HttpHandle
    {
        internal Http http;
        internal bool canceled;
        internal bool isDone;
        internal HttpStatusCode innerStatus = HttpStatusCode.OK;

        float maxProgress;
        bool pause;
        int bytePerSec;

        public int totalSize
        {
            get { return http == null ? 0 : http.size; }
        }

        public int upDownSize
        {
            get { return http == null ? 0 : http.bytesDownloaded; }
        }

        /// <summary>
        /// Never goes down across retries; realProgress is that of the current attempt.
        /// </summary>
        public float progress
        {
            get
            {
                maxProgress = Math.Max(maxProgress, realProgress);
                return maxProgress;
            }
        }

        public float realProgress
        {
            get { return http == null ? 0 : http.progress; }
        }

        public bool Pause
        {
            get { return pause; }
            set
            {
                pause = value;
                if (http != null)
                    http.Pause = value;
            }
        }

        public int downBytePerSec
        {
            get { return bytePerSec; }
            set
            {
                bytePerSec = value;
                if (http != null)
                    http.downBytePerSec = value;
            }
        }

        internal void New(HttpHelper.HttpConfig httpConfig)
        {
            canceled = false;
            isDone = false;
            http = new Http(httpConfig.Url, httpConfig.SavePath, httpConfig.AppendFile);
            http.Pause = pause;
            http.downBytePerSec = bytePerSec;
        }

        public void Cancel()
        {
            canceled = true;
            if (http != null)
                http.Abort();
        }

        public bool IsDownloadDone
        {
            get { return isDone || http == null || http.isDone || canceled; }
        }

        /// <summary>
        /// A status set by HttpHelper, such as GatewayTimeout, takes precedence over the transfer's.
        /// </summary>
        public HttpStatusCode Status
        {
            get { return innerStatus != HttpStatusCode.OK || http == null ? innerStatus : http.status; }
        }

        public string ErrMsg
        {
            get
            {
                switch (Status)
                {
                    case HttpStatusCode.OK:
                        return string.Empty;
                    case HttpStatusCode.GatewayTimeout:
                    case HttpStatusCode.RequestTimeout:
                        return UIText.Str("资源下载超时，请在良好的网络环境下载资源");
                    case HttpStatusCode.NotFound:
                        return UIText.Str("资源下载失败，网络地址不存在");
                    default:
                        return UIText.Str("当前网络不稳定, 是否重试?" + (EnvUtil.IsDebug() ? "\n[Debug版可见:" + http.error + "]" : string.Empty));
                }
            }
        }
    }
}
