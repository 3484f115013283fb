/*
 * A callback contract for web view page loads: start, finish and failure, each given the URL.
 */
namespace Kogarasi.WebView
{
	using UnityEngine;

	public interface IWebViewCallback {
		void onLoadStart(string url);
		void onLoadFinish(string url);
		void onLoadFail(string url);
	}
}
