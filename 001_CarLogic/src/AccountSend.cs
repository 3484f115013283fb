/// <summary>
/// Builds the client's account requests and sends them to the server. Each request is a
/// NetModule.NetPacket of named fields, sent with a main id (mostly 10) and a sub id. Login,
/// conversion, registration and binding requests encrypt the lowercased account name plus password
/// with CryptionUtil. The login-style requests also attach device, channel and OS details. Some
/// requests go through NetManager.GateWay.TrySend and the rest through NetManager.Instance.GSend.
/// The avatar and picture requests install a one-shot reply handler on AvatarSettingModel before
/// sending, and RoleActorLogin arms a timeout that reports a failed character login; apart from
/// those, calls share no state.
/// </summary>
public class AccountSend
{
	private static System.Action errorMsgHandler;

	public static void LoginCode(string accName, string token, string rsa = "")
	{
		// When DebugInfo supplies an account, its name and password replace both arguments. The
		// combined string is built after this, so encryption uses the replacement values.
		if (!string.IsNullOrEmpty(DebugInfo.Instance.getACCOUNT()))
		{
			accName = DebugInfo.Instance.getACCOUNT();
			token = DebugInfo.Instance.getPWD();
		}
		string accountAndToken = (accName + token).ToLower();
		string encryptedPw;
		// The pw value is picked in order. With a debug account, an empty token gives an empty pw
		// and anything else is encrypted. Otherwise a basic environment encrypts, and any other
		// environment sends it empty. In both encrypting branches an empty account name still
		// yields an empty pw.
		if (!string.IsNullOrEmpty(DebugInfo.Instance.getACCOUNT()))
		{
			if (string.IsNullOrEmpty(token))
			{
				encryptedPw = string.Empty;
			}
			else
			{
				encryptedPw = ((!string.IsNullOrEmpty(accName)) ? CryptionUtil.Encrypt(accountAndToken) : string.Empty);
			}
		}
		else if (EnvUtil.IsBasic())
		{
			encryptedPw = ((!string.IsNullOrEmpty(accName)) ? CryptionUtil.Encrypt(accountAndToken) : string.Empty);
		}
		else
		{
			encryptedPw = string.Empty;
		}
		// The device id is only sent when an account name is present, so a request with an empty
		// name sends an empty deviceID.
		string deviceId = (!string.IsNullOrEmpty(accName)) ? SystemInfoUtil.GetDeviceID() : string.Empty;
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("accName", accName);
		netPacket.SetField("ctoken", token);
		netPacket.SetField("pw", encryptedPw);
		// pwr carries the token unencrypted, next to its encrypted form in pw.
		netPacket.SetField("pwr", token);
		netPacket.SetField("cid", bellera.BelleRaUtil.getInstance().getChannelID());
		netPacket.SetField("deviceID", deviceId);
		netPacket.SetField("zoneid", NetManager.GateWay.ServerID);
		netPacket.SetField("mac", SystemInfoUtil.GetMacAdress());
		netPacket.SetField("IDFA", SystemInfoUtil.GetIDFA());
		netPacket.SetField("version", SystemInfoUtil.GetVersionName());
		netPacket.SetField("type", SystemInfoUtil.GetClientType());
		netPacket.SetField("number", string.Empty);
		netPacket.SetField("phoneMode", SystemInfoUtil.GetDevice());
		netPacket.SetField("accInfo", rsa);
		string operatingSystem = UnityEngine.SystemInfo.operatingSystem;
		// The pattern keeps the first run of digits joined by dots. For example, "Android OS
		// 10.0.1 / API-29" gives "10.0.1". A string with no dotted number, such as "iPhone OS 14",
		// matches nothing, and the whole operating system string is sent instead.
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\d+(\\.\\d+)+");
		string osVersion = regex.Match(operatingSystem).ToString();
		if (string.IsNullOrEmpty(osVersion))
		{
			osVersion = operatingSystem;
		}
		netPacket.SetField("OS", osVersion);
		netPacket.SetField("quick", bellera.BelleRaUtil.getInstance().IsQuickSdk());
		// A null or empty facebookId is normalized to an empty string, so the field is always a
		// string; the later methods repeat this step.
		string facebookId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.facebookId;
		if (string.IsNullOrEmpty(facebookId))
		{
			facebookId = string.Empty;
		}
		netPacket.SetField("facebookid", facebookId);
		// Goes out through the gateway as request 10/9.
		NetManager.GateWay.TrySend(netPacket, 10, 9);
	}

	public static void PasserToCustomer(string accName, string token, string passerData, string rsa = "")
	{
		// Builds the same credential packet as LoginCode, but without the DebugInfo override and
		// without the IDFA, quick and facebookid fields. Only the basic-environment check decides
		// whether pw is encrypted.
		string accountAndToken = (accName + token).ToLower();
		string encryptedPw;
		if (EnvUtil.IsBasic())
		{
			encryptedPw = ((!string.IsNullOrEmpty(accName)) ? CryptionUtil.Encrypt(accountAndToken) : string.Empty);
		}
		else
		{
			encryptedPw = string.Empty;
		}
		string deviceId = (!string.IsNullOrEmpty(accName)) ? SystemInfoUtil.GetDeviceID() : string.Empty;
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("accName", accName);
		netPacket.SetField("ctoken", token);
		netPacket.SetField("pw", encryptedPw);
		netPacket.SetField("pwr", token);
		netPacket.SetField("cid", bellera.BelleRaUtil.getInstance().getChannelID());
		netPacket.SetField("deviceID", deviceId);
		netPacket.SetField("zoneid", NetManager.GateWay.ServerID);
		netPacket.SetField("mac", SystemInfoUtil.GetMacAdress());
		netPacket.SetField("version", SystemInfoUtil.GetVersionName());
		netPacket.SetField("type", SystemInfoUtil.GetClientType());
		netPacket.SetField("number", string.Empty);
		netPacket.SetField("phoneMode", SystemInfoUtil.GetDevice());
		netPacket.SetField("accInfo", rsa);
		// passerData travels under oldData; this field is the one LoginCode lacks, and the request
		// is sent as 10/8.
		netPacket.SetField("oldData", passerData);
		string operatingSystem = UnityEngine.SystemInfo.operatingSystem;
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\d+(\\.\\d+)+");
		string osVersion = regex.Match(operatingSystem).ToString();
		if (string.IsNullOrEmpty(osVersion))
		{
			osVersion = operatingSystem;
		}
		netPacket.SetField("OS", osVersion);
		NetManager.GateWay.TrySend(netPacket, 10, 8);
	}

	public static void Register(string accName, string pwr)
	{
		D.Log("Register 1");
		string accountAndPwr = (accName + pwr).ToLower();
		string encryptedPw;
		D.Log("Register 2");
		// Outside a basic environment, both pw and the raw pwr are blanked. The registration then
		// carries only the name, channel, device, version and zone details.
		if (EnvUtil.IsBasic())
		{
			encryptedPw = ((!string.IsNullOrEmpty(accName)) ? CryptionUtil.Encrypt(accountAndPwr) : string.Empty);
		}
		else
		{
			encryptedPw = string.Empty;
			pwr = string.Empty;
		}
		D.Log("Register 3");
		string deviceId = (!string.IsNullOrEmpty(accName)) ? SystemInfoUtil.GetDeviceID() : string.Empty;
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("accName", accName);
		netPacket.SetField("pw", encryptedPw);
		netPacket.SetField("pwr", pwr);
		// Uses the SDK channel id, whereas the login requests use getChannelID.
		netPacket.SetField("cid", bellera.BelleRaUtil.getInstance().getSDKchannelId());
		netPacket.SetField("deviceID", deviceId);
		netPacket.SetField("version", SystemInfoUtil.GetVersionName());
		netPacket.SetField("zoneid", NetManager.GateWay.ServerID);
		string facebookId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.facebookId;
		if (string.IsNullOrEmpty(facebookId))
		{
			facebookId = string.Empty;
		}
		netPacket.SetField("facebookid", facebookId);
		D.Log("Register 4");
		NetManager.GateWay.TrySend(netPacket, 10, 1);
	}

	public static void BindingAccountFromOptionAccount(string ID, string password, string email, string key)
	{
		// Encrypts with no environment check. pid and cid are fixed at 0, and ctoken at "0".
		string idAndPassword = (ID + password).ToLower();
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("name", ID);
		netPacket.SetField("password", CryptionUtil.Encrypt(idAndPassword));
		netPacket.SetField("rpassword", password);
		netPacket.SetField("email", email);
		netPacket.SetField("Invitecode", key);
		netPacket.SetField("pid", 0);
		netPacket.SetField("cid", 0);
		netPacket.SetField("ctoken", "0");
		string facebookId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.facebookId;
		if (string.IsNullOrEmpty(facebookId))
		{
			facebookId = string.Empty;
		}
		netPacket.SetField("facebookid", facebookId);
		// Sent through GSend as 10/1, the same ids Register uses through the gateway.
		NetManager.Instance.GSend(netPacket, 10, 1);
	}

	public static void GetRoleActorList()
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		NetManager.Instance.GSend(netPacket, 10, 12);
	}

	public static void SetActorClothes(string s)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("appearString", s);
		NetManager.Instance.GSend(netPacket, 10, 44);
	}

	public static void CreateRoleActor(string playerName, int sex)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// The account name is not passed in; LoginUtily derives it from the current gateway server
		// name.
		netPacket.SetField("accName", Singleton<LoginUtily>.Instance.AccountName(NetManager.GateWay.ServerName));
		netPacket.SetField("zoneid", NetManager.GateWay.ServerID);
		netPacket.SetField("playerName", playerName);
		netPacket.SetField("sex", sex);
		netPacket.SetField("cid", bellera.BelleRaUtil.getInstance().getChannelID());
		string facebookId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.facebookId;
		if (string.IsNullOrEmpty(facebookId))
		{
			facebookId = string.Empty;
		}
		netPacket.SetField("facebookid", facebookId);
		NetManager.Instance.GSend(netPacket, 10, 10);
	}

	public static void RoleActorLogin(int accountId, int playerId)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("playerId", playerId);
		netPacket.SetField("accountId", accountId);
		string channelID = bellera.BelleRaUtil.getInstance().getChannelID();
		netPacket.SetField("cid", channelID);
		netPacket.SetField("deviceId", SystemInfoUtil.GetDeviceID());
		netPacket.SetField("phoneMode", SystemInfoUtil.GetDevice());
		netPacket.SetField("mac", SystemInfoUtil.GetMacAdress());
		string operatingSystem = UnityEngine.SystemInfo.operatingSystem;
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\d+(\\.\\d+)+");
		string osVersion = regex.Match(operatingSystem).ToString();
		if (string.IsNullOrEmpty(osVersion))
		{
			osVersion = operatingSystem;
		}
		netPacket.SetField("OS", osVersion);
		// netMode codes are: Error and None send -1, WiFi sends 1, Monet sends 4. Any other value
		// leaves netMode unset.
		switch (SystemInfoUtil.GetNetworkType())
		{
            case NetworkType.Error:
            case NetworkType.None:
                netPacket.SetField("netMode", -1);
                break;
            case NetworkType.WiFi:
                netPacket.SetField("netMode", 1);
                break;
            case NetworkType.Monet:
                netPacket.SetField("netMode", 4);
                break;
		}
		netPacket.SetField("type", SystemInfoUtil.GetClientType());
		// openid repeats the account id as decimal text.
		netPacket.SetField("openid", accountId.ToString());
		string versionName = SystemInfoUtil.GetVersionName();
		// The version name is packed into one int from up to four dotted parts. Missing parts
		// count as 0 and parts after the fourth are ignored.
		string[] versionParts = versionName.Split('.');
		int versionCode = 0;
		if (versionParts != null && versionParts.Length > 0)
		{
			string[] paddedParts = new string[]
			{
				"0",
				"0",
				"0",
				"0"
			};
			for (int i = 0; i < versionParts.Length; i++)
			{
				if (i >= 4)
				{
					break;
				}
				paddedParts[i] = versionParts[i];
			}
			versionCode = (paddedParts[0].ToInt32() << 28) + (paddedParts[1].ToInt32() << 21) + (paddedParts[2].ToInt32() << 14) + paddedParts[3].ToInt32();
		}
		netPacket.SetField("version", versionCode);
		netPacket.SetField("cfgCode", Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ConfigVersion);
		string facebookId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.facebookId;
		if (string.IsNullOrEmpty(facebookId))
		{
			facebookId = string.Empty;
		}
		netPacket.SetField("facebookid", facebookId);
		D.Log("[Send Protol [10, 22] ACCOUNT_RoleActorLogin]");
		// cpid takes GlobalManager's bQnmlgb value as it stands.
		netPacket.SetField("cpid", Singleton<GlobalManager>.Instance.bQnmlgb);
		// Only in an SDK build whose name checks as one of the two listed names are the login
		// info's ID, Key and PID added. PID is first converted by WebGlSdkName.intToString.
		if (EnvUtil.IsSdk() && (WebGlSdk.Instance.CheakSdkName("qzone") || WebGlSdk.Instance.CheakSdkName("qqgame")))
		{
			D.Log("QQWebOpenId" + TencentLoginInfo.Instrance.ID);
			netPacket.SetField("QQWebOpenId", TencentLoginInfo.Instrance.ID);
			netPacket.SetField("QQWebOpenKey", TencentLoginInfo.Instrance.Key);
			netPacket.SetField("QQWebPF", WebGlSdkName.intToString(TencentLoginInfo.Instrance.PID));
		}
		// Sent as 10/22. SendErrorMsg is then armed with the gateway against the 10/23 reply, with
		// a value of 10.
		NetManager.GateWay.TrySend(netPacket, 10, 22);
		NetManager.GateWay.OnTimeout(10, 23, 10, new System.Action(AccountSend.SendErrorMsg));
	}

	/// <summary>
	/// Runs when the 10/23 reply to RoleActorLogin does not come back. The reason text tells a
	/// still-connected gateway (reply not returned) apart from a lost or absent network. It is then
	/// reported as a CharaLoginFailed event.
	/// </summary>
	private static void SendErrorMsg()
	{
		System.Collections.Generic.Dictionary<string, string> eventParams = new System.Collections.Generic.Dictionary<string, string>();
		string reason = null;
		if (NetManager.GateWay.IsConnected())
		{
			reason = "main 10,sub 23 协议没返回";
		}
		else
		{
			reason = "断网或者没有网络";
		}
		eventParams.Add("reason", reason);
		DataAmbush.OnEvent(AmbushEvent.CharaLoginFailed, eventParams);
	}

	public static void ModifyPwd(string name, string oldpassword, string newpassword)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// Each password is encrypted over the lowercased name plus that password. The new password
		// is also sent raw as rpassword.
		string nameAndOldPassword = (name + oldpassword).ToLower();
		string nameAndNewPassword = (name + newpassword).ToLower();
		netPacket.SetField("name", name);
		netPacket.SetField("oldpassword", CryptionUtil.Encrypt(nameAndOldPassword));
		netPacket.SetField("newpassword", CryptionUtil.Encrypt(nameAndNewPassword));
		netPacket.SetField("rpassword", newpassword);
		NetManager.Instance.GSend(netPacket, 10, 50);
	}

	public static void FindPwd(string email)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("email", email);
		// Only the email is sent; no account name or password goes with this request.
		NetManager.Instance.GSend(netPacket, 10, 52);
	}

	public static void BindingAccountFromOptionMain(string ID, string password, string email, string key)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// Unlike BindingAccountFromOptionAccount, this request carries no pid, cid, ctoken or
		// facebookid, and it uses sub id 73.
		string idAndPassword = (ID + password).ToLower();
		netPacket.SetField("name", ID);
		netPacket.SetField("password", CryptionUtil.Encrypt(idAndPassword));
		netPacket.SetField("rpassword", password);
		netPacket.SetField("email", email);
		netPacket.SetField("Invitecode", key);
		NetManager.Instance.GSend(netPacket, 10, 73);
	}

	public static void BindingAccountFromLogin(string oldId, string oldPassword, string newId, string newPassword, string email, string key)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// The old name and password are encrypted first. The same variable is then reused for the
		// new pair.
		string idAndPassword = (oldId + oldPassword).ToLower();
		netPacket.SetField("oldname", oldId);
		netPacket.SetField("oldpassword", CryptionUtil.Encrypt(idAndPassword));
		idAndPassword = (newId + newPassword).ToLower();
		netPacket.SetField("name", newId);
		netPacket.SetField("password", CryptionUtil.Encrypt(idAndPassword));
		netPacket.SetField("rpassword", newPassword);
		netPacket.SetField("email", email);
		netPacket.SetField("Invitecode", key);
		// Unlike the other binding requests, this one goes through the gateway, as 10/75.
		NetManager.GateWay.TrySend(netPacket, 10, 75);
	}

	public static void SetNewbieGuideProgress(int step)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("newbieGuideProgress", step);
		NetManager.Instance.GSend(netPacket, 10, 128);
	}

	public static void SetSkillDriverLevel(int speedLevel, int propLevel)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("speedGuideProgress", speedLevel);
		netPacket.SetField("itemGuideProgress", propLevel);
		NetManager.Instance.GSend(netPacket, 10, 127);
	}

	public static void RandomName(int sex)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("sex", sex);
		NetManager.Instance.GSend(netPacket, 10, 76);
	}

	public static void UpdateAreaId(string areaId)
	{
	}

	public static void SendFeedBack(int playerId, string msg, int type = 0)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("playerId", playerId);
		netPacket.SetField("message", msg);
		netPacket.SetField("Type", type);
		NetManager.Instance.GSend(netPacket, 10, 120);
	}

	public static void SendCDkey(string msg)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("cdkey", msg);
		// This request uses main id 78 rather than 10.
		NetManager.Instance.GSend(netPacket, 78, 11);
	}

	public static void AccountLogout()
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		NetManager.Instance.GSend(netPacket, 10, 126);
		D.LogWarning("######## AccountLogout");
	}

	public static void RequestPersonStamina()
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		NetManager.Instance.GSend(netPacket, 10, 129);
	}

	public static void SetWeakGuideFlags(System.Collections.Generic.List<int> weakGuideFlags)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// The whole list is set as one field.
		netPacket.SetField("weakGuideFlags", weakGuideFlags);
		NetManager.Instance.GSend(netPacket, 10, 131);
	}

	public static void SendChooseDefaultCar(int carId)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("carId", carId);
		NetManager.Instance.GSend(netPacket, 10, 135);
	}

	public static void SendApplyUploadAvatar(System.Action<int, string> onResponse)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// The reply handler is installed before sending, so it is in place when the reply arrives.
		// It calls onResponse when one was given and then clears itself. Calling again before the
		// reply replaces the handler, so only the latest callback runs.
		AvatarSettingModel.Instance.OnApplyUploadAvatarResp = delegate(int retCode, string avatar)
		{
			if (onResponse != null)
			{
				onResponse(retCode, avatar);
			}
			AvatarSettingModel.Instance.OnApplyUploadAvatarResp = null;
		};
		NetManager.Instance.GSend(netPacket, 10, 141);
	}

	public static void SendUploadAvatarCompleted(string avatar, System.Action<int, string> onResponse)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField(FieldName.Avatar, avatar);
		// Follows the same one-shot pattern as the upload request: it forwards to onResponse if
		// given and then clears OnUploadCompletedResp.
		AvatarSettingModel.Instance.OnUploadCompletedResp = delegate(int retCode, string _avatar)
		{
			if (onResponse != null)
			{
				onResponse(retCode, _avatar);
			}
			AvatarSettingModel.Instance.OnUploadCompletedResp = null;
		};
		NetManager.Instance.GSend(netPacket, 10, 143);
	}

	public static void GetMonthCardStatus()
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		NetManager.Instance.GSend(netPacket, 10, 103);
	}

	public static void RequestStatus(int type)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("type", type);
		// Status queries use main id 62, sub id 1, with the caller's type.
		NetManager.Instance.GSend(netPacket, 62, 1);
	}

	public static void SendVerifyCode(string verifyCode)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("code", verifyCode);
		NetManager.Instance.GSend(netPacket, 10, 6);
	}

	public static void SendChangeSex(int sex)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("sex", sex);
		NetManager.Instance.GSend(netPacket, 10, 35);
	}

	public static void SendCheckAddiction()
	{
		// Sends only when all of these hold: the anti-addiction setting is on, its popup has not
		// been shown, the current scene's parent is not CommonRace, and the current scene id is at
		// or after Main in SceneId order.
		if (GlobalConfig.IsOpenPreventaddict && !Singleton<CarRaceGlobal.GlobalData>.Instance.isPopPreventaddict && Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.CommonRace && Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
		{
			NetModule.NetPacket netPacket = new NetModule.NetPacket();
			NetManager.Instance.GSend(netPacket, 10, 161);
		}
	}

	public static void SendCurLanguage()
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		// The language enum value is sent as its name text.
		netPacket.SetField("language", GameSetting.Instance.Lang.ToString());
		NetManager.Instance.GSend(netPacket, 10, 163);
	}

	public static void GetAllPictureName(System.Action<System.Collections.Generic.List<string>> Callback)
	{
		// Installs the one-shot handler that passes the name list to Callback and then clears
		// itself. It is set before the empty 10/165 request goes out.
		AvatarSettingModel.Instance.GetAllPicture = delegate(System.Collections.Generic.List<string> names)
		{
			if (Callback != null)
			{
				Callback(names);
			}
			AvatarSettingModel.Instance.GetAllPicture = null;
		};
		NetManager.Instance.GSend(new NetModule.NetPacket(), 10, 165);
	}

	public static void SendIDCard(string idCard, System.Action<int> action)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("idnum", idCard);
		// Request pairs the 10/15 send with the 10/16 reply. The handler reads rtCode from that
		// reply and invokes action without a null check, so a non-null action is required.
		NetManager.GateWay.Request(netPacket, 10, 15, 16, delegate(NetModule.NetPacket packet)
		{
			int rtCode = packet.GetField<int>("rtCode");
			action.Invoke(rtCode);
			return true;
		}, null);
	}

	public static void GuestToSDK(string guestAccountID, string fbAccountID)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("guestAccount", guestAccountID);
		netPacket.SetField("sdkAccount", fbAccountID);
		UnityEngine.Debug.Log("GuestToSDK guestAccountID:" + guestAccountID);
		UnityEngine.Debug.Log("GuestToSDK fbAccountID:" + fbAccountID);
		// Both ids are logged before the 10/201 request is sent through the gateway.
		NetManager.GateWay.TrySend(netPacket, 10, 201);
	}
}
