using CarRaceGlobal;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LoginSceneUpdate : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives this scene object; within this class it is only read, for the log
	/// line written once the server list has been requested.
	/// </summary>
	private static bool _resourceExtType = false;
	public static bool ResourceExtType
	{
		get { return _resourceExtType; }
		set { _resourceExtType = value; }
	}

	private UIEventListener btnRepair;
	private UILabel versionLabel;
	private UISlider progressBar;
	private UILabel updateLabel;
	private UILabel fileSizeLabel;
	private UILabel percentLabel;
	private UILabel tipsLabel;
	[SerializeField]
	private GameObject gObjVersion;
	[SerializeField]
	private GameObject gObjVersionIsOld;
	[SerializeField]
	private GameObject gObjVersionIsNew;
	[SerializeField]
	private UIWrapTable wrapTable;
	[SerializeField]
	private UIPanel panelTex;
	[SerializeField]
	private GameObject nextTex;
	[SerializeField]
	private GameObject lastTex;
	/// <summary>
	/// Image addresses for the version-notice pages; the wrap table maps item indexes straight into
	/// this list.
	/// </summary>
	private List<string> urls = new List<string>();

	private const int CAR_LEFT_POS  = -600;
	private const int CAR_RIGHT_POS = 600;
	private float progress;
	private float lastProgress;
	private float startUpdateTime;

	[SerializeField]
	private bool IsTestShowVersionUI;

	private Action actionJumpLoginScene;

	public void InitNetworkTypeWatch()
	{
		// On a change to NetworkType.Monet, sets HttpUtil.HangUp to true and clears it again only
		// when the player closes the message box.
		NetworkWatcher.OnNetworkChange<LoginSceneUpdate>((networkType) => 
		{
			if (networkType == NetworkType.Monet)
			{
				HttpUtil.HangUp = true;
				
				string text = Singleton<UIText>.Instance.GetTextValue("UpdateResource_Qusition2");
				MsgBox.Show(text, MsgBoxType.OK_ONLY, (@event) => 
				{
					HttpUtil.HangUp = false;
				});
			}
		});
	}

	void Awake()
	{
		// Hooked up in Awake, before any call to UpdateWrapTable, so the first items built already
		// load their images.
		wrapTable.OnItemChange = OnItemChange;

		btnRepair = this.FindPath<UIEventListener>("BtnRepair");
		versionLabel = this.FindPath<UILabel>("VersionLabel"); 
		progressBar = this.FindPath<UISlider>("Progress");
		updateLabel = this.FindPath<UILabel>("UpdateLabel");
		fileSizeLabel = progressBar.FindPath<UILabel>("Backgrund/UpdateFileNum");
		percentLabel = progressBar.FindPath<UILabel>("Percent");
		tipsLabel = progressBar.FindPath<UILabel>("Tips");
		tipsLabel.text = string.Empty;

		InitUi();
		InitDwonloadCheck();
	}

	void InitUi()
	{
		string language = GameSetting.Instance.Lang.ToString();
		string env      = Singleton<GlobalData>.Instance.ZoneConfig.ZoneId;
		string version  = SystemInfoUtil.GetVersion();
		string resVersion = SystemInfoUtil.GetResVersion();
		string resExtVersion = SystemInfoUtil.GetResExtVersion();
		string ch       = bellera.BelleRaUtil.getInstance().getSDKchannelId();
		versionLabel.text = string.Format("Ver.{0} Res.{1} Env.{2} Ch.{3} {4}", version, resVersion, env, ch, language);
		versionLabel.gameObject.SetActive(false);

		progressBar.gameObject.SetActive(false);
		updateLabel.text = UIText.Str("正在检查版本信息...");
		percentLabel.text = "正在进入游戏 0%";
		progressBar.value = 0;
		ShowProgressBar();

		btnRepair.onClick = OnClickRepairButton;
	}

	private string strNewVersionFlag
	{
		get
		{
			return "NewVersion_" + SystemInfoUtil.GetVersionName();
		}
	}

	private bool ShouldShowNewVersionTex()
	{
		bool bShouldShowNewVersionTex = true;

		if (PlayerPrefs.HasKey(strNewVersionFlag))
		{
			bShouldShowNewVersionTex = false;
		}

		return bShouldShowNewVersionTex;
	}

	public void ResetNewVersionFlag()
	{
		if (PlayerPrefs.HasKey(strNewVersionFlag))
		{
			PlayerPrefs.DeleteKey(strNewVersionFlag);
		}
	}

	/// <summary>
	/// If there is no network, the alert's OK calls this method again as a retry, and Cancel quits
	/// the app.
	/// </summary>
	void InitDwonloadCheck()
	{
		// Runs first so that a repair requested in the previous session clears the old packages
		// before any download starts.
		DoDeleteZipFiles();

		NetworkType networkType = SystemInfoUtil.GetNetworkType();
		if (networkType == NetworkType.Error || networkType == NetworkType.Unavailable)
		{
			D.LogError("无网络, 网络状态: {0}", SystemInfoUtil.GetNetworkType());
			string text = Singleton<UIText>.Instance.GetTextValue("UpdateResource_Tips1");
			ShowAlert(text, InitDwonloadCheck, () => 
			{
				DataAmbush.OnEvent(AmbushEvent.ClickCancelDownload);
				Application.Quit();
			});

			return;
		}

		D.Log(">>>>>> 初始化下载流程 <<<<<<");
		actionJumpLoginScene = () => {
			D.Log("场景跳转到登录界面Login");
			Singleton<SceneManager>.Instance.SetScene(SceneId.Login);
			//预加载广告背景图
			List<AdvertVo> advertList = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ImageUrls;
			if (advertList != null && advertList.Count > 0)
			{
				HttpDownloadCaches.Data.PreLoadAdvert(advertList.ToArray());
			}

		};
		// Passed to UpdateManager as its finish callback and also called directly at the end of
		// this method.
		Action onLoaded = _.After(2, () =>
		{
			Singleton<GlobalDelegate>.Instance.View.Attach(() =>
			{
				ZoneConfig config = Singleton<GlobalData>.Instance.ZoneConfig;
				// An outdated version shows the old-version page with config.urlsNewVersion;
				// otherwise the new-version page shows only if the flag key is missing, and
				// setting the key stops it coming back.
				if (IsTestShowVersionUI || !config.IsVersionPassed || ShouldShowNewVersionTex())
				{
					List<string> urlList = new List<string>();
					if (!config.IsVersionPassed)
					{
						gObjVersionIsOld.SetActive(true);
						urlList.AddRange(config.urlsNewVersion);
					}
					else
					{
						if (IsTestShowVersionUI || ShouldShowNewVersionTex())
						{
							PlayerPrefs.SetInt(strNewVersionFlag, 1);
							gObjVersionIsNew.SetActive(true);
							if (!string.IsNullOrEmpty(config.urlNewVersion))
							{
								urlList.Add(config.urlNewVersion);
							}
						}
					}

					ShowNewVersionUI(urlList);

					HideProgressBar();
					// With the welcome panel switched off, the scene jump starts here, before the
					// wrap table below is filled.
					if (GlobalConfig.IsShowWelcome)
					{
						gObjVersion.SetActive(true);
					}
					else
					{
						OnJumpToLoginScene();
					}

					if (urls.Count > 0)
					{
						wrapTable.gameObject.SetActive(true);
						wrapTable.UpdateWrapTable(urls.Count, 0);
					}
				}
				else
				{
					D.Log("MsgBox.CacheMsgShow");
					MsgBox.CacheMsgShow(actionJumpLoginScene);
				}
			});
		});
		// Starts the 60-second countdown that FixedUpdate uses to show the repair button.
		startUpdateTime = Time.time;
		D.Log("LoginUpdate RequestServerList");
		Singleton<GlobalData>.Instance.ZoneConfig.RequestServerList(() =>
		{
			D.Log("Loading LoginUpdate ResourceExtType={0}", ResourceExtType);
			UpdateManager.Create(this).OnFinished(onLoaded).StartDwonload();
		});
		onLoaded();
	}

	#region Test
	public void ShowAlert(string msg, Action onClickOk = null, Action onClickCancel = null, string buttons = null, bool isRomNotEnough = false)
	{
		Action<MsgBoxEvent> onEvent = delegate (MsgBoxEvent @event)
		{
			if (@event == MsgBoxEvent.YES)
			{
				this.progressBar.gameObject.SetActive(false);
				if (onClickOk != null)
				{
					onClickOk();
				}
			}
			else if (onClickCancel != null)
			{
				onClickCancel();
			}
		};
		this.progressBar.gameObject.SetActive(false);
		DataAmbush.OnEvent(AmbushEvent.DownloadTipOpen, "isRomNotEnough", isRomNotEnough);
		if (buttons == null)
		{
			// A cancel callback turns on the OK_CANCEL layout. Any event other than YES runs
			// onClickCancel, if there is one.
			MsgBox.Show(msg, (!(onClickCancel != null)) ? MsgBoxType.OK_ONLY : MsgBoxType.OK_CANCEL, onEvent);
		}
		else
		{
			MsgBox.Show(msg, buttons, onEvent);
		}
	}
	#endregion Test

	public void UpdateLableText(string text)
	{
		updateLabel.gameObject.SetActive(true);
		updateLabel.text = text;
	}

	public void UpdatePercentLabel(float index, int totalCount)
	{
		// Example: index 0.5 and totalCount 1 give "50%" and a progress of 0.5.
		percentLabel.text = "正在进入游戏 " + (int)(index / totalCount * 100) + "%";
		progressBar.gameObject.SetActive(true);
		progress = index / totalCount;
	}

	public void UpdatePercentInfos(float downSize, float totalSize)
	{
		// Converts bytes to megabytes. Example: 5242880 of 10485760 shows "5.00M / 10.00M" and
		// 50%. A total of zero is never passed in, because UpdateManager uses UpdatePercentLabel
		// instead when totalsize is 0.
		float fDownSize = downSize / 1024 / 1024;
		float fTotalSize = totalSize / 1024 / 1024;
		fileSizeLabel.text = ColorPresets.FormatColor("[#13]{0}M[-] [#8]/ {1}M[-]", fDownSize.ToString("F2"), fTotalSize.ToString("F2"));
		percentLabel.text = "正在进入游戏 " + (fDownSize / fTotalSize * 100).ToString("F0") + "%";
		progressBar.gameObject.SetActive(true);
		progress = fDownSize / fTotalSize; 
	}

	void FixedUpdate()
	{
		// Drops are applied at once. Values of 0 or 1 and above are not capped. Between those,
		// each step can rise at most 0.1 above the last shown value: last 0.2 and new 0.8 give
		// 0.3. The capped value is written back into progress.
		if(lastProgress > progress)
		{
			lastProgress = progress;
		}
		if(progress < 1 && progress > 0)
		{
			progress = Mathf.Min(lastProgress + 0.1f, progress);
		}
		lastProgress = progress;
		progressBar.value = progress;

		// startUpdateTime stays 0 until the network check passes, so the button cannot appear
		// before the download flow has started.
		if (startUpdateTime > 0f && Time.time - startUpdateTime > 60f)
		{
			btnRepair.gameObject.SetActive(true);
		}
	}

	void OnClickRepairButton(GameObject go)
	{
		MsgBox.Show(UIText.Str("自助修复"), UIText.Str("LOGIN_UPDATE_DELETE_ZIP_FILES_TIPS"), UIText.Str("确定"), (@event) => 
		{
			if (@event == MsgBoxEvent.YES)
			{
				// Writes only the marker file. The actual deletion happens in DoDeleteZipFiles
				// during the next InitDwonloadCheck, after the restart.
				File.WriteAllText(PathExtensions.Combine(AssetPath.persistentDataPath, "deletezip"), "删除所有压缩包");
				SystemInfoUtil.RestartApp(200);
			}
		});
	}

	static private void DoDeleteZipFiles()
	{
		string filename = PathExtensions.Combine(AssetPath.persistentDataPath, "deletezip");
		if (File.Exists(filename))
		{
			List<string> files = new List<string>();

			if (Directory.Exists(AssetPath.DownloadBundlePathExt))
			{
				// Gathers zips from the three download folders, checking each one exists so that a
				// missing folder does not throw.
				string[] strFiles = Directory.GetFiles(AssetPath.DownloadBundlePathExt, "*.zip");
				files.AddRange(strFiles);
			}

			if (Directory.Exists(AssetPath.DownloadBundlePath))
			{
				string[] strFiles = Directory.GetFiles(AssetPath.DownloadBundlePath, "*.zip");
				files.AddRange(strFiles);
			}

			if (Directory.Exists(AssetPath.DownloadConfigPath))
			{
				string[] strFiles = Directory.GetFiles(AssetPath.DownloadConfigPath, "*.zip");
				files.AddRange(strFiles);
			}

			foreach (var file in files)
			{
				// Clears attributes such as read-only before deleting, so that File.Delete does
				// not fail on them.
				File.SetAttributes(file, FileAttributes.Normal);
				File.Delete(file);
			}

			// The marker is removed last so the cleanup runs once for each repair request.
			File.SetAttributes(filename, FileAttributes.Normal);
			File.Delete(filename);
		}
	}

	public void HideUpdateLabel()
	{
		updateLabel.gameObject.SetActive(false);
	}

	public void HideProgressBar()
	{
		if(progressBar.gameObject.activeSelf)
		progressBar.gameObject.SetActive(false);
	}

	public void ShowProgressBar()
	{
		if (!progressBar.gameObject.activeSelf)
			progressBar.gameObject.SetActive(true);
	}

	public void HideFileSizeLabel()
	{
		fileSizeLabel.text = string.Empty;
	}

	public void UpdateFileSizeLabel(string text)
	{
		fileSizeLabel.text = text;
	}

	public void UpdateTips()
	{
		tipsLabel.gameObject.SetActive(true);
		List<string> allTips = ResLoading.GetResLoadingTips();
		if (allTips.Count > 0)
		{
			tipsLabel.text = allTips[UnityEngine.Random.Range(0, allTips.Count)].Trim().Replace("\\n", "\n");
			// Re-runs itself every 5 seconds by method name, so renaming the method breaks the
			// loop. The loop stops once the tip list is empty.
			Invoke("UpdateTips", 5f);
		}
	}

	/// <summary>
	/// Index of the notice page now shown. Only OnMoveScrollView changes it; ShowNewVersionUI reads
	/// it to set the arrows.
	/// </summary>
	private int curIndex = 0;

	public void OnJumpToLoginScene()
	{
		actionJumpLoginScene();
	}

	public void OnBtnCancelClick()
	{
		D.LogError("======== cancel ");
		Application.Quit();
	}

	public void OnBtnConfrimClick()
	{
		D.LogError("======== confrim ");
		var zoneConfig = Singleton<GlobalData>.Instance.ZoneConfig;
		var packUrl    = zoneConfig.PackUrl;
		if (string.IsNullOrEmpty(packUrl))
		{
			MsgBox.ShowDebug("服务器没有配置Pack安装包地址!");
			SystemInfoUtil.OpenMarket();
			Application.Quit();
		}
		else
		{
			Application.OpenURL(packUrl);
		}
	}

	public void OnNextTex()
	{
		OnMoveScrollView(1);
	}

	public void OnLastTex()
	{
		OnMoveScrollView(-1);
	}


	private bool closeClick = false;

	void OnMoveScrollView(int offsetIndex)
	{
		// Blocks further clicks until the spring move ends, so each click moves exactly one page.
		if (closeClick)
		{
			return;
		}

		closeClick = true;

		curIndex += offsetIndex;
		lastTex.SetActive(true);
		nextTex.SetActive(true);

		// Arrows hide at the first and last page. curIndex itself is not clamped, so it depends on
		// the hidden arrows.
		if (curIndex == 0)
		{
			lastTex.SetActive(false);
		}

		if (curIndex >= urls.Count - 1)
		{
			nextTex.SetActive(false);
		}

		// The panel moves against the click direction: Next (offset 1) slides it left by one item
		// width.
		var offset = new Vector3(-offsetIndex * wrapTable.itemWidth, 0, 0);
		var targetPos = offset + panelTex.transform.localPosition;

		var sp = SpringPanel.Begin(panelTex.cachedGameObject, targetPos, 13);
		sp.onFinished = () =>
		{
			closeClick = false;
		};
	}

	private void ShowNewVersionUI(List<string> urlList)
	{
		urls.Clear();
		urls.AddRange(urlList.ToArray());
		lastTex.SetActive(true);
		nextTex.SetActive(true);

		// With an empty list, Count - 1 is -1, so the next arrow hides as well.
		if (curIndex == 0)
		{
			lastTex.SetActive(false);
		}

		if (curIndex >= urls.Count - 1)
		{
			nextTex.SetActive(false);
		}
	}

	private void OnItemChange(int index, Transform tran)
	{
		var url = urls[index];
		var texVC = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
		// Clears any old image first, so a reused wrap item does not keep showing a previous page
		// while its new image loads.
		texVC.OwnTexture.mainTexture = null;

		HttpUtil.LoadImageFromCacheOrDownload(url, (tex) =>
		{
			// The load finishes asynchronously; the Unity null checks skip assigning after this
			// object has been destroyed.
			if (this != null && gameObject != null && tex != null)
			{
				texVC.OwnTexture.mainTexture = tex;
			}
		});
	}


}
