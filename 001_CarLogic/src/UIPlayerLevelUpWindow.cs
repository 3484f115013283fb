/*
 * Shows a short-lived level-up popup and reports the new level to analytics, story triggers and,
 * in SDK builds, the platform SDK. Show loads the prefab asynchronously and fills in the levels.
 * UpdateUI then starts a coroutine that destroys the window after three seconds and fires the
 * unlock and story events.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;
using quicksdk;
using bellera;
using CarRaceGlobal;

public class UIPlayerLevelUpWindow : UIBase
{
	public UILabel _lblNewLevel;
	
	public UILabel _lblStamina;
	public int oldLevel = -1;
	public int newLevel = -1;

	public const string c_StaminaFormat = "+{0}";
	
	public static void Show(int oldLevel, int newLevel, Action _onDestroy)
	{
        // Everything below runs in the load callback, so Show returns before the window exists.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Common/PlayerLevelUpWindow", (obj, data1) =>
		{
			var go = (GameObject)GameObject.Instantiate(obj);

			//设置低层级，避免在登录界，通过面板管理自动关闭。
			go.transform.GetComponent<UIPanel>().depth = 1200;

			var script = go.GetComponent<UIPlayerLevelUpWindow>();
			// Both levels must be set before UpdateUI, which reads them and starts the destroy
			// timer.
			script.oldLevel = oldLevel;
			script.newLevel = newLevel;
			script.UpdateUI();	

			// Reuses an existing AbstractView or adds one, then hands it the caller's callback.
			var controller = script.GetComponent<AbstractView>();
			if (controller == null)
				controller = script.gameObject.AddComponent<AbstractView>();
			controller.AcOnDisable = _onDestroy;

			DataAmbush.Instance.OnLevelUp(newLevel);
			
			// 更新SDK平台玩家信息
			sendMsgToSdk (newLevel);

			#region QuickSDK callLevelUp
			if (EnvUtil.IsSdk())
			{
				PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;

				// One of two role-report paths is taken: a role info object for one SDK, or, for
				// the other, a JSON event tagged with the level-up scene.
				if (BelleRaUtil.getInstance().IsQuickSdk())
				{
					GameRoleInfo roleInfo = new GameRoleInfo();

					roleInfo.serverName = NetManager.GateWay.ServerName;
					roleInfo.serverID = NetManager.GateWay.ServerID.ToString();

					roleInfo.gameRoleName = playerData.PlayerName;
					roleInfo.gameRoleID = playerData.PlayerId.ToString();

					roleInfo.gameRoleBalance = playerData.CashCoupon.ToString();
					// An empty guild name and the gender value are mapped to fixed strings; Sex
					// equal to 1 picks the first gender string.
					roleInfo.partyName = string.IsNullOrEmpty(playerData.GuildName) ? "无" : playerData.GuildName;
					roleInfo.vipLevel = playerData.VipLevel.ToString();

					roleInfo.gameRoleLevel = playerData.Level.ToString();
					roleInfo.roleCreateTime = playerData.RoleCreateTime.ToString();

					roleInfo.gameRoleGender = playerData.Sex == 1 ? "男" : "女";
					roleInfo.partyId = playerData.GuildID.ToString();
					roleInfo.partyRoleId = playerData.GuildOfficeLevel + "";
					roleInfo.partyRoleName = GuildDefine.GetOfficialLevel(playerData.GuildOfficeLevel);

					QuickSDK.getInstance().updateRole(roleInfo);

				}
				else
				{
					JSONClass jsonNode = new JSONClass();
					jsonNode.Add("EventType", new JSONData("SendRoleMsgToSDK"));
					jsonNode.Add("roleName", new JSONData(playerData.PlayerName));
					jsonNode.Add("roleLevel", new JSONData((int)playerData.Level));
					jsonNode.Add("roleId", new JSONData(playerData.PlayerId));
					jsonNode.Add("vipLevel", new JSONData((int)playerData.VipLevel));
					jsonNode.Add("serverName", new JSONData(NetManager.GateWay.ServerName));
					jsonNode.Add("serverId", new JSONData(NetManager.GateWay.ServerID));
					LoginServerVo serverVo = Singleton<ServerListConfig>.Instance.GetCurrentServerVo();
					jsonNode.Add("zoneName", new JSONData(Singleton<GlobalData>.Instance.ZoneConfig.ZoneId));
					jsonNode.Add("zoneId", new JSONData(Singleton<GlobalData>.Instance.ZoneConfig.ZoneId));
					jsonNode.Add("roleCTime", new JSONData(playerData.RoleCreateTime));

					// 更新当场景
					jsonNode.Add("scene", new JSONData("Level_Up"));


					D.Log ("Player Level Up Window accountOthers jsonNode = " + jsonNode.ToString ());
					BelleRaPassport.getInstance().accountOthers(jsonNode.ToString());
				}


				// On Android and iOS, a role info object is also submitted through the helper
				// plugin.
				if (Application.platform == RuntimePlatform.Android)
				{
					HeroSdk.HeroHelperRoleInfo roleInfoHeroHelper = new HeroSdk.HeroHelperRoleInfo();
					HeroHelperPlugin.Instance.RoleInfoSubmit(roleInfoHeroHelper.ToString());
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					HeroSdk.HeroHelperRoleInfo roleInfoHeroHelper = new HeroSdk.HeroHelperRoleInfo();
					HeroHelperPlugin.Instance.RoleInfoSubmit(roleInfoHeroHelper.ToString());
				}

			}
			#endregion
		});
	}


	private static void sendMsgToSdk (int newLevel)
	{
		bool isSent = BelleRaUtil.getInstance ().IsSendPlayerInfo ();
		
		if (isSent)
		{
		}
	}

	public void UpdateUI()
	{
		var scene = Singleton<SceneManager>.Instance.CurrentScene as SceneMain;

		_lblNewLevel.text = newLevel.ToString();

		//stamina
		_lblStamina.text = string.Format(c_StaminaFormat, newLevel - oldLevel);
		StartCoroutine(DelayDestroy());
	}

	public IEnumerator DelayDestroy()
	{
		yield return new WaitForSeconds(3f);
		// Destroy takes effect at the end of the frame, so the lines after it still run.
		Destroy(gameObject);

		//阻碍玩家操作，添加到未解锁列表
		if (oldLevel < newLevel)
		{
			WindowPriorityMessageQueue.SendUnLimitSyste(newLevel);
		}

		// The story triggers fire for every popup, even when the level did not rise.
		StoryTrigger.TriggerLevelUp(newLevel);
		StoryTrigger.TriggerUnlockSystem();
	}

	public override void OnRelease()
	{
		base.OnRelease();
	}
}
