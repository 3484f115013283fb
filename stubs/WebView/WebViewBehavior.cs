// Stand-in for the Kogarasi unity-webview plug-in (not rebuilt): keeps the URL, visibility and margins; no page is ever shown.
using UnityEngine;

namespace Kogarasi.WebView
{
    public class WebViewBehavior : MonoBehaviour
    {
        public string Url { get; private set; }
        public bool Visible { get; private set; }
        public int[] Margins { get; private set; }

        public void LoadURL(string url) { Url = url; }
        public void SetVisibility(bool visibility) { Visible = visibility; }
        public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }

        // The callback is the game's IWebViewCallback: with no browser here it hears the loaded page fail.
        public void setCallback(object callback)
        {
            if (callback != null && Url != null)
            {
                callback.GetType().GetMethod("onLoadFail").Invoke(callback, new object[] { Url });
            }
        }
    }
}
