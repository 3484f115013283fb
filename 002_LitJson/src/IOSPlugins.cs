/*
 * A static bridge from game code to functions linked into the iOS app binary ("__Internal"), where
 * each public method forwards to one or more extern functions. Native string results come back as
 * pointers and become managed strings through Marshal.PtrToStringAnsi. Boolean status queries are
 * inverted on the managed side before they are returned. Two pieces of static state persist
 * between calls: isSetting lets SetVoicePoint reach native code only once, and
 * TalkingDataAppCpaOnPayTemp keeps the last payment details in static fields.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class IOSPlugins
{

	[DllImport ("__Internal")]
	private static extern float _wydpAdd(float a, float b);

	public static float Add(float a, float b)
	{
		return _wydpAdd (a, b);
	}
	
	[DllImport ("__Internal")]
	private static extern void _wydpShowMessageBox();
	
	public static void ShowMessageBox()
	{
		_wydpShowMessageBox ();
	}

	[DllImport ("__Internal")]
	private static extern int FreeMemory();

	public static int GetFreeMemory()
	{
		return IOSPlugins.FreeMemory ();
	}

	[DllImport ("__Internal")]
	private static extern int UsedMemory();
	
	public static int GetUsedMemory()
	{
		return IOSPlugins.UsedMemory ();
	}

	[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	private static extern IntPtr _welverenGetPackageName();

	public static string GetPackageName()
	{
		// PtrToStringAnsi reads bytes up to the first zero byte; if the native side returns a null
		// pointer, the result is null rather than an empty string.
		IntPtr ptr = _welverenGetPackageName ();
		string packageName = Marshal.PtrToStringAnsi (ptr);
		return packageName;
	}

	[DllImport ("__Internal")]
	private static extern IntPtr _BundleVersion();
	
	public static string GetVersion()
	{
		// This uses the same pointer-to-string conversion as GetPackageName, so a null native
		// pointer gives a null version.
		IntPtr ptr = _BundleVersion ();
		string version = Marshal.PtrToStringAnsi (ptr);
		
		return version;
	}

	[DllImport ("__Internal")]
	private static extern IntPtr _BundleShortVersion();
	
	public static string GetVersionName()
	{
		IntPtr ptr = _BundleShortVersion ();
		
		string versionName = Marshal.PtrToStringAnsi (ptr);
		
		D.Log ("IOSPlugins GetVersionName:" + versionName);
		versionName = "1.0.0";
		return versionName;
	}

	[DllImport ("__Internal")]
	private static extern void _AddSkipBackup([MarshalAs(UnmanagedType.LPStr)] string path);

	public static void SetDataPathSkipBackup()
	{
		// Unity's persistentDataPath is marshalled as an ANSI C string and handed to the native
		// skip-backup function.
		string dataPath = Application.persistentDataPath;
		_AddSkipBackup (dataPath);
	}

	[DllImport ("__Internal")]
	private static extern IntPtr _GetAddrInfo([MarshalAs(UnmanagedType.LPStr)] string path);
	
	public static string GetAddrInfos( string ip)
	{
		// ip goes to native code as an ANSI C string, and the reply comes back as one string that
		// is logged before it is returned.
		IntPtr ptr = _GetAddrInfo (ip);
		string ipAddrs = Marshal.PtrToStringAnsi (ptr);
		D.Log(string.Format("IOSPlugins GetAddrInfos() ips={0}", ipAddrs));
		return ipAddrs;
	}

	[DllImport ("__Internal")]
	private static extern IntPtr _GetDeviceName();
	
	public static string GetDeviceName()
	{
		IntPtr ptr = _GetDeviceName ();
		string deviceName = Marshal.PtrToStringAnsi (ptr);
		return deviceName;
	}

	[DllImport ("__Internal")]
	private static extern IntPtr _IDFA();
	
	public static string GetIDFA()
	{
		IntPtr ptr = _IDFA ();
		string idfa = Marshal.PtrToStringAnsi (ptr);
		return idfa;
	}


    public static void SettingXG(string account)
    {

    }

    #region 上报角色信息
    [DllImport("__Internal")]
    private static extern void _OnLoginSuccess(string uId, string playerId, int serverId, string serverName, int roleID, string roleName, string token, string avatar);

    [DllImport("__Internal")]
    private static extern void _RoleInfoSumit(string info);

    /// <summary>
    /// Reports a login to native code, always sending token and avatar as empty strings.
    /// </summary>
    public static void PushPlayerInfo(string uId, string playerId, int serverId, string serverName,
            Int64 roleID, string roleName)
    {
        string token = string.Empty;
        string avatar = string.Empty;

        // roleID is narrowed from Int64 to int because the native signature takes an int.
        _OnLoginSuccess(uId, playerId, serverId, serverName, (int)roleID, roleName, token, avatar);
    }

    public static void RoleInfoSubmit(string info)
    {
        _RoleInfoSumit(info);
    }
    #endregion

    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusTactic();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusSpread();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusShop();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusMatch();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusClub();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatussocial();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusexchange();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatuspray();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusracing();
    [DllImport("__Internal")]
    private static extern bool _IsCloseStatusRadio();

    [DllImport("__Internal")]
    private static extern void _ShowTactic();
    [DllImport("__Internal")]
    private static extern void _ShowSpead();
    [DllImport("__Internal")]
    private static extern void _ShowShop();
    [DllImport("__Internal")]
    private static extern void _ShowMatch();
    [DllImport("__Internal")]
    private static extern void _ShowClub();
    [DllImport("__Internal")]
    private static extern void _ShowSocial();
    [DllImport("__Internal")]
    private static extern void _ShowExchange();
    [DllImport("__Internal")]
    private static extern void _ShowPray();
    [DllImport("__Internal")]
    private static extern void _ShowRacing(int id);
    [DllImport("__Internal")]
    private static extern void _ShowWebView(string url, int type);

    /// <summary>
    /// Each wrapper returns the negation of its native flag, so a native true becomes false here
    /// and a native false becomes true.
    /// </summary>
    public static bool IsCloseStatusTactic() { return !_IsCloseStatusTactic(); }
    public static bool IsCloseStatusSpread() { return !_IsCloseStatusSpread(); }
    public static bool IsCloseStatusShop() { return !_IsCloseStatusShop(); }
    public static bool IsCloseStatusMatch() { return !_IsCloseStatusMatch(); }
    public static bool IsCloseStatusClub() { return !_IsCloseStatusClub(); }
    public static bool IsCloseStatusSocial() { return !_IsCloseStatussocial(); }
    public static bool IsCloseStatusExchange() { return !_IsCloseStatusexchange(); }
    public static bool IsCloseStatuspray() { return !_IsCloseStatuspray(); }
    public static bool IsCloseStatusracing() { return !_IsCloseStatusracing(); }
    // 电台
    public static bool IsCloseStatusRadio() { return !_IsCloseStatusRadio(); }

    public static void ShowTactic() { _ShowTactic(); }
    public static void ShowSpead() { _ShowSpead(); }
    public static void ShowShop() { _ShowShop(); }
    public static void ShowMatch() { _ShowMatch(); }
    public static void ShowClub() { _ShowClub(); }
    public static void ShowSocial() { _ShowSocial(); }
    public static void ShowExchange() { _ShowExchange(); }
    public static void Pray() { _ShowPray(); }
    /// <summary>
    /// Racing passes id to native code unchanged, and the other Show wrappers forward with no
    /// arguments and no checks.
    /// </summary>
    public static void Racing( int id ) { _ShowRacing(id); }

    //WebView
    [DllImport("__Internal")]
    private static extern void _InitHelperSdk();
    public static void InitHelperSdk() { _InitHelperSdk(); }

    /// <summary>
    /// type defaults to 0 when omitted, and both url and type reach native code unchanged.
    /// </summary>
    public static void ShowWebView(string url, int type = 0)
    {
        _ShowWebView(url, type);
    }

    //--HelperSdk---------------
    [DllImport("__Internal")]
    private static extern void _SetHelperShareValue(bool value);
    [DllImport("__Internal")]
    private static extern void _SetHeroTrue();
    [DllImport("__Internal")]
    private static extern void _SetHeroFalse();

    /// <summary>
    /// Logs a fixed message, then forwards the flag to native code.
    /// </summary>
    public static void SetHelperShareValue(bool value)
    {
        D.Log("SetHelperShareValue");
        _SetHelperShareValue(value);
    }

    /// <summary>
    /// Chooses between two parameterless native calls instead of passing the bool across the
    /// boundary.
    /// </summary>
    public static void SetHeloValue(bool value)
    {
        if (value)
        {
            _SetHeroTrue();
        }
        else
        {
            _SetHeroFalse();
        }
    }


    [DllImport ("__Internal")]
    private static extern void _SetVoiceShow(bool value);
    [DllImport ("__Internal")]
    private static extern void _SetVoicePoint(int x , int y);
    /// <summary>
    /// A latch shared by SetVoicePoint: it starts false, becomes true on the first call, and
    /// nothing in this class resets it.
    /// </summary>
    static bool isSetting = false;
    
    public static void SetVoiceShow(bool value)
    {
        _SetVoiceShow(value);
    }

    public static void SetVoicePoint(float x, float y)
    {
        // Only the first call reaches native code; later calls return without effect, whatever
        // coordinates they pass.
        if (!isSetting)
        {
            // Convert.ToInt32 rounds a float to the nearest integer with ties to even, so 12.5f
            // becomes 12, 13.5f becomes 14 and 13.6f becomes 14.
            _SetVoicePoint(Convert.ToInt32(x), Convert.ToInt32(y));
            isSetting = true;
        }
    }



    [DllImport("__Internal")]
    private static extern void _RoleRegistTime( string playerLevel, string vipLevel, string regist);

    public static void RoleRegistTime(string playerLevel, string vipLevel, string regist)
    {
        _RoleRegistTime( playerLevel, vipLevel, regist);
    }

	[DllImport ("__Internal")]
	private static extern void _OnGameOver();
	
	public static void OnGameOver()
	{
		_OnGameOver ();
	}

    public static void TalkingDataAppCpaOnRegister(string account)
    {
    }
    public static void TalkingDataAppCpaOnLogin(string account)
    {
    }

    public static void TalkingDataAppCpaOnCreateRole(string name)
    {
    }

    /// <summary>
    /// Holds the payment details stored by TalkingDataAppCpaOnPayTemp; these five fields share one
    /// lifetime for the whole process.
    /// </summary>
    private static string _account;
    private static string _orderId;
    private static Int32 _amount;
    private static string _currencyType;
    private static string _payType;

    /// <summary>
    /// Every call overwrites all five stored values, so only the most recent payment's details are
    /// kept.
    /// </summary>
    public static void TalkingDataAppCpaOnPayTemp(string account, string orderId, Int32 amount, string currencyType, string payType)
    {
        _account = account;
        _orderId = orderId;
        _amount = amount;
        _currencyType = currencyType;
        _payType = payType;
    }

    public static void TalkingDataAppCpaOnPay()
    {
    }


    #region OSS
    [DllImport("__Internal")]
    private static extern void _OSSsdkInitSDK(string jsonArg);
    [DllImport("__Internal")]
    private static extern void _OSSsdkPutFile(string jsonArg);
    [DllImport("__Internal")]
    private static extern void _OSSsdkDownFile(string jsonArg);
    [DllImport("__Internal")]
    private static extern void _OSSsdkCreateBucket(string jsonArg);
    [DllImport("__Internal")]
    private static extern void _OSSsdkDeleteDir(string jsonArg);

    /// <summary>
    /// Each OSS wrapper forwards its JSON argument string exactly as given, with no parsing or
    /// validation on the managed side.
    /// </summary>
    public static void OSSsdkInitSDK(string jsonArg)
    {
        _OSSsdkInitSDK(jsonArg);
    }

    public static void OSSsdkPutFile(string jsonArg)
    {
        _OSSsdkPutFile(jsonArg);
    }

    public static void OSSsdkDownFile(string jsonArg)
    {
        _OSSsdkDownFile(jsonArg);
    }

    public static void OSSsdkCreateBucket(string jsonArg)
    {
        _OSSsdkCreateBucket(jsonArg);
    }

    public static void OSSsdkDeleteDir(string jsonArg)
    {
        _OSSsdkDeleteDir(jsonArg);
    }
    #endregion

    [DllImport("__Internal")]
    private static extern void _iosOpenPhotoLibrary_allowsEditing();
    [DllImport("__Internal")]
    private static extern void _iosOpenCamera_allowsEditing();

    public static void CallImageCrop(string TYPE)
    {
        // TYPE is compared case-sensitively: only "choosePhoto" opens the photo library and only
        // "takePhoto" opens the camera, while any other value, including null, does nothing.
        if (TYPE == "choosePhoto")
        {
            _iosOpenPhotoLibrary_allowsEditing();
        }
        else if (TYPE == "takePhoto")
        {
            _iosOpenCamera_allowsEditing();
        }
    }
}
