/*
 * Runs the login scene's config download. On init it checks device memory and network
 * reachability, then loads config data while a progress bar and label track the files loaded. When
 * loading is done it hides itself, shows the login notice and starts resource loading. While the
 * object is active, Update acts as a watchdog: it repeats an unstable-network toast every 10
 * seconds and, after 60 seconds, opens a dialog that quits the game. The timers are armed in
 * CheckSystemEnv, which OnInit runs before any Update, and deactivating the object on finish stops
 * Update and so the watchdog.
 */
using UnityEngine;
using CarRaceGlobal;

public class LoginDownLoadCtrl : UIBase 
{
    public LoginSceneCtrl SceneCtrl;
	private UISlider centerAnchor;
	private UILabel labelUpdate;

    private float endTime;
    private float endFileTime;
    /// <summary>
    /// Seconds before the quit dialog opens; fileTime is the interval at which the toast repeats.
    /// </summary>
    private const float netTime = 60f;
    private const float fileTime = 10f;
    private bool isCheckTime = true;
    /// <summary>
    /// Keeps the quit dialog from being opened again every frame while one is already showing.
    /// </summary>
    private bool msgShowing = false;

	public override void OnInit ()
	{
		centerAnchor = this.FindPath<UISlider>("CenterAnchor");
		labelUpdate = this.FindPath<UILabel>("LabelUpdate");
        StartDownload();
	}

	public override void OnRelease ()
	{
	}

    void Update()
    {
        if (Time.time > endFileTime && isCheckTime)
        {
            // Re-arming endFileTime makes the toast repeat every fileTime seconds instead of every
            // frame.
            endFileTime = Time.time + fileTime;
            Toast.MakeText(UIText.Str("SYSTEM_NETWORK_UNSTABLE"), 2f, ToastMark.correct);
        }

        if (Time.time > endTime && isCheckTime && !msgShowing)
        {
            msgShowing = true;
            // 网络不佳稍后重试, 点击确认退出游戏
            MsgBox.Show(UIText.Str("SYSTEM_NETWORK_UNSTABLE2"), MsgBoxType.OK_ONLY, msg => 
            {
                msgShowing = false;
                Application.Quit();
            });
        }
    }

    public void StartDownload()
    {
        if (!CheckSystemEnv())
        {
            return;
        }

        // next() is called only inside the InitConfig completion callback, so OnDownLoadFinished
        // runs after config loading ends, not right after LoadConfigData returns.
        Async.Start()
              .Then((next) =>
              {
                  Singleton<GlobalManager>.Instance.LoadConfigData();
                  Singleton<GlobalData>.Instance.InitConfig(() =>
                  {
                      D.LogWarning("SceneLogin >> On Download Finish");
                      NGUITools.SetActive(gameObject, false);
                      SceneCtrl._loginNotice.Visable = true;
                      if (!GlobalConfig.IsShowLoginNotice)
                      {
                          SceneCtrl._loginNotice.PlayHideTween();
                      }

                      OnDownloadFinish();
                      next();
                  }, OnLoadProgress);
              })
              .Then(OnDownLoadFinished);
    }

    private void OnDownloadFinish()
    {
        labelUpdate.text = UIText.Str("配置文件加载完毕!");

        centerAnchor.value = 1f;
    }

    void OnLoadProgress(int totalSize, int downSize, int totalNum, int downNum)
    {
        // Guards the division. For example, 3 of 12 files gives a slider value of 0.25 and the
        // label 3/12, and the bar and label become visible on the first such report.
        if (totalNum > 0)
        {
            centerAnchor.value = (float)downNum / (float)totalNum;
            labelUpdate.text = string.Format(UIText.Str("正在加载配置文件: ") + "{0}/{1}", downNum, totalNum);

            centerAnchor.gameObject.SetActive(true);
            labelUpdate.gameObject.SetActive(true);
        }
    }

    bool CheckSystemEnv()
    {
        // systemMemorySize is in megabytes. Clearing isCheckTime on either failure keeps the
        // Update watchdog from stacking a second quit dialog on top of this one.
        if (SystemInfo.systemMemorySize <= 700)
        {
            isCheckTime = false;
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("PhonePermanceTooLow"), MsgBoxType.OK_ONLY, msg =>
            {
                Application.Quit();
            });
            return false;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            isCheckTime = false;
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("SYSTEM_NETWORK_UNSTABLE2"), MsgBoxType.OK_ONLY, msg =>
            {
                Application.Quit();
            });
            return false;
        }

        endTime = Time.time + netTime;
        endFileTime = Time.time + fileTime;
        // When bDownload is false the watchdog stays off, even though both timers were set above.
        isCheckTime = GlobalConfig.bDownload;
        return true;
    }

    void OnDownLoadFinished()
    {
        D.Log("LoginDownLoadCtrl.OnDownLoadFinished");
        ResLoading.Instance.Init();
    }
}
