/*
 * Loads the lists that describe packaged and multilingual bundles. LoadLocalFileList fills
 * DownloadAssetUtil.FileSortPathsLocal, and LoadAtlasMultList runs after it to fill
 * UISpriteMult.DictMultLang from a downloaded index file. Outside the editor both use coroutines
 * on GlobalDelegate's view, so their finish callbacks run later. init routes UISpriteMult atlas
 * requests to ChkAtlas, which loads the atlas through ResourcesManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 加载外部(可读写区)资源的工具
/// </summary>
public class LoadFileExtUtil
{
	/// <summary> 清除所有缓存  </summary>
	public static void Clear() {
		UISpriteMult.Clear();
	}

	public static void init() {
		UISpriteMult.ActionLoadAtlasMult = ChkAtlas;
	}
	/// <summary>
	/// 异步加载所有文件列表
	/// </summary>
	public static void LoadLocalFileList(Action finish = null) {
		// The list is loaded once; while a download is still running it remains null, so another
		// call starts a second download.
		if (DownloadAssetUtil.FileSortPathsLocal == null) {
			// editor
			if (Application.platform == RuntimePlatform.WindowsEditor
				|| Application.platform == RuntimePlatform.OSXEditor) {

				List<string> assetbundleList = new List<string>();
				// In the editor the package folder is scanned directly and finish runs before this
				// method returns.
				List<string> list = FileTool.GetAllSubFilePaths(AssetPath.PackageBundlePath);
				foreach (string path in list) {
					string tempPath = path.Remove(0, AssetPath.PackageBundlePath.Length + 1);
					assetbundleList.Add(tempPath);
				}
				DownloadAssetUtil.FileSortPathsLocal = assetbundleList;

				if (finish != null) {
					finish();
				}
			} else {
				string url = PathExtensions.Combine(AssetUrl.PackageBundleUrl, "assetbundleList.txt");
				GlobalDelegate.Instance.View.StartCoroutine(AsyncLoadFileNames(url, (content) => {
					List<string> assetbundleList = new List<string>();
					// The file holds bundle paths separated by ';'; empty pieces are kept.
					string[] list = content.Split(';');
					foreach (string item in list) {
						assetbundleList.Add(item);
					}
					DownloadAssetUtil.FileSortPathsLocal = assetbundleList;
					if (finish != null) {
						finish();
					}
				} ));
			}
		} else {
			if (finish != null) {
				finish();
			}
		}
	}

	/// <summary>
	/// 异步加载所有多语言图集文件列表
	/// </summary>
	public static void LoadAtlasMultList(Action finish = null) {
		LoadLocalFileList(() => {
			// A non-empty map counts as already loaded, and its entries are not refreshed.
			if (UISpriteMult.DictMultLang.Count > 0) {
				if (finish != null) {
					finish();
				}
				return;
			}

			string url = AssetBundleLoader.GetBundleUrl("MultLang/Atlas/SpriteAtlasMultLangInfo.wyd");
			if (string.IsNullOrEmpty(url)) {
				if (finish != null) {
					finish();
				}
				return;
			}

			GlobalDelegate.Instance.View.StartCoroutine(AsyncLoadFileNames(url, (content) => {
				// Empty entries (after a closing ';', or from an empty download) are skipped.
				string[] list = content.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string item in list) {
					string[] str = item.Split('-');

					// Each entry is split on '-' with the second part as key: a-b stores
					// DictMultLang[b] = a; an entry without '-' throws.
					UISpriteMult.DictMultLang[str[1]] = str[0];
				}
				if (finish != null) {
					finish();
				}
			}));
		});
	}

	/// <summary>
	/// 异步加载文件内容
	/// </summary>
	private static IEnumerator AsyncLoadFileNames(string path, System.Action<string> finished) {
		WWW www = new WWW(path);
		if (www != null) {
			yield return www;
			if (www.isDone) {
				// The downloaded body is decoded as UTF-8 text for the caller's parser.
				string content = System.Text.Encoding.UTF8.GetString(www.bytes);
				if (finished != null) {
					finished(content);
				}
			}
		}
		www.Dispose();
		www = null;
	}

	public static void ChkAtlas(string multAtlas, Vector2 ImageSize, string spriteName, Action<UIAtlas, Vector2, string> finished) {
		Singleton<ResourcesManager>.Instance.CreatBaseMultAtlas(multAtlas, (bg, o) =>
		{
			// On a failed load finished is never called.
			if (bg == null || bg.BaseLoadObject == null) {
				return;
			}
			GameObject go = bg.BaseLoadObject as GameObject;
			UIAtlas uiAtlas = go.GetComponent<UIAtlas>();
			if (finished != null) {
				finished(uiAtlas, ImageSize, spriteName);
			}
		}, "", false, false, false);
	}
}
