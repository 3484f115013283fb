/*
 * Bridges game events and feature checks to a static Java helper class on Android through a lazily
 * created singleton. InitSDK must run first: it loads the Java class once, and later calls go
 * through one of three CallAndroidMathod overloads. These overloads do nothing while the class
 * handle is null, and they log any Java exception instead of throwing it. The login, server and
 * role callbacks cache identity fields that PushPlayerInfo later sends to IOSPlugins. The
 * IsCloseStatus checks report a feature as closed outside the SDK environment, and the float view
 * calls keep their own init flag.
 */
using UnityEngine;
using System;
using LitJson;

public class HeroHelperPlugin
{
    /// <summary>
    /// Set on the first InitSDK call before the Java class is loaded, so a failed load is not
    /// retried by later calls.
    /// </summary>
    private bool _isInited = false;

    public const string TYPE_SPREAD = "pot";
    /// <summary>
    /// 战术组合按钮
    /// </summary>
    public const string TYPE_TACTIC = "gonglvspot";
    /// <summary>
    /// 商店按钮
    /// </summary>
    public const string TYPE_SHOP = "shoppot";
    /// <summary>
    /// 赛事按钮
    /// </summary>
    public const string TYPE_MATCH = "matchspot";
    /// <summary>
    /// 竞技按钮
    /// </summary>
    public const string TYPE_CLUB = "clubpot";
    /// <summary>
    /// 社交
    /// </summary>
    public const string TYPE_Social = "bbssquare";
    /// <summary>
    /// 交易
    /// </summary>
    public const string TYPE_Exchange = "shopflow";
    public const string TYPE_Pray = "praypot";
    /// <summary>
    /// 音乐
    /// </summary>
    public const string TYPE_MUSIC = "music";

    private HeroHelperPlugin()
    {

    }
    private static HeroHelperPlugin instance;
    /// <summary>
    /// The constructor is private, so this getter is the only way to get the object; it creates the
    /// instance on first access.
    /// </summary>
    public static HeroHelperPlugin Instance
    {
        get
        {
            return instance ?? (instance = new HeroHelperPlugin());
        }
    }

    //数据统计相关参数
    private String uId;
    /// <summary>
    /// With uId above, these fields are filled by OnLoginSuccess, OnServerChoosed and OnRoleChoose
    /// and read together by PushPlayerInfo; until those run they keep their defaults, null strings
    /// and zero ids.
    /// </summary>
    private String playerId;
    private Int32 serverId;
    private String serverName;
    private Int64 roleID;
    private String roleName;

    /// <summary>
    /// Null until InitSDK loads the Java class, and set back to null if loading throws, which turns
    /// every bridge call into a no-op.
    /// </summary>
    private AndroidJavaClass classSdkSupport = null;

    /// <summary>
    /// Forwards any argument list to the Java static method with this name. This overload and the
    /// two-int one do not check EnvUtil.IsSdk and rely only on the null handle.
    /// </summary>
    private void CallAndroidMathod(string method, params object[] args)
    {
        if (classSdkSupport == null)
            return;
        try
        {
            classSdkSupport.CallStatic(method, args);
        }
        catch (Exception e)
        {
            D.LogError(e.StackTrace);
        }
    }

	/// <summary>
	/// Two-int form used by InitFloatView; C# overload resolution prefers it to the params form
	/// when exactly two ints are passed.
	/// </summary>
	private void CallAndroidMathod(string method, int x, int y)
	{
		if (classSdkSupport == null)
			return;
		try
		{
			classSdkSupport.CallStatic(method, x, y);
		}
		catch (Exception e)
		{
			D.LogError(e.StackTrace);
		}
	}

    /// <summary>
    /// The only overload that also returns early when EnvUtil.IsSdk() is not true, so every
    /// no-argument Show and On call is skipped outside the SDK environment.
    /// </summary>
    private void CallAndroidMathod(string method)
    {
        if (EnvUtil.IsSdk() != true)
            return;
        if (classSdkSupport == null)
            return;
        try
        {
            classSdkSupport.CallStatic(method);
        }
        catch (Exception e)
        {
            D.LogError(e.StackTrace);
        }
    }

    /// <summary>
    /// Asks the Java side for a boolean by method name. Outside the SDK environment, or without the
    /// loaded class, it returns true, so callers treat the feature as closed. The Java method is
    /// invoked twice, once for the log line and once for the result.
    /// </summary>
    bool IsCloseStatus(string type)
    {
        if (EnvUtil.IsSdk() != true)
            return true;
        if (classSdkSupport == null)
            return true;
        D.Log("Hero Helper Plugin IsCloseStatusTactic = " + classSdkSupport.CallStatic<bool>(type));
        return classSdkSupport.CallStatic<bool>(type);
    }

    /// <summary>
    /// Runs its body once. It loads the Java helper class by name and then passes the JSON config
    /// string to the Java InitSDK; bridge calls made before this do nothing.
    /// </summary>
    public void InitSDK(string otherCfg)
    {
        if (_isInited)
            return;
        _isInited = true;

       
        try
        {
            classSdkSupport = new AndroidJavaClass("com.welveren.herosdk.helper.HelperSdkSupport");
        }
        catch (Exception e)
        {
            D.LogError(e.StackTrace);
            classSdkSupport = null;
        }

        CallAndroidMathod("InitSDK", otherCfg);
    }
    /// <summary>
    /// The ids are cached for PushPlayerInfo before they are forwarded, so the cache is filled even
    /// when the Java call is skipped.
    /// </summary>
    public void OnLoginSuccess(String uId, String playerId)
    {
        this.uId = uId;
        this.playerId = playerId;

        CallAndroidMathod("OnLoginSuccess", uId, playerId);
    }

    public void OnServerChoosed(Int32 serverId, String serverName)
    {
        this.serverId = serverId;
        this.serverName = serverName;

        CallAndroidMathod("OnServerChoosed", serverId, serverName);
    }

    public void OnRoleChoose(Int64 roleID, String roleName)
    {
        this.roleID = roleID;
        this.roleName = roleName;

        CallAndroidMathod("OnRoleChoose", roleID, roleName);
    }
    /// <summary>
    /// Unlike the other calls this bypasses classSdkSupport and sends the cached identity to the
    /// iOS plugin.
    /// </summary>
    public void PushPlayerInfo()
    {
        IOSPlugins.PushPlayerInfo(uId, playerId,
            serverId, serverName, roleID, roleName);
    }

    //对角色数据的提交
    public void RoleInfoSubmitRealTime(String playerLevel, String expCurr, String vipLevel, String vipScore = "0", String rankLevel = "0")
    {
        // vipScore and rankLevel reach Java as the string "0" when the caller omits them.
        CallAndroidMathod("RoleInfoSubmitRealTime", playerLevel, expCurr, vipLevel, vipScore, rankLevel);
    }
    public void RoleRegistTime(String playerLevel, String vipLevel, String regist)
    {

    }


    public void RoleInfoSubmit(String roleInfo)
    {
        CallAndroidMathod("RoleInfoSubmit", roleInfo);
    }

    public void OnCurrencyChange(String caupon, String diamond)
    {
        // The Java method name starts with a lowercase o here, and the Java lookup matches names
        // exactly.
        CallAndroidMathod("onCurrencyChange", caupon, diamond);
    }

    #region 功能性的接口
    /// <summary>
    /// Each wrapper below passes the name of a Java boolean method to IsCloseStatus and returns its
    /// answer unchanged.
    /// </summary>
    public bool IsCloseStatusTactic()
    {
        return IsCloseStatus("IsCloseStatusTactic");
    }

    public bool IsCloseStatusRadio()
    {
        return IsCloseStatus("IsCloseStatusRadio");
    }
    public bool IsCloseStatusSpread()
    {
        return IsCloseStatus("IsCloseStatusSpread");
    }
    public bool IsCloseStatusMatch()
    {
        return IsCloseStatus("IsCloseStatusMatch");
    }
    public bool IsCloseStatusShop()
    {
        return IsCloseStatus("IsCloseStatusShop");
    }
    public bool IsCloseStatusClub()
    {
        return IsCloseStatus("IsCloseStatusClub");
    }
    public bool IsCloseStatusSocial()
    {
        return IsCloseStatus("IsCloseStatusSocial");
    }
    public bool IsCloseStatusExchange()
    {
        return IsCloseStatus("IsCloseStatusExchange");
    }
    public bool IsCloseStatuspray()
    {
        return IsCloseStatus("IsCloseStatusPray");
    }
    public bool IsCloseStatusracing()
    {
        return IsCloseStatus("IsCloseStatusRacing");
    }

    public void ShowTactic()
    {
        CallAndroidMathod("ShowTactic");
    }
    public void ShowSpead()
    {
        CallAndroidMathod("ShowSpead");
    }
    public void ShowMatch()
    {
        CallAndroidMathod("ShowMatch");
    }
    public void ShowShop()
    {
        CallAndroidMathod("ShowShop");
    }
    public void ShowClub()
    {
        CallAndroidMathod("ShowClub");
    }

    public void ShowSocial()
    {
        CallAndroidMathod("ShowSocial");
    }

    public void ShowExchange()
    {
        CallAndroidMathod("ShowExchange");
    }

    public void Pray()
    {
        CallAndroidMathod("ShowPray");
    }

    /// <summary>
    /// A single int goes through the params overload, so Java receives id, or 0 when it is omitted.
    /// </summary>
    public void Racing(int id = 0)
    {
        CallAndroidMathod("ShowRacing", id);
    }

    /// <summary>
    /// Only url is forwarded; the type argument is not passed to Java.
    /// </summary>
    public void ShowWebView(String url, int type = 0)
    {
        CallAndroidMathod("ShowWebView", url);
    }
    public void OnGameOver()
    {
        CallAndroidMathod("onGameOver");
    }

	/// <summary>
	/// Set after onInitFloatView is sent, even when the Java handle is null and nothing reached
	/// Java; ResetFloatViewFlag must run before a new init is accepted.
	/// </summary>
	private bool _initedFloatView = false;
	public void ResetFloatViewFlag()
	{
		_initedFloatView = false;
	}
	/// <summary>
	/// Repeat calls only log and return until ResetFloatViewFlag clears the flag, so the float view
	/// is set up once per reset.
	/// </summary>
	public void InitFloatView(int x, int y)
	{
		if (_initedFloatView == true) {
			D.Log("重复调用，初始化助手浮标 (" + x + "," + y + ")无效");
			return;
		}

		D.Log ("初始化助手浮标 (" + x + "," + y + ")");
		CallAndroidMathod("onInitFloatView", x, y);
		_initedFloatView = true;
	}
	/// <summary>
	/// Show and Hide do nothing until InitFloatView has set the flag.
	/// </summary>
	public void ShowFloatView()
	{
		if (_initedFloatView == false)
			return;
		D.Log ("显示助手浮标");
		CallAndroidMathod("onShowFloatView");
	}

	public void HideFloatView()
	{
		if (_initedFloatView == false)
			return;
		D.Log ("隐藏助手浮标");
		CallAndroidMathod("onHideFloatView");
	}
    #endregion

}
