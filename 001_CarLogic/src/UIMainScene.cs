/*
 * Runs the racing game's main lobby screen. Each OnEnable registers guide tips, then starts a
 * strict chain. RequestGameDatas fetches server data in parallel, but only after a reconnect, as
 * the static bCanRequestData decides. LoadGameResource builds the 3D background with car, driver
 * and pet. ShowWindows pops a queue of windows while the static isFirstPopWin is still true, and
 * AllWindowsShowed resumes downloads and shows guide focus. Static unread flags, set from anywhere
 * through SetExistUnreadType, are copied onto red points every Update, and the seven-day activity
 * buttons tween between positions saved in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Timers;
using CarRaceGlobal;
using DG.Tweening;
using NetModule;
using Glow11;

/// <summary>
/// Identifies one badge source for SetExistUnreadType; each value maps to one static flag in
/// UIMainScene, and Task and Achivement share a single red point.
/// </summary>
public enum MainUnreadType{
	Gameble 						= 0,
	Task 							= 1,
	Achivement 						= 2,
	Mail 							= 3,
	Acivity 						= 4,
	Tactic 							= 5,
	Spread							= 6,
	Shop 							= 7,
	Pray 							= 8,
	FlashSale 						= 9,
	SevenDayActivities				= 10
}
		
public class UIMainScene : MonoBehaviour
{
	/// <summary>
	/// Static, so once the first ShowWindows clears it, later instances skip the popup queue; while
	/// it is still true, OnEnable also skips its immediate guide Display calls.
	/// </summary>
	public static Boolean isFirstPopWin = true;
	private static HttpHandle handleBgTex = null;
    public GameObject GoWebView;
	public UILabel LblPlayerLevel;
	public GameObject GoVip;
	public UILabel LblVipDigit;
	public GameObject LblPlayerName;
	public UISprite sprSvipIcon;

	public UISpriteSlider SliderExp;
	public UILabel LblExpCur;
	public UILabel LblExpNext;

	public UITexture TextureHead;
	public UITexture TextureHeadBg;
    public UIGrid GridTopSide;

	/// <summary>
	/// These flags are static so other screens can set them through SetExistUnreadType at any time;
	/// updateUnreadUI copies them onto the red points every frame.
	/// </summary>
	private static Boolean _existUnreadGameble = false;
	private static Boolean _existUnreadTask = false;
	private static Boolean _existUnreadAchivement = false;
	private static Boolean _existUnreadMail = false;
	private static Boolean _existUnreadActivity = false;
	
	private static Boolean _existUnreadTactic = false;
	private static Boolean _existUnreadSpread = false;
	private static Boolean _existUnreadShop = false;
	private static Boolean _existUnreadPray = false;
	private static Boolean _existUnreadFlashSale = false;
	private static Boolean _exisSevenDayActivities = false;
	
	private PlayerData playerData;
	/// <summary>
	/// LoadGameResource sets this to false after it attaches the models; the next Update sets it
	/// back to true and runs ResetModels exactly once.
	/// </summary>
	public bool hadUpdateModel = true;
    private CarRaceGlobal.GlobalData glData;
	
	public GameObject RedPointGameble;
	public GameObject RedPointMission;
	public GameObject RedPointMail;
	public GameObject RedPointActivity;
	public GameObject GoMaskLayer;
	
	public GameObject RedPointTactic;
	public GameObject RedPointSpread;
	public GameObject RedPointShop;
	public GameObject RedPointPray;
	public GameObject RedPointSetting;
	
	public GameObject AliIcon;
	public GameObject gObjPray;
	
	public GameObject BtnOther;
	public GameObject gObjOther;
	
	public GameObject RedPointFlashSale;
	
	public GameObject gObjQQPrivileges;
	
	public GameObject RedPointSevenDayActivities;
	public GameObject gObjPve;
	public GameObject gObjPvp;
	/// <summary>
	/// Activity count from the latest banner; there are only three buttons, so any activity past
	/// the third gets none.
	/// </summary>
	int SevenDayActivitiesNum = 0;
	List<string> SevenDayActivitiesNames;
	List<int> SevenDayActivitiesIds;
	/// <summary>
	/// Debounce timer for the seven-day toggle: each toggle sets it to 0.2 seconds, updateTick
	/// counts it down, and toggle clicks are ignored while it is above zero.
	/// </summary>
	float tickCtrl = 0f;
	/// <summary>
	/// True while the seven-day buttons are fanned out from the toggle.
	/// </summary>
	bool bShowBtns = false;
	/// <summary>
	/// Static request to collapse the fanned-out buttons; IsClick raises it and Update consumes it.
	/// </summary>
	public static bool PackUpSevenDayBtns = false;
	
	public UIEventNotify EnSevenDayActivities;
	int[] SevenDayActivitiesStyle = new int[3] {1, 1, 1}; // 1:set active primarily, 0:not
	public UIEventNotify[] EnSevenDayActivitiesBtn = new UIEventNotify[3];
	/// <summary>
	/// Static cache of downloaded banner icons, kept across instances, so rebuilt buttons get an
	/// icon before the new download finishes.
	/// </summary>
	static Texture2D[] texIcon = new Texture2D[3];
	public UIGrid gridButtons;
	/// <summary>
	/// fromPosis holds each button's layout position and toPosis the toggle's position, both
	/// captured once in Awake.
	/// </summary>
	Vector3[] fromPosis = new Vector3[3];
	Vector3[] toPosis = new Vector3[3];
	/// <summary>
	/// Per-button red-point flags from the last banner, indexed like the buttons; 1 means show.
	/// </summary>
	private List<int> redPoint;

	public UIEventNotify EnVip;
	public UIEventNotify EnSettings,
		EnFirstCharge,
		EnActivity,
		EnGamble,
		EnSignIn,
		EnNewSign,
		EnRoulette,
		EnSvip,
		EnFlashSale,
		EnQQPrivileges,
		EnBackPack,
		EnTask,
		EnRank,
		EnGarage,
		EnUnlock,
		EnSurvey,
		EnTactic,
		EnSpread,
		EnShop,
		EnALiPri,
		EnChangeBGM,
		EnAdmobAd;
	public UIEventListener Rotate3DBackground;
    public UIEventListener ColliderClick;
    public Transform RootHead;
    public Transform RootLeftBtns;
    public Transform RootRightBtns;
	public GameObject FlashSaleButton;
	public GameObject flashPaopao;
	public GameObject SpriteRedPointFlashSale;
	public UILabel lblCountTime;
	public Transform anchorTreasure;

	private string key;
	private Tip tipPve;
	private Tip tipGoldGamble;
	private Tip tipDiamondGamble;
	private Tip tipPVEChapter;
	private Tip tipDress;
	private Tip tipGarage;
	private Tip tipPvp;
	private Tip tipPet;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static UIMainScene instance;

	/// <summary>
	/// Wires click handlers and global events before anything can fire them. Most subscriptions
	/// first remove this handler, so repeating the pair leaves one subscription. The seven-day
	/// layout positions are saved here, before banner data can move the buttons. The QQ privileges
	/// button ends up hidden until RefreshTopSideButtons in OnEnable sets it from config.
	/// </summary>
	void Awake()
	{
		Regiester();

		NetManager.GateWay.PrintResponses();

		SceneRecharge.FirstRechargeStatusChange -= this.RefreshTopSideButtons;
		SceneRecharge.FirstRechargeStatusChange += this.RefreshTopSideButtons;
		PersonInfoAction.Instance.OnLevelUpReceive -= LevelUpRecive;
		PersonInfoAction.Instance.OnLevelUpReceive += LevelUpRecive;
		SurveyReceive.delegateOfReceiveAwardsOK = OnReceiveQuestAwards;
		SurveyReceive.delegateOfReceiveStatusOK = OnReceiveQuestStatus;

		GameMainAction.Instance.Add_onReceivePlayerInfo(this.OnPlayerInfoUpdate);
		FRechargeReceiver.StateChangeEvent += this.OnRechargeStateChangeEvent;
		Singleton<FlashSaleViewModel>.Instance.CountTimeListener -= ShowCountTime;
		Singleton<FlashSaleViewModel>.Instance.CountTimeListener += ShowCountTime;
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= OnReceiveFlashSaleState;
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK += OnReceiveFlashSaleState;
		
		Singleton<SevenDayActivitiesViewModel>.Instance.BannerInfo -= InitSevenDayActivitiesBtn;
		Singleton<SevenDayActivitiesViewModel>.Instance.BannerInfo += InitSevenDayActivitiesBtn;
		Singleton<SevenDayActivitiesViewModel>.Instance.ActivityGoingOn -= SevenDayActivityesOver;
		Singleton<SevenDayActivitiesViewModel>.Instance.ActivityGoingOn += SevenDayActivityesOver;
		
		// A per-zone, per-player string, built by concatenating the zone id with the player id.
		key = Singleton <GlobalData>.Instance.ZoneConfig.ZoneId 
                + Singleton <GlobalData>.Instance.PlayerInfo.PlayerId.ToString();

		// Keeps the head texture in step with avatar changes made from any screen.
		AvatarUtil.OnAvatarChangeListener += delegate(Texture2D t) {
			this.TextureHead.mainTexture = t;
		};
		instance = this;

		gObjQQPrivileges = EnQQPrivileges.gameObject;
		// GetPf returning Yellow picks one icon; any other value picks the other.
		gObjQQPrivileges.Find<UISprite>("Sprite").spriteName 
			= QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow? "MainScene_dahuangzuanicon_Button_Normal" : "MainScene_dalanzuanicon_Button_Normal";
		// Resizes the widget to the chosen sprite's native pixel size.
		gObjQQPrivileges.Find<UISprite>("Sprite").MakePixelPerfect();
		gObjPve = transform.Find<GameObject>("RootTween/Content/RootRight/RootTween/Root/NewHall/PVE");
		gObjPvp = transform.Find<GameObject>("RootTween/Content/RootRight/RootTween/Root/NewHall/PVP");

		UILabel newBeeLabel = gObjQQPrivileges.Find<UILabel>("Label"); 
		newBeeLabel.gameObject.SetActive(false);
		GarageViewModel.Instance.IsReceiveNewCarEvent = false;
		// This must run before any banner arrives, because InitSevenDayActivitiesBtn moves buttons
		// onto the toggle and would spoil the saved layout positions.
		SaveSevenDayActivitiesBtnsPosi();
		PackUpSevenDayBtns = false;
		gObjQQPrivileges.SetActive(false);
		adManager.Instance.RequestAdmodCount();
	}
	
	void CheckShowCondition()
	{
		bool isOpenRank = GlobalConfig.IsOpenRankList && Singleton <GlobalData>.Instance.PlayerInfo.Level >= GlobalConfig.LevelToOpenRank;

		UnlockTips.OnTipsClose = delegate
		{
			if (EnUnlock != null)
			{
			}
		};
	}

	void dealWithAbnormalCondition(){
		//对异常数据进行恢复，如接近0级时最后一个界面关闭后退出时开启崩溃 bug
		if((int)Singleton <GlobalData>.Instance.PlayerInfo.OpenedDriverLevel <= 6){
			// OnEnable calls this on every entry, so the restart check runs each time the lobby is
			// enabled, whenever OpenedDriverLevel is 6 or less.
			SystemInfoUtil.RestartApp(200);
		}
	}
	/// <summary>
	/// Static switch for real data requests. OnEnable turns it on only when GlobalData flags a
	/// reconnect, most Request methods call back at once while it is off, and the last step of
	/// LoadGameResource turns it off again.
	/// </summary>
	static bool bCanRequestData = false;

	/// <summary>
	/// Starts twelve requests side by side and calls callback once every branch has called next.
	/// Input focus stays disabled until AllWindowsShowed. Each branch adds dataWeight / size to the
	/// loading bar; with size equal to the branch count, that is 0.3 / 12 = 0.025 per branch, 0.3
	/// in all.
	/// </summary>
	void RequestGameDatas(Action callback)
	{
		SceneMain.m_CanFocus = false;
		if (bCanRequestData) {
			// The network loading overlay appears only on a reconnect pass; LoadGameResource
			// dismisses it under the same condition.
			Loading.ShowForNet();
		}
		float dataWeight = 0.3f;

		Async.Start()
			.Parallel(new AsyncDelegateAction.AsyncParallelDelegate[] {
				delegate(Action next, int size) {
					// Pets are cleared and fetched again. Detail is requested only when the player
					// has a pet equipped (petId above zero), and this branch advances only after
					// that detail answer arrives.
					glData.ThePetData.ClearPets();
					D.Log("请求宠物数据");
					glData.ThePetData.ReqPets(delegate() {
						D.Log("请求宠物数据返回");
						int id = glData.PlayerInfo.petId;
						D.Log("宠物id :" + id);
						if (id <= 0)
						{
							ResLoading.Progress += (dataWeight / size);
							next();
						}
						else
						{
							var pt = glData.ThePetData.GetPet(id);
							glData.ThePetData.ReqPetDetail(pt, delegate() {
								D.Log("返回宠物详细信息返回");
								ResLoading.Progress += (dataWeight / size);
								next();
							});
						}
					});
				},
				delegate(Action next, int size) {
					// RequestQQPrivileges calls back before sending its own request, so this
					// branch never waits for the network.
					this.RequestQQPrivileges(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestPersonBagList(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestALiPrivilege(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					// The flash sale request ignores bCanRequestData, so this branch always waits
					// for a server answer.
					this.RequestFlashSaledata(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestCopsdata(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestCarList(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestNewSign(() => {
						D.Log("== dev_kai == 请求新版签到数据返回");
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestExpireView(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestSvip(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestMembership(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				},
				delegate(Action next, int size) {
					this.RequestLimit(() => {
						ResLoading.Progress += (dataWeight / size);
						next();
					});
				}
			})
			.Then(() =>
			{
				D.Log("请求游戏数据完成");
				callback();
			});
	}
	
	/// <summary>
	/// Loads the 3D scenery in strict order: the sub background first, then the main background
	/// with car, driver and pet, then two steps that only log. Only the first two steps add
	/// progress, 0.5 / 4 = 0.125 each. The bar therefore rises by 0.25 and is then forced to 1 at
	/// the end. OnGotNewPetEvent runs it again with a null callback.
	/// </summary>
	void LoadGameResource(Action callback){
		float dataWeight = 0.5f;
		int size = 4;

		Async.Start()
			.Then(delegate(Action next)
			{

				D.Log("加载SubBg3d");
				CacheObject.Instance().LoadCacheObject(CacheType.SubBg3d, delegate(GameObject obj){
					D.Log("加载SubBg3d成功");
			
					// Mounts the cached sub background under the cache point and publishes its
					// transform through UI3DBgSubViewCtrl.
					obj.transform.parent = CacheObject.Instance().GetCachePointMount().transform;
					UI3DBgSubViewCtrl.Transform3DBgSub = obj.transform;

					ResLoading.Progress += (dataWeight/size);
					next();
				});
			})
			.Then(delegate(Action next)
			{
				D.Log("加载3dBackMain");
				UI3DBgMainViewCtrl.Load3DBackMain(delegate(GameObject obj){
					D.Log("加载3dBackMain 成功");
					
					// The light map is applied before the models are attached.
					UI3DBgMainViewCtrl.Instance.transform.GetComponent<LightMapSetting>().SettingLightMap();
					
					PersonalShowCache.Instance.GetCarAndPlayerModel(
						delegate(BaseGenerate carModel, CharacterGenerate player)
						{
							D.Log("GetCarAndPlayerModel call back");
							// Models are attached only when both exist; clearing hadUpdateModel
							// then makes the next Update run ResetModels on them.
							if (carModel != null && player != null)
							{
								UI3DBgMainViewCtrl.Instance.AttachModels(player, carModel);
								hadUpdateModel = false;
							}
							else
							{
								if (carModel == null)
								{
									D.LogError("carModel is null");
								}
								
								if (player == null)
								{
									D.LogError("player is null");
								}
							}
							
							//load pet model
							PersonalShowCache.Instance.GetCurPetModel(
								delegate(PetView petView, object objPet)
								{
									D.Log("MainScene load pet finish");
									if(petView != null && player != null)
									{
										// Parents the pet under the driver model's parent, so a
										// pet only appears when the driver model exists.
										GameObjectTools.SetParentNode(petView.gameObject,
										                              player.BaseObjectInstance.transform.parent);
										GameObjectTools.Identity(petView.gameObject);
										petView.gameObject.SetActive(true);
									}
									// Progress and next run whether or not a pet view came back,
									// so a missing pet never holds up the chain.
									ResLoading.Progress += (dataWeight / size);
									next();
								});
						});
				}, true);
			})
			.Then(delegate(Action next){
				// This step and the next only log and pass control on.
				D.Log("加载背景缓存图");
				next();
			})
			.Then(delegate(Action next){
				D.Log("请求广告背景");
				next();
			})
			.Then(() =>
			{
				D.Log("预加载游戏资源完成, 隐藏loading界面");
					
				// Forces the bar to full, whatever the weighted steps added.
				ResLoading.Progress = 1;

				SceneMain.MainSceneShowed = true;

				if (bCanRequestData) {
					Loading.DismissSimple();
				}

				// Cleared so that later enables without a reconnect skip the network requests.
				bCanRequestData = false;
				
				// OnGotNewPetEvent passes null, hence the check.
				if (callback != null) {
					callback();
				}
			});
	}


	/// <summary>
	/// Acts only when the Spead module is open. The float view is placed at 75% of the screen width
	/// and half the height plus 60. On a 1280 x 720 screen that is (960, 420).
	/// </summary>
	void InitFloatViewHelperSdk(){
		if (Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Spead))
		{
			int nWidth = Screen.width;
			int nHeight = Screen.height;
			Debug.Log("nWidth:" + nWidth + "nHeight:" + nHeight);
			
			
			D.Log(string.Format("助手浮标坐标：({0},{1})", nWidth * 0.75, nHeight / 2 + 60 ));
			HeroHelperPlugin.Instance.InitFloatView((int)(nWidth * 0.75) , nHeight / 2 +60);
			//打开助手浮标：已解锁宣传页 & 场景ID==主场景
			bool isShowShare = !ThroughDefines.IsLocked(1, 2)
			                    && Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.Main;
						
			D.Log("初始化浮标完成，打开浮标：ThroughDefines.IsLocked(1, 2)={0}, SceneID={1}", ThroughDefines.IsLocked(1, 2), Singleton<SceneManager>.Instance.CurrentScene.Id);
			// The float view is shown only when stage (1, 2) is unlocked, the current scene is
			// Main and the Radio module is open. When the stage or scene check fails it is hidden,
			// and when only Radio is closed it is left as it was.
			if (isShowShare)
			{
				if (Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Radio))
				{
					HeroHelperPlugin.Instance.ShowFloatView();
				}
			}
			else
			{
				HeroHelperPlugin.Instance.HideFloatView();
			}
		}
	}
	/// <summary>
	/// On the first run only, pauses competing popups and walks ten window steps in order, each
	/// waiting for the previous one to call back, before the outer callback runs. Later runs call
	/// back at once. ShowActivityWindow also receives the outer callback, hooked to
	/// SceneActivity.acGoAway. New-car events are switched on right after the chain starts, not
	/// after it ends.
	/// </summary>
	void ShowWindows(Action callback){
		DataAmbush.OnEvent (AmbushEvent.EnterMain);

		if (isFirstPopWin) {
			// Cleared before the chain starts, so an entry while these windows are still up takes
			// the fast path.
			isFirstPopWin = false;

			// Paused under the key UIMainScene; UnLockWindows resumes them with the same key at
			// the end of the chain and in OnDisable and OnDestroy.
			LockWindows ();

			Async.Start()
				.Then(ShowNewSignWindow)
				.Then(ShowRealNameVerify)
				.Then(ShowAdvertWindow)
				.Then(delegate(Action next) {
					ShowActivityWindow(next, callback);
				})
				.Then(ShowFirstCharageWindow)
				.Then(ShowExpireView)
				.Then(ShowFlashSaleWindow)
            .Then(ShowSvipView)
				.Then(ShowPetTips)
			    .Then(ShowAliWindow)
				.Then(() => {
					UnLockWindows();
					callback();
				});
		}else{
			callback();
		}
		GarageViewModel.Instance.IsReceiveNewCarEvent = true;
	}

	void ShowAliWindow(Action callback)
	{
		// Mirrors the ALi privilege flag onto the button and icon; this step never waits.
		EnALiPri.transform.gameObject.SetActive(Singleton<AliPrivilegeModel>.Instance.hasALiPrivilege);
		AliIcon.SetActive(Singleton<AliPrivilegeModel>.Instance.hasALiPrivilege);
		callback();
	}
	
	void ShowAdvertWindow(Action callback)
	{
		// The advert window appears only once every PVP guide step is done; otherwise the chain
		// moves straight on.
		if (tipPvp.IsAllStepDone())
		{
			UIAdvertWindow.Show(callback);
		}
		else
		{
			callback();
		}
	}
	
	/// <summary>
	/// Last step of the OnEnable chain. It shows guide focus and restores input focus. It then
	/// resumes the background downloads that OnEnable paused, with the rate set to 51200 bytes per
	/// second.
	/// </summary>
	void AllWindowsShowed()
	{
		ShowFocusProgress();
		ResLoading.Progress = 1;
		
		SceneMain.m_CanFocus = true;
		
		D.Log("主界面所有加载完成");
		
		LoggerWritter.DisableOnRelease();
		
		//设置赛车场景下载速度
		HttpDownloadCaches.Data.BytPerSecond = 51200;
		HttpDownloadCaches.Data.Pause = false;
		
		
		
		InitFloatViewHelperSdk();
	}
	
	void SetHeroPluginActive()
	{
		// Each plug-in entry is shown only if its module is open in HeroPluginBridge.
		EnTactic.gameObject.SetActive(Singleton <HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Tactic));
		EnSpread.gameObject.SetActive(Singleton <HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Spead));
		EnShop.gameObject.SetActive(Singleton <HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Shop));
		gObjPray.SetActive(Singleton <HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Pray));
	}
	
	/// <summary>
	/// Runs on every entry to the lobby. playerData and glData are cached first because the async
	/// chain reads them. Downloads pause until AllWindowsShowed. Guide tips are registered before
	/// the chain whose last step displays them, and a mask blocks input for 0.7 seconds.
	/// </summary>
	protected void OnEnable()
	{
		HttpDownloadCaches.Data.Pause = true;
		GarageViewModel.Instance.IsReceiveNewCarEvent = false;
		playerData = Singleton <GlobalData>.Instance.PlayerInfo;
		glData = Singleton<GlobalData>.Instance;
		
		SceneManager.OnChange -= OnSceneChange;
		SceneManager.OnChange += OnSceneChange;

		PetData.GetData().CanShowGotsWindow = true;
		PetData.GetData().OnGotNewPet -= OnGotNewPetEvent;
		PetData.GetData().OnGotNewPet += OnGotNewPetEvent;
		
		// A reconnect turns on real data requests for this pass; setting Visable off and then on
		// refreshes an already loaded 3D background.
		if (Singleton<GlobalData>.Instance.bNeedRequestDataForReconnet) {
			bCanRequestData = true;
			Singleton<GlobalData>.Instance.bNeedRequestDataForReconnet = false;
			if (UI3DBgMainViewCtrl.IsLoad) {
				UI3DBgMainViewCtrl.Instance.Visable = false;
				UI3DBgMainViewCtrl.Instance.Visable = true;
			}
		}
		
		
		SetHeroPluginActive();
		
		if (UI3DBgMainViewCtrl.IsLoad) {
			UI3DBgMainViewCtrl.Instance.Visable = true;
		}
		
		
		// The sub background ends up hidden by one of three paths. It is hidden directly when its
		// instance exists, after InitInstance when only the cached object exists, or after
		// DoFinished when nothing is cached yet.
		if (CacheObject.Instance().GetChacheFlag(CacheType.SubBg3d) &&
		    CacheObject.Instance().GetCacheObject(CacheType.SubBg3d) != null)
		{
			if (UI3DBgSubViewCtrl.Instance != null)
			{
				UI3DBgSubViewCtrl.Instance.Visable = false;
			}else
			{
				UI3DBgSubViewCtrl.InitInstance(()=>{
					UI3DBgSubViewCtrl.Instance.Visable = false;
				});
			}
		}else{
			UI3DBgSubViewCtrl.DoFinished(()=>{
				UI3DBgSubViewCtrl.Instance.Visable = false;
			});
		}
		
		GoMaskLayer.SetActive(true);
		Singleton<GlobalDelegate>.Instance.View.CallDelay(()=>
		                                                  {
			if (GoMaskLayer != null)
			{
				GoMaskLayer.SetActive(false);
			}
		}, 0.7f);
		
		dealWithAbnormalCondition();
		CheckShowCondition();
		// Sets the top buttons from config, including the QQ privileges button that Awake hid.
		RefreshTopSideButtons();

		UITopWidget.Current.RegisterTips();
		UIBottomWidget.Current.RegisterTips();
		UIBottomWidget.Current.resetMultLang();
		
		if(Singleton<TipManager>.Instance.CurrentStep(FocusId.PVEFocus) < 3)
		{
			// The car anchor stays hidden until the PVE guide reaches step 3.
			UI3DBgMainViewCtrl.Instance.VisibleCarAnchor = false;
		}
		
		tipDress = Singleton<TipManager>.Instance.GetTip(FocusId.DressFocus);
		tipDress.Register(null, 1);
		// On the first enable isFirstPopWin is still true, so these Display calls are skipped and
		// ShowFocusProgress shows the prompts after the popup queue; later enables show them at
		// once.
		if(!isFirstPopWin)
		{
			tipDress.Display(1);
		}
		
		tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
		tipPve.Register(gObjPve.gameObject, 6);
		tipPve.Register(gObjPve.gameObject, 10);
		tipPve.Register(gObjPve.gameObject, 14);
		
		tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
		// The gold and diamond gamble prompts appear only while the dress tip's step 1 has not
		// been shown.
		if(!isFirstPopWin && !tipDress.IsShowed(1))
		{
			this.tipGoldGamble.Display(2);
		}
			
		if(!isFirstPopWin  && !tipDress.IsShowed(1))
		{
			this.tipGoldGamble.Display(7);
		}
		
		tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
		tipDiamondGamble.Register(EnGamble.gameObject, 2);	
			tipDiamondGamble.Register(gObjPve.gameObject, 8);
		if(!isFirstPopWin  && !tipDress.IsShowed(1))
		{
			tipDiamondGamble.Display(2);
		}
		tipDiamondGamble.Register(null, 7);
		tipDiamondGamble.Click(18, false, 1);
		tipDiamondGamble.Click(19, false, 1);
		if(!isFirstPopWin  && !tipDress.IsShowed(1))
		{
			tipDiamondGamble.Display(20);
		}
		
		tipPVEChapter = Singleton<TipManager>.Instance.GetTip(FocusId.PVEChapterFocus);
		tipPVEChapter.Register(gObjPve.gameObject, 1);	
		
		tipPVEChapter.Register(gObjPve.gameObject, 8);	
		
		tipPvp = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);
		tipPvp.Register(gObjPvp.gameObject, 2);	
		tipPvp.Register(null, 1);	
		tipPvp.Register(null, 11);	
		// The PVP step 11 prompt also needs at least one daily task jump.
		if(!isFirstPopWin  && !tipDress.IsShowed(1) && Singleton<GlobalData>.Instance.TaskData.GetDailyTaskJumpCount() > 0)
		{
			tipPvp.Display(11);
		}
		tipPet = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
		
		D.Log("MainScene[请求需要数据]");
		// Requesting, loading, popups and focus run strictly in sequence; each step receives the
		// next as its callback.
		Async.Start().Then(RequestGameDatas)
 					 .Then(LoadGameResource)
					 .Then(ShowWindows)
				     .Then(AllWindowsShowed);
		
		//update level icon
		UIBottomWidget.Current.LevelUpRecive((int)Singleton <GlobalData>.Instance.PlayerInfo.Level);
		// Survey status is checked on every enable.
		LoadQuestStatus();
		// request download file list
		SystemInfoUtil.QueryUpdate(null);
		
		//update center UI
		if (playerData != null)
		{
			UpdatePlayerHeadUI();
		}
		
		PlayTween();
		
		string add_EnGamble = "MainScene_baoxiang_Button_Normal";
		string add_EnRoulette="MainScene_zhuanpan_Button_Normal";
		// New-year builds swap the gamble and roulette sprites.
		if (GlobalConfig.IsShowNewYearUI) {
			add_EnGamble = "MainScene_baoxiang_Button_Norma2";
			//--转盘
			add_EnRoulette = "MainScene_zhuanpan_Button_Normal2";
		}
		
		EnGamble.transform.Find("Sprite").GetComponent<UISprite>().spriteName = add_EnGamble;
		EnRoulette.transform.Find("Sprite").GetComponent<UISprite>().spriteName = add_EnRoulette;
		
		// The sex marker on the backpack button stays on until BackPackModel reports a sex change.
		EnBackPack.transform.Find("SpriteSex").gameObject.SetActive(!BackPackModel.Instance.HadChangeSex());
		EnALiPri.transform.gameObject.SetActive(Singleton<AliPrivilegeModel>.Instance.hasALiPrivilege);
		AliIcon.SetActive(Singleton<AliPrivilegeModel>.Instance.hasALiPrivilege);
		
		// The treasure dock under anchorTreasure is refreshed here and again on each level-up.
		TreasureData.Data.UpdateTreasDock ( anchorTreasure );
	}
	
	/// <summary>
	/// Checks the car and the driver. A model is healthy when it exists, is active and has a
	/// parent, and each healthy model is hidden through PersonalShowCache. Afterwards both are set
	/// visible again, so a healthy model is switched off and on. If either check failed, the models
	/// are attached to the 3D background again first. All problems go into one error log.
	/// </summary>
	private void ResetModels(Action action)
	{
		PersonalShowCache.Instance.GetCarAndPlayerModel(
			delegate(BaseGenerate carModel, CharacterGenerate player)
			{
				bool hadError = false;
				string mes = string.Empty;
				
				if (carModel == null || carModel.BaseObjectInstance == null)
				{
					hadError = true;
					mes += "carModel is null\n";
				}else if (!carModel.BaseObjectInstance.activeSelf)
				{
					hadError = true;
					mes += "carModel is unVisiable\n";
				}else if (carModel.BaseObjectInstance.transform.parent == null)
				{
					hadError = true;
					mes += "carModel's parent is null\n";
				}else {
					GameObject root = NGUITools.GetRoot(carModel.BaseObjectInstance);
					D.Log("carModel is Ok. root parent is: " + root.name);
					
					PersonalShowCache.Instance.CarVisibale = false;
				}
				
				if (player == null || player.BaseObjectInstance == null)
				{
					hadError = true;
					mes += "player is null\n";
				}else if (!player.BaseObjectInstance.activeSelf)
				{
					hadError = true;
					mes += "player is unVisiable\n";
				}else if (player.BaseObjectInstance.transform.parent == null)
				{
					hadError = true;
					mes += "player's parent is null\n";
				}else {
					GameObject root = NGUITools.GetRoot(player.BaseObjectInstance);
					D.Log("player is Ok. root parent is: " + root.name);
					
					PersonalShowCache.Instance.PlayerDressUpVisible = false;
				}
				
				if (!string.IsNullOrEmpty(mes))
				{
					D.LogError(mes);
				}
				
				
				if (hadError)
				{
					
					D.LogError("models is something wrong");
					UI3DBgMainViewCtrl.Instance.AttachModels(player, carModel);
					PersonalShowCache.Instance.PlayerDressUpVisible = true;
					PersonalShowCache.Instance.CarVisibale = true;
				}else{
					D.Log("models is ok, reset visible");
					PersonalShowCache.Instance.PlayerDressUpVisible = true;
					PersonalShowCache.Instance.CarVisibale = true;
				}
				if (action != null)
				{
					action();
				}
			});
	}
	/// <summary>
	/// One-shot handler armed in OnDisable. It removes itself on the next scene entry and hides the
	/// main 3D background if that scene is not Main.
	/// </summary>
	void OnEnterScene(SceneGame scene){
		SceneGame.OnEnterScene -= OnEnterScene;

		if (scene.Id != SceneId.Main && UI3DBgMainViewCtrl.Instance != null) {
				UI3DBgMainViewCtrl.Instance.Visable = false;
		}
	}
	
	/// <summary>
	/// Stops scene-change handling and arms OnEnterScene. It hides the mask after 0.1 seconds and
	/// resumes the paused popups, which covers the case where the window chain never finished.
	/// </summary>
	void OnDisable()
	{
		SceneManager.OnChange -= OnSceneChange;
		SceneGame.OnEnterScene += OnEnterScene;

		PetData.GetData().OnGotNewPet -= OnGotNewPetEvent;
		Singleton<GlobalDelegate>.Instance.View.CallDelay(()=>
		                                                  {
			if (GoMaskLayer != null)
			{
				GoMaskLayer.SetActive(false);
			}
		}, 0.1f);
		UnLockWindows();
	}
	
	/// <summary>
	/// Removes the global subscriptions made in Awake, so static events stop calling into this
	/// component. SignInResponseEx is replaced with an empty handler, which also drops any
	/// RequestDailySign listener still waiting.
	/// </summary>
	public void OnDestroy()
	{
		UnLockWindows();
		
		SceneRecharge.FirstRechargeStatusChange -= this.RefreshTopSideButtons;
		GameMainAction.Instance.Remove_onReceivePlayerInfo(this.OnPlayerInfoUpdate);
		Singleton<SevenDayActivitiesViewModel>.Instance.BannerInfo -= InitSevenDayActivitiesBtn;
		FRechargeReceiver.StateChangeEvent -= this.OnRechargeStateChangeEvent;
		PersonInfoAction.Instance.OnLevelUpReceive -= this.LevelUpRecive;
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= OnReceiveFlashSaleState;
		
		DailySignBuff.Instance.SignInResponseEx = (val) => {
		};
		Singleton<SevenDayActivitiesViewModel>.Instance.ActivityGoingOn -= SevenDayActivityesOver;
		Loading.DismissImmediate(LoadingKey.Global);
		Singleton<FlashSaleViewModel>.Instance.CountTimeListener -= ShowCountTime;
		instance = null;
	}

	private void PlayTween()
	{
		// Slides the right-hand button column in horizontally.
		UIHelper.FlyHorizontal(RootRightBtns, 200, 0);
	}
	
	/// <summary>
	/// Binds each button's click to its handler. The three seven-day buttons each pass their own
	/// transform, which OnButtonSevenDayActivities matches by label text. A click or a drag over
	/// the 3D background enters the 3D view. ColliderClick, when assigned, raises
	/// PackUpSevenDayBtns.
	/// </summary>
	private void Regiester()
	{
		EnFirstCharge.onClick = new EventDelegate(OnButtonFirstCharage);
		EnSvip.onClick = new EventDelegate(OnButtonSvip);
		EnFlashSale.onClick = new EventDelegate(OnButtonFlashSale);
		EnActivity.onClick = new EventDelegate(OnButtonActivityClick);
		EnGamble.onClick = new EventDelegate(OnButtonGambleClick);

		EnNewSign.onClick = new EventDelegate(OnButtonNewSignClick);
		EnRoulette.onClick = new EventDelegate(OnButtonRouletteClick);

		EnSvip.onClick = new EventDelegate(OnButtonSvip);
		EnBackPack.onClick = new EventDelegate(OnButtonBackPackClick);
		EnTask.onClick = new EventDelegate(OnButtonTaskClick);
		EnRank.onClick = new EventDelegate(OnButtonRankClick);
		EnGarage.onClick = new EventDelegate(OnButtonGarageClick);
		EnSettings.onClick = new EventDelegate(OnButtonSettingsClick);
		EnVip.onClick = new EventDelegate(OnButtonVIPClick);
		EnUnlock.onClick = new EventDelegate(OnClickUnlockPreview);
		EnSurvey.onClick = new EventDelegate(OnButtonSurveyClick);
		EnTactic.onClick = new EventDelegate(OnButtonTacticClick);
		EnSpread.onClick = new EventDelegate(OnButtonSpreadClick);
		EnShop.onClick = new EventDelegate(OnButtonShopClick);
		EnALiPri.onClick = new EventDelegate(OnButtonALiPriClick);
		Rotate3DBackground.onClick = OnCollider3DBackgroundClick;
		Rotate3DBackground.onDragOver = OnCollider3DBackgroundClick;
        if (ColliderClick)
        {
            ColliderClick.onClick = IsClick;
        }
		
		EnQQPrivileges.onClick = new EventDelegate(OnButtonQQPrivilegesClick);
		EnChangeBGM.onClick = new EventDelegate(OnButtonChangeBGMClick);
		EnAdmobAd.onClick = new EventDelegate(OnBtnAdClick);
		
		if(null != EnSevenDayActivities)
		{
			EnSevenDayActivities.onClick = new EventDelegate(OnButtonCtrlSevenDayActivities);
			EnSevenDayActivitiesBtn[0].onClick = new EventDelegate(() => {
				OnButtonSevenDayActivities(EnSevenDayActivitiesBtn[0].transform);
				});
			EnSevenDayActivitiesBtn[1].onClick = new EventDelegate(() => {
				OnButtonSevenDayActivities(EnSevenDayActivitiesBtn[1].transform);
				});
			EnSevenDayActivitiesBtn[2].onClick = new EventDelegate(() => {
				OnButtonSevenDayActivities(EnSevenDayActivitiesBtn[2].transform);
				});
		}
	}
	
	/// <summary>
	/// Rebuilds the seven-day buttons from a banner. Only three buttons exist, so
	/// SevenDayActivitiesStyle marks index i as shown when i is below the activity count; with 2
	/// activities it becomes {1, 1, 0}. Everything is hidden when there are no activities, the
	/// feature is off, or the player's level is below LimitActivityOpenLevel.
	/// </summary>
	private void InitSevenDayActivitiesBtn(BannerData bannerData)
	{
		List<int> ids = bannerData.ids;
		List<string> names = bannerData.names;
		List<string> picPaths = bannerData.picPath;
		redPoint = bannerData.redPoint;
		
		// The toggle's red point turns on if any activity has one; it is never turned off here.
		if(InitSevenDayRedPoint(redPoint))
		{
			EnSevenDayActivities.transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(true);
		}
		
		SevenDayActivitiesNum = ids.Count;
		SevenDayActivitiesIds = ids;
		SevenDayActivitiesNames = names;
		
		// Icons download asynchronously; meanwhile the loop below applies any icons already cached
		// in texIcon.
		SevenDayLoadPic(bannerData);
		// nothing to show
		if(SevenDayActivitiesNum == 0 || !GlobalConfig.IsLimitActivityOpen 
			|| GlobalConfig.LimitActivityOpenLevel > Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level)
		{
			for(int i = 0; i < 3; i++)
			{
				SevenDayActivitiesStyle[i] = 0;
			}
			EnSevenDayActivities.transform.parent.gameObject.SetActive(false);
		}
		else //set button(s) active
		{
			EnSevenDayActivities.transform.parent.gameObject.SetActive(true);
			//take '+++' when multiple buttons appear, take '+' when only one left.
			if(SevenDayActivitiesNum > 1)
			{
				// The toggle itself appears only for two or more activities; with one activity,
				// its single button sits on the toggle's spot instead.
				EnSevenDayActivities.gameObject.SetActive(true);
			}
			for(int i = 0; i < 3; i++)
			{
				SevenDayActivitiesStyle[i] = i <= SevenDayActivitiesNum - 1 ? 1 : 0;
				if(i <= SevenDayActivitiesNum - 1)
				{
					if (null != texIcon[i]) {
						EnSevenDayActivitiesBtn[i].transform.Find("TextureIcon").transform.GetComponent<UITexture>().mainTexture = texIcon[i];
					}
					// A collapsed button is briefly activated so it can be moved onto the toggle
					// and get its label, then hidden again, so it later tweens out from the
					// toggle.
					if(!EnSevenDayActivitiesBtn[i].gameObject.activeInHierarchy)
					{
						EnSevenDayActivitiesBtn[i].gameObject.SetActive(true);
						EnSevenDayActivitiesBtn[i].gameObject.transform.localPosition = EnSevenDayActivities.gameObject.transform.localPosition;
						EnSevenDayActivitiesBtn[i].transform.Find("Label").GetComponent<UILabel>().text = names[i];
						EnSevenDayActivitiesBtn[i].gameObject.SetActive(false);
					}
					else 
					{
						// A visible button is switched off and on after its label changes, so its
						// enable logic runs again.
						EnSevenDayActivitiesBtn[i].gameObject.SetActive(true);
						EnSevenDayActivitiesBtn[i].transform.Find("Label").GetComponent<UILabel>().text = names[i];
						EnSevenDayActivitiesBtn[i].gameObject.SetActive(false);
						EnSevenDayActivitiesBtn[i].gameObject.SetActive(true);
					}
					if(SevenDayActivitiesNum == 1)
					{
						EnSevenDayActivitiesBtn[i].gameObject.SetActive(true);
						EnSevenDayActivitiesBtn[i].transform.localPosition = EnSevenDayActivities.transform.localPosition;
					}
				}
			}
			
			for(int i = 0; i < EnSevenDayActivitiesBtn.Length; i++)
			{
				// Red points are read by index; a button past the end of the list keeps its
				// previous red-point state.
				if(i < redPoint.Count)
				{
					EnSevenDayActivitiesBtn[i].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(redPoint[i] == 1);
				}
			}
			
			gridButtons.Reposition();
		}
	}
	
	/// <summary>
	/// Returns true as soon as any entry equals 1; an empty list gives false.
	/// </summary>
	private bool InitSevenDayRedPoint(List<int> redPointList)
	{
		for(int i = 0; i < redPointList.Count; i++)
		{
			if(redPointList[i] == 1)
			{
				return true;
			}
		}
		return false;
	}
	
	private void OnButtonShopClick()
	{
		Singleton<HeroPluginBridge>.Instance.ShowShop();
	}
	
	private void OnButtonSpreadClick()
	{
		// The spread badge is cleared only when the bridge reports that the page opened.
		if (Singleton<HeroPluginBridge>.Instance.ShowSpead()) {
			UIMainScene.SetExistUnreadType(MainUnreadType.Spread, false);
		}
	}
	
	private void OnButtonTacticClick()
	{
		Singleton<HeroPluginBridge>.Instance.ShowTactic();
	}
	
	// action after receiving level up information
	private void LevelUpRecive(int newLevel)
	{
		bool isOpenRank = GlobalConfig.IsOpenRankList && Singleton <GlobalData>.Instance.PlayerInfo.Level >= GlobalConfig.LevelToOpenRank;
		// The rank button is hidden on every level-up, whatever the rank config says.
		EnRank.gameObject.SetActive(false);
		TreasureData.Data.UpdateTreasDock ( anchorTreasure );
	}

	/// <summary>
	/// Page opened by the QQ privileges button; RequestQQPrivileges sets it to NewBee or Help from
	/// the gift info.
	/// </summary>
	public QQPrivileges.PageType _btnQQPrivilegesType;
	void OnButtonQQPrivilegesClick()
	{
        SceneRecharge.QQPrivilegesPageType = _btnQQPrivilegesType;
        SceneRecharge.CreateRechargeWindow(RechargeType.QQPrivileges);
        ShowColliderMask();
	}

	void OnRechargeStateChangeEvent()
	{
		// Recharge state 2 hides the first-charge button and shows the SVIP button per config.
		if (Singleton<GlobalData>.Instance.RechargeData.State == 2)
		{
			EnFirstCharge.gameObject.SetActive(false);
            EnSvip.gameObject.SetActive(GlobalConfig.IsOpenSvip);
		}
	}
	
	void OnGotNewPetEvent(int petId)
	{
		// Reloads the whole 3D scene with no callback so the new pet appears. This also sets
		// progress to 1, marks the main scene shown and clears bCanRequestData.
		LoadGameResource(null);
	}

	// update MainScene Player Info
	void OnPlayerInfoUpdate()
	{
		playerData = Singleton <GlobalData>.Instance.PlayerInfo;
		UpdatePlayerHeadUI();
	}
	
	void OnClickUnlockPreview()
	{
		UnlockTips.ShowNextUnlockTips(()=>{});
	}
	
	void RefreshTopSideButtons()
	{
		// Visibility comes from config, with the first-charge button also checked against the
		// recharge state; repositionNow lays the grid out again on its next update.
		EnVip.gameObject.SetActive(GlobalConfig.IsOpenVipMain);
		EnActivity.gameObject.SetActive(GlobalConfig.IsOpenActivity);
		EnGamble.gameObject.SetActive(GlobalConfig.IsOpenGamble);
		EnRoulette.gameObject.SetActive(GlobalConfig.IsOpenRoulette);
		EnFirstCharge.gameObject.SetActive(SceneRecharge.CheckCanFirstRecharge());
		EnAdmobAd.gameObject.SetActive (GlobalConfig.OpenAd);

		EnSvip.gameObject.SetActive(GlobalConfig.IsOpenSvip);
		EnQQPrivileges.gameObject.SetActive(GlobalConfig.IsOpenQQvip);
        GridTopSide.repositionNow = true;

	}
	
	public void UpdateCenterUI()
	{
		UpdatePlayerHeadUI();
	}
	
	//玩家头像信息 和 经验条
	void UpdatePlayerHeadUI()
	{
		D.Log("UpdatePlayerHeadUI:");

        // The bind-account button appears only for guest logins.
        GameObject BindBtn = transform.Find<GameObject>("RootTween/Content/RootLeft/RootTweenHead/ConPlayerHead/PlayerHead/ButtonBindAccount");
        D.Log("ButtonBindAccount:" + BindBtn);
        D.Log("DdfcSdkInstance.Instance.SdkLoginMode:" + DdfcSdkInstance.Instance.SdkLoginMode);
        if (DdfcSdkInstance.Instance.SdkLoginMode == SdkLoginMode.GuestAccount)
        {
            BindBtn.SetActive(true);
        }
        else {
            BindBtn.SetActive(false);
        }
		
		LblPlayerLevel.text = playerData.Level.ToString();
		// Banner data is requested whenever the head refreshes while the limit activity is open
		// and the level is high enough; InitSevenDayActivitiesBtn handles the answer.
		if( GlobalConfig.IsLimitActivityOpen && playerData.Level >= GlobalConfig.LimitActivityOpenLevel)
		{
			SevenDayActivitiesSender.RequestBanner();
		}
		
		Vip_Util.SetVipICon(LblVipDigit.transform.parent.gameObject, LblVipDigit, playerData.VipLevel);
        // SVIP players get a coloured privileged name at x = 30 and the SVIP icon for their grade
        // and level; everyone else gets a plain name at x = 1 with the icon hidden.
        if(playerData.isSvip()){
            LblPlayerName.Find<PrivilegesIcon>("NameWithPrivileges").Set(playerData,SvipData.SvipNameColor());
            LblPlayerName.transform.localPosition = new Vector2(30f, -3f);
            sprSvipIcon.gameObject.SetActive(true);
            sprSvipIcon.spriteName = SvipData.svipIcon(playerData.SvipGrade,playerData.Sviplevel);
        } else {
            LblPlayerName.Find<PrivilegesIcon>("NameWithPrivileges").Set();
            LblPlayerName.transform.localPosition = new Vector2(1f, -3f);
            sprSvipIcon.gameObject.SetActive(false);
        }

		
		
		// Progress within the current level. With Experience 1500, UpExperience 1000 and
		// DownExperience 2000, the slider shows 500 / 1000 = 0.5, and the labels read 500 and
		// 1000.
		float experience = playerData.Experience - playerData.UpExperience;
		float maxExp = playerData.DownExperience - playerData.UpExperience;
		SliderExp.sliderValue =  experience / maxExp;
		LblExpCur.text = ((int)(experience)).ToString();
		LblExpNext.text = ((int)(maxExp)).ToString();
		
		
		//头像 图片显示
		AvatarUtil.GetAvatarTexture(
			playerData.PlayerId,
			playerData.Avatar,
			(SexType)playerData.Sex,
			TextureHead,
			true,
			false
			);

		int v_level = (int) Singleton<GlobalData>.Instance.PlayerInfo.VipLevel;
		// A VIP head frame loads only for a VIP level above zero; at zero, TextureHeadBg is left
		// as it was.
		if (v_level==0)
		{	
			var vipHead = "touxiangkuangvip00";
		}
		else
		{
			Vip_Util.Instance.GetVipHeadIcon<string>(delegate(string IconName) {
				if (!string.IsNullOrEmpty(IconName)) {
					loadHeadIcon(TextureHeadBg, IconName);
				}
			});
		}
	}
	
	/// <summary>
	/// Resolves the icon path and loads it through ResourcesManager. When the load returns an
	/// object, it is assigned to TextureHeadBg; the texture argument is used only for the null
	/// check.
	/// </summary>
	void loadHeadIcon(UITexture texture, string iconName)
	{
		if (null == texture || string.IsNullOrEmpty(iconName))
		{
			D.LogError("texture is null or iconPath is empth or null");
			return;
		}
		
		string iconPath = Utils.GetIconPath(iconName);
		Singleton <ResourcesManager>.Instance.CreatBase(iconPath,
                                                        (bg, o) =>
														{
															if (bg != null)
															{
																UnityEngine.Object obj = bg.BaseLoadObject;
																if (obj != null) {
																	TextureHeadBg.mainTexture = obj as Texture;
																}
															}
														});
	}

	/// <summary>
	/// Requests today's sign data only when none is cached. The handler removes itself, stops the
	/// SendErrorMsg watchdog and calls back; if the component was destroyed first, it returns
	/// without calling back.
	/// </summary>
	void RequestDailySign(Action callback)
	{
		if (DailySignBuff.Instance.DataDailySign == null)
		{
			D.Log("请求签到");
			Action<bool> temp = null;
			var coroutine = SendErrorMsg("main 89 sub 11 没返回");

			temp = (bool val) =>
			{
				D.Log("请求签到返回");
				DailySignBuff.Instance.SignInResponseEx -= temp;
				
				// Unity's overloaded == makes a destroyed component compare equal to null, so this
				// catches an answer arriving after the lobby was destroyed.
				if (this == null || this.gameObject == null)
				{
					return;
				}
				
				StopCoroutine(coroutine);
				
				callback();
			};
			
			DailySignBuff.Instance.SignInResponseEx += temp;
			DailySignSend.RequestDailyTodaySign();
			StartCoroutine(coroutine);
		}else{
			callback();
		}
	}

	/// <summary>
	/// With real requests on, waits for NewSignViewModel's sign-state callback; otherwise calls
	/// back at once, skipping a null callback.
	/// </summary>
	void RequestNewSign(Action callback)
	{
		if(!bCanRequestData) {
			if(callback != null)
			{
				callback();
			}
		}else{
			D.Log("== dev_kai == 请求新版签到数据");
			Action temp = null;
			var coroutine = SendErrorMsg("main 89 sub 11 没返回");
			
			temp = () => {
				D.Log("== dev_kai == 请求新版签到数据返回");
				Singleton<NewSignViewModel>.Instance.callbackOfSignState -= temp;
				
				if (this == null || this.gameObject == null)
				{
					return;
				}
				
				StopCoroutine(coroutine);
				
				callback();
			};
			Singleton<NewSignViewModel>.Instance.callbackOfSignState -= temp;
			Singleton<NewSignViewModel>.Instance.callbackOfSignState += temp;
			Singleton<NewSignViewModel>.Instance.RequestNewSignState();
			StartCoroutine(coroutine);
		}
	}

	/// <summary>
	/// Sends the noble level-up check and waits for SvipData.RequestCallBack; the bool it delivers
	/// is ignored.
	/// </summary>
	void RequestSvip(Action callback)
	{
		if(!bCanRequestData){
			if(callback != null)
			{
				callback();
			}
		}else{
			D.Log("请求王爵");
			Action<bool> temp = null;
			var coroutine = SendErrorMsg("main 98 sub 3 没返回");
			
			temp = (bool val) =>
			{
				D.Log("请求王爵返回");
				SvipData.Instance.RequestCallBack -= temp;

				if (this == null || this.gameObject == null)
				{
					return;
				}

				StopCoroutine(coroutine);

				callback();
			};
			 
			SvipData.Instance.RequestCallBack += temp;
			NetManager.Instance.GSend(new NetPacket(),Protocol.MAIN_NOBLE, Protocol.NOBLE_CheckLevelUp);
			StartCoroutine(coroutine);
		}
	}

	/// <summary>
	/// Calls back first, so the loading chain never waits on it. It then fetches gift info and
	/// updates the button's label, particle effect and click page. OnSceneChange also calls it with
	/// null after a return from recharge.
	/// </summary>
	void RequestQQPrivileges(Action callback)
	{
		if(callback != null)
		{
			callback();
		}
		
		D.Log("请求qq特权");
		
		UILabel newBeeLabel = gObjQQPrivileges.Find<UILabel>("Label"); 
		newBeeLabel.gameObject.SetActive(false);
		GameObject lizi = NGUIExtension.Find<GameObject>(gObjQQPrivileges, "lizi_huang");
		newBeeLabel.text = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? Singleton<UIText>.Instance.GetTextValue("黄钻特权") : Singleton<UIText>.Instance.GetTextValue("蓝钻特权");
		_btnQQPrivilegesType = QQPrivileges.PageType.Help;
		
		// 获取信息
		QQPrivilegesNet.GetGifeInfo(
			(int newBee, List<int> levelGift) => 
			{
				// Outline colour per platform, with 0-255 channel values scaled to Unity's 0-1
				// range.
				newBeeLabel.effectColor = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? new UnityEngine.Color(251f/255f, 171f/255f, 35f/255f) : new UnityEngine.Color(97f/255f, 194f/255f, 1f);
				// 显示界面
				if(newBee == 0 && !SceneRecharge.IsPopedQQPrivileges)
				{
					newBeeLabel.text = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? Singleton<UIText>.Instance.GetTextValue("黄钻新手") : Singleton<UIText>.Instance.GetTextValue("蓝钻新手");
					_btnQQPrivilegesType = QQPrivileges.PageType.NewBee;
				}
				else 
				{
					newBeeLabel.text = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? Singleton<UIText>.Instance.GetTextValue("黄钻特权") : Singleton<UIText>.Instance.GetTextValue("蓝钻特权");
					_btnQQPrivilegesType = QQPrivileges.PageType.Help;
				}
				
				// isAllReceive stays true only if newBee and every level gift are outside 0 and 1,
				// and any gift equal to 1 lights the particles. For example, newBee 2 with gifts
				// [2, 1] gives isAllReceive false with particles on.
				bool isAllReceive = !(newBee == 1 || newBee == 0);
				bool hadNewLevelGift = false;
				for (int i = 0; i < levelGift.Count; i++)
				{
					if(levelGift[i] == 1 || levelGift[i] == 0)
					{
						isAllReceive = false;
					}
					if(levelGift[i] == 1)
					{
						hadNewLevelGift = true;
					}
				}
				lizi.SetActive(hadNewLevelGift);
				// 主界面图标
				if(isAllReceive)
				{
					gObjQQPrivileges.Find<UISprite>("Sprite").spriteName
						= QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? "MainScene_dahuangzuanicon_Button_Normal" : "MainScene_dalanzuanicon_Button_Normal";
				}
				else 
				{
					gObjQQPrivileges.Find<UISprite>("Sprite").spriteName
						= QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? "MainScene_dahuangzuanicon_Button_Normal" : "MainScene_dalanzuanicon_Button_Normal";
				}
				
			});
	}

	/// <summary>
	/// Same wait pattern as the others: requests the expire-remind list and continues on
	/// ExpireViewData.RequestCallBack, with a watchdog running meanwhile.
	/// </summary>
	void RequestExpireView(Action callback)
	{
		if(!bCanRequestData){
			if(callback != null)
			{
				callback();
			}
		}else{
			D.Log("请求过期物品");
			Action<bool> temp = null;
			var coroutine = SendErrorMsg("main 93 sub 1 没返回");
			
			temp = (bool val) =>
			{
				D.Log("请求过期物品返回");
				ExpireViewData.Instance.RequestCallBack -= temp;
				
				if (this == null || this.gameObject == null)
				{
					return;
				}
				
				StopCoroutine(coroutine);
				
				callback();
			};
			
			ExpireViewData.Instance.RequestCallBack += temp;
			NetManager.Instance.GSend(new NetPacket(),Protocol.MAIN_ExpireRemind, Protocol.RequestExpireRemindList);
			StartCoroutine(coroutine);
		}
	}
	
	/// <summary>
	/// With real requests on, sends the membership request and calls back straight away without
	/// waiting for an answer.
	/// </summary>
	void RequestMembership(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		D.Log("请求会员");
		D.Log("请求会员返回");
		NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_Membership, Protocol.MS_RequestCurInfo);
		callback();
	}
	
	/// <summary>
	/// With real requests on, sends three mall requests and calls back straight away without
	/// waiting for any of them.
	/// </summary>
	void RequestLimit(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		D.Log("请求限购物品、打折");
		D.Log("请求限购物品、打折返回");

		ShoppingMallSend.OnGetQuotaItemStatusList();
		ShoppingMallSend.OnGetQuoInfoByAccount();
		ShoppingMallSend.OnGetMallDate();
		
		callback();
	}
	
	/// <summary>
	/// Waits for RefitAction.onReceiveCarInfos; the delivered car list is not read here.
	/// </summary>
	void RequestCarList(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		D.Log("请求赛车数据");
		Action<List<CarVO>> temp = null;
		var coroutine = SendErrorMsg("main 71 sub 1 没返回");
		
		temp = (List<CarVO> list) =>
		{
			D.Log("请求赛车数据返回");
			RefitAction.Instance.onReceiveCarInfos -= temp;
			
			if (this == null || this.gameObject == null)
			{
				return;
			}
			
			StopCoroutine(coroutine);
			
			callback();
		};
		
		RefitAction.Instance.onReceiveCarInfos += temp;
		CarSend.RequestCarList();
		StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Waits for BackPackModel's backpack-list callback.
	/// </summary>
	void RequestPersonBagList(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		D.Log("请求背包数据");
		Action temp = null;
		var coroutine = SendErrorMsg("main 66 sub 1 没返回");
		
		temp = () =>
		{
			D.Log("请求背包信息返回");
			BackPackModel.Instance._callbackOnReceiveBackPackList -= temp;
			
			if (this == null || this.gameObject == null)
			{
				return;
			}
			
			StopCoroutine(coroutine);
			
			callback();
		};
		
		BackPackModel.Instance._callbackOnReceiveBackPackList += temp;
		PersonInfoSender.RequestBagList();
		StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Waits for AliPrivilegeModel.actionResponseAli, which ShowAliWindow later relies on through
	/// hasALiPrivilege.
	/// </summary>
	void RequestALiPrivilege(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		D.Log("请求阿里数据");
		Action temp = null;
		var coroutine = SendErrorMsg("main 12 sub 1 没返回");
		
		temp = () =>
		{
			D.Log("请求阿里信息返回");
			Singleton<AliPrivilegeModel>.Instance.actionResponseAli -= temp;

			if (this == null || this.gameObject == null)
			{
				return;
			}

			StopCoroutine(coroutine);

			callback();
		};
		
		Singleton<AliPrivilegeModel>.Instance.actionResponseAli -= temp;
		Singleton<AliPrivilegeModel>.Instance.actionResponseAli += temp;
		Singleton<AliPrivilegeModel>.Instance.RequestALiPrivilege();
		StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Unlike most requests, this one always sends. The handler updates the flash sale button
	/// before the destroyed check, and only then calls back.
	/// </summary>
	public void RequestFlashSaledata(Action callback)
	{
		D.Log("请求限时礼包数据");
		Action<int> temp = null;
		var coroutine = SendErrorMsg("main 102 sub 2 没返回");
		
		temp = (int code) =>
		{
			ShowFlashSaleButton(Singleton<FlashSaleViewModel>.Instance.canShowButton);
			D.Log("请求限时礼包返回");
			Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= temp;

			if (this == null || this.gameObject == null)
			{
				return;
			}

			StopCoroutine(coroutine);

			callback();
		};
		
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= temp;
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK += temp;
		FlashSaleSender.RequestFlashSaleState();
		StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Waits for the daily box status answer from CopsViewModel.
	/// </summary>
	public void RequestCopsdata(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		D.Log("请求警匪数据");
		Action temp = null;
		var coroutine = SendErrorMsg("main 97 sub 8 没返回");
		
		temp = () =>
		{
			D.Log("请求警匪信息返回");
			Singleton<CopsViewModel>.Instance.callbackResponseDailyBoxStatusResult -= temp;
			
			if (this == null || this.gameObject == null)
			{
				return;
			}
			
			StopCoroutine(coroutine);
			
			callback();
		};
		
		Singleton<CopsViewModel>.Instance.callbackResponseDailyBoxStatusResult -= temp;
		Singleton<CopsViewModel>.Instance.callbackResponseDailyBoxStatusResult += temp;
		CopsSender.RequestDailyBoxStatus();
		StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Requests the ad background list and continues when ShoppingMallAction.OnAdLoaded fires.
	/// </summary>
	void RequestAdBgsList(Action callback)
	{
		if(!bCanRequestData && callback != null)
		{
			callback();
			return;
		}
		Action callbackOfOnAdLoaded = null;
		IEnumerator coroutine = SendErrorMsg("main 61 sub 41 没返回");
		
		callbackOfOnAdLoaded = () =>
		{
			ShoppingMallAction.Instance.OnAdLoaded -= callbackOfOnAdLoaded;
			if (this == null || this.gameObject == null)
			{
				return;
			}
			
			StopCoroutine(coroutine);
			
			callback();
		};
		
		ShoppingMallAction.Instance.OnAdLoaded += callbackOfOnAdLoaded; 
		ShoppingMallSend.OnGetAdBgsList();
		StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Watchdog started beside each awaited request and stopped by its handler. After 2 seconds it
	/// logs a warning, after 10 in total an error. It then reports EnterMainFailed with the player
	/// id and the reason. It never calls the pending callback, so it only reports a stall.
	/// </summary>
	private IEnumerator SendErrorMsg( string reason)
	{
		yield return new WaitForSeconds(2);
		D.LogWarning("UIMainScene正在等待"+reason+"O(∩_∩)O哈哈~");
		
		
		yield return new WaitForSeconds(8);
		
		D.LogError("HaoYu Warning:UIMainScene似乎有协议或协议解析操作没返回:"+reason+"O(∩_∩)O");
		
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("playerId", Singleton <GlobalData>.Instance.PlayerInfo.PlayerId.ToString());
		dic.Add("reason", reason);
		DataAmbush.OnEvent (AmbushEvent.EnterMainFailed, dic);
	}
	
	private void ShowDailSignWindow(Action callback)
	{
		if (!Singleton<NewSignViewModel>.Instance.ShouldOpenOldSign) {
			callback();
			D.Log("== dev_kai == 不需要打开旧版签到");
			return;
		}
		// IsPoped turns true for good once the day's sign data says the player has signed.
		DailySignBuff.Instance.IsPoped = DailySignBuff.Instance.IsPoped || DailySignBuff.Instance.DataDailySign.hadSigned;
		// The old sign scene opens once, and only after PVE guide step 3; the chain resumes from
		// the scene's OnExitEvent, which clears itself.
		if (this.tipPve.CurStep >= 3 && !DailySignBuff.Instance.IsPoped)
		{
			SceneDailySign sc = Singleton<SceneManager>.Instance.GetScene<SceneDailySign>(SceneId.DailySign.ToString());
			sc.OnExitEvent = ()=>
			{
				sc.OnExitEvent = null;
				callback();
			};
			Singleton<SceneManager>.Instance.PushScene(SceneId.DailySign, 0);
			DailySignBuff.Instance.IsPoped = true;
			
			D.Log("打开签到");
		}
		else
		{
			callback();
			D.Log("不需要打开签到");
		}
	}

	/// <summary>
	/// While this scene is open, new-car events are accepted and sign-status requests are held off;
	/// both flip back when the scene exits, before the chain continues.
	/// </summary>
	private void ShowNewSignWindow(Action callback)
	{
		if (this.tipPve.CurStep >= 3 && !Singleton<NewSignViewModel>.Instance.HadSignToday)
		{
			GarageViewModel.Instance.IsReceiveNewCarEvent = true;
			SceneNewSign sc = Singleton<SceneManager>.Instance.GetScene<SceneNewSign>(SceneId.NewSign.ToString());
			sc.OnExitEvent = ()=>
			{
				Singleton<NewSignViewModel>.Instance.ShouldRequestNewSignStatue = true;
				sc.OnExitEvent = null;
				GarageViewModel.Instance.IsReceiveNewCarEvent = false; 
				callback();
			};
			Singleton<NewSignViewModel>.Instance.ShouldRequestNewSignStatue = false;
			Singleton<SceneManager>.Instance.PushScene(SceneId.NewSign, 0);

			D.Log("== dev_kai == 打开新版签到");
		}
		else
		{
			callback();
			D.Log("== dev_kai == 不需要打开新版签到");
		}
	}
	
	private void ShowExpireView(Action callback)
	{
		// Needs the PVP guide done, at least one expiring item and the view not closed; the view
		// is then mounted under this transform, and the chain waits for its OnClose.
		if (this.tipPvp.IsAllStepDone() && ExpireViewData.Instance.count > 0 && !ExpireViewData.Instance.CloseView)
		{
			ExpireViewData.Instance.SetExpireViewPlaneScripts(this.transform);
			Action<bool> temp = null;
			temp = (bool val)=>{
				ExpireViewData.Instance.OnClose -= temp;
				callback();
			};
					
			ExpireViewData.Instance.OnClose += temp;
		}
		else
		{
			callback();
		}
	}
	
	private void ShowFlashSaleWindow(Action callback)
	{
		 // Nothing pops before PVE guide step 3.
		 if (this.tipPve.CurStep >= 3 )
		{
            if (Singleton<FlashSaleViewModel>.Instance.curPackage.state == PackageState.New)
            {
				// A new package pops only when the current scene's parent is Main, and the message
				// queue then calls back when the window is done.
				if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.Main)
				{
					WindowPriorityMessageQueue.SendFlashSaleMessage(Singleton<FlashSaleViewModel>.Instance.curPackage.boxId, callback);
					
					Singleton<FlashSaleViewModel>.Instance.PopDataAmbush(true);
				}
				else
				{
					callback();
				}
            }
            else
            {
                // Any other non-zero state repeats the bubble every PackageBubbleIntervalTime
                // seconds; CancelInvoke first keeps an earlier repetition from running alongside.
                if (Singleton<FlashSaleViewModel>.Instance.curPackage.state != 0)
                {
                    CancelInvoke("ShowFlashSalePaopao");
                    InvokeRepeating("ShowFlashSalePaopao", 0f, GlobalConfig.PackageBubbleIntervalTime);
                }
                callback();
            }
		}
		else
		{
			callback();
		}
		
		// Re-subscribes the lasting state handler for later pushes.
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= OnReceiveFlashSaleState;
		Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK += OnReceiveFlashSaleState;
	}

	private void ShowSvipView(Action callback)
	{
		// isUp 1 shows the SVIP level-up view once, resetting the flag to 0 first; the chain waits
		// for the view's OnClose.
		if (this.tipPve.CurStep >= 3 && SvipData.Instance.isUp == 1) {
			SvipData.Instance.isUp = 0;
			Action<bool> temp = null;
			temp = (bool val)=>{
				SvipUplevelView.Instance.OnClose -= temp;
				callback();
			};
			SvipUplevelView.SetSvipUplevelView(temp);
		}else{
			callback();
		}
	}

  private void ShowRealNameVerify (Action callback)
	{
		// Starts the real-name check and continues without waiting for it.
		WebGlSdk.Instance.OnRealNameVerify ();
		callback ();
	}
	
	private void ShowFirstCharageWindow(Action callback)
	{
		// Needs the diamond gamble guide done, the window not yet popped and first recharge still
		// possible. The second callback marks the window popped, the first resumes the chain, and
		// a FirstPay event with id and level data is sent.
		if (this.tipDiamondGamble.IsAllStepDone() && !SceneRecharge.IsPoped && SceneRecharge.CheckCanFirstRecharge())
		{
			GarageViewModel.Instance.IsReceiveNewCarEvent = false;
			UIFirstRecharge.ShowWindow(
				() =>
				{
					if(callback != null)
					{
						callback();
					}
				},
				(UIFirstRecharge obj) =>
				{
					SceneRecharge.IsPoped = true;
				});
		
			RechargeDataAmbush.SendData(AmbushEvent.FirstPay,
			        RechargeDataAmbush.DataType.ID | RechargeDataAmbush.DataType.LEVEL);

			D.Log("打开首充窗口");
		}else
		{
			callback();
			D.Log("不需要打开首充窗口");
		}
	}

	private void ShowActivityWindow(Action next, Action onClose)
	{
		bool hadActivity = ActivitySceneViewModel.Instance.hasActivity;
		// Shows the activity window only after PVP guide step 3, if it has not popped yet, the
		// feature is open and an activity exists, and not while the PVP guide can run and sits at
		// step 11. next resumes the queue on close; onClose is hooked to acGoAway.
		if (this.tipPvp.CurStep >= 3 && !SceneActivity.IsPoped && (!TipManager.CanPVPFocus() || this.tipPvp.CurStep != 11) && GlobalConfig.IsOpenActivity && hadActivity) {
			GarageViewModel.Instance.IsReceiveNewCarEvent = true;
			SceneActivity.createWindow();
			SceneActivity.acCloseEvent += next;
			SceneActivity.acGoAway += onClose;
			SceneActivity.IsPoped = true;
			D.Log("打开活动窗口");
		}else
		{
			next();
			D.Log("不需要打开活动窗口");
		}
	}
	
	/// <summary>
	/// Moves the newbie guides to the step that fits current progress and displays it. Most prompts
	/// appear only while the dress tip's step 1 has not been shown.
	/// </summary>
	private void ShowFocusProgress()
	{	
		if(!(this.tipDress.IsShowed(1)))
		{
			this.tipDress.Display(1);
		}
		this.tipPve.Display(1);
		// A PVE guide sitting at step 3 jumps to step 5.
		if(this.tipPve.CurStep == 3 && !this.tipDress.IsShowed(1))
		{
			this.tipPve.CurStep = 5;
			this.tipPve.Display(5);
		}
		
		if(this.tipPve.CurStep == 10)
		{
			this.tipPve.CurStep = 10;
			this.tipPve.Display(10);
		}
		
		if(this.tipPve.CurStep == 14)
		{
			this.tipPve.CurStep = 14;
			this.tipPve.Display(14);
		}
		
		if(TipManager.CanGoldGambleFocus() && this.tipGoldGamble.CurStep == 1 && !this.tipDress.IsShowed(1))
		{
			this.tipGoldGamble.CurStep = 2;
			this.tipGoldGamble.Display(2);
		}
		
		// An unfinished gold gamble guide at step 9 moves on to step 10.
		if(!this.tipGoldGamble.IsAllStepDone() && this.tipGoldGamble.CurStep == 9)
		{
			this.tipGoldGamble.CurStep = 10;
			this.tipGoldGamble.Display(10);
		}
		
		if(!this.tipGoldGamble.IsShowed(7) && !this.tipDress.IsShowed(1) && this.tipGoldGamble.CurStep == 6)
		{
			this.tipGoldGamble.CurStep = 7;
			this.tipGoldGamble.Display(7);
		}
		
		if(!(this.tipDress.IsShowed(1)))
		{
			this.tipDiamondGamble.Display(1);
		}
		
		if(this.tipDiamondGamble.CurStep == 4 || this.tipDiamondGamble.CurStep == 5 )
		{
			if(!(this.tipDress.IsShowed(1)))
			{
				this.tipDiamondGamble.CurStep = 7;
				this.tipDiamondGamble.Display(7);
			}
		}
		
		if(this.tipDiamondGamble.CurStep == 16 && !(this.tipDress.IsShowed(1)))
		{
			// Diamond gamble step 16 moves to 17 only past stage 1-4. Section 1 level 4 stays at
			// 16, while section 1 level 5 or any section above 1 advances.
			if (ThroughDefines.SectionId > 1 || (ThroughDefines.SectionId == 1 && ThroughDefines.LevelId >=5 ))
			{
				this.tipDiamondGamble.CurStep = 17;
				this.tipDiamondGamble.Display(17);
			}
		}
		
		// Step 22 of the diamond gamble guide and step 3 of the PVE chapter guide are reported as
		// finished.
		if(this.tipDiamondGamble.CurStep == 22)
		{
			this.tipDiamondGamble.SendDone();
		}
		
		if(this.tipPVEChapter.CurStep == 3)
		{
			this.tipPVEChapter.SendDone();
		}
		
		if(!(this.tipDress.IsShowed(1)))
		{
			this.tipPvp.Display(1);
		}
		
		if(!this.tipPvp.IsShowed(11) && !(this.tipDress.IsShowed(1)) && Singleton<GlobalData>.Instance.TaskData.GetDailyTaskJumpCount() > 0)
		{
			this.tipPvp.Display(11);
		}
		
		// The pet guide restarts at step 1 whenever it is allowed and not yet complete.
		if(TipManager.CanPetFocus() && !this.tipPet.IsAllStepDone())
		{
			this.tipPet.CurStep = 1;
			this.tipPet.Display(1);
		}
	}

	private void LoadQuestStatus()
	{
		// On Android with the web view enabled, survey status is requested, and
		// OnReceiveQuestStatus shows the button on status 1; on other platforms the survey button
		// is hidden.
		if(Application.platform == RuntimePlatform.Android)
		{
			if (GlobalConfig.IsShowWebView)
			{
				SurveySend.RequestStatus();
			}
		}
		else
		{
			EnSurvey.gameObject.SetActive(false);
		}
	}
	
	private void LoadQuestAwards()
	{
        SurveySend.RequestAwards();
	}
	
	private void ShowPetTips(Action next)
	{
		int id = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.petId;
		PetData petData = Singleton<GlobalData>.Instance.ThePetData;
		PetNetVo vo = petData.GetPet(id);
		// When the equipped pet is out of fatigue or due to phase up, its model is loaded and a
		// tip is shown over it through the 3D background camera.
		if (playerData.petId > 0) {
			if (vo.IsFatigeEmpty || vo.IsTimeToPhaseUp) {
				PersonalShowCache.Instance.GetCurPetModel(
					delegate(PetView petView, object objPet)
					{
						Camera cameraOfPet = UI3DBgMainViewCtrl.Instance.animCameraStand.gameObject.GetComponent<Camera>();
						if (vo.IsFatigeEmpty || vo.IsTimeToPhaseUp)
						{
							petData.ShowMainSceneTip(petView.gameObject, cameraOfPet, vo);
						}
					});
			}
		}
			
		// next runs immediately, so the chain does not wait for the pet model.
		next();
	}
	
	public void ShowFlashSaleButton(Boolean b)
	{
		// The config key IsOpenPackageEntry overrides the caller: when it is off, the button and
		// bubble are hidden whatever b says.
		if (!GlobalConfig.Get<bool> ("IsOpenPackageEntry")) {
			FlashSaleButton.SetActive(false);
			HideFlashSalePaopao();
			return;
		}
		
		if (FlashSaleButton != null)
		{
			FlashSaleButton.SetActive(b);
		}
	}
	
	public void ShowFlashSalePaopao()
	{
		// Turning the bubble off and on restarts whatever it runs on enable; it shows only when
		// the model allows it and bubbles are enabled in config.
		if (Singleton<FlashSaleViewModel>.Instance.canShowPaopao && GlobalConfig.IsOpenPackageBubble)
        {
			flashPaopao.SetActive(false);
			flashPaopao.SetActive(true);
		}
	}
	
	public void HideFlashSalePaopao()
	{
		flashPaopao.SetActive(false);
		// Also stops the repeating bubble started by ShowFlashSaleWindow.
		if (IsInvoking("ShowFlashSalePaopao"))
		{
			CancelInvoke("ShowFlashSalePaopao");
		}
	}
	
	/// <summary>
	/// Formats the flash sale countdown with two digits per field, so 1 h 5 min 9 s shows as
	/// 01:05:09. At zero it waits one second, then hides the button and asks for the new state.
	/// </summary>
	private void ShowCountTime(int sec, int min, int hour)
	{
		if (lblCountTime != null)
		{
			lblCountTime.text = string.Format("{0}:{1}:{2}", hour.ToString("D2"), min.ToString("D2"), sec.ToString("D2"));
		}
		
		if (hour <= 0 && min <= 0 && sec <= 0)
		{
			Singleton<GlobalDelegate>.Instance.View.CallDelay(OnCountTimeOut, 1);
		}
	}
	
	private void OnCountTimeOut()
	{
		ShowFlashSaleButton(false);
		FlashSaleSender.RequestFlashSaleState();
	}
	
	private void OnReceiveFlashSaleState(int state)
	{
		// State 1 queues the flash sale popup once the PVE guide reaches step 3 and the current
		// scene's parent is Main; the red point shows only for state 4.
		if (state == 1 && this.tipPve.CurStep >= 3 && Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.Main)
		{
			WindowPriorityMessageQueue.SendFlashSaleMessage(Singleton<FlashSaleViewModel>.Instance.curPackage.boxId);
			Singleton<FlashSaleViewModel>.Instance.PopDataAmbush(true);
		}
		
		SpriteRedPointFlashSale.SetActive(state == 4);
		ShowFlashSaleButton(Singleton<FlashSaleViewModel>.Instance.canShowButton);
	}

	/// <summary>
	/// Covers the screen with the mask layer for 0.2 seconds after a button press; the null checks
	/// cover the object being destroyed in the meantime.
	/// </summary>
	public void ShowColliderMask()
	{
		if (GoMaskLayer != null)
		{
			GoMaskLayer.SetActive(true);			
		}
		
		Singleton<GlobalDelegate>.Instance.View.CallDelay(()=>
		                                                  {
			if (GoMaskLayer != null)
			{
				GoMaskLayer.SetActive(false);
			}
		},0.2f);
	}
	public void OnButtonVIPClick()
	{
        SceneRecharge.CreateRechargeWindow(RechargeType.VIP);
        ShowColliderMask();
	}

    public void OnButtonSvip()
	{
        SceneRecharge.CreateRechargeWindow(RechargeType.Svip);
        ShowColliderMask();
	}
	
	public void OnBtnAdClick ()
	{
		adManager.Instance.OnBtnRewardedAdClick (true);
		adManager.Instance.setAutoReLoadVideo (false);
		adManager.Instance.setRetryTimes (0);
		ShowColliderMask();
	}
	
	/// <summary>
	/// Toggles the fan-out of the seven-day buttons. Opening tweens each button from the toggle's
	/// spot to its saved layout spot; closing reverses that, and updateTick hides the buttons when
	/// the 0.2-second timer ends. Buttons with style 0 stay hidden either way. The toggle's red
	/// point shows only while collapsed and some activity has one.
	/// </summary>
	public void OnButtonCtrlSevenDayActivities()
	{
		if(tickCtrl > 0 || null == EnSevenDayActivities)
		{
			return;
		}
		tickCtrl = 0.2f;
		bShowBtns = !bShowBtns;
		for(int i = 0; i < EnSevenDayActivitiesBtn.Length; i++)
		{
			EnSevenDayActivitiesBtn[i].GetComponent<TweenPosition>().to = bShowBtns ? fromPosis[i] : toPosis[i];
			EnSevenDayActivitiesBtn[i].GetComponent<TweenPosition>().from = bShowBtns ? toPosis[i] : fromPosis[i];
			EnSevenDayActivitiesBtn[i].GetComponent<TweenPosition>().ResetToBeginning();
			EnSevenDayActivitiesBtn[i].GetComponent<TweenPosition>().enabled = true;
			EnSevenDayActivitiesBtn[i].gameObject.SetActive(SevenDayActivitiesStyle[i] == 1);
			if(i < redPoint.Count)
			{
				EnSevenDayActivitiesBtn[i].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(redPoint[i] == 1);
			}
		}
		
		if(InitSevenDayRedPoint(redPoint))
		{
			EnSevenDayActivities.transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(bShowBtns ? false : true);
		}
		else 
		{
			EnSevenDayActivities.transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Finds the activity whose name equals the button's label, with the first match winning. It
	/// stores that index in the view model and requests its mission list; SevenDayActivityesGoingOn
	/// opens the scene when the answer arrives.
	/// </summary>
	public void OnButtonSevenDayActivities(Transform t)
	{
		for(int i = 0; i < SevenDayActivitiesNum; i++)
		{
			if(t.Find("Label").GetComponent<UILabel>().text.Equals(SevenDayActivitiesNames[i]))
			{
				Singleton<SevenDayActivitiesViewModel>.Instance.id = i;
				Singleton<SevenDayActivitiesViewModel>.Instance.isFromHouseView = true;
				Singleton<SevenDayActivitiesViewModel>.Instance.ActivityGoingOn -= SevenDayActivityesGoingOn;
				Singleton<SevenDayActivitiesViewModel>.Instance.ActivityGoingOn += SevenDayActivityesGoingOn;
				SevenDayActivitiesSender.RequestMissionList(SevenDayActivitiesIds[i], 0);
				break;
			}
		}
	}
	
	private void SevenDayActivityesGoingOn()
	{
		// One-shot: removes itself, then opens the activity scene only if the request came from
		// this screen.
		Singleton<SevenDayActivitiesViewModel>.Instance.ActivityGoingOn -= SevenDayActivityesGoingOn;
		if(Singleton<SevenDayActivitiesViewModel>.Instance.isFromHouseView)
		{
			Singleton<SevenDayActivitiesViewModel>.Instance.isFromHouseView = false;
			Singleton<SceneManager>.Instance.AutoPush(SceneId.SevenDayActivities, 0, false);
		}
		ShowColliderMask();
	}
	
	private void SevenDayActivityesOver()
	{
		// Subscribed for the component's lifetime in Awake, so every ActivityGoingOn also
		// refreshes the banner.
		SevenDayActivitiesSender.RequestBanner();
	}
	
	/// <summary>
	/// Counts the toggle debounce down each frame; when it runs out while collapsed, all three
	/// buttons are deactivated once their closing tween has had its time.
	/// </summary>
	private void updateTick()
	{
		if(null == EnSevenDayActivities)
		{
			return;
		}
		if(tickCtrl > 0)
		{
			tickCtrl -= Time.deltaTime;
			if(tickCtrl <= 0 && !bShowBtns)
			{
				for(int i = 0; i < EnSevenDayActivitiesBtn.Length; i++)
				{
					EnSevenDayActivitiesBtn[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Captures each button's layout position and the toggle's position for
	/// OnButtonCtrlSevenDayActivities to tween between.
	/// </summary>
	private void SaveSevenDayActivitiesBtnsPosi()
	{
		if(null == EnSevenDayActivities)
		{
			return;
		}
		for(int i = 0; i < EnSevenDayActivitiesBtn.Length; i++)
		{
			fromPosis[i] = EnSevenDayActivitiesBtn[i].transform.localPosition;
			toPosis[i] = EnSevenDayActivities.transform.localPosition;
		}
	}
	
	public void OnButtonFlashSale()
	{
		Singleton<SceneManager>.Instance.PushScene(SceneId.FlashSale, 0);
		Singleton<FlashSaleViewModel>.Instance.PopDataAmbush(false);
	}

	public void OnButtonGarageClick()
	{
        // The garage opens on the player's current car.
        SceneGarage.carId = playerData.currentCar.car_id;
        Singleton<SceneManager>.Instance.PushScene(SceneId.Garage, 0);
		ShowColliderMask();
	}
	
	public void OnButtonSettingsClick()
	{
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Setting, 0, false);
		ShowColliderMask();
	}
	
	public void OnSpritePlayerHeadClick()
	{
		ShowColliderMask();
		UIPersonInfoWindow.PlayerID = Singleton <GlobalData>.Instance.PlayerInfo.PlayerId;
		UIPersonInfoWindow.IsAllowChangeName = true;
		Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo, 0);
	}
	
	void OnSceneChange(SceneGame pre, SceneGame next)
	{
		// Acts only on a return to Main from another scene. It completes pending diamond gamble
		// steps 19 or 6 and reapplies the light map. It refreshes QQ privileges after recharge,
		// reattaches the models after 0.1 seconds and requests the banner again.
		if (pre != null && next != null && next.Id == SceneId.Main)
		{
			D.Log("================== UIMainScene OnSceneChange");

			if(this.tipDiamondGamble._CurStep == 19)
			{
				this.tipDiamondGamble.Click(19, false, 1);
			}

			if(this.tipDiamondGamble._CurStep == 6)
			{
				this.tipDiamondGamble.Click(6, false, 1);
			}


			UI3DBgMainViewCtrl.Instance.transform.GetComponent<LightMapSetting>().SettingLightMap();
			if (pre.Id == SceneId.Recharge)
			{
				RequestQQPrivileges (null);
			}

			PersonalShowCache.Instance.GetCarAndPlayerModel(
            delegate(BaseGenerate carModel, CharacterGenerate player){
				if (carModel != null && player != null)
				{
					System.Action action = ()=>
					{
						UI3DBgMainViewCtrl.Instance.AttachModels(player, carModel);
					};
					
					Singleton<GlobalDelegate>.Instance.View.CallDelay(action, 0.1f);
				}
			});
			SevenDayActivitiesSender.RequestBanner();
		}
	}
	

	public void OnSpriteMailClick()
	{
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Mail, 0, false);
		ShowColliderMask();
	}

	public void OnButtonRechargeClick()
	{
       SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
        ShowColliderMask();
	}

	public void OnButtonRankClick()
	{
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Rank, 0, false);
		ShowColliderMask();
	}

	

	public void OnButtonActivityClick()
	{
		SceneActivity.createWindow();
		ShowColliderMask();
	}

	public void OnButtonFirstCharage()
	{
        SceneRecharge.CreateRechargeWindow(RechargeType.FirstRecharge);
        ShowColliderMask();
	}

	public void OnButtonWorldChatClick()
	{
		ChatMain.GetInstance().showMainChat();
		ShowColliderMask();
	}

	public void OnButtonFriendChatClick()
	{

	}

	public void OnButtonBackPackClick()
	{
		Singleton<SceneManager>.Instance.PushScene(SceneId.BackPack, 0);
		ShowColliderMask();
	}

	public void OnButtonALiPriClick()
	{
		UIAliWindow.Create();
	}
	
	public void OnButtonChangeBGMClick()
	{
		Singleton<GlobalManager>.Instance.PlayBgmRandom();
	}
	
	public void OnButtonTaskClick()
	{
		// The task scene opens on tab 1 once all four guides are done, otherwise on tab 0.
		int initTab = 0;
		if(tipPve.IsAllStepDone() && tipGoldGamble.IsAllStepDone() && tipDiamondGamble.IsAllStepDone() && tipPvp.IsAllStepDone()) 
		{
			initTab = 1;
		}
		
		Singleton<SceneManager>.Instance.AutoPush(SceneId.Task, initTab, false);
		ShowColliderMask();
	}

	public void OnButtonGambleClick()
	{
		Singleton<SceneManager>.Instance.PushScene(SceneId.Gamble, 0);
		ShowColliderMask();
	}

	public void OnBtnShopClick()
	{
		// Pushes the shop on top of Main; from any other scene, it replaces that scene.
		SceneId ec = Singleton<SceneManager>.Instance.CurrentScene.Id;
		if(ec == SceneId.Main)
		{
			Singleton<SceneManager>.Instance.PushScene(SceneId.Shop, 0);
		}else{	
			Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Shop, 0, false); 
		}
	}
	
	public void OnSpriteBindAccountClick()
	{
		CommonSdkInstance.Instance.BindAccount();
	}
	
	public void OnSpriteDrivingLicenseClick()
	{
		Singleton<SceneManager>.Instance.PushScene(SceneId.DriveLicense, 0);
		ShowColliderMask();
	}

	public void OnSpritePVPClick(GameObject go)
	{
		// PVP guide steps 2 and 3 are marked clicked before the PVP scene opens.
		tipPvp.Click(2, false, 1);
		tipPvp.Click(3, false, 1);
		Singleton<SceneManager>.Instance.PushScene(SceneId.Pvp, 0);
		ShowColliderMask();
	}

	public void OnSpritePVEClick()
	{
		// Every PVE-related guide step tied to this button is marked clicked before the stage
		// scene opens.
		tipPve.Click(6, false, 1);
		tipPve.Click(7, false, 1);
		tipPve.Click(10, false, 1);
		tipPve.Click(11, false, 1);
		tipPve.Click(14, false, 1);
		tipPve.Click(15, false, 1);
		
		tipDiamondGamble.Click(8, false, 1);
		tipDiamondGamble.Click(9, false, 1);
		
		tipPVEChapter.Click(1, false, 1);
		tipPVEChapter.Click(8, false, 1);
		
		Singleton<SceneManager>.Instance.PushScene(SceneId.Through, 0);
		
		ShowColliderMask();
	}
	public void OpSpriteEntertainmentClick()
	{
      Singleton<SceneManager>.Instance.AutoPush(SceneId.EntertainmentHall, 0, false);
      ShowColliderMask();
	}
	
	public void OnSpriteCompetitionClick()
	{
	  Singleton<SceneManager>.Instance.AutoPush(SceneId.ChampionRace, 0, false);
      ShowColliderMask();
	}

	public void OnButtonSignInClick()
	{
		Singleton<SceneManager>.Instance.PushScene(SceneId.DailySign, 0);
		DailySignBuff.Instance.IsPoped = true;
		ShowColliderMask();
	}

	public void OnButtonNewSignClick()
	{
        Singleton<SceneManager>.Instance.AutoPush(SceneId.GrowUpSys, 0, false);
		ShowColliderMask();
	}

	public void OnButtonRouletteClick()
	{
		DataAmbush.OnEventWithMoney(AmbushEvent.ClickRoulette, null);
        Singleton<SceneManager>.Instance.PushScene(SceneId.Roulette, 0);
        ShowColliderMask();
	}

	public void OnButtonSurveyClick()
	{                   
        // Android only: shows the survey web view and registers the back key to close it.
        if (Application.platform == RuntimePlatform.Android)
        {
			GoWebView.SetActive(true);
            Singleton <GlobalDelegate>.Instance.AddBackKeyListener(onBackPress);
        }
        else
        {
            Toast.MakeText("PC没有实现", 1f, ToastMark.correct);
        }
	}

	public void OnCollider3DBackgroundClick(GameObject gObj)
	{
		UI3DBgMainViewCtrl.Instance.Enter3DView();
	}
	
	
	public void IsClick(GameObject obj)
	{
		// Any click on ColliderClick asks Update to collapse open seven-day buttons.
		PackUpSevenDayBtns = true;
	}

    void onBackPress(KeyState state)
    {
        D.Log("onBackPress");
        // Closes the web view on key release only.
        if (state == KeyState.UP)
        {
            D.Log("onBackPress up");
            OnCloseWebView();
        }
    }
    public void OnCloseWebView()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            D.Log("OnCloseWebView");
            GoWebView.SetActive(false);
            Singleton<GlobalDelegate>.Instance.RemoveBackKeyListener(onBackPress);
            // Closing the web view also asks for survey awards; OnReceiveQuestAwards shows a toast
            // on result 1.
            LoadQuestAwards();
        }
    }

	public void OnShowPrayView()
	{
		// The pray badge is cleared before the SDK check, so it goes away even when the page
		// cannot open.
		SetExistUnreadType(MainUnreadType.Pray, false);
		if (EnvUtil.IsSdk())
		{
			if (!HeroHelperPlugin.Instance.IsCloseStatuspray()) {
				Singleton<HeroPluginBridge>.Instance.Pray();
			}else{
				Toast.MakeText ("暂未开放", 2f, ToastMark.correct);
			}
		}
		else 
		{
			Toast.MakeText ("basic包无法跳转H5~~", 2f, ToastMark.correct);
		}
	}


	public void OnShowOtherView()
	{
		// Toggles the extra panel; on opening, tactic and spread are re-checked against the
		// plug-in and the grid is laid out again.
		if(gObjOther.activeSelf)
		{
			gObjOther.SetActive(false);
		}
		else 
		{
			EnTactic.gameObject.SetActive(!HeroHelperPlugin.Instance.IsCloseStatusTactic());
			EnSpread.gameObject.SetActive(!HeroHelperPlugin.Instance.IsCloseStatusSpread());
			gObjOther.transform.GetComponent<UIGrid>().repositionNow = true;
			gObjOther.SetActive(true);
		}
	}

    void OnReceiveQuestStatus(int status)
    {
		if(status == 1){
			EnSurvey.gameObject.SetActive(true);
		}
    }

    void OnReceiveQuestAwards(int result)
    {
        if (result == 1)
        {
        	Toast.MakeKeyText("MainScene_Survey_GetSuccess");
        }
    }
	#region 控制更新公告 
	/// <summary>
	/// Pauses invitation alerts, guild rank jumps, lovers popups and chat speakers under the key
	/// UIMainScene.
	/// </summary>
	void LockWindows()
	{
		PvpInvitationAlert.Pause("UIMainScene");
		GuildDefine.PauseGoToGuildRank("UIMainScene",string.Empty);
		SceneLovers.Pause("UIMainScene");
		ChatSpeakerPool.Instance.Pause("UIMainScene");
	}
	
	/// <summary>
	/// Resumes everything LockWindows paused and re-enables new-car events; it is called at the end
	/// of the chain, in OnDisable and in OnDestroy.
	/// </summary>
	void UnLockWindows()
	{
		GarageViewModel.Instance.IsReceiveNewCarEvent = true;
		PvpInvitationAlert.Resume("UIMainScene");
		GuildDefine.ResumeGoToGuildRank("UIMainScene");
		SceneLovers.Resume("UIMainScene");
		ChatSpeakerPool.Instance.Resume("UIMainScene");
	}
	#endregion
	/// <summary>
	/// Static setter for the unread flags; values outside the switch are ignored. A change reaches
	/// the screen in the next Update of a live instance.
	/// </summary>
	public static void SetExistUnreadType(MainUnreadType unreadType, bool isExist)
	{
		switch(unreadType)
		{
		case MainUnreadType.Gameble:
			_existUnreadGameble = isExist;
			break;
		case MainUnreadType.Achivement:
			_existUnreadAchivement = isExist;
			break;
		case MainUnreadType.Mail:
			_existUnreadMail = isExist;
			break;
		case MainUnreadType.Task:
			_existUnreadTask = isExist;
			break;
		
		case MainUnreadType.Acivity:
			_existUnreadActivity = isExist;
			break;
		case MainUnreadType.Tactic:
			_existUnreadTactic = isExist;
			break;
		case MainUnreadType.Spread:
			_existUnreadSpread = isExist;
			break;
		case MainUnreadType.Shop:
			_existUnreadShop = isExist;
			break;
		case MainUnreadType.Pray:
			_existUnreadPray = isExist;
			break;
        case MainUnreadType.FlashSale:
            _existUnreadFlashSale = isExist;
            break;
		case MainUnreadType.SevenDayActivities:
            _exisSevenDayActivities = isExist;
            break;
        default:
			break;
		}
	}

	// Update is called once per frame
	private void Update()
	{
        // Handles a collapse request only when buttons are open; the flag is cleared either way.
        if (PackUpSevenDayBtns)
	    {
	        PackUpSevenDayBtns = false;
	        if (bShowBtns)
	        { 
                OnButtonCtrlSevenDayActivities();
	        }
	    }
		// Player data is re-read each frame, so handlers see the latest PlayerInfo.
		playerData = Singleton <GlobalData>.Instance.PlayerInfo;
		updateUnreadUI();

		if (!hadUpdateModel)
		{
			D.Log("============ updateModel ");
			hadUpdateModel = true;
			
			ResetModels(null);
		}
		
		updateTick();
	}
	
	/// <summary>
	/// Task and achievement flags share the mission red point, which is also mirrored to the bottom
	/// widget; a red point that is not assigned is skipped.
	/// </summary>
	void updateUnreadUI()
	{
		if(RedPointMission)
		{
			RedPointMission.SetActive(_existUnreadTask || _existUnreadAchivement);
			UIBottomWidget.Current.SetPointUIVisable(UIBottomWidget.BottomWidgetPoint.Mission, _existUnreadTask || _existUnreadAchivement);
		}
		
		if(RedPointMail)
		{
			RedPointMail.SetActive(_existUnreadMail);
		}
		
		if(RedPointGameble)
		{
			RedPointGameble.SetActive(_existUnreadGameble);
		}
		
		if(RedPointActivity)
		{
			RedPointActivity.SetActive(_existUnreadActivity);
		}
		
		if(RedPointTactic)
		{
			RedPointTactic.SetActive(_existUnreadTactic);
		}
		
		if(RedPointSpread)
		{
			RedPointSpread.SetActive(_existUnreadSpread);
		}
		
		if(RedPointShop)
		{
			RedPointShop.SetActive(_existUnreadShop);
		}
		
		if(RedPointPray)
		{
			RedPointPray.SetActive(_existUnreadPray);
		}

		if(RedPointSevenDayActivities)
		{
			RedPointSevenDayActivities.SetActive(_exisSevenDayActivities);
		}
	}
	
	void OnGUI()
	{
		if(!EnvUtil.IsSdk())
		{
		}
	}
	
	/// <summary>
	/// Loads banner icons into the buttons. Each arrival is ignored if the component is gone;
	/// otherwise it is applied and cached in texIcon. The second icon needs two or more activities
	/// and the third exactly three, so with four or more, only the first two load.
	/// </summary>
	void SevenDayLoadPic(BannerData bannerData)
	{
		if(SevenDayActivitiesNum > 0)
		{
			HttpUtil.LoadImageFromCacheOrDownload (bannerData.picPath[0], delegate(Texture2D tex) {
				if (this != null && gameObject != null && tex != null) {
					EnSevenDayActivitiesBtn[0].transform.Find("TextureIcon").transform.GetComponent<UITexture>().mainTexture = tex;
					texIcon[0] = tex;
				}
			}, false);
			if(SevenDayActivitiesNum >= 2)
			{
				HttpUtil.LoadImageFromCacheOrDownload (bannerData.picPath[1], delegate(Texture2D tex) {
					if (this != null && gameObject != null && tex != null) {
						EnSevenDayActivitiesBtn[1].transform.Find("TextureIcon").transform.GetComponent<UITexture>().mainTexture = tex;
						texIcon[1] = tex;
					}
				}, false);
			}
			if(SevenDayActivitiesNum == 3)
			{
				HttpUtil.LoadImageFromCacheOrDownload (bannerData.picPath[2], delegate(Texture2D tex) {
					if (this != null && gameObject != null && tex != null) {
						EnSevenDayActivitiesBtn[2].transform.Find("TextureIcon").transform.GetComponent<UITexture>().mainTexture = tex;
						texIcon[2] = tex;
					}
				}, false);
			}
		}
	}

}
