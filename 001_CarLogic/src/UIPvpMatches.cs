/*
 * Shows the quick-match waiting panel. Enabling the panel sends a match request for the mode set
 * by Show, and when the server accepts it, a named HourGlass counts down on LblMessage. A
 * coroutine shows a new random tip every three seconds. The listener added in Awake switches the
 * panel to the ready state and loads the map preview on success, or shows a toast and hides the
 * panel on failure. Cancel hides the panel only when the server returns rtCode 0.
 */
using System.Collections;
using CarRaceGlobal;
using NetModule;
using UnityEngine;

public class UIPvpMatches : MonoBehaviour
{
	private const string HOUR_GLASS_NAME = "PvpMatchesHourGlass";

	public GameObject StateAllReady;

	public GameObject StateSearching;

	public UILabel LblMessage;

	public UIButton BtnCancel;

	public GameObject MapPreView;

	public UITexture MapIcon;

	public UILabel LblMapName;

	public GameObject Tips;

	public UILabel LblTips;

	private GameMode _gameMode;

	private string[] _tips;

	protected void Awake()
	{
		// Tips come from one config string split on '|'.
		_tips = GlobalConfig.PvpMatchWaitingTips.Split('|');
		StartCoroutine(CoUpdateTips(3));
		BtnCancel.onClick.Add(new EventDelegate(OnBtnCancelClick));
		PvpMatchTest.AddQuickMatchListener(delegate(NetPacket packet)
		{
			int rtCode = packet.GetField<int>("rtCode");
			if (rtCode == 0)
			{
				int mapId = packet.GetField<int>("mapId");
				MapPreView.SetActive(value: true);
				Tips.SetActive(value: false);
				BtnCancel.gameObject.SetActive(value: false);
				StateAllReady.SetActive(value: true);
				StateSearching.SetActive(value: false);
				LblMessage.gameObject.SetActive(value: false);
				// Stops the countdown once a match is found, so the label no longer updates.
				HourGlass.Stop("PvpMatchesHourGlass");
				PvpUtil.LoadMapIcon(mapId, delegate(Texture texture, int star, string mapName)
				{
					LblMapName.text = mapName;
					MapIcon.mainTexture = texture;
				});
			}
			else
			{
				Toast.MakeKeyText("匹配等待超时...");
				base.gameObject.SetActive(value: false);
			}
		});
	}

	protected void OnDestroy()
	{
		RoomHallSend.RemoveQuickMatchListener();
	}

	/// <summary>
	/// Resets the panel to the searching state every time it is enabled, before the new request
	/// goes out.
	/// </summary>
	protected void OnEnable()
	{
		StateSearching.SetActive(value: true);
		StateAllReady.SetActive(value: false);
		BtnCancel.gameObject.SetActive(value: true);
		MapPreView.SetActive(value: false);
		Tips.SetActive(value: true);
		LblMessage.gameObject.SetActive(value: true);
		PvpMatchTest.QuickMatch(this, (int)_gameMode, delegate(int result, int countDown)
		{
			if (result == 0)
			{
				HourGlass.Start("PvpMatchesHourGlass", countDown, delegate(int seconds)
				{
					LblMessage.text = UIText.Str("匹配倒计时：{0}秒", seconds);
				}, null, realTime: true);
			}
			else
			{
				Toast.Debug("匹配出现服务器不明原因错误");
			}
		});
	}

	protected void OnDisable()
	{
		HourGlass.Stop("PvpMatchesHourGlass");
	}

	private void OnBtnCancelClick()
	{
		PvpMatchTest.CancelMatch(delegate(int rtCode)
		{
			if (rtCode == 0)
			{
				base.gameObject.SetActive(value: false);
			}
		});
	}

	/// <summary>
	/// _gameMode must be set before the panel is shown, because OnEnable sends it with the match
	/// request.
	/// </summary>
	public static void Show(GameMode gameMode)
	{
		PvpUiManager.Instance.PvpMatches._gameMode = gameMode;
		PvpUiManager.Instance.ShowRoomUi(OrderHallUI.Matches);
	}

	private IEnumerator CoUpdateTips(int seconds)
	{
		while (true)
		{
			System.Random random = new System.Random();
			int tipIndex = random.Next(0, _tips.Length);
			LblTips.text = _tips[tipIndex];
			yield return new WaitForSeconds(seconds);
		}
	}
}
