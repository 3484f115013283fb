/*
 * Runs the login screen. In SDK builds it subscribes to the SDK's login success, failure and
 * cancel events, and starts a background thread that uploads the tail of the log file after a
 * delay. On the login button it either replays a pending account switch or asks the SDK to log in.
 * Non-SDK builds, and entries flagged by isNotRelogin, show GoLoginScene at once on enable.
 * Success, including guest login, requests the server list and shows GoLoginScene after 1.5
 * seconds; every outcome calls StopSubmitLogs, so a still-waiting upload is dropped.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;

public class UIUserLogin : MonoBehaviour
{
	public GameObject GoLoginScene;
	public GameObject RootTween;
	/// <summary>
	/// Static so the worker thread and every instance share them: logSubmitting blocks a second
	/// upload thread while one is pending, and logSubmitCanceled, set by StopSubmitLogs, makes a
	/// pending upload return without sending.
	/// </summary>
	static bool logSubmitCanceled, logSubmitting;
    /// <summary>
    /// Set only by CoUiReadyDelay, which Awake starts only on its SDK path, so login and guest
    /// clicks are ignored until one second after Awake.
    /// </summary>
    private bool _isUIInited;

    /// <summary>
    /// Awake runs before OnEnable, so both see the same value before OnEnable resets it to false,
    /// limiting it to one entry.
    /// </summary>
    private static bool _isNotRelogin;
    public static bool isNotRelogin {
        get { return _isNotRelogin; }
        set { _isNotRelogin = value; }
    }


    IEnumerator CoUiReadyDelay()
    {
        yield return new WaitForSeconds( 1f );
        _isUIInited = true;
    }

    public void Awake()
    {
        D.Log("UIUserLogin.Awake  isNotRelogin:{0}", isNotRelogin.ToString());
		GoLoginScene.SetActive(false);

        if ( !EnvUtil.IsSdk() || isNotRelogin)
        {
            UpdataUI();
            return;
        }

        StartCoroutine(CoUiReadyDelay());

        // Removing before adding keeps each handler attached to the SDK events only once.
        CommonSdkInstance.Instance.OnSDKLoginSuccess -= OnSDKLoginSuccess;
        CommonSdkInstance.Instance.OnSDKLoginFailed  -= OnSDKLoginFailed;
        CommonSdkInstance.Instance.OnSDKLoginCancel  -= OnSDKLoginCancel;
        CommonSdkInstance.Instance.OnSDKLoginSuccess += OnSDKLoginSuccess;
        CommonSdkInstance.Instance.OnSDKLoginFailed  += OnSDKLoginFailed;
        CommonSdkInstance.Instance.OnSDKLoginCancel  += OnSDKLoginCancel;

        UpdataUI();
    }


	private void UpdataUI()
	{

	}

	public void OnDestroy()
    {
		CommonSdkInstance.Instance.OnSDKLoginSuccess -= OnSDKLoginSuccess;
		CommonSdkInstance.Instance.OnSDKLoginFailed -= OnSDKLoginFailed;
		CommonSdkInstance.Instance.OnSDKLoginCancel -= OnSDKLoginCancel;
    }

    public void GotoEnterGame( float delay = 0f )
    {
        StartCoroutine(CoGotoEnterGame(delay));
    }

    // [--#only--sdk]
    IEnumerator CoGotoEnterGame( float delay )
    {
        // OnEnable passes no delay and enters at once; a login success passes 1.5 seconds, covered
        // by a loading indicator.
        if (delay > 0f)
        {
            Loading.ShowSimple(-1f, true);

            yield return new WaitForSeconds(delay);

            Loading.DismissSimple();
        }
        // Cancels a log upload that is still waiting, since the login scene is now shown.
        StopSubmitLogs();

		GoLoginScene.SetActive(true);
		RootTween.SetActive(false);
    }

    // [--#only--sdk]
    // 第三方登陆取消
    private void OnSDKLoginCancel()
    {
		StopSubmitLogs();
    }

    // [--#only--sdk]
    // 第三方登陆失败
    private void OnSDKLoginFailed()
    {
		StopSubmitLogs();
    }

    // [--#only--sdk]
    // 第三方登陆成功
    private void OnSDKLoginSuccess(string uid, string ciphertext)
    {
        GotoEnterGame(1.5f);
		Singleton<LoginUtily>.Instance.GetServerList(uid ,(success) => D.Log("请求服务器列表结果：" + success + "加载最近服务器成功，进入登录界面"));
    }

    private static bool _isFirstLogin = true;

    public void OnEnable()
    {
        D.Log("UIUserLogin.OnEnable  isNotRelogin:{0}", isNotRelogin.ToString());

        // 重新登陆或非sdk渠道
        if (!EnvUtil.IsSdk() || isNotRelogin)
        {
            // Cleared after use so the next activation in an SDK build goes through the SDK login
            // again.
            isNotRelogin = false;
            GotoEnterGame();
        }
        else
        {
            DataAmbush.OnEvent(AmbushEvent.EnterSdkLoginScene);

            if (!logSubmitting)
            {
                logSubmitting = true;
                logSubmitCanceled = false;

                // Thread.Sleep takes milliseconds, so the configured delay is in milliseconds with
                // a floor of 3: a value of 2000 waits 2000 ms, and 0 waits 3 ms.
                int submitDelay = Math.Max(3, Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.LogSubmitDelay);
                new Thread(() =>
                {
                    Thread.Sleep(submitDelay);
                    SubmitLogs();
                    logSubmitting = false;
                }).Start();
            }
        }


        if(_isFirstLogin)
        {
            _isFirstLogin = false;
        }
    }

    public void OnLoginClick()
    {
        if ( !_isUIInited )
        {
            return;
        }

        var zone = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig;
        // A closed zone shows its message and refreshes the server list behind a loading indicator
        // instead of logging in.
        if (zone.Closed)
        {
            Toast.MakeText(zone.CloseMsg, 2f, ToastMark.correct);
            Loading.ShowSimple(-1f, true);
            Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.RequestServerList(Loading.DismissSimple);
            return;
        }

        ShowSDKLoginUI();
    }

    IEnumerator CoShowGuestUI()
    {
        yield return new WaitForSeconds( 2f );
        OnGuestClick();
    }

    public void OnGuestClick()
    {
        D.Log("OnGuestClick 1");

        if ( !_isUIInited )
        {
            return;
        }

        D.Log("OnGuestClick 2");

        var zone = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig;
        if (zone.Closed)
        {
            Toast.MakeText(zone.CloseMsg, 2f, ToastMark.correct);
            Loading.ShowSimple(-1f, true);
            Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.RequestServerList(Loading.DismissSimple);
            return;
        }

        D.Log("OnGuestClick 3");

        DdfcSdkInstance.Instance.SdkLoginMode = SdkLoginMode.GuestAccount;
        // The guest uid is a fixed prefix plus the device ID; UID_NoPrefix keeps the bare device
        // ID.
        DdfcSdkInstance.Instance.Uid = "_Ixtarix" + SystemInfoUtil.GetDeviceID();

        AccountUtil.UID = DdfcSdkInstance.Instance.Uid;
        AccountUtil.UID_NoPrefix = SystemInfoUtil.GetDeviceID();
        // 没有token  请求token用当前为登陆状态判断  不要随意修改
        AccountUtil.Token = string.Empty;

        // Guest login reuses the SDK success path with an empty ciphertext, so it also waits 1.5
        // seconds and requests the server list for the guest uid.
        OnSDKLoginSuccess(DdfcSdkInstance.Instance.Uid, string.Empty);
    }

    void ShowSDKLoginUI()
    {
        StartCoroutine( CoShowSDKLoginUI() );
    }

    // [--#only--sdk]
    IEnumerator CoShowSDKLoginUI()
    {
        Loading.ShowSimple(-1f,true);

        yield return new WaitForSeconds(0.2f);

        Loading.DismissSimple();

        if(EnvUtil.IsSdk())
        {
            // A pending quick account switch is treated as an immediate success with the stored
            // uid, clearing the switch flag instead of opening the SDK login.
            if(CommonSdkInstance.Instance.IsQuickSwitchAccount)
            {
                D.Log("Is Switch Account:" + QuickSdkInstance.Instance.IsSwitchAccount);
                NetManager.Instance.setbEntrySDK(false);
                QuickSdkInstance.Instance.IsSwitchAccount = false;

                OnSDKLoginSuccess(QuickSdkInstance.Instance.Uid, string.Empty);
            }
            else if (CommonSdkInstance.Instance.IsPPSwitchAccount)
            {
                D.Log("Is PP Switch Account:" + DdfcSdkInstance.Instance.IsSwitchAccount);
                NetManager.Instance.setbEntrySDK(false);
                DdfcSdkInstance.Instance.IsSwitchAccount = false;

                // Builds a login result whose ResultMessage holds the uid and token object as a
                // JSON string, and passes it to OnLogin.
                SimpleJSON.JSONClass jcResult = new SimpleJSON.JSONClass();
                jcResult["ReturnType"] = "LoginSuccess";
                SimpleJSON.JSONClass jcResultMessage = new SimpleJSON.JSONClass();
                jcResultMessage["uid"] = DdfcSdkInstance.Instance.Uid;
                jcResultMessage["token"] = DdfcSdkInstance.Instance.token;
                jcResult["ResultMessage"] = jcResultMessage.ToString();

                DdfcSdkInstance.Instance.OnLogin(jcResult.ToString());
            }
            else
            {
                // The outcome arrives through the success, failure and cancel events subscribed in
                // Awake.
                DataAmbush.OnEvent(AmbushEvent.SdkBeginLogin);
                CommonSdkInstance.Instance.Login();
            }
        }
    }

    public static void StopSubmitLogs()
    {
        logSubmitCanceled = true;
    }

    static void SubmitLogs()
    {
        if (logSubmitCanceled)
            return;

        int submitOpen = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.LogSubmitOpen;
        string submitUrl = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.LogSubmitUrl;
        int submitSizeLimit = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.LogSubmitSize;

        // A LogSubmitOpen of 1 uploads through AliyunUtil, any other positive value posts to
        // LogSubmitUrl if it is set, and 0 or below sends nothing.
        if (submitOpen > 0 && File.Exists(LoggerWritter.LogPath))
        {
            using (FileStream file = File.OpenRead(LoggerWritter.LogPath))
            {
                if (submitOpen == 1)
                {
                    // Only the tail of the log is sent: with a limit of 65536 and a 200000-byte
                    // file, reading starts at 134464; a 1000-byte file is sent whole.
                    long submitSize = Math.Min(submitSizeLimit, file.Length);
                    if (submitSize <= 0)
                        return;

                    byte[] data = new byte[submitSize];
                    file.Position = file.Length - submitSize;
                    file.Read(data, 0, (int)submitSize);

                    string remoteFile = PathExtensions.Combine(new string[] { "Login", SystemInfoUtil.GetDeviceID(),
                                                      Path.GetFileName(LoggerWritter.LogPath) });
                    // The tail goes to a temporary file beside the log, which is deleted after the
                    // upload whether it succeeds or fails.
                    string tmpFile = LoggerWritter.LogPath + ".sdk.up";
                    File.WriteAllBytes(tmpFile, data);
                    AliyunUtil.Instance.Upload("Logs", remoteFile, tmpFile, (code) =>
                    {
                        if (code == AliYunRepCode.SUCCESS)
                        {
                            D.Log("点击开始游戏前置日志上报成功");
                            FileTool.Delete(tmpFile);
                        }
                        else
                        {
                            D.LogError("点击开始游戏前置日志上报失败!");
                            FileTool.Delete(tmpFile);
                        }
                    });
                }
                else
                {
                    if (!string.IsNullOrEmpty(submitUrl))
                    {
                        long submitSize = Math.Min(submitSizeLimit, file.Length);
                        if (submitSize <= 0)
                            return;

                        byte[] data = new byte[submitSize];
                        file.Position = file.Length - submitSize;
                        file.Read(data, 0, (int)submitSize);
                        // The upload is handed to GlobalDelegate's View through Attach instead of
                        // being called on this worker thread.
                        Singleton<GlobalDelegate>.Instance.View.Attach(() => HttpUtil.UploadBytes(submitUrl, data, null, null, false, false));
                    }
                }
            }
        }
    }


}
