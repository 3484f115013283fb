/*
 * Lists one category of servers in a wrap table, chosen by ServerType: the last one logged into,
 * those previously used, up to ten new or recommended ones, one page of non-elite servers, or only
 * elite ones. OnEnable builds currentServerVo and gives the wrap table its count and OnItemChange,
 * which fills each visible row's text, colour and load icon and binds its click to
 * SetSelectedServerVo. Selecting a server repoints the network gateway at it and reports it to the
 * scene controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIServerChooseTable : MonoBehaviour
{
	public LoginSceneCtrl _sceneCtrl;
	/// <summary>
	/// Indexed by the numeric ServerState in OnItemChange; its seven entries cover state values 0
	/// to 6.
	/// </summary>
	private static readonly Color32[] ColorList = { CarUtils.HexToColor32Ex("F0690FFF"), CarUtils.HexToColor32Ex("b7e733FF"), CarUtils.HexToColor32Ex("b7e733FF"), CarUtils.HexToColor32Ex("b4a78cFF"), CarUtils.HexToColor32Ex("b4a78cFF"), CarUtils.HexToColor32Ex("b7e733FF"), CarUtils.HexToColor32Ex("b7e733FF") };

	public ServerType ServerType;

	public UIWrapTable wrapTable;

	private List<LoginServerVo> currentServerVo;

	public int countPerPage;
	/// <summary>
	/// A 1-based page number, used with countPerPage only by the ServerGroup case.
	/// </summary>
	public int pageNo;

	private LoginServerVo selectedLoginServerData;

	public System.Action<LoginServerVo> OnSelectServerChooseChanged;

	void OnEnable()
	{
		List<LoginServerVo> allServerList = Singleton<ServerListConfig>.Instance.GetAllServerList();

		currentServerVo = new List<LoginServerVo>();

		switch (ServerType)
		{
			case ServerType.LoginedServer:
				{
					if (Singleton<ServerListConfig>.Instance.GetLastLoginServerVo() != null)
						currentServerVo.Add(Singleton<ServerListConfig>.Instance.GetLastLoginServerVo());
				}
				break;
			case ServerType.MyServer:
				currentServerVo = Singleton<ServerListConfig>.Instance.GetLoginedServerList();
				break;
			case ServerType.RecommendServer:
				{
					int recommendCount = 0;
					foreach (LoginServerVo LVO in allServerList)
					{
						// Takes the first ten NEW or RECOMMEND servers in list order and ignores
						// the rest.
						if (recommendCount == 10)
							break;

						if (LVO.State == ServerState.NEW || LVO.State == ServerState.RECOMMEND)
						{
							currentServerVo.Add(LVO);
							++recommendCount;
						}
					}
				}
				break;
			case ServerType.ServerGroup:
				// After a removal the next element shifts into index i, so i is stepped back to
				// check that element too.
				for (int i = 0; i < allServerList.Count; ++i)
				{
					if (allServerList[i].State == ServerState.ELITE)
					{
						allServerList.Remove(allServerList[i]);
						--i;
					}
				}
				// For example, pageNo 3 with countPerPage 10 over 25 non-elite servers gives begin
				// 20 and end 29, clamped to 24, so rows 20 to 24 are shown.
				int begin = (pageNo - 1) * countPerPage;
				int end = (pageNo * countPerPage - 1);

				if (end >= allServerList.Count)
					end = allServerList.Count - 1;

				if (begin == end)
				{
					currentServerVo.Add(allServerList[end]);
				}
				else
				{
					for (int groupCount = begin; groupCount <= end;)
					{
						currentServerVo.Add(allServerList[groupCount]);
						++groupCount;
						if (groupCount == allServerList.Count)
							break;
					}
				}

				break;
			case ServerType.EliteServer:
				for (int j = 0; j < allServerList.Count; ++j)
				{
					if (allServerList[j].State == ServerState.ELITE)
					{
						currentServerVo.Add(allServerList[j]);
					}
				}
				break;
			default:
				break;
		}

		// Only the LoginedServer table hides its parent when empty; other types return and leave
		// the wrap table as it was.
		if (currentServerVo == null || currentServerVo.Count == 0)
		{
			if (ServerType == ServerType.LoginedServer)
				transform.parent.gameObject.SetActive(false);
			return;
		}

		// OnItemChange reads currentServerVo by index, so the list is complete before the count is
		// handed over.
		wrapTable.OnItemChange = OnItemChange;
		wrapTable.ItemCount = currentServerVo.Count;

	}

	private void OnItemChange(int index, Transform target)
	{
		UILabel labelServerNum = target.Find<UILabel>("LabelServerNum");
		UILabel labelServerName = target.Find<UILabel>("LabelServerName");
		UILabel labelServerState = target.Find<UILabel>("LabelServerState");
		UISprite spriteServerState = target.Find<UISprite>("SpriteServerState");

		labelServerNum.text = currentServerVo[index].ServerId + "区";
		labelServerName.text = currentServerVo[index].ServerName;
		labelServerState.color = ColorList[(int)currentServerVo[index].State];
		labelServerState.text = currentServerVo[index].GetServerStateText();

		if (currentServerVo[index].State == ServerState.ELITE)
		{
			// Rows are reused by the wrap table, so the else branch re-activates this label for
			// non-ELITE rows.
			labelServerState.gameObject.SetActive(false);
		}
		else
		{
			labelServerState.gameObject.SetActive(true);
		}

		// CUSTOM servers replace the state text set above with their own name.
		if (currentServerVo[index].State == ServerState.CUSTOM)
		{
			labelServerState.text = currentServerVo[index].customStateName;
		}
		switch (currentServerVo[index].Load)
		{
			case ServerLoad.FREE:
				spriteServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal2";
				break;
			case ServerLoad.BUSY:
				spriteServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal1";
				break;
			case ServerLoad.MAINTENANCE:
				spriteServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal3";
				break;
			default:
				spriteServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal2";
				break;
		}

		// The delegate calls SetSelectedServerVo by name, so its three parameters must match that
		// method's signature in order.
		EventDelegate selectServerDelegate = new EventDelegate(this, "SetSelectedServerVo");
		selectServerDelegate.parameters[0] = new EventDelegate.Parameter(currentServerVo[index]);
		bool isFromAllServer = true;
		selectServerDelegate.parameters[1] = new EventDelegate.Parameter(isFromAllServer);
		selectServerDelegate.parameters[2] = new EventDelegate.Parameter(gameObject);
		UIButton sb = target.GetComponent<UIButton>();
		// Rows are reused, so the old row's click handler is cleared before the new one is added.
		sb.onClick.Clear();
		EventDelegate.Add(sb.onClick, selectServerDelegate);
	}

	public void SetSelectedServerVo(LoginServerVo vo, bool isFromAllServer = true, GameObject serverItem = null)
	{
		DataAmbush.OnEvent(AmbushEvent.GG_SelectServer);
		selectedLoginServerData = vo;

		// The old connection is dropped before the gateway's server name and ID are changed to the
		// chosen server.
		NetManager.GateWay.Disconnect();
		NetManager.GateWay.ServerName = selectedLoginServerData.Key;
		NetManager.GateWay.ServerID = selectedLoginServerData.ServerId;
		D.LogWarning("Choose Server:\t" + selectedLoginServerData.ToString());
		_sceneCtrl._serverChooseCtrl.selectedLoginServerData = vo;
		_sceneCtrl.OnSelectServerChooseChange(vo);
	}
}
