/*
 * Shows a native web view of GlobalConfig.WebURL while this object is enabled and hides it when
 * disabled. Each enable reloads the URL with a fresh logging callback, and a failed load also
 * shows a toast.
 */
using UnityEngine;
using Kogarasi.WebView;

public class WebViewCtrl : MonoBehaviour {

	private WebViewBehavior webview = null;
	private WebViewCallbackTest m_callback;
	
	void Start()
	{
	}
	
	void OnEnable()
	{
		ShowWebView ();
	}
	
	void OnDisable()
	{
		// Relies on ShowWebView having set webview during OnEnable.
		webview.SetVisibility (false);
	}

    //显示web
    void ShowWebView()
    {
		m_callback = new WebViewCallbackTest ();
		webview = transform.Find("RootWebView/WebView").GetComponent<WebViewBehavior>();
		if (webview != null)
		{
			D.Log ("webView URL: " + GlobalConfig.WebURL);
			webview.LoadURL (GlobalConfig.WebURL);
			
			//浏览器显示
			webview.SetVisibility(true);

			//浏览器实际区域内容(全屏及与分享栏对齐)
			webview.SetMargins(50, 50, 130, 50);
			webview.setCallback (m_callback);

		}
    }

    public void OnCloseWebView()
    {
        // Deactivating triggers OnDisable, which hides the web view.
        gameObject.SetActive(false);
    }
}


internal class WebViewCallbackTest : IWebViewCallback
{
	#region IWebViewCallback implementation
	public void onLoadStart (string url)
	{
		D.Log ("web call onLoadStart : " + url);
	}
	public void onLoadFinish (string url)
	{
		D.Log ("web call onLoadFinish : " + url);
	}
	public void onLoadFail (string url)
	{
		D.Log ("web call onLoadFail : " + url);
		// Only a failed load is shown to the player; start and finish are only logged.
		Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_LOADFAILD"),1f,ToastMark.correct);
	}
	#endregion
}
