/*
 * Answers environment questions for the game: editor or development build, SDK packaging, mobile
 * and main thread. IsDebug is fixed to false, so IsRelease is always true and IsReleaseSdk reduces
 * to IsSdk.
 */
using System;
using UnityEngine;
public static class EnvUtil
{
	// 测试环境
	public static bool IsEditor()
	{
        if (Application.isEditor||Debug.isDebugBuild)
		{
			return true;
		}

		return false;
	}

	// 开发环境 
	public static bool IsDebug()
	{
		return false;
	}

	public static bool IsRelease()
	{
		return !IsDebug();
	}

	// basic release package
	public static bool IsBasic()
	{	
		return !IsSdk();
	}

	private static bool m_isSDK = false;
	/// <summary>
	/// In the editor, the flag set by setSdkType decides. Elsewhere the default SdkConfig is loaded
	/// on every call, and SDKType must equal "passport" or "quick".
	/// </summary>
	public static bool IsSdk()
	{
		if (Application.isEditor) {
			return m_isSDK;
		}
        SdkConfig config = SdkConfig.LoadDefault();
        string sdkType = config.GetSDKConfig("SDKType");
		if (string.Equals (sdkType, "passport") || string.Equals (sdkType, "quick"))
        {
			return true;
        }
		return false;
	} 


    // 渠道发布
    public static bool IsReleaseSdk()
    {
        return IsSdk() && !IsDebug();
    }

	public static void setSdkType(bool bVal)
	{
		m_isSDK = bVal;
	}

	public static bool IsObb()
	{
		return false;
	}

	public static bool IsEvaluation()
	{	
		return false;
	}


	/// <summary>
	/// With IsDebug returning false, every path returns false.
	/// </summary>
	public static bool IsInnerMibile()
	{
		if (Application.isMobilePlatform)
		{
			if (IsDebug ())
			{
				return true;
			}
			if (IsSdk ())
			{
				return false;
			}
		}

		return false;
	}

	/// <summary>
	/// Relies on Unity throwing when Time.time is read off the main thread.
	/// </summary>
	public static bool IsMainThread()
	{
		try {
			float v = Time.time;
		} catch (System.Exception) {
			D.Log("当前非主线程");
			return false;
		}
		return true;
	}
}
