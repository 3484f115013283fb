// Stand-in base for the platform SDK bridges: the native SDK is not rebuilt. Calls reach the
// Java plug-in only on Android and once initPlugin named it; otherwise, as an SDK not started, they do nothing.
using UnityEngine;

namespace bellera
{
	public abstract class WYDSDKprotocol
	{
		protected string m_gameObjectName = "WelverenPPCallback";
		protected string m_sdkName;
		protected AndroidJavaObject m_JavaObject;

		public abstract void initPlugin(string sSDKName);

		public bool isExistInterface()
		{
			return Application.platform == RuntimePlatform.Android && m_sdkName != null;
		}

		protected void checkAndCreateAndroidClass()
		{
			if (m_JavaObject == null)
			{
				m_JavaObject = new AndroidJavaObject(m_sdkName);
			}
		}

		protected void InterfaceAccessInitPlugin(string sSDKName, string sGameObjectName)
		{
			m_sdkName = sSDKName;
			if (isExistInterface())
			{
				checkAndCreateAndroidClass();
				m_JavaObject.Call("initPlugin", sGameObjectName);
			}
		}

		protected void extraInterfaceAccess(string sMethod, string sJsonArg)
		{
			if (isExistInterface())
			{
				checkAndCreateAndroidClass();
				m_JavaObject.Call(sMethod, sJsonArg);
			}
		}

		protected void InterfaceAccessBackKey(string sJsonArg)
		{
			extraInterfaceAccess("backKeyPress", sJsonArg);
		}
	}
}
