/*
 * Singleton passport that forwards each account and purchase call to the inherited WYDSDKprotocol
 * bridge by operation name, passing the JSON argument through unchanged. On Android it also reads
 * and sets a login identifier through a Java object created on demand. On other platforms those
 * two calls return empty or do nothing.
 */
using LitJson;
using UnityEngine;

namespace bellera
{
	public class BelleRaPassport : WYDSDKprotocol
	{
		static private BelleRaPassport m_instance = null;

		public BelleRaPassport()
		{
		}

		public static BelleRaPassport getInstance()
		{
			if(m_instance == null)
			{
				m_instance = new BelleRaPassport();
			}

			return m_instance;
		}


		private const string GameObjectName = "PPCallback";
		private const string ComponentName = "WelverenPPCallback";

		/// <summary>
		/// Passes the base class's m_gameObjectName along with the SDK name, not the GameObjectName
		/// constant declared above.
		/// </summary>
		public override void initPlugin (string sSDKName)
		{
			D.LogWarning("BelleRaPassport.initPlugin: " + m_gameObjectName);
			this.InterfaceAccessInitPlugin (sSDKName, this.m_gameObjectName);
		}

		public void initSDK (string sJsonArg)
		{
			D.Log("BelleRaPassport.initSDK");
			this.extraInterfaceAccess ("initSDK", sJsonArg);
		}

		public void login (string sJsonArg)
		{
			D.Log("BelleRaPassport.login sJsonArg=" + sJsonArg);
			this.extraInterfaceAccess ("login", sJsonArg);
		}

		public void logout (string sJsonArg)
		{
			D.Log("BelleRaPassport.logout");
			this.extraInterfaceAccess ("logout", sJsonArg);
		}
		
		public void appVersionUpdate (string sJsonArg)
		{
			D.Log("BelleRaPassport.appVersionUdate");
			this.extraInterfaceAccess ("appVersionUpdate", sJsonArg);
		}

		public void enterPlatform (string sJsonArg)
		{
			D.Log("BelleRaPassport.enterPlatform");
			this.extraInterfaceAccess ("enterPlatform", sJsonArg);
		}

		public void accountOthers (string sJsonArg)
		{
			D.Log("BelleRaPassport.accountOthers"+sJsonArg);
			this.extraInterfaceAccess ("accountOthers", sJsonArg);
		}

		public void startPurchase (string sJsonArg)
		{
			D.Log("BelleRaPassport.startPurchase"+sJsonArg);
			this.extraInterfaceAccess ("startPurchase", sJsonArg);
		}

		public void purchaseOthers (string sJsonArg)
		{
			D.Log("BelleRaPassport.purchaseOthers"+sJsonArg);
			this.extraInterfaceAccess ("purchaseOthers", sJsonArg);
		}
			
		public void isLogin (string sJsonArg)
		{
			D.Log("BelleRaPassport.isLogin" + sJsonArg);
			this.extraInterfaceAccess ("isLogin", sJsonArg);
		}
		/// <summary>
		/// Unlike the other operations, the back key goes through its own base-class entry point
		/// instead of extraInterfaceAccess.
		/// </summary>
		public void backKeyPress(string sJsonArg)
		{
			D.Log("BelleRaPassport.backKeyPress");
			InterfaceAccessBackKey(sJsonArg);
		}
		
		/// <summary>
		/// On Android the value from the Java getUdid call is also cached in udid; elsewhere an
		/// empty string is returned and udid is left unchanged.
		/// </summary>
		public string getLoginUin ()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				checkAndCreateAndroidClass ();
				udid = m_JavaObject.Call<string> ("getUdid"); 
				D.LogWarning("udid = " + udid);
				return udid;
			} 
			else 
			{
				return string.Empty;
			}
		}
		public void setLoginUin (string sJsonArg)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				checkAndCreateAndroidClass ();	
				// The Java method receives two arguments: the literal "getLoginUin" followed by
				// the JSON argument.
				m_JavaObject.Call("setLoginUin", "getLoginUin", sJsonArg); 
			} 
		}

		public string udid = "";
	}
}
