/*
 * Forwards game data to a native Android bloc manager through one shared instance. Initialization
 * goes through the inherited protocol calls, with the SDK settings packed into a single JSON
 * string. User, role and spread calls invoke static Java methods directly, passing plain string
 * arguments.
 */
using UnityEngine;
using SimpleJSON;
using bellera;

public class BlocInterface : WYDSDKprotocol {

	static BlocInterface bloc = null;

	AndroidJavaClass BlocClass;

	/// <summary>
	/// Creates the Java class handle on the first call and caches it, so every later direct call
	/// reuses the same handle.
	/// </summary>
	AndroidJavaClass getAOSInstance() {
		if (BlocClass == null) {
			BlocClass = new AndroidJavaClass ("com.welveren.blocmanager.WELVERENBlocManager");
			return BlocClass;
		} else {
			return BlocClass;	
		}
	}

	/// <summary>
	/// Builds the shared instance on the first request; every later call returns that same object.
	/// </summary>
	public static BlocInterface getInstance()
	{
		if(bloc == null)
			bloc = new BlocInterface();

		return bloc;
	}

	public override void initPlugin(string sSDKName)
	{
		LogHelper.LogWarning ("BelleRaPassport.initPlugin: " + m_gameObjectName );
		this.InterfaceAccessInitPlugin(sSDKName, m_gameObjectName);
	}


	public void initSDK(string blocGameId,
						string blocKey,
						string channelId,
						string debugToken) {
		LogHelper.Log( "BelleRaPassport.initSDK" );

		// The four settings travel as one JSON object string through extraInterfaceAccess, under
		// the call name "initSDK".
		JSONClass param = new JSONClass();
		param.Add("blocGameId", new JSONData(blocGameId));
		param.Add("blocKey", new JSONData(blocKey));
		param.Add("channelId", new JSONData(channelId));
		param.Add("debugToken", new JSONData(debugToken));


		this.extraInterfaceAccess("initSDK",param.ToString());
	}

	public void setUserInfo(string serverId, 
						string roleId,
						string channelUserId,
						string gameUserId,
						string roleName,
						string serverName) {
		// Arguments are passed by position, so their order must match the Java method's parameter
		// order.
		getAOSInstance().CallStatic ("setUserInfo", 
			serverId,
			roleId, 
			channelUserId, 
			gameUserId, 
			roleName, 
			serverName);
	}

	public void postRoleInfo(string serverName, 
						string roleLv,
						string curExp,
						string vipLv,
						string vipScore,
						string dimond,
						string coin,
						string sumPay) {

		getAOSInstance().CallStatic ("postRoleInfo", 
			serverName, 
			roleLv, 
			curExp, 
			vipLv, 
			vipScore,
			dimond,
			coin,
			sumPay);
	}


	public void onSpread() {
		getAOSInstance().CallStatic ("onSpread");
	}
}
