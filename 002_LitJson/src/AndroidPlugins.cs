/*
 * Static wrappers over Android Java utility classes. Each method creates an AndroidJavaObject or
 * AndroidJavaClass for a named class, calls one static Java method, and returns its result,
 * usually logging it through D. There is no state apart from the relative account-data path shared
 * by the save and read methods. Some methods catch exceptions, log them, and fall back to an empty
 * string or false; the rest let JNI exceptions reach the caller. GetFreeSpace combines two of the
 * calls to choose between SD card and internal storage figures.
 */
using UnityEngine;
using TelsaVel;
using System;

// 安卓相关注译
public static class AndroidPlugins
{
	//////////// Rom, path相关暂时未用 /////////////
	public static long GetUsedMemory()
	{
		// Always returns 0 without any native call.
		return 0;
	}
	
	public static long GetFreeMemory()
	{
		AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.DevicesInfo");
		// The static method is called through an AndroidJavaObject, which first constructs an
		// instance of the Java class.
		long res = jo.CallStatic<long>("getFreeMemory");
		
		return res;
	}
	
	public static bool IsSDCardAvailable()
	{
		D.Log ("AndroidPlugins.IsSDCardAvailable");
		AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.DiskUtil");
		bool res = jo.CallStatic<bool>("externalMemoryAvailable");
		D.Log("android: SDCardAvailable = {0}",res);

		return res;
	}

	public static long GetInternalMemorySize()
	{
		D.Log ("AndroidPlugins.GetInternalMemorySize");
		AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.DiskUtil");
		long res = jo.CallStatic<long>("getAvailableInternalMemorySize");
		D.Log("android: InternalMemorySize = {0}",res);
		
		return res;
	}

	public static long GetSDCardMemorySize()
	{
		D.Log ("AndroidPlugins.GetSDCardMemorySize");
		AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.DiskUtil");
		long res = jo.CallStatic<long>("getAvailableExternalMemorySize");
		D.Log("android: SDCardMemorySize = {0}",res);
		
		return res;
	}

	public static long GetFreeSpace()
	{
		// Uses the external figure when the SD card is available and the internal one otherwise;
		// with no SD card the result comes from getAvailableInternalMemorySize.
		if(IsSDCardAvailable()){
			return GetSDCardMemorySize();
		}else{
			return GetInternalMemorySize();
		}
	}

	public static int GetCpuFrequence()
	{
		D.Log ("AndroidPlugins.GetCpuFrequence");
		AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.CPUTool");
		int cpuFre = jo.CallStatic<int>("getMaxCpuFreq");
		// Integer division truncates; for example 1800000 becomes 1800, and anything below 1000
		// becomes 0.
		cpuFre = cpuFre/1000;
		D.Log("android: cpuFre = {0}",cpuFre);
		
		return cpuFre;
	}

	public static int GetPkgInfo()
	{
		D.Log ("AndroidPlugins.GetPkgInfo");
		AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.DevicesInfo");
		int PkgInfo = jo.CallStatic<int>("getSigns");
		D.Log("android: PkgInfo = {0}",PkgInfo);
		return PkgInfo;
	}
	
	//////////////////////////////////
	public static string GetDeviceID()
	{
		D.Log ("AndroidPlugins.GetDeviceID");
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.UdidUtil");
		string udid = jc.CallStatic<string>("getUdid");
		D.Log("android: udid = {0}",udid);
		
		return udid;
	}
	
	public static string GetBundleId()
	{
		D.Log ("AndroidPlugins.GetBundleId");
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.UdidUtil");
		string bundleId = jc.CallStatic<string>("getBundleID");
		D.Log("android: bundleId = {0}",bundleId);

		return bundleId;
	}

	// 返回APK版本号比如 "3.6.12"
	public static string GetVersion()
	{
		D.Log ("AndroidPlugins.GetVersion");
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.UdidUtil");
		// Reads from UdidUtil with no try/catch, so a failure throws; GetVersionName reads from
		// ApkInfoUtils and catches instead.
		string version = jc.CallStatic<string>("getVersionName");
		D.Log("android: version = {0}",version);
		return version;
	}

	// 获取当前Clien的APK版本号
	public static string GetVersionName()
	{
		D.Log ("AndroidPlugins.GetVersionName");
		// Starts as empty so a failing Java lookup returns "" rather than null, with the stack
		// trace logged.
		string version = string.Empty;
		try {
			AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.ApkInfoUtils");
			version = jc.CallStatic<string>("getVersionName");
			D.Log("android: version = {0}",version);	
		} catch (Exception e) {
			D.LogError(e.StackTrace);
		}

		return version;
	}

	public static string GetVersionCode()
	{
		D.Log ("AndroidPlugins.GetVersionCode");
		string version = string.Empty;
		try {
			AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.ApkInfoUtils");
			// The version code comes back from Java as a string, not a number, and falls back to
			// "" on failure.
			version = jc.CallStatic<string>("getVersionCode");
			D.Log("android: version = {0}",version);
		} catch(Exception e) {
			D.LogError(e.StackTrace);
		}

		return version;
	}

	public static string GetIMEI()
	{
		D.Log ("AndroidPlugins.GetIMEI");
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.UdidUtil");
		string IMEI = jc.CallStatic<string>("getIMEI");
		D.Log("android: IMEI = {0}",IMEI);
		
		return IMEI;
	}

	public static string GetDevice()
	{
		D.Log ("AndroidPlugins.GetDevice");
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.UdidUtil");
		string device = jc.CallStatic<string>("getDeviceName");
		D.Log("android: device = {0}",device);
		
		return device;
	}
	
	public static int GetNetworkType()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.NetworkUtil");
		int netWorkType = jc.CallStatic<int>("getNetworkState");
		// Logs only when the value is below 1; other values are returned silently.
		if(netWorkType<1){
			D.Log("android: netWorkType = {0}",netWorkType);
		}
		return netWorkType;
	}

	public static string GetMacAddress()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.NetworkUtil");
		string MacAddress = jc.CallStatic<string>("getMacAddress");
		D.Log("android: MacAddress = {0}",MacAddress);
		return MacAddress;
	}

	public static string GetPackageName()
	{
		// Reaches the running Activity through UnityPlayer.currentActivity, asks its
		// PackageManager for the PackageInfo of its own package name with flags 0, and reads the
		// packageName field from it.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		string activityName = jo.Call<string>("getPackageName");
		D.Log("android: activityName={0}",activityName);
		
		AndroidJavaObject info = packageManager.Call<AndroidJavaObject>("getPackageInfo", activityName, 0);
		string packageName = info.Get<string>("packageName");
		D.Log("android: packageName = {0}",packageName);

		return packageName;
	}
	
	//////////////////// Andorid Function //////////////
	public static void InstallApk(string apkUrl)
	{
		try {
			AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.ApkInstallUtil");
			// The long returned by installApk is discarded, and any exception at all is reported
			// with the same message about the missing method.
			jo.CallStatic<long>("installApk",apkUrl);
		} catch (Exception e) {
			D.LogError("JNI:没有找到com.welveren.utils.ApkInstallUtil.installApk()");	
		}
	}
	
	// 查询乐变
	//@customChannel, 公司自定义渠道
	public static void QueryUpdate(string customChannel)
	{
		try {
			AndroidJavaObject jo = new AndroidJavaObject("com.elvevia.lbsdk.LebianUtil");
			// Any exception, not only a missing class, is logged as a warning and then ignored.
			jo.CallStatic("queryUpdate",customChannel);
		} catch (Exception e) {
			D.LogWarning("没有集成乐变热更新SDK");	
		}
	}

	// 重启
	//@param time, 多少毫秒后重启
	public static void RestartApp(int time)
	{
		try {
			AndroidJavaObject jo = new AndroidJavaObject("com.welveren.utils.ApkInstallUtil");
			jo.CallStatic("doRestart",time);	
		} catch (Exception e) {
			D.LogError("JNI:没有找到com.welveren.utils.ApkInstallUtil.doRestart()");
		}
	}

	// 是否存在BuglyForUnity
	public static bool HasBuglyAgant()
	{
		bool res = false;
		try {
			// res becomes true only if both constructing UnityAgent and calling getInstance
			// succeed without throwing.
			AndroidJavaObject plugin = new AndroidJavaObject("com.tencent.bugly.unity.UnityAgent");
			plugin.CallStatic("getInstance");	
			res = true;
		} catch (Exception e) {
			D.LogWarning("没有集成BuglyForUnity");
		}

		return res;
	}

	///////////////////// Push ///////////////
	public static void PushRegiester (string account)
	{
		try {
			// Does nothing when no push instance is current; an exception while registering is
			// logged as an error and swallowed.
			IWYDPush push = PushManager.CurrentPushInstance;
			if(push != null){
				push.register(account);
			}	
		} catch (Exception e) {
			D.LogError("没有接入信鸽SDK");	
		}
	}

	/// <summary>
	/// Saves the account info.
	/// accounts/账户.data
	/// </summary>
	/// <param name="json">Json.</param>
	private static readonly string PATH_ACCOUNT_INFO = "Android/com.elvevia.com.ddfc.accounts/account.data";
	public static void SaveAccountInfo (string json)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DiskUtil");
		jc.CallStatic("writeExternalData",json,PATH_ACCOUNT_INFO);
	}

	public static string ReadAccountInfo ()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DiskUtil");
		string account = jc.CallStatic<string>("readExternalData", PATH_ACCOUNT_INFO);

		return account;
	}

	public static string EnCode(string inData, string key)
	{
		string res = null;
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DdfcGameUtil");
		// Returns whatever the Java side returns; the null start value is always overwritten
		// unless the call throws.
		res = jc.CallStatic<string>("welverenEncrypt",inData,key);

		return res;
	}

	// 检测是否安装某个应用
	public static bool CheckAppInstalled(string pkgName)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.ApkInfoUtils");
		return jc.CallStatic<bool>("isAppInstalled", pkgName);
	}

	/// <summary>
	/// 获取游戏私有数据目录。android/对应游戏包名的默认包名目录（如果创建了新目录，所有文件存放在新目录下，包括游戏数据）
	/// 设备重启后文件还在
	/// 返回目录为游戏的私有目录，每次都创建
	/// eg: /storage/emulated/legacy/Android/data/com.elvevia.com.dyj/Tmp/
	/// </summary>
	/// <returns>游戏私有数据目录</returns>
	public static string GetInternalDataPath()
	{
		try {
			AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DiskUtil");
			// On failure the stack trace goes to Debug.LogError rather than D, and "" is returned.
			return jc.CallStatic<string>("GetInternalFilesDir");
		} catch(Exception e) {
			Debug.LogError(e.StackTrace);
			return string.Empty;
		}
	}

	/// <summary>
	/// 获取应用程序可写文件目录，如果有SD卡存在则存放在SD卡下，如果没有外置SD卡则存放在手机内部存储中
	/// 返回目录：
	/// [外置sdcard存在] eg：/storage/sdcard1/Android/data/com.elvevia.com.dyj/files/
	/// [没外置sdcard] eg: /data/data/com.elvevia.com.dyj/files/
	/// </summary>
	/// <returns></returns>
	public static string GetWriteablePath()
	{
		try {
			AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DiskUtil");
			return jc.CallStatic<string>("GetWriteablePath");
		} catch(Exception e) {
			Debug.LogError(e.StackTrace);
			return string.Empty;
		}
	}


	public static bool IsExistSDCard()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DiskUtil");
		// No try/catch here, so a missing Java class or method throws to the caller.
		return jc.CallStatic<bool>("IsExistSDCard");
	}

	/// <summary>
	/// 返回外置Sdcard根目录
	/// eg: /storage/sdcard0/
	/// 安卓规范，除游戏外不允许其他地方访问除playerSetting.bundleid以外的目录
	/// </summary>
	/// <returns>外置Sdcard根目录</returns>
	public static string ExternalFilesRootDir()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.utils.DiskUtil");
		return jc.CallStatic<string>("ExternalFilesRootDir");
	}

	/// <summary>
	/// 调用UCrop
	/// </summary>
	public static void CallImageCrop(string method)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.welveren.devcamera.ImageCropperActivity");
		// The method string is passed through unchanged as the argument to the Java TakePhoto.
		jc.CallStatic("TakePhoto", method);	
	}
}
