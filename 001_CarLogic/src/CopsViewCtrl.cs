/*
 * Main lobby screen for the Cops mode. On enable it subscribes to the CopsViewModel match and
 * daily-box callbacks. It shows the daily box when isOpenDate is 1, draws the equipped car logos,
 * loads the player, car and pet models onto their anchors, and asks the server for box status.
 * Match requests go out through CopsSender and return in OnResponseStartMatching, which on success
 * waits GlobalConfig.GangsterMatch seconds and then pushes the race scene. The box status reply
 * refreshes the box widgets through UpdateBox, which also sets curPlayerBoxIndex for
 * OnButtonGifeBox. OnDisable removes the subscriptions, releases the pop-up windows and destroys
 * the models.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopsViewCtrl : MonoBehaviour
{
	public GameObject gObjMatchingView;
	public GameObject gObjMatchSuccessView;
		
	public Transform carLogoAnchor;

	//模型
	[Space(10)]
	public Transform anchorPlayer;

	public Transform anchorCar;
	
	public Transform anchorPet;

	private CharacterGenerate playerGenerate;
	
	private BaseGenerate carGenerate;
	
	private PetView petView;

	private AnimationPlayer aniPlayer;

	//VIP信息
	[Space(5)]
	[Header ("VIP信息")]
	public UIGrid grid;
	
	//每日宝箱
	[Space(10)]
	[Header ("每日宝箱")]
	public GameObject DailyBox;
	public GameObject LeftBoxSlider;
	public UILabel lblBoxCount;
	public UILabel lblPointCount;
	public UISlider sliderBox;
	public TextureTemplateViewCtrl GifeboxIcon;
	public UITexture textureBoxIcon;
	public GameObject boxTip_TEXIAO;
	public GameObject TranAwardDetail;

	private int curPlayerBoxIndex;//第一个可以领取的宝箱ID由小到大的顺序

	//车标
	public CarLogoViewCtrl carLogoViewCtrl;

	private const string PrefabPath1 = "ResUIPrefabs/Cops/CarLogoShowView";
	private CarLogoShowViewCtrl carLogoShowViewCtrl;

	private CarChangeCtrl _carChangeWnd;

	/// <summary>
	/// The window is created on first access and kept; OnDisable releases it only if it was ever
	/// created.
	/// </summary>
	private CarChangeCtrl CarChangeWnd
	{
		get
		{
			if(_carChangeWnd == null)
			{
				_carChangeWnd = new CarChangeCtrl();
			}
			return _carChangeWnd;
		}
	}
	
	void OnEnable()
	{
		Init();
		//正常情况
		CopsSender.RequestDailyBoxStatus();


		// Hides the quick chat button while this screen is enabled; OnDisable shows it again.
		if(UIBottomWidget.Current != null)
		{
			UIBottomWidget.Current.ChatMiniButtonQucikVisable = false;
		}
	}

	void OnDisable()
	{
		if(_carChangeWnd != null)
		{
			_carChangeWnd.Release();
		}

		if(carLogoShowViewCtrl != null)
		{
			carLogoShowViewCtrl.Release();
		}

		Singleton<CopsViewModel>.Instance.callbackResponseMatching -= OnResponseStartMatching;
		Singleton<CopsViewModel>.Instance.callbackResponseDailyBoxStatusResult -= callbackResponseDailyBoxStatusResult;
		// Models are destroyed on every disable and rebuilt by LoadModels on the next enable,
		// because LoadCharactor and LoadPet skip loading while a model reference is still held.
		DestroyModels();

		if(UIBottomWidget.Current != null)
		{
			UIBottomWidget.Current.ChatMiniButtonQucikVisable = true;
		}
	}

	
	private void Init()
	{
		InitDelegate();

		DailyBox.SetActive(Singleton<CopsViewModel>.Instance.isOpenDate == 1? true: false);
		carLogoViewCtrl.UpdateAll(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.carLogoIdList);
		LoadModels();
		UIHelper.SetBadgeInfos(grid.gameObject, PlayerData.Data);
	}
	
	private void InitDelegate()
	{
		Singleton<CopsViewModel>.Instance.callbackResponseMatching -= OnResponseStartMatching;
		Singleton<CopsViewModel>.Instance.callbackResponseMatching += OnResponseStartMatching;
		Singleton<CopsViewModel>.Instance.callbackResponseDailyBoxStatusResult -= callbackResponseDailyBoxStatusResult;
		Singleton<CopsViewModel>.Instance.callbackResponseDailyBoxStatusResult += callbackResponseDailyBoxStatusResult;
	}

	private void OnCarChangeClose(CarVO vo)
	{
		// A null result means the car window closed without a choice, so nothing changes.
		if (vo == null)
		{
			return;
		}		
		// The model is reloaded only when the chosen car differs from PlayerData's current car,
		// but the player info and the equip-state packet are updated in either case.
		if (vo.car_id != PlayerData.Data.currentCar.car_id)
		{		
			LoadCar(vo);
		}



		Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.currentCar = vo;
		NetManager.Instance.GSend(new NetModule.NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_SetEquipState);
	}

	public void StartRace(int roomId, int playerNum, int mapId, List<RoomMember> roomMembers) 
	{ 
		// Seats and room settings go into the global temporary room data before the race scene is
		// pushed.
		Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas = roomMembers;

		RoomHallVo tmpRoomInfo = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo; 
 
		MapInfo mapinfo = Singleton<MapConfig>.Instance.GetMap(mapId); 
		
		tmpRoomInfo.playerNum = playerNum;
		tmpRoomInfo.roomMode = RoomMode.Cops;
		tmpRoomInfo.gameMode = GameMode.Speed;
		tmpRoomInfo.raceMode = RaceMode.CopsRace;
		tmpRoomInfo.mapId = mapId;
		tmpRoomInfo.mapLap = mapinfo.mapLap;

		//friend
		FriendRecently.SaveRecentlyPlayer(roomMembers);

		SceneGame currentScene = Singleton<SceneManager>.Instance.CurrentScene;

		// When the current scene is a child of Cops, scenes are popped until Cops itself is
		// current, so the race scene is pushed from Cops.
		if (currentScene.ParentSceneId == SceneId.Cops)
		{

			while (currentScene.Id != SceneId.Cops)
			{
				Singleton<SceneManager>.Instance.PopScene();
				currentScene = Singleton<SceneManager>.Instance.CurrentScene;
			} 
		} 
		Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace); 
	} 


	public void UpdateBox()
	{
		List<int> curStatusList = Singleton<CopsViewModel>.Instance.status;
		List<int> boxIdList = Singleton<CopsViewModel>.Instance.boxIds;

		// An empty status list means there is no box data yet, so the widgets are left as they
		// are.
		if (curStatusList.Count <= 0)
		{
			return;
		}

		// Picks the first box that is not opened, and falls back to the last one when all are
		// opened; e.g. [Opened, Taken, NotTaken] gives 1, and [Opened, Opened] also gives 1.
		int untakenBoxIndex = -1;
		for (int i = 0; i < curStatusList.Count; i++)
		{
			if (curStatusList[i] != (int)CopsViewModel.BoxStatus.Opened)
			{
				untakenBoxIndex = i;
				break;
			}
		}
		if (untakenBoxIndex == -1)
		{
			untakenBoxIndex = curStatusList.Count - 1;
		}
		
		curPlayerBoxIndex = untakenBoxIndex;
		lblBoxCount.text = string.Format("({0}/{1})", Singleton<CopsViewModel>.Instance.gottenBoxCount.ToString(), Singleton<CopsViewModel>.Instance.boxIds.Count.ToString());
		lblPointCount.text = string.Format("({0}/{1})", Singleton<CopsViewModel>.Instance.curPoint.ToString(), Singleton<CopsViewModel>.Instance.maxPoint.ToString());
		// The float cast avoids integer division, e.g. 30 of 120 points gives 0.25.
		sliderBox.value = Singleton<CopsViewModel>.Instance.curPoint / (float)Singleton<CopsViewModel>.Instance.maxPoint;

		switch (curStatusList[curPlayerBoxIndex])//0 不能领，1 能领，2 已领
		{	
			case (int)CopsViewModel.BoxStatus.NotTaken:
				boxTip_TEXIAO.SetActive(false);
				break;
			// Only this status lights the tip effect, and it is also the only status
			// OnButtonGifeBox sends an open request for.
			case (int)CopsViewModel.BoxStatus.Taken:
				boxTip_TEXIAO.SetActive(true);
				break;
			case (int)CopsViewModel.BoxStatus.Opened:
				boxTip_TEXIAO.SetActive(false);
				break;
			default:
				break;
		}

		// activityBox is indexed by the same box index as the status list.
		GifeboxIcon.SetTextureByPath(BaseLoad.IconLocalURL + Singleton<CopsViewModel>.Instance.activityBox[curPlayerBoxIndex].activity_icon.ToLower(), false);

		bool isTakenAll = true;
		for (int i = 0; i < curStatusList.Count;i++ )
		{
			if (curStatusList[i] != (int)CopsViewModel.BoxStatus.Opened)
			{
				isTakenAll = false;
				break;
			}
		}
		// When every box is opened, the slider hides and the icon is greyed to 130/255. Otherwise
		// the icon is full colour, and the slider hides only when gottenBoxCount equals the number
		// of boxes.
		if (isTakenAll)
		{			
			LeftBoxSlider.SetActive(false);
			textureBoxIcon.color = new Color(130.0f/255, 130.0f/255, 130.0f/255);
		}
		else
		{
			textureBoxIcon.color = new Color(1, 1, 1);
			if (Singleton<CopsViewModel>.Instance.gottenBoxCount == curStatusList.Count)
			{
				LeftBoxSlider.SetActive(false);
			}
			else
			{
			    LeftBoxSlider.SetActive(true);
			}
		}
	}
 
	//修改车辆
	public void OnChangeCar()  
	{
		CarChangeWnd.IsButExperience = false;
		CarChangeWnd.Visable = true;
		// OnCarChangeClose receives the chosen car, or null, when the window closes.
		CarChangeWnd.OnCarChangeClose = OnCarChangeClose;
	}
	
	//打开帮助界面
	public void OnOpenHelpView()
	{
		string str = Singleton<UIText>.Instance.GetTextValue("COP_HELP");
		// The text entry stores line breaks as a backslash followed by n; this turns them into
		// real newlines.
		str = str.Replace("\\n", "\n");
		
		UIRuleWindow.CreatCommonHelpWindow("帮助", str, null);
	}

	//开始匹配
	public void OnStartMatching()
	{
		// Outside the open time no request is sent; only a toast with the schedule is shown.
		bool isOpen = SceneCops.IsCopsOpen();
		if (isOpen)
		{
			Loading.ShowSimple(8, false);
			CopsSender.RequestStartMatching();
		}else
		{
			SceneCops.ToastCopsOpenTime();
		}
	}
	
	//取消匹配
	public void OnCancelMatching()
	{
		Loading.ShowSimple(8, false);
		CopsSender.RequestCancelMatching();
	}
	
	//打开车标
	public void OnShowLogoShowView()
	{
		// The prefab is loaded once under this transform and its controller kept; later calls just
		// show it again.
		if(carLogoShowViewCtrl == null)
		{
			UtilsEx.LoadPrefabAsyn(PrefabPath1, transform, (tran) => {
				carLogoShowViewCtrl = tran.GetComponent<CarLogoShowViewCtrl>();
				carLogoShowViewCtrl.gameObject.SetActive(true);
			});
		}else
		{
			carLogoShowViewCtrl.gameObject.SetActive(true);
		}
	}

	//领取宝箱
	public void OnButtonGifeBox()
	{
		List<int> curStatusList = Singleton<CopsViewModel>.Instance.status;
		List<int> boxIdList = Singleton<CopsViewModel>.Instance.boxIds;
		bool isAllTaken = true;

		for (int i = 0; i < curStatusList.Count; i++)
		{
			if (curStatusList[i] != (int)CopsViewModel.BoxStatus.Opened)
			{
				isAllTaken = false;
				break;
			}
		}

		// Uses curPlayerBoxIndex from the last UpdateBox; only a box in Taken status is sent for
		// opening, and otherwise the toast depends on whether every box is already opened.
		if (curStatusList[curPlayerBoxIndex] == (int)CopsViewModel.BoxStatus.Taken)
		{
			Loading.ShowSimple(-1, true);
			CopsSender.RequestOpenDailyBox(boxIdList[curPlayerBoxIndex]);
		}
		else if (!isAllTaken)
		{
			Toast.MakeText("参与地下狂飚才可以激活宝箱", 2f, ToastMark.correct);
		}
		else if (isAllTaken)
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("今日已领取"), 2f, ToastMark.correct);
		}
	}
		
	//---------------------------------------显示物品详细信息的界面
	private void OnShowAwardDetailView(int id)
	{
		TranAwardDetail.GetComponent<ItemViewCtrl>().UpdateAllUI(id, 0, 0, true, true);
		TranAwardDetail.gameObject.SetActive(true);
	}
	public void OnHideAwardDetailView()
	{
		TranAwardDetail.gameObject.SetActive(false);
	}
	//-----------------------------------------
	#region 套装
	private void LoadModels()
	{
		// Each loader reads the current PlayerData, so every enable shows the player's current
		// outfit, car and pet.
		LoadCharactor(PlayerData.Data.PlayerClothes);
		LoadCar(PlayerData.Data.currentCar);
		LoadPet(PlayerData.Data.petId);
	}  
	 
	private void LoadSuitCallBack(CharacterGenerate cg, object o)
	{ 
		// If the scene has left Cops or the anchor is gone, the loaded model is detached and
		// hidden instead of shown.
		if(Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.Cops || anchorPlayer == null)
		{
			cg.BaseObjectInstance.transform.parent = null;
			cg.BaseObjectInstance.SetActive(false);
			Loading.DismissSimple();
			return;
		}

		if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
		{
			cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
		}
		playerGenerate = cg;
		AttachModel(anchorPlayer, playerGenerate.BaseObjectInstance.transform);

		if(playerGenerate != null && playerGenerate.BaseObjectInstance != null)
		{
			AnimationPlayer player = playerGenerate.BaseObjectInstance.GetComponent<AnimationPlayer>();

			if(player != null)
			{
				player.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene);
				player.PlayAnimationOnce(null);
			}
		}

		Loading.DismissSimple();
	}
	
	private void LoadCarCallBack(BaseGenerate bg, object o)
	{
		// Unity's overloaded == makes this true once the component is destroyed, so a late
		// callback destroys the model instead of attaching it.
		if(this == null || gameObject == null)
		{
			D.LogError("场景已被销毁");

			GameObject.Destroy(bg.BaseObjectInstance);
			Loading.DismissTransparent();
			return;
		}

		// Any previous car is destroyed before the new one is taken, so only one car sits on the
		// anchor.
		if(carGenerate != null)
		{
			GameObject.DestroyImmediate(carGenerate.BaseObjectInstance);
			carGenerate = null;
		}
		bg.BaseObjectInstance.SetActive(true);

		carGenerate = bg;

		CarView view = bg.BaseObjectInstance.transform.GetComponent<CarView>();
		if(view != null)
		{
			Utils.LoadCarLight(view);
			Utils.LoadCarRearLamp(view);
		}

		AttachModel(anchorCar, carGenerate.BaseObjectInstance.transform);
		bg.BaseObjectInstance.transform.localRotation = new Quaternion(0, 0, 0, 0);
		Loading.DismissTransparent();
	}
	
	#endregion
	
	private void DestroyModels()
	{
		DestroyModel(playerGenerate);
		// References are cleared after destroying so the next LoadModels starts a fresh load.
		playerGenerate = null;
		DestroyModel(carGenerate);
		carGenerate = null;

		if (petView != null)
		{
			petView.OnDestroy();
			petView = null;
		}
	}
	
	#region 模型加载
	
	private void LoadCharactor(string[] appears)
	{
		if (playerGenerate == null)
		{
			// Typed as UnityEngine.Object so the callback's null check uses Unity's
			// destroyed-object comparison; if the view is gone, the loaded character is destroyed
			// instead of attached.
			Object _this = this;
			Singleton<ResourcesManager>.Instance.Character(appears, (cg, o) =>
			{  
				if(_this == null)
				{
					if(cg != null)
						cg.OnDestory();
					return;
				}

				playerGenerate = cg; 
				AnimationPlayer player = playerGenerate.BaseObjectInstance.AddComponent<AnimationPlayer>();
				player.SetCurAnimGroup( AnimationPlayer.AnimationGroup.MainScene);
				AttachModel(anchorPlayer, playerGenerate.BaseObjectInstance.transform);

				Utils.ChangeShaderFor3DToTexture(playerGenerate.BaseObjectInstance, appears);
				
			}, null);
		}
	}
	
	
	private void LoadCar(CarVO vo)
	{
		//防止车头动画不同步问题
		if (carGenerate != null)
		{
			// The current car is destroyed before the new one starts loading, so the old model
			// does not stay on the anchor in the meantime.
			carGenerate.OnDestory();
		}
		carGenerate = null;

		int carId = vo.car_id;
		string path = CarGenerate.GetCarPath(carId);

		Object _this = this;
		// If the view was destroyed during loading, the callback destroys the new car. Otherwise
		// it loads the lights, turns the wheels for display and attaches the car to anchorCar.
		CarGenerate.getInstance().LoadModifyCar(carId, vo.equipSuitPartIds, true,
			(bg, obj) => {
				if(_this == null)
				{
					if(bg != null)
						bg.OnDestory();
					return;
				}
				D.Log("================ UI3DBgMainViewCtrl LoadCar finish");
				carGenerate = bg;

				CarView view = bg.BaseObjectInstance.transform.GetComponent<CarView>();
				if(view != null)
				{
					Utils.LoadCarLight(view);
					Utils.LoadCarRearLamp(view);
				}

				CarGenerate.getInstance().RotateTheWhellForShow(carGenerate.BaseObjectInstance.transform);
				AttachModel(anchorCar, carGenerate.BaseObjectInstance.transform);

				if(view != null)
				{
					Utils.ChangeCarWithPRS(view);
				}
			},
			false,
			-1,
			carId); 
	}
	
	private void LoadPet(int petId)
	{
		// Pet ids of zero or below mean there is no pet, so nothing is loaded.
		if(petId <= 0)
		{
			return;
		}
		
		if (petView == null)
		{
			Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.SeasonMain, (v, userData) =>
			{
				petView = v;
				// The pet is parented under anchorPet with an identity local transform and moved
				// to the anchor's layer.
				petView.transform.parent = anchorPet.transform;
				petView.transform.localPosition = Vector3.zero;
				petView.transform.localEulerAngles = Vector3.zero;
				petView.transform.localScale = Vector3.one;

				GameObjectTools.SetLayer(petView.gameObject, anchorPet.gameObject.layer, true);
			});
		}
	}
	
	private void AttachModel(Transform tranAnchor, Transform tranModel, bool isActive = true) //模型附载
	{
		// With an anchor, the model is parented to it and takes its layer; position, scale and
		// rotation are reset either way, so the model sits exactly on its parent's origin.
		if(tranAnchor != null)
		{
			tranModel.parent = tranAnchor;
			NGUITools.SetLayer (tranModel.gameObject, tranAnchor.gameObject.layer);
		}
		
		tranModel.localPosition = Vector3.zero;
		tranModel.localScale = Vector3.one;
		tranModel.localEulerAngles = Vector3.zero;

		NGUITools.SetActive(tranModel.gameObject, isActive);
	}
	
	private void DestroyModel(BaseGenerate bg)
	{
		// Generators whose instance is already gone are skipped.
		if (bg != null && bg.BaseObjectInstance != null)
		{
			bg.OnDestory();
		}
	}
	
	private void cleanCache()
	{
		// Detaches and hides each model without destroying it, then drops the reference.
		if (playerGenerate != null)
		{
			playerGenerate.BaseObjectInstance.transform.parent = null;
			playerGenerate.BaseObjectInstance.SetActive(false);
			playerGenerate = null;
		}
		
		if (carGenerate != null)
		{
			carGenerate.BaseObjectInstance.transform.parent = null;
			carGenerate.BaseObjectInstance.SetActive(false);
			carGenerate = null;
		}
		
		if (petView != null)
		{
			petView.transform.parent = null;
			petView.gameObject.SetActive(false);
			petView = null;
		}	
	}
	
	#endregion
	
	#region 网络回调
	private void OnResponseStartMatching(int rtCode)
	{
		Loading.DismissSimple();
		// Each result code closes or updates the matching panel. On success, Invoke calls
		// StartRaceGame by name after GlobalConfig.GangsterMatch seconds, so renaming that method
		// stops the race from starting.
		if (rtCode == (int)CopsViewModel.MatchResponse.ResponseMatchSuccess)
		{
			gObjMatchSuccessView.SetActive(true);
			gObjMatchingView.SetActive(false);
			
			//匹配成功倒计时
			Invoke("StartRaceGame", GlobalConfig.GangsterMatch);
		}
		else if (rtCode == (int)CopsViewModel.MatchResponse.ResponseWaitForOther)
		{
			// While waiting, the matching panel's countdown starts from the server-provided
			// waitTime.
			gObjMatchingView.GetComponent<CupidMakePair>().OnButtonStart(Singleton<CopsViewModel>.Instance.waitTime);
		}
		else if(rtCode == (int)CopsViewModel.MatchResponse.ResponseMatchCancel)
		{ 
			gObjMatchingView.SetActive(false);
		}
		else if(rtCode == (int)CopsViewModel.MatchResponse.ResponseMatchFail)			
		{
			gObjMatchingView.SetActive(false);
			Toast.MakeText("匹配失败", 2f, ToastMark.correct);
		}
		else if(rtCode == (int)CopsViewModel.MatchResponse.ResponseNotInOpenTimeRange)
		{
			gObjMatchingView.SetActive(false);
			System.DateTime startTime = Singleton<CopsViewModel>.Instance.GetCopsStartTime();
			System.DateTime endTime = Singleton<CopsViewModel>.Instance.GetCopsEndTime();
			// Builds the open window as hour:minute pairs with zero-padded minutes and unpadded
			// hours, e.g. 20:05 to 21:30 gives "20:05-21:30".
			string openTimeText = startTime.Hour + ":" + startTime.Minute.ToString("D2") + "-" + endTime.Hour + ":" + endTime.Minute.ToString("D2") + Singleton<UIText>.Instance.GetTextValue("开启");
			Toast.MakeText(string.Format("地下狂飚 {0} {1} 开启", Singleton<CopsViewModel>.Instance.stringOpenDates, openTimeText), 2f, ToastMark.correct);
		}
		else if(rtCode == (int)CopsViewModel.MatchResponse.WaitForOtherTimeout)
		{
			gObjMatchingView.SetActive(false);
			Toast.MakeText("匹配超时", 2f, ToastMark.correct);
		}
	}
	#endregion
	#region 开始比赛

	private void StartRaceGame()
	{
		System.Action call = delegate()
		{
			// The race starts only while the gateway connection is up; otherwise the failure is
			// just logged and the screen stays as it is.
			if (NetManager.GateWay.IsConnected())
			{
				D.Log("====== startCopsRace success");
				StartRace(Singleton<CopsViewModel>.Instance.roomId,
					Singleton<CopsViewModel>.Instance.playerNum, 
				          Singleton<CopsViewModel>.Instance.mapId,
					Singleton<CopsViewModel>.Instance.SeatesData);
			}
			else
			{
				D.LogError("====== startCopsRace fail");
			}
		};
		call();
	}
	
	#endregion

	/// <summary>
	/// Subscribed in InitDelegate; the reply to the box status request sent in OnEnable arrives
	/// here.
	/// </summary>
	void callbackResponseDailyBoxStatusResult()
	{
		UpdateBox();
	}
}
