/*
 * Implements the account SDK interface through a lazily created singleton. WebGlSdkName maps a PID
 * to a login source name, which WebGlSdkPassport stores. EnterGame then sends the login code with
 * or without the stored credentials, and OnRealNameVerify shows a real-name prompt once. The
 * constructor creates a persistent callback object whose component forwards SDK messages back into
 * this instance's On* methods. InitPlugin must run before CheakSdkName can match anything, since
 * SdkName stays null until then.
 */
using LitJson;
using System;


using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using bellera;

public class WebGlSdk : IWelverenPPCallbackDelegate,  IAccountSdk 
{
	private static WebGlSdk _instance;
	private string _strJson;
	// 通行证类
	private WebGlSdkPassport _passport;
	
	// 防沉迷实名认证计数
	public int  RealNameVerifyCount = 0;
	public bool RealNameVerifyPop = false;
	
	/// <summary>
	/// Binding the callback component here means any message delivered to the object named
	/// WelverenPPCallback reaches this instance, and DontDestroyOnLoad keeps that route alive
	/// across scene loads.
	/// </summary>
	private WebGlSdk()
	{
		D.Log("WebGlSdk Constractor");
		var json = EnvUtil.IsSdk() ? BelleRaUtil.getInstance().GetSdkJsonData("passport") : BelleRaUtil.getInstance().GetSdkJsonData(0);
        _strJson = json.ToJson();
		
		_passport = new WebGlSdkPassport();
		
		var go = new GameObject("WelverenPPCallback");
     
		var callback = go.AddComponent<WelverenPPCallback>();
		// 绑定回调函数
		callback.setDelegate(this);
		UnityEngine.Object.DontDestroyOnLoad(go);
	}
	
	public static WebGlSdk Instance
	{
        get { return _instance ?? (_instance = new WebGlSdk()); }
    }
	
	/// 提示实名认证
	/// 实名认证需要标志防止重复弹出，重进游戏会再弹出
	public void OnRealNameVerify()
	{			
		// The prompt needs a positive count and fires once: the flag is set before anything is
		// shown, so declining does not prompt again until RealNameVerifyPop is reset to false.
		if (RealNameVerifyCount>0 && !RealNameVerifyPop)
		{
			RealNameVerifyPop = true;
			if (CheakSdkName(WebGlSdkName.qzone))
			{
				QQConnect.RealNameVerify ();	
			}
			else 
			{				
				MsgBox.Show("您还未进行实名认证，是否前往？", MsgBoxType.OK_ONLY, (eve) =>{				
					if (eve == MsgBoxEvent.OK)
					{	
						Application.OpenURL("https://jkyx.qq.com"); 				
					}
				});
			}
		}	
	}
	


	/// 初始化通行证
	public void InitPlugin()
	{
		// An empty PID falls back to the qqgame name, and an unlisted PID yields an empty name
		// that matches neither source.
		var pid = WebGlSdkName.intToString(TencentLoginInfo.Instrance.PID);
		_passport.InitPlugin(pid);
	}

	/// 进入游戏
	public void EnterGame()
	{
		D.Log("WebGlSdk EnterGame");
		// Only SDK builds on the two listed sources send the stored ID and key; every other case
		// logs in with null credentials.
		if (EnvUtil.IsSdk() && (CheakSdkName(WebGlSdkName.qzone) || CheakSdkName(WebGlSdkName.qqgame)))
		{
			AccountSend.LoginCode(TencentLoginInfo.Instrance.ID, TencentLoginInfo.Instrance.Key ,string.Empty);
		}
		else
		{
			AccountSend.LoginCode(null,null,String.Empty);
		}
	}
	
	/// 检查当前登录方式
	public bool CheakSdkName(string sdkName)
	{
		return _passport.SdkName == sdkName;
	}
	
    public void Pay(ProductData pdtData, PlayerData plyData,string orderid,string serialno)
    {

    }

	public void OnInitSDK(string msg)
	{
		D.Log("WebGlSdk msg:" + msg);
	}

	public void OnLogin(string msg)
	{
	}

	public void OnLogout(string msg)
	{
		Singleton<LoginUtily>.Instance.Relogin("Login");
	}

	/// <summary>
	/// Returns the value of the query or fragment parameter name, matched ignoring case. For url
	/// "a?x=1&amp;Name=abc#f" and name "name" the match is "&amp;Name=abc", and the text after '='
	/// gives "abc". With no match, IndexOf returns -1, Remove(0, 0) changes nothing and the empty
	/// string comes back.
	/// </summary>
	public string GetUrlKey(string url, string name)
	{
		string strValue = string.Empty;
		Regex r = new Regex("(\\?|#|&)" + name + "=([^&#]*)", RegexOptions.IgnoreCase);
		strValue = r.Match(url).Value;
		int i = strValue.IndexOf('=');
		strValue = strValue.Remove(0, i + 1);

		return strValue;
	}

	public void InitSDK()
	{
	}

	public void Login()
	{
	}

	/// <summary>
	/// Logout, ReLogin and the back key all end the application, while OnLogout above goes through
	/// LoginUtily.Relogin instead.
	/// </summary>
	public void Logout()
	{
		Application.Quit();
	}

	public void ReLogin()
	{
		Application.Quit();
	}
	
	public void OnBackpress()
	{
		D.Log("玩家按下返回键");
		Application.Quit();
	}

	public void AccountOthers(string strJson)
	{
	}
	
	public void OnStartPurchase(string msg)
	{
		D.Log("WebGlSdk OnStartPurchase:" + msg);
	}
	
	public void OnpaySuccessORFail(string msg)
	{
		D.Log("WebGlSdk OnpaySuccessORFail" + msg);
	}
	
	public void OnOthers(string msg)
	{
		D.Log("WebGlSdk OnOthers" + msg);
	}
	
	public void OnSwitchAccount(string msg)
	{
	}
}


public class WebGlSdkPassport : IPassport {

	public string SdkName;

	public WebGlSdkPassport()
	{
	}

	public string CallbackGOName
	{
		get { return "WelverenPPCallback"; }
	}

	/// 初始化当前回调信息和登录方式
	public void InitPlugin(string sdkName)
	{
		SdkName = sdkName;
	}

    public void InitSdk(string strJson)
    {
    }

    public void Login(string strJson)
    { 
    }

    public void Logout(string strJson)
    {
    }

    public void Pay(string strJson)
    {
    }

    public void OnBackpress()
    {
    }

    public void AccountOthers(string strJson)
    {
    }

    public void PurchaseOthers(string strJson)
    {
    }
}

public class WebGlSdkName
{
	public const string qzone = "qzone";
	public const string qqgame = "qqgame";
	
	/// <summary>
	/// A non-numeric id makes Int32.Parse throw FormatException; a numeric one is mapped by the int
	/// overload, so "1001" gives qzone and "5" gives the empty string.
	/// </summary>
	public static string intToString(string id)
	{
		if (String.IsNullOrEmpty(id))
		{
			return WebGlSdkName.qqgame;
		} else
		{
			return WebGlSdkName.intToString(Int32.Parse(id));
		}
	}
	public static string intToString(int id)
	{
		switch (id)
		{
			case 8:
			case 1001:
                return WebGlSdkName.qzone;
			case 19:
			case 20:
			case 13:
                return WebGlSdkName.qqgame;
			default:
				return String.Empty;
		}
	}
	
}
