/*
 * Drives the licence screen: one card per grade, a task list per grade, and starting a task.
 * OnInit builds one UIDriveLicenseVo list per grade from configuration, hooks the server replies
 * and requests licence state. OnReceiveDriverInfo then writes task statuses, redraws every card
 * and reopens the task list recorded in scene.subId. Opening a grade points tasklist at that
 * grade's list and resets the wrap table, whose OnTaskItemChange binds rows on demand. Clicking a
 * task plays its dialog sequence and enters the race; OnReceiveDriverUpgrade then marks curTaskVo
 * done and, on a grade change, shows the detail panel.
 */
using UnityEngine;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;

public class UIDriveLicenseScene : UIBase
{
	/// <summary>
	/// Card backgrounds chosen in OnReceiveDriverInfo: the first for grades above the opened one,
	/// the second for the opened grade, the third for grades already passed.
	/// </summary>
	private static string c_SpriteNameLockLicense = "DriversLicence_jiazhaosuo_Background_Normal";
	private static string c_SpriteNameRunLicense = "DriversLicence_nengdianji_Background_Normal";
	private static string c_SpriteNameGotLicense = "DriversLicence_jiazhaook_Background_Normal";
	/// <summary>
	/// Looked up on every access and formatted with two numbers, tasks done then tasks total, for
	/// example 2 and 5.
	/// </summary>
	private static string c_DriverTaskProgress
	{
		get { return Singleton<UIText>.Instance.GetTextValue("DriverLicense_Progress_Format"); }
	}

	public UIGrid _gridLisence;
	/// <summary>
	/// One card per grade, indexed by offset from LicenseD, matching DriverLevelType.LicenseD + i
	/// in OnReceiveDriverInfo.
	/// </summary>
	public GameObject[] _rootLicense;
	public GameObject _rootTaskList;
	public UIWrapTable table;
	public UIScreenPlayTween _rootItemHelpWnd;
	public UIScreenPlayTween _rootDriverLicenseHelpWnd;

	/// <summary>
	/// Pairs one configured task with its server status and the widgets of the table row it was
	/// last bound to; the widget fields stay null until that task is first shown in a row.
	/// </summary>
	private class UIDriveLicenseVo
	{
		public UIEventCollections ec;
		public UIIcon texTutorial;
		public UISprite spTutorial;
		public UILabel lblTaskTitle;
		public UILabel lblTaskDes;
		public GameObject btnLock;
		public GameObject btnTaskBegin;
		public GameObject btnTaskDone;
		/// <summary>
		/// A value of 1 means done and is counted and shown as complete; 0 is written for locked
		/// grades; any other value shows as not done.
		/// </summary>
		public int statusRet;
		public DriverLicenseVo data;
	}

	/// <summary>
	/// Key shared by the LockPop in OnButtonBeginClick and the UnLockPop in OnDialogSeqFinish, so
	/// both calls must use this same value.
	/// </summary>
	private const string lockDriverLicenseSuccess = "by kim_park lockDriverLicenseSuccess";
	// 所有任务
	private Dictionary<DriverLevelType, List<UIDriveLicenseVo>> dictLicenseTask = new Dictionary<DriverLevelType, List<UIDriveLicenseVo>>();
	// 当前任务列表
	private List<UIDriveLicenseVo> tasklist;
	// 当前点击的任务
	private UIDriveLicenseVo curTaskVo;

	/// <summary>
	/// Highest opened grade; every grade before it is treated as finished. It is mirrored into
	/// PlayerInfo.OpenedDriverLevel whenever it changes.
	/// </summary>
	private DriverLevelType openDriverLevel;
	private CommonDialogSeq<DriverLicenseDialog> dialogSeq;
	private DriverLicenseDetailLogic upgrade;
	private SceneDriveLicense scene;

	/// <summary>
	/// The server callbacks are assigned before CarSend.SendLicenseInfo, so the reply reaches
	/// OnReceiveDriverInfo; until then openDriverLevel comes from the stored player data.
	/// </summary>
	public override void OnInit()
	{
		scene = Singleton<SceneManager>.Instance.GetScene<SceneDriveLicense>(SceneId.DriveLicense.ToString());

		table.OnItemChange = OnTaskItemChange;

		_rootItemHelpWnd.onHideTweenFinish = OnItemHelpWindowHideFinish;
		openDriverLevel = Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel;

		// Only grades D to A get task lists here; no LicenseS entry is built.
		dictLicenseTask.Clear();
		dictLicenseTask[DriverLevelType.LicenseD] = GetTaskList(DriverLevelType.LicenseD);
		dictLicenseTask[DriverLevelType.LicenseC] = GetTaskList(DriverLevelType.LicenseC);
		dictLicenseTask[DriverLevelType.LicenseB] = GetTaskList(DriverLevelType.LicenseB);
		dictLicenseTask[DriverLevelType.LicenseA] = GetTaskList(DriverLevelType.LicenseA);

		RefitAction.Instance.onReceiveDriverInfo = OnReceiveDriverInfo;
		RefitAction.Instance.onReceiveDriverUpgrade = OnReceiveDriverUpgrade;
		CarSend.SendLicenseInfo();

		Transform tf = NGUIExtension.FindPath<Transform>(this, "AncnhorCenter/RootTween/Content/Grid");
		UIHelper.FlyInMenu(tf, 400.0f, 0.0f, 0.4f);
	}

	/// <summary>
	/// Clears the server callbacks first so later replies do not reach this screen, then releases
	/// any dialog sequence and detail panel.
	/// </summary>
	public override void OnRelease()
	{
		RefitAction.Instance.onReceiveDriverInfo = null;
		RefitAction.Instance.onReceiveDriverUpgrade = null;

		if (dialogSeq != null)
		{
			dialogSeq.Release();
		}
		dialogSeq = null;

		if (upgrade != null)
		{
			upgrade.OnRelease();
		}
		upgrade = null;
	}

	/// <summary>
	/// None and any sub id without a case leave the screen as it is.
	/// </summary>
	public void SwitchScene(SceneDriverLicenseSubId subId)
	{
		switch (subId)
		{
			case SceneDriverLicenseSubId.LicenseDTask:
				ShowLicenceD();
				break;
			case SceneDriverLicenseSubId.LicenseCTask:
				ShowLicenceC();
				break;
			case SceneDriverLicenseSubId.LicenseBTask:
				ShowLicenceB();
				break;
			case SceneDriverLicenseSubId.LicenseATask:
				ShowLicenceA();
				break;
			case SceneDriverLicenseSubId.None:
				break;
		}
	}

	/// <summary>
	/// Rebuilds all card and task state from the server's opened grade and that grade's per-task
	/// statuses. For example, if LicenseB lies two steps above LicenseD, cnt is 2: D and C are
	/// marked done, B takes the statuses, and A is locked.
	/// </summary>
	private void OnReceiveDriverInfo(DriverLevelType driverLevel, int[] status)
	{
		openDriverLevel = driverLevel;
		Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel = openDriverLevel;
		List<UIDriveLicenseVo> dicList = null;

		// Number of grades fully passed, taken as the offset of the opened grade from LicenseD.
		int cnt = (int)openDriverLevel - (int)DriverLevelType.LicenseD;
		SceneDriverLicenseSubId sceneSubId = (SceneDriverLicenseSubId)scene.subId;
		for (int i = 0; i < cnt; i++)
		{
			DriverLevelType type = DriverLevelType.LicenseD + i;

			dicList = dictLicenseTask[type];
			for (int j = 0; j < dicList.Count; j++)
			{
				dicList[j].statusRet = 1;
			}

			string sprite = c_SpriteNameGotLicense;
			// A passed grade shows total over total; a grade with 5 tasks gives 5 and 5.
			string progressText = string.Format(c_DriverTaskProgress, dicList.Count, dicList.Count);
			UpdateLicense(_rootLicense[i], type, sprite, progressText);
		}

		// The opened grade lies past every stored grade, so all cards are already marked done and
		// only a visible task list is redrawn. tasklist is touched only when a sub id is active,
		// because it stays null until a grade is opened.
		if (cnt >= dictLicenseTask.Count)
		{
			if (sceneSubId != SceneDriverLicenseSubId.None)
			{
				table.ResetWrapTable(tasklist.Count);
			}
			return;
		}

		// Statuses map to tasks by position, so status must not be longer than this grade's list;
		// tasks past its end keep their previous value.
		dicList = dictLicenseTask[openDriverLevel];
		for (int i = 0; i < status.Length; i++)
		{
			dicList[i].statusRet = status[i];
		}

		// Counts status 1 over the whole list, so statuses {1,0,1} for three tasks give 2 done of
		// 3.
		int achieveProgress = GetDonedDriverTaskCount(openDriverLevel);
		if (!dictLicenseTask.ContainsKey(openDriverLevel) && status.Length <= 0)
		{
			string sprite = c_SpriteNameGotLicense;
			string progressText = string.Format(c_DriverTaskProgress, 1, 1);
			UpdateLicense(_rootLicense[cnt], openDriverLevel, sprite, progressText);
		}
		else
		{
			string sprite = c_SpriteNameRunLicense;
			string progressText = string.Format(c_DriverTaskProgress, achieveProgress, status.Length);
			UpdateLicense(_rootLicense[cnt], openDriverLevel, sprite, progressText);
		}

		// Every card after the opened grade is locked and its tasks are reset to 0. Each index up
		// to _rootLicense.Length - 1 must therefore map to a stored grade.
		for (int i = cnt + 1; i < _rootLicense.Length; i++)
		{
			DriverLevelType type = DriverLevelType.LicenseD + i;

			dicList = dictLicenseTask[type];
			for (int j = 0; j < dicList.Count; j++)
			{
				dicList[j].statusRet = 0;
			}

			string sprite = c_SpriteNameLockLicense;
			string progressText = string.Format(c_DriverTaskProgress, 0, dicList.Count);
			UpdateLicense(_rootLicense[i], type, sprite, progressText);
		}


		// Reopens the list recorded in scene.subId so an open task list shows the new statuses;
		// this passes through the Show methods' checks again.
		if (table != null && sceneSubId != SceneDriverLicenseSubId.None)
		{
			SwitchScene(sceneSubId);
		}
	}

	/// <summary>
	/// Runs after a task is confirmed, and needs curTaskVo to have been set by OnButtonBeginClick.
	/// The row's widgets are updated directly, then the cards are redrawn before any grade change
	/// is handled.
	/// </summary>
	private void OnReceiveDriverUpgrade(DriverLevelType newDriverLevel, long upTime)
	{
		curTaskVo.btnTaskBegin.gameObject.SetActive(false);
		curTaskVo.btnTaskDone.gameObject.SetActive(true);
		curTaskVo.spTutorial.gameObject.SetActive(true);

		curTaskVo.statusRet = 1;

		// The status array is rebuilt from the stored list, so OnReceiveDriverInfo rewrites the
		// same values and only redraws the cards.
		List<UIDriveLicenseVo> dicList = dictLicenseTask[openDriverLevel];
		int[] statusset = new int[dicList.Count];
		for (int i = 0; i < dicList.Count; i++)
		{
			statusset[i] = dicList[i].statusRet;
		}
		OnReceiveDriverInfo(openDriverLevel, statusset);

		// 升级
		if (!dictLicenseTask.ContainsKey(newDriverLevel) || openDriverLevel != newDriverLevel)
		{
			// On a grade change, shows the detail panel for the grade just passed, then redraws
			// for the new grade. The new grade starts with every task status at 0 from a fresh int
			// array, or null if that grade has no stored list.
			if (upgrade == null)
			{
				// The panel is created asynchronously, after the assignment below; it shows the
				// grade just passed, kept here.
				DriverLevelType passedLevel = openDriverLevel;
				DriverLicenseDetailLogic.Create(delegate(DriverLicenseDetailLogic upgrade)
				{
					this.upgrade = upgrade;
					PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;
					player.DriverUpTime = upTime;
					upgrade.Show(passedLevel, player);

					if (dictLicenseTask.ContainsKey(newDriverLevel))
					{
						List<UIDriveLicenseVo> dicListNew = dictLicenseTask[newDriverLevel];
						int[] statusVar = new int[dicListNew.Count];
						OnReceiveDriverInfo(newDriverLevel, statusVar);
					}
					else
					{
						OnReceiveDriverInfo(newDriverLevel, null);
					}
				});
			}
			else
			{
				// When the panel already exists, the same steps run at once. openDriverLevel still
				// holds the passed grade here, because the assignment below has not run yet.
				PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;
				player.DriverUpTime = upTime;
				upgrade.Show(openDriverLevel, player);

				if (dictLicenseTask.ContainsKey(newDriverLevel))
				{
					List<UIDriveLicenseVo> dicListNew = dictLicenseTask[newDriverLevel];
					int[] statusVar = new int[dicListNew.Count];
					OnReceiveDriverInfo(newDriverLevel, statusVar);
				}
				else
				{
					OnReceiveDriverInfo(newDriverLevel, null);
				}
			}
		}

		// Stored here as well, so the grade is current even while the panel callback is still
		// pending.
		openDriverLevel = newDriverLevel;
		Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel = openDriverLevel;
	}

	/// <summary>
	/// Throws from the dictionary indexer if driverLevel has no stored list.
	/// </summary>
	private int GetDonedDriverTaskCount(DriverLevelType driverLevel)
	{
		List<UIDriveLicenseVo> dicList = dictLicenseTask[driverLevel];
		int count = 0;
		for (int i = 0; i < dicList.Count; i++)
		{
			if (dicList[i].statusRet == 1)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Fills one card with its state sprite and progress text, plus two unlock requirements: the
	/// player level for this grade and the grade that must come before it.
	/// </summary>
	private void UpdateLicense(GameObject target, DriverLevelType level, string spName, string pText)
	{
		UISprite spriteState = NGUIExtension.Find<UISprite>(target, "SpriteState");
		UILabel labelPro = NGUIExtension.Find<UILabel>(target, "LabelProcess");
		UILabel labelPalyerLevel = NGUIExtension.Find<UILabel>(target, "LabelPlayerLevel");
		UILabel labelDriverLevel = NGUIExtension.Find<UILabel>(target, "LabelDriverLevel");

		// Assumes SystemLimitType lists the grade limits in the same order as DriverLevelType,
		// starting at DriverLicenseD.
		SystemLimitType limit = SystemLimitType.DriverLicenseD + ((int)level - (int)DriverLevelType.LicenseD);
		int needPlayerLevel = TipManager.GetEnablePlayerLevel(limit);

		// The grade one step below this one, for example D for the C card; it counts as reached
		// when it lies below openDriverLevel.
		DriverLevelType nextLevel = level - 1;
		string driverLevelStr = DriverLicenseData.ToDriverLevelString(nextLevel);

		bool isPlayerLevelEnough = Singleton<GlobalData>.Instance.PlayerInfo.Level >= needPlayerLevel;
		bool isDriverLevelEnough = nextLevel < openDriverLevel;

		spriteState.spriteName = spName;
		spriteState.MakePixelPerfect();
		labelPro.text = pText;
		labelPalyerLevel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIDriverLicense_LabelPlayerLevel"), needPlayerLevel);
		// One preset colour is used when a requirement is met and another when it is not.
		labelPalyerLevel.color = isPlayerLevelEnough == true ? ColorPresets.FromNum(8) : ColorPresets.FromNum(22);
		labelDriverLevel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIDriverLicense_LabelDriverLevel"), driverLevelStr);
		labelDriverLevel.color = isDriverLevelEnough == true ? ColorPresets.FromNum(8) : ColorPresets.FromNum(22);

		// Both requirement labels hide only when both requirements are met; if either fails, both
		// stay visible with their own colours.
		labelPalyerLevel.gameObject.SetActive(!(isDriverLevelEnough && isPlayerLevelEnough));
		labelDriverLevel.gameObject.SetActive(!(isDriverLevelEnough && isPlayerLevelEnough));
	}

	/// <summary>
	/// Rebuilds the grade's list in place with fresh entries, dropping any statuses and row
	/// bindings held before.
	/// </summary>
	private List<UIDriveLicenseVo> GetTaskList(DriverLevelType licenseType)
	{
		if (!dictLicenseTask.ContainsKey(licenseType))
		{
			dictLicenseTask.Add(licenseType, new List<UIDriveLicenseVo>());
		}
		List<UIDriveLicenseVo> tasklist = dictLicenseTask[licenseType];
		List<DriverLicenseVo> voList = Singleton<DriverLicenseCofing>.Instance.GetDriverLicenses(licenseType);
		tasklist.Clear();
		for (int i = 0; i < voList.Count; i++)
		{
			UIDriveLicenseVo vo = new UIDriveLicenseVo();
			vo.data = voList[i];
			// A 1-based position within the grade; OnButtonBeginClick uses it to pick the B
			// tutorial and the dialog set.
			vo.data.tutorialId = i + 1;
			tasklist.Add(vo);
		}
		return tasklist;
	}

	/// <summary>
	/// Wrap-table rows are reused; widgets are bound again whenever a task is shown in a different
	/// row, and both buttons carry the row as their parameter.
	/// </summary>
	private void OnTaskItemChange(int index, Transform target)
	{
		// index must lie within tasklist, which the Show methods set before resetting the table.
		UIDriveLicenseVo vo = tasklist[index];

		if (vo.ec == null || vo.ec != target.GetComponent<UIEventCollections>())
		{
			vo.ec = target.GetComponent<UIEventCollections>();
			vo.texTutorial = vo.ec.GetTargetComponent<UIIcon>("TextureTutorial");
			vo.spTutorial = vo.ec.GetTargetComponent<UISprite>("SpriteTutorial");
			vo.btnLock = vo.ec["ButtonLock"];
			vo.btnTaskBegin = vo.ec["ButtonTaskBegin"];
			vo.btnTaskDone = vo.ec["ButtonTaskDone"];
			vo.lblTaskTitle = vo.ec.GetTargetComponent<UILabel>("LableTaskTitle");
			vo.lblTaskDes = vo.ec.GetTargetComponent<UILabel>("LabelTaskDes");
		}

		vo.lblTaskTitle.text = vo.data.title;
		vo.lblTaskDes.text = vo.data.des;
		vo.texTutorial.IconName = vo.data.icon;

		// Status 1 shows the done button and sprite; any other value shows the start button and
		// tutorial texture.
		bool complete = (vo.statusRet == 1);
		vo.btnTaskBegin.gameObject.SetActive(!complete);
		vo.btnTaskDone.gameObject.SetActive(complete);
		vo.spTutorial.gameObject.SetActive(complete);
		vo.texTutorial.gameObject.SetActive(!complete);

		UIEventListener listen = UIEventListener.Get(vo.btnTaskBegin.gameObject);
		listen.onClick = OnButtonBeginClick;
		listen.parameter = vo;
		listen = UIEventListener.Get(vo.btnTaskDone.gameObject);
		// The done button also routes to OnButtonBeginClick, so a finished task can be started
		// again.
		listen.onClick = OnButtonBeginClick;
		listen.parameter = vo;
	}

	/// <summary>
	/// Hides this panel and shows the task list. The back action reverses that and resets subId to
	/// None, so later server replies stop reopening a list.
	/// </summary>
	private void SetTopWidgetBack()
	{
		Visable = false;
		_rootTaskList.gameObject.SetActive(true);
		UITopWidget.Current.SetGoBackDelegate("DriveLicense-1",
			() =>
			{
				_rootTaskList.gameObject.SetActive(false);
				Visable = true;
				scene.subId = (int)SceneDriverLicenseSubId.None;
			},
			true
		);
	}

	public void ShowLicenceD()
	{
		// D needs no grade or level check. tasklist must be set before ResetWrapTable, because the
		// table's row callback reads it.
		tasklist = dictLicenseTask[DriverLevelType.LicenseD];
		SetTopWidgetBack();
		table.ResetWrapTable(tasklist.Count);
		// Recorded so OnReceiveDriverInfo can reopen this list after a refresh.
		scene.subId = (int)SceneDriverLicenseSubId.LicenseDTask;
	}

	public void ShowLicenceC()
	{
		// Checks the grade first, then the player level; the toast names the grade that must be
		// finished first.
		if ((int)openDriverLevel < (int)DriverLevelType.LicenseC)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("DriverLicense_NotOpen"), "D"), 2.0f, ToastMark.correct);
			return;
		}

		int needPlayerLevel = TipManager.GetEnablePlayerLevel(SystemLimitType.DriverLicenseC);
		if (Singleton<GlobalData>.Instance.PlayerInfo.Level < needPlayerLevel)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("NewFeatureOpenByPlayerLevel"), needPlayerLevel), 2.0f, ToastMark.correct);
			return;
		}

		tasklist = dictLicenseTask[DriverLevelType.LicenseC];
		SetTopWidgetBack();
		table.ResetWrapTable(tasklist.Count);
		scene.subId = (int)SceneDriverLicenseSubId.LicenseCTask;
	}

	public void ShowLicenceB()
	{
		if ((int)openDriverLevel < (int)DriverLevelType.LicenseB)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("DriverLicense_NotOpen"), "C"), 2.0f, ToastMark.correct);
			return;
		}

		int needPlayerLevel = TipManager.GetEnablePlayerLevel(SystemLimitType.DriverLicenseB);
		if (Singleton<GlobalData>.Instance.PlayerInfo.Level < needPlayerLevel)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("NewFeatureOpenByPlayerLevel"), needPlayerLevel), 2.0f, ToastMark.correct);
			return;
		}

		tasklist = dictLicenseTask[DriverLevelType.LicenseB];
		SetTopWidgetBack();
		table.ResetWrapTable(tasklist.Count);
		scene.subId = (int)SceneDriverLicenseSubId.LicenseBTask;
	}

	public void ShowLicenceA()
	{
		if ((int)openDriverLevel < (int)DriverLevelType.LicenseA)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("DriverLicense_NotOpen"), "B"), 2.0f, ToastMark.correct);
			return;
		}

		int needPlayerLevel = TipManager.GetEnablePlayerLevel(SystemLimitType.DriverLicenseA);
		if (Singleton<GlobalData>.Instance.PlayerInfo.Level < needPlayerLevel)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("NewFeatureOpenByPlayerLevel"), needPlayerLevel), 2.0f, ToastMark.correct);
			return;
		}

		tasklist = dictLicenseTask[DriverLevelType.LicenseA];
		SetTopWidgetBack();
		table.ResetWrapTable(tasklist.Count);
		scene.subId = (int)SceneDriverLicenseSubId.LicenseATask;
	}

	/// <summary>
	/// Unlike C to A, this checks only the grade and not the player level.
	/// </summary>
	public void ShowLicenceS()
	{
		if ((int)openDriverLevel < (int)DriverLevelType.LicenseS)
		{
			Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("DriverLicense_NotOpen"), "A"), 2.0f, ToastMark.correct);
			return;
		}

		tasklist = dictLicenseTask[DriverLevelType.LicenseS];
		SetTopWidgetBack();
		table.ResetWrapTable(tasklist.Count);
		scene.subId = (int)SceneDriverLicenseSubId.LicenseSTask;
	}

	/// <summary>
	/// Button names carry the card index as a prefix; names that match no case do nothing.
	/// </summary>
	public void OnButonLicenceClick(string btnName)
	{
		switch (btnName)
		{
			case "0ButonLicenceD":
				ShowLicenceD();
				break;
			case "1ButonLicenceC":
				ShowLicenceC();
				break;
			case "2ButonLicenceB":
				ShowLicenceB();
				break;
			case "3ButonLicenceA":
				ShowLicenceA();
				break;
		}
	}

	public void OnSpriteDriverLicenseHelp()
	{
		_rootDriverLicenseHelpWnd.gameObject.SetActive(true);

	}

	private void OnButtonBeginClick(GameObject target)
	{
		// Starting a task is refused while a season race match is in progress.
		if (Singleton<GlobalData>.Instance.MathData.IsSeasonRaceMatching)
		{
			Toast.MakeKeyText("MatchRaceData_Season_Matching");
			return;
		}

		UIEventListener listen = UIEventListener.Get(target);
		UIDriveLicenseVo vo = listen.parameter as UIDriveLicenseVo;
		// Kept for OnReceiveDriverUpgrade, which marks this task done when the server confirms it.
		curTaskVo = vo;
		// Stored globally so OnDialogSeqFinish can read it back to start the race.
		Singleton<GlobalData>.Instance.CurrentDriverLicense = vo.data;

		// B级任务有个教学窗口
		if (curTaskVo.data.driverLevel == DriverLevelType.LicenseB && curTaskVo.data.tutorialId == 1)
		{
			// The first B task opens a help window instead of the dialog.
			// OnItemHelpWindowHideFinish, wired in OnInit, then reports the step.
			_rootItemHelpWnd.gameObject.SetActive(true);
		}
		else
		{
			// Locks popups until OnDialogSeqFinish unlocks the same key; dialogSeq is kept so
			// OnRelease can release it.
			UtilsEx.LockPop(lockDriverLicenseSuccess, string.Empty);
			List<DriverLicenseDialogData> dialogData = DriverLicenseData.GetDriverLicenseDialog(
				vo.data.driverLevel,
				vo.data.tutorialId);
			dialogSeq = CommonDialogSeq<DriverLicenseDialog>.PlayDriverLicene(
				dialogData,
				OnDialogSeqFinish);
		}
	}

	public void OnItemHelpWindowHideFinish()
	{
		CarSend.SendLicenseStep(DriverLevelType.LicenseB, 1, 1);
	}

	/// <summary>
	/// Unlocks first, then starts the race for the task chosen in OnButtonBeginClick and notifies
	/// the server.
	/// </summary>
	private void OnDialogSeqFinish()
	{
		UtilsEx.UnLockPop(lockDriverLicenseSuccess);
		DriverLicenseData.GoToRace(Singleton<GlobalData>.Instance.CurrentDriverLicense);
		CarSend.SendStartLicenese();
	}
}
