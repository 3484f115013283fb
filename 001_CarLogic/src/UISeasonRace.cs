/*
 * Drives the ranked season screen and its player ranking panel. UISeasonRace asks for season info
 * in OnInit and keeps its root hidden until the reply calls UpdateUI. UpdateUI fills in the rank
 * tier, score bar, season times, reward and tasks, and loads the 3D character, car and pet onto
 * the shot place. Starting a match can first go through a car change window when the current car
 * is an experience car; the match callback then swaps the start and cancel buttons, and a waiting
 * timeout or regained focus swaps them back. UISeasonRaceRank loads the ranking in pages of seven,
 * keeps the next start index in begin, and asks for more rows when its wrap table reaches the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main ranked season screen; the three sibling panels it opens are looked up by name under the
/// same parent, so they must exist beside it.
/// </summary>
public class UISeasonRace : UIBehaviour
{
    /// <summary>
    /// Taken from the global singleton when the component is constructed; every method below reads
    /// this same PlayerData object.
    /// </summary>
    private PlayerData playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;

    /// <summary>
    /// Shared match state; it makes the season, match and task requests and holds their replies
    /// (season times, rank, task state, result codes).
    /// </summary>
    private MatchRaceData matchData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;

    public GameObject newSeasonUI;//新赛季过度场景
    //Root Tween
    public UILabel lblSeason;
    public ItemViewCtrl ttvc;
    public GameObject btnGetAward;
    public GameObject btnDidGetAward;
    public UIDynamicTable taskTable;
    public GameObject effectQualify;
    public MeshRenderer stepsRender;
    public MeshRenderer frontRender;
    public MeshRenderer backRender;
    public GameObject spriteQualifyNone;
    /// <summary>
    /// Ranking panel found under the parent; setting its Visable to true makes it load its first
    /// page.
    /// </summary>
    private UISeasonRaceRank rootQualifyingRank; //排位赛排名子界面
    private UIChampionRaceHelp rootChampionHelp; //帮助子界面
    private UISeasonRaceRecord rootQualifyingRecord; //排位赛历史战绩子界面

    private UIProgressBar barQualfying; //排位积分进度条对象
    private UILabel labelBarCurrentQualfying; //进度条当前排位积分
    private UILabel labelBarNextQualfying; //进度条下个阶段所需积分值
    private UILabel labelQualifyingStatus; //排位晋级状态信息
    private UILabel labelPlayerName; //玩家名称
    private UITexture texturePlayer; //角色照片
    private UILabel labelQualfyingName; //玩家当前排位
    private UISprite spriteQualfying; //玩家当前排位图片

    private UIButton buttonStart; //开始排位赛按钮
    private UILabel labelSeasonTip; //当前赛季时间显示文本
    private UILabel labelSeasonDayTip; //排位赛开启时间段显示文本
    private UILabel labelSeasonRank; //名次
    private UILabel labelSeasonWinCount; //胜场
    private UIButton buttonCancel; //取消排位赛匹配

    private UIButton buttonQualfyingRank; //查看排位赛玩家排名按钮
    private UIButton buttonHelp; //查看排位赛帮助内容按钮
    private UIButton buttonReward; //查看排位赛机制奖励按钮
    private UIButton buttonRecord; //查看排位赛历史战绩按钮
    
    //2DRootUI对象
    private ShotPlace rootShot;
    private UIButton buttonAddIntegral; //根积分按钮
    //2DRootTween对象
    private GameObject rootTween;

    private GameObject anchorPet;
           //3D模型容器对象
    private CharacterGenerate charactorBase;
    private BaseGenerate carBase;

    private PetView petModel;
    
    //玩家信息

    //改装
    private CarChangeCtrl carWnd = new CarChangeCtrl();
    //初始化
    public override void OnInit()
    {
        // Reports the opening of the screen as an analytics event, with the player's current tier
        // id and score read before any server reply.
        SeasonRankInfo info = Singleton<MatchConfig>.Instance.GetSeasonRank(playerData.qualifyRank);
        Dictionary<string, string> dict = new Dictionary<string, string>(); //打点used
        dict.Add("playerId", playerData.PlayerId.ToString());
        dict.Add("level", playerData.Level.ToString());
        dict.Add("vip", playerData.VipLevel.ToString());
        dict.Add("paiwei", info.id.ToString());
        dict.Add("curscore", playerData.integral.ToString());
        DataAmbush.OnEvent(AmbushEvent.ClickPaiwei, dict);
        // All node lookups depend on the prefab hierarchy under this transform, so renaming a node
        // in the prefab breaks the matching field here.
        barQualfying = UIHelper.FindNodeByPath<UIProgressBar>("RootTween/AnchorLeft/SpriteBackground/BarQualfying", transform);
        labelBarCurrentQualfying = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorLeft/SpriteBackground/BarQualfying/LabelBarCurrentQualfying", transform);
        labelBarNextQualfying = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorLeft/SpriteBackground/BarQualfying/LabelBarNextQualfying", transform);
        labelQualifyingStatus = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorLeft/SpriteBackground/BarQualfying/LabelQualfyingStatus", transform);
        labelPlayerName = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorLeft/SpriteBackground/Title/LabelPlayerName", transform);
        texturePlayer = UIHelper.FindNodeByPath<UITexture>("RootTween/AnchorCenter/ClipPanel/TexturePlayer", transform);
        labelQualfyingName = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorLeft/SpriteBackground/Title/LabelQualfyingName", transform);
        buttonStart = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorRight/SpriteBackground/ButtonStart", transform);
        labelSeasonTip = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorRight/SpriteBackground/LabelSeasonTip", transform);
        labelSeasonDayTip = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorRight/SpriteBackground/LabelSeasonDayTip", transform);
        labelSeasonRank = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorRight/SpriteBackground/LabelSeasonRank", transform);
        labelSeasonWinCount = UIHelper.FindNodeByPath<UILabel>("RootTween/AnchorRight/SpriteBackground/LabelSeasonWinCount", transform);
        buttonCancel = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorRight/SpriteBackground/ButtonCancel", transform);
        buttonQualfyingRank = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorRight/SpriteBackground/ButtonQualfyingRank", transform);
        buttonHelp = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorBottomRight/Table/0ButtonHelp", transform);
        buttonReward = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorBottomRight/Table/1ButtonReward", transform);
        buttonRecord = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorBottomRight/Table/2ButtonRecord", transform);
        rootShot = UIHelper.FindNodeByPath<ShotPlace>("ShotPaiWei", transform);
        buttonAddIntegral = UIHelper.FindNodeByPath<UIButton>("RootTween/AnchorLeft/ButtonAddIntegral", transform);
        rootTween = UIHelper.FindNodeByPath<GameObject>("RootTween", transform);
        anchorPet = UIHelper.FindNodeByPath<GameObject>("ShotPaiWei/AnchorPet", transform);
        // Finds sibling panels by exact name under the parent; GetComponent would be called on a
        // null if a sibling were missing.
        rootQualifyingRank = transform.parent.Find("ChampionQualifyingRank").GetComponent<UISeasonRaceRank>();
		rootChampionHelp = transform.parent.Find("ChampionRaceHelp").GetComponent<UIChampionRaceHelp>();
        rootQualifyingRecord = transform.parent.Find("ChampionQualifyingRecord").GetComponent<UISeasonRaceRecord>();
		
		// The task table calls OnItemChange for each row it shows, with the row index and its
		// transform.
		taskTable.OnItemChange = OnItemChange;
		
		// Keeps the root hidden until the season info reply arrives, so stale values are never
		// shown; UpdateUI turns it back on.
		rootTween.SetActive(false);
        // UpdateUI runs as the reply callback, possibly after this screen has been destroyed,
        // which is why UpdateUI starts with a null check.
        matchData.ReqSeasonMainInfo(UpdateUI);
    }

    //初始化UI结束后执行事件
    protected override void OnRegister()
    {
        // Each button is bound to its handler here, after OnInit has found the button objects.
        AddButtonClick(buttonStart, OnButtonStartClick);
        AddButtonClick(buttonCancel, OnButtonCancelClick);
        AddButtonClick(buttonQualfyingRank, OnButtonQualfyingRankClick);
        AddButtonClick(buttonHelp, On0ButtonHelpClick);
        AddButtonClick(buttonReward, On1ButtonRewardClick);
        AddButtonClick(buttonRecord, On2ButtonRecordClick);
        AddButtonClick(buttonAddIntegral, OnButtonAddIntegral);

        //监听匹休是否超时 call any where
        matchData.RemoveWaitingTimeOverListener(new Action(OnWaitingTimeOverListener));
        matchData.AddWaitingTimeOverListener(new Action(OnWaitingTimeOverListener));
    }

    //返回按钮
    public override void OnRelease()
    {
        // Detaches the timeout listener first so it cannot fire on a released screen, then
        // destroys each loaded model and drops the reference.
        matchData.RemoveWaitingTimeOverListener(new Action(OnWaitingTimeOverListener));
        if (charactorBase != null)
        {
            charactorBase.OnDestory();
        }
        charactorBase = null;
        if (carBase != null)
        {
            carBase.OnDestory();
        }
        carBase = null;
        if (carWnd != null)
        {
            carWnd.Release();
        }
        carWnd = null;
        if (petModel != null)
        {
            petModel.OnDestroy();
        }
        petModel = null;
    }

    //更新显示到UI视图
    private void UpdateUI()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a late
        // server reply does nothing.
        if (this == null)
        {
            return;
        }

        // On a new season the transition object is shown and this screen is hidden, but every
        // value below is still filled in so the screen is ready when it is shown again.
        if(matchData.IsNewSeason)  //2016-12-16新春版：判断是否是新赛季开启
        {
			newSeasonUI.SetActive(true);
			gameObject.SetActive(false);
		}
		else
		{
			newSeasonUI.SetActive(false);
			gameObject.SetActive(true);
		}
        //delay show root ui
        rootTween.SetActive(true);

        // The next tier is looked up as qualifyRank + 1; at the top tier that lookup returns null
        // and the next score falls back to the current one.
        SeasonRankInfo currSeasonRank = Singleton<MatchConfig>.Instance.GetSeasonRank(this.playerData.qualifyRank);
        SeasonRankInfo nextSeasonRank = Singleton<MatchConfig>.Instance.GetSeasonRank(this.playerData.qualifyRank + 1);

        int currentRankNeedIntegral = currSeasonRank.score;
        // With equal current and next scores, the bar is full and the second status text is shown.
        int nextRankNeedIntegral = (nextSeasonRank != null) ? nextSeasonRank.score : currentRankNeedIntegral;
        int currentIntegral = playerData.integral;

		// The season counts as open only when its begin time is strictly earlier than its end
		// time; otherwise the tip shows the not-open text.
		bool isSeasonOpen = matchData.BeginTime < matchData.EndTime;
		string beginday = Utils.GetLocalUtcString(matchData.BeginTime, "{0:D2}-{1:D2}-{2}");//年月日
		string endday = Utils.GetLocalUtcString1(matchData.EndTime, Singleton<UIText>.Instance.GetTextValue("{1}月{2}日 {3:D2}:{4:D2}"));//X月X日 时分
		string beginTime = Utils.GetHourMin(matchData.BeginDayTime, "{0:D2}:{1:D2}");
		string endTime = Utils.GetHourMin(matchData.EndDayTime, "{0:D2}:{1:D2}");

        // Clamps a tier whose score is higher than the next tier's score. For example, current 300
        // and next 200 gives current 200, so the two are equal and the bar is drawn full.
        if (currentRankNeedIntegral > nextRankNeedIntegral)
        {
            D.LogError("不应该出现情况");
            currentRankNeedIntegral = nextRankNeedIntegral;
        }
        
        // Tier ids above 1 get the step, front and back textures and the qualify effect; for id 1
        // or below the renderers are left alone and the no-rank sprite is shown.
        if (currSeasonRank.id > 1)
        {
			// A tier with zero steps hides the step renderer, but its step texture is still
			// requested.
			stepsRender.enabled = (currSeasonRank.steps == 0) ? false : true;
			// The textures are set in callbacks; the back renderer takes the same tier texture as
			// its alpha map, because of the extra true argument.
			Singleton<MatchConfig>.Instance.SetSeasonStepTexture(currSeasonRank, tx => {
				stepsRender.material.SetTexture("_MainTex", tx );
			});
			Singleton<MatchConfig>.Instance.SetSeasonRankTexture(currSeasonRank, tx => {
				frontRender.material.SetTexture("_MainTex", tx );
			});
			Singleton<MatchConfig>.Instance.SetSeasonRankTexture(currSeasonRank, tx => {
				backRender.material.SetTexture("_AlphaTex", tx );
			}, true);
		}
		effectQualify.SetActive( (currSeasonRank.id > 1) ? true : false );
		spriteQualifyNone.SetActive( (currSeasonRank.id > 1) ? false : true );
        //显示当前玩家赛车名
        string playerName = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_SeasonScene_ChampionQualifying_RootTween_AnchorLeft_SpriteBackground_Title_LabelPlayerName");
        // The localized text is a format template that receives the player's name as {0}.
        labelPlayerName.text = string.Format(playerName, playerData.PlayerName);

        //显示当前排位
        labelQualfyingName.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(currSeasonRank);

        //显示赛季信息
        lblSeason.text = matchData.season.ToString();

        // Fraction of the way from the current tier score to the next one. With 100 for current,
        // 200 for next and 150 points, the bar is (150-100)/(200-100) = 0.5. When both scores are
        // equal the bar stays at 1.
        float val = 1.0f;
        if (currentRankNeedIntegral != nextRankNeedIntegral)
        {
            val = (float)(currentIntegral - currentRankNeedIntegral) / (nextRankNeedIntegral - currentRankNeedIntegral);
        }
        barQualfying.value = val;
        labelBarCurrentQualfying.text = currentIntegral.ToString();
        labelBarNextQualfying.text = nextRankNeedIntegral.ToString();
        // The first status text is used while there is a next tier to reach; the second when
        // current and next scores are equal, which includes the top tier.
        labelQualifyingStatus.text = (currentRankNeedIntegral != nextRankNeedIntegral) ? Singleton<UIText>.Instance.GetTextValue("UIChampionQualifyingRaceQualifyingStatus1") : Singleton<UIText>.Instance.GetTextValue("UIChampionQualifyingRaceQualifyingStatus2");

        string rankText = Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_NotInRankList");
        // A season rank of 0 or less means the player is not listed, so the not-in-list text is
        // shown instead of a number.
        if (matchData.SeasonRank > 0)
        {
            rankText = matchData.SeasonRank.ToString();
        }
        labelSeasonRank.text = rankText;
        labelSeasonWinCount.text = playerData.matchWon.ToString();

        if (isSeasonOpen)
        {
            //显示开启时间
            labelSeasonTip.text = endday;
        }
        else
        {
            labelSeasonTip.text = MatchRaceData.c_SeasonNotOpen;
        }
        // The daily open window is formatted as begin-end hours but then hidden right away.
        labelSeasonDayTip.text = string.Format("{0}-{1}", beginTime, endTime);
        labelSeasonDayTip.gameObject.SetActive(false);
        // The start and cancel buttons always show opposite states, driven by the shared matching
        // flag.
        bool isSeasoning = matchData.IsSeasonRaceMatching;

        buttonStart.gameObject.SetActive(!isSeasoning);
        buttonCancel.gameObject.SetActive(isSeasoning);
           
        //显示奖励物品
        ObtainItemData item = matchData.ItemList[0];
        if (item != null)
        {
			ttvc.UpdateAllUI(item.nTemplateId, item.nCount, item.nDays);
        }
		
		// Task state 0 shows the task table with one row per task description, 1 shows the claim
		// button and 2 shows the already-claimed marker.
		if(matchData.SeasonTaskState == 0)  // 0不显示；1未领取；2已领取；
		{
			taskTable.gameObject.SetActive(true);
			taskTable.Count = matchData.TaskDesc.Count;
		}
		else
			taskTable.gameObject.SetActive(false);
		
		btnGetAward.gameObject.SetActive( matchData.SeasonTaskState == 1 );
		btnDidGetAward.gameObject.SetActive( matchData.SeasonTaskState == 2 );

        // The character and pet are loaded only if not already present, but the car is always
        // destroyed and loaded again, so each UpdateUI rebuilds the car model.
        LoadCharactor(playerData.PlayerClothes);
        LoadCar(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.currentCar);
        LoadPet(playerData.petId);
    }
    
    //赛季任务信息 item change
    private void OnItemChange(int index, Transform target)
    {
		string progressText = string.Empty;
		string finishedText = string.Empty;
		// Only the first three task rows (indices 0 to 2) are filled; any later row keeps whatever
		// it showed before.
		if(index > 2)
			return ;
		
		UILabel descLabel = target.Find("LabelDes").GetComponent<UILabel>();
		UILabel progressLabel = target.Find("LabelProgres").GetComponent<UILabel>();
		
		
		descLabel.text = matchData.TaskDesc[index];
		progressText = matchData.TaskProgres[index];
		finishedText = Singleton<UIText>.Instance.GetTextValue ("FirstTaskFinish");
		// The progress turns green when its text equals the localized finished text exactly; any
		// other text, including a partial count, stays white.
		if(  progressText == finishedText )
		{
			progressLabel.color = Color.green;
		}
		else
			progressLabel.color = Color.white;
			
		progressLabel.text = matchData.TaskProgres[index];
    }

    //显示3d角色
	private void LoadCharactor(string[] appears)
    {
        if (charactorBase == null)
        {
			// Stored as UnityEngine.Object so the callback's null test uses Unity's
			// destroyed-object check; if the screen is gone, the new model is destroyed instead of
			// being attached.
			UnityEngine.Object _this = this;
            Singleton<ResourcesManager>.Instance.Character(appears, delegate(CharacterGenerate cg, object o)
            {
                if (_this == null)
                {
                    if (cg != null)
                    {
                        cg.OnDestory();
                    }
                    return;
                }
                charactorBase = cg;
                // Adds an animation player set to the main scene group, attaches the model to the
                // shot place and swaps its shaders for rendering to texture.
                AnimationPlayer animPlayer = charactorBase.BaseObjectInstance.AddComponent<AnimationPlayer>();
                animPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, false);
                rootShot.AttachCharactor(charactorBase.BaseObjectInstance.transform);
                Utils.ChangeShaderFor3DToTexture(charactorBase.BaseObjectInstance, appears);
                return;
            }, null, false);
        }
    }

    //显示3d赛车
    private void LoadCar(CarVO vo)
    {
        // Any previous car is destroyed first, so only one car model is attached at a time;
        // carBase stays null until the new load finishes.
        if (this.carBase != null)
        {
            this.carBase.OnDestory();
        }
        this.carBase = null;
        int carId = vo.car_id;
        string carPath = CarGenerate.GetCarPath(carId, true);
		UnityEngine.Object _this = this;
        // Loads the car with its equipped suit parts; the callback adds lights and rear lamps when
        // a CarView is present, spins the wheels, attaches the car and applies a transform preset.
        CarGenerate.getInstance().LoadModifyCar(carId, vo.equipSuitPartIds, true, delegate (BaseGenerate bg, object o) {
            if (_this == null) {
                if (bg != null) {
                    bg.OnDestory();
                }
                return;
            }
            D.Log("================ UI3DBgMainViewCtrl LoadCar finish");
            this.carBase = bg;
            CarView carView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
            if (carView != null) {
                Utils.LoadCarLight(carView);
                Utils.LoadCarRearLamp(carView);
            }
            CarGenerate.getInstance().RotateTheWhellForShow(this.carBase.BaseObjectInstance.transform);
            this.rootShot.AttachCar(this.carBase.BaseObjectInstance);
            if (carView != null) {
                Utils.ChangeCarWithPRS(carView, 1);
            }
            return;
        }, false, -1, carId);
    }

    //显示宠物
    private void LoadPet(int petId)
    {
        // A pet id of 0 or less means no pet, so nothing is loaded; a pet already loaded is kept
        // even if the id has changed.
        if(petId <= 0)
        {
            return; 
        }
        if(petModel == null)
        {
            // Like the character and car loaders, this callback disposes the model if the screen was destroyed while loading.
            UnityEngine.Object _this = this;
            Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.SeasonMain, delegate (PetView v, object userData){
                if (_this == null)
                {
                    if (v != null)
                    {
                        v.OnDestroy();
                    }
                    return;
                }
                petModel = v;
                // Parents the pet to the anchor with zero local position and unit scale, and moves
                // it and its children to the anchor's layer so the same camera draws them.
                petModel.transform.parent = anchorPet.transform;
                petModel.transform.localPosition = Vector3.zero;
                petModel.transform.localScale = Vector3.one;
                GameObjectTools.SetLayer(petModel.gameObject, anchorPet.layer, true);
                return;
            }, null, false);
        }
    }

    //点击查看历史战绩
    private void On2ButtonRecordClick()
    {
        // Showing the record panel is done only through its Visable setter.
        rootQualifyingRecord.Visable = true;
    }

    //点击查看奖励信息
    private void On1ButtonRewardClick()
    {
        // The reward and help buttons open the same help panel with different content.
        rootChampionHelp.ShowQualifyingReward();
    }

    //点击查看帮助信息
    private void On0ButtonHelpClick()
    {
        rootChampionHelp.ShowQualifying();
    }

    //点击查看排行
    private void OnButtonQualfyingRankClick()
    {
        rootQualifyingRank.Visable = true;
    }

    //点击领取赛季赛任务奖励
    public void OnButtonGetReward()
    {
		// Shows the network loading overlay before sending the claim request; this handler is
		// public, unlike the other button handlers, so it can be bound from outside this class.
		Loading.ShowForNet();
		ChampionRaceSend.RequestSeasonTaskReward();
    }

    //点击取消排位赛匹配
    private void OnButtonCancelClick()
    {
        // 排位赛取消匹配，发取消积分排位赛匹配请求
        matchData.ReqSeasonMatchCancel();
    }

    //点击开始排位赛
    private void OnButtonStartClick()
    {
        // The season must allow matching before anything else; otherwise a toast is shown and no
        // request is sent.
        if(!matchData.CanSeasonMatch())
        {
            Toast.MakeKeyText("UIChampionQualifyingRace_SeasonMatchNotOpen");
            return;
        }

        // With an experience car and the config flag set, the player is asked to switch cars; OK
        // opens the car change window, whose close callback goes on to the match request.
        if(playerData.currentCar.isExperience && GlobalConfig.IsSeasonButExperience)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("UISeasonRace_ForeverCar"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e) {
                if(e == MsgBoxEvent.Ok)
                {
                    carWnd.IsButExperience = GlobalConfig.IsSeasonButExperience;
                    carWnd.OnCarChangeClose = OnCarChangeClose;
                    carWnd.Visable = true;
                }
            });
            // Returns at once; the match request, if any, comes later from OnCarChangeClose.
            return;
        }

        ReqSeasonMatch();
    }

    /// <summary>
    /// Sends the match request; the callback reads the result code that matchData stored for this
    /// reply.
    /// </summary>
    private void ReqSeasonMatch()
    {
        Action temp = null;
        // The callback clears its own reference when it runs and checks whether the screen was
        // destroyed before touching any buttons.
        temp = () =>
        {
            temp = null;
            if (this == null)
            {
                return;
            }
            if (matchData.MatchSeasonResultCode != (int)SC_SeasonRangMatch.EMRM_OK)
            {
                if (matchData.MatchSeasonResultCode == (int)SC_SeasonRangMatch.EMRM_FAIL)
                {
                    matchData.CancelWaitingPin();
                    Toast.MakeKeyText("UIChampionQualifyingRoom_MatchFail");
                }
                else
                {
                    Toast.MakeKeyText("UIChampionQualifyingRace_SeasonMatchReqResult" + matchData.MatchSeasonResultCode);
                }
                matchData.IsSeasonRaceMatching = false;
                return;
            }
            //匹配请求发送成功，设为匹配状态
            matchData.IsSeasonRaceMatching = true;
            buttonStart.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(true);
            matchData.GetWaitingPin();
            return;
        };
        matchData.ReqSeasonMatch(temp);
    }

    /// <summary>
    /// Runs when the car change window closes; no car, or a car that is still an experience car,
    /// means no match is requested.
    /// </summary>
    private void OnCarChangeClose(CarVO vo)
    {
        if (vo == null || vo.isExperience)
        {
            return;
        }

        // 更换车辆
        if(vo.car_id != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.currentCar.car_id)
        {
            LoadCar(vo);
        }
        // 发起匹配排位赛请求
        ReqSeasonMatch();
    }

    /// <summary>
    /// Each click creates a new ChampionRaceReceive object and calls its SendIntegral.
    /// </summary>
    private void OnButtonAddIntegral()
    {
        ChampionRaceReceive ch = new ChampionRaceReceive();
        ch.SendIntegral();
    }

    /// <summary>
    /// Shows start and hides cancel; each button is checked for null before use.
    /// </summary>
    private void OnWaitingTimeOverListener()
    {
        if (buttonStart != null)
        {
            buttonStart.gameObject.SetActive(true);
        }
        if (buttonCancel != null)
        {
            buttonCancel.gameObject.SetActive(false);
        }
    }
    
	/// <summary>
	/// Unity focus callback; on regaining focus, if matching has ended meanwhile, the buttons are
	/// put back to the idle state.
	/// </summary>
	public void OnApplicationFocus(bool focused)
    {
        if (focused && !matchData.IsSeasonRaceMatching)
        {
            OnWaitingTimeOverListener();
        }
    }
}

/// <summary>
/// Ranking list panel that loads pages of seven rows into a wrap table, marks one selected player
/// and sends that player's id to the detail view.
/// </summary>
public class UISeasonRaceRank : UIBehaviour
{
    /// <summary>
    /// 主界面能力
    /// </summary>
    private UIChampionRaceHelp rootChampionHelp; //帮助子界面
    private UILabel labelMyRank = null; //我的排名
    private UILabel labelDeltaRank = null; //排名变化量
    private RankExViewCtrl rankExCtrl = null; //主要显示内容
    private UIWrapTable rankDynamicTable;    //动态列表，支持拖拽
    private UILabel labelEmptyList; //排行榜为空提示
    /// <summary>
    /// Start index of the next page to request; 1 means the list is empty or must be loaded from
    /// the start.
    /// </summary>
    int begin = 1;
    private UIButton buttonAddItem;//领取九宫格物品奖励按钮


    private UIButton buttonAddIntegral;//加分按钮

    //数据结构
    PlayerData playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
    /// <summary>
    /// Ranking replies are read from this SeasonRankData object, taken from the match data at
    /// construction.
    /// </summary>
    ChampionSeasonRankData rankData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.SeasonRankData;
    MatchRaceData matchData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
    /// <summary>
    /// Id of the highlighted player; -1 until the first page selects its first entry.
    /// </summary>
    int playerId = -1;

    public override void OnInit()
    {
        labelMyRank = UIHelper.FindNodeByPath<UILabel>("RootTween/RankMainView/RootRight/MainViewAnchor/RightTop/MyRankChangeInfo/LabelMyRank", transform);
        labelDeltaRank = UIHelper.FindNodeByPath<UILabel>("RootTween/RankMainView/RootRight/MainViewAnchor/RightTop/MyRankChangeInfo/LabelRankChange", transform);
        rankExCtrl = UIHelper.FindNodeByPath<RankExViewCtrl>("RootTween/RankExViewAnchor/RankPrefabEx", transform);
        rankExCtrl.SetParentTran(transform);
        rankExCtrl.SetBtnRuleVisiable(false);
        rankDynamicTable = UIHelper.FindNodeByPath<UIWrapTable>("RootTween/RankMainView/RootRight/MainViewAnchor/RightCenter/WrapTable", transform);
        labelEmptyList = UIHelper.FindNodeByPath<UILabel>("RootTween/RankMainView/RootRight/SpriteBg/LabelEmpty", transform);
        buttonAddItem = UIHelper.FindNodeByPath<UIButton>("RootTween/BottomAnchor/ButtonAddItem", transform);
        buttonAddIntegral = UIHelper.FindNodeByPath<UIButton>("RootTween/BottomAnchor/ButtonAddIntegral", transform);
        rootChampionHelp = transform.parent.Find("ChampionRaceHelp").GetComponent<UIChampionRaceHelp>();
    }

    public override bool Visable
    {
        get { return base.Visable; }
        // Showing the panel requests the first page only when begin is 1, so reopening keeps pages
        // already loaded; it also registers a back action that hides the panel.
        set
        {
            base.Visable = value;
            if (value)
            {
                if (begin == 1)
                {
                    matchData.ReqSeasonRank(begin, 7, UpdateUI);
                }
                UITopWidget.Current.SetGoBackDelegate("Season-1", () =>
                {
                    Visable = false;
                });
            }
        }
    }

    protected override void OnRegister()
    {
        rankDynamicTable.OnItemChange = OnItemChange;      //动态添加、更改item
        rankDynamicTable.OnWrapTableEdge = OnWrapTableEdge;

        rankExCtrl.delegateOfShowRule = OnButtonAwardInfoClick;
        AddButtonClick(buttonAddItem, OnButtonAddItemClick);
        AddButtonClick(buttonAddIntegral, OnButtonAddIntegralClick);
    }

    public override void OnRelease()
    {
        // Empties the cached rows but leaves begin unchanged.
        if (rankData != null)
        {
            rankData.list.Clear();    
        }
    }

    //显示界面列表
    void UpdateUI()
    {
        // Empty covers a missing list as well as a list with no entries, meaning no one is ranked
        // yet.
        bool isEmpty = rankData == null || rankData.list == null || rankData.list.Count <= 0;//rankData.list.Count <= 0 为没有排名名次
        // The header (own rank, rank change, new flag) and the default selection are set only for
        // the first page, whose start index is 1.
        if (rankData.startIndex == 1)
        {
            if (!isEmpty)
            {
                playerId = rankData.list[0].playerId;
                rankExCtrl.PlayerId = playerId;
            }
            bool isNew = rankData.new_up == 1;
            labelEmptyList.gameObject.SetActive(isEmpty);
            rankExCtrl.SetPlayerRank(labelMyRank, rankData.myRank);
            rankExCtrl.SetRankChange(labelDeltaRank, rankData.deltaRank, isNew);
            rankExCtrl.SetLeftAnchorVisable(!isEmpty);
        }
        if (isEmpty)
        {
            // An empty reply resets the table to no rows and begin to 1, so the next showing
            // reloads from the start.
            rankDynamicTable.startIndex = 0;
            rankDynamicTable.ItemCount = 0;
            begin = 1;
        }
        else
        {
            // Adds the page's rows and moves begin past them; for example, start 1 with 7 rows
            // sets begin to 8 for the next request.
            rankDynamicTable.AddItems(rankData.count, false);
            begin = rankData.startIndex + rankData.count;
        }
    }

    //滑动列表所执行的事件
    private void OnItemChange(int index, Transform target)
    {
        // The index goes straight into the cached list, so the table must not show more rows than
        // have been loaded.
        ChampionSeasonRankData.ChampionSeasonRankItem item = rankData.list[index];
        UILabel labelRank = target.Find("LabelRank").GetComponent<UILabel>();
        UISprite spriteSelect = target.Find("SpriteSelect").GetComponent<UISprite>();
        UISprite spriteIcon = target.Find("SpriteIcon").GetComponent<UISprite>();
        UILabel labelName = target.Find("LabelName").GetComponent<UILabel>();
        UILabel labelScore = target.Find("LabelScore").GetComponent<UILabel>();
        UILabel labelQualifying = target.Find("LabelQualifying").GetComponent<UILabel>();
        // Ranks 1 to 3 show a medal sprite named from the rank (rank 2 gives
        // Common_2ST_Background_Normal) instead of the number label.
        bool isTopville = item.rankIndex <= 3;

        SeasonRankInfo info = Singleton<MatchConfig>.Instance.GetSeasonRank(item.playerRank);
        labelName.text = item.playerName.ToString();
        labelName.color = ColorPresets.FromNum(10);
        // Svip players get the svip icon, another row background and a different name color; other
        // rows reset the icon and background, as rows are reused.
        if (SvipData.isSvip(item.svipGrade, item.svipLevel))	// svip玩家
        {
            target.Find("SpriteSvip").gameObject.SetActive(true);
            target.Find("SpriteSvip").GetComponent<UISprite>().spriteName = SvipData.svipIcon(item.svipGrade, item.svipLevel);
            target.Find("Sprite").GetComponent<UISprite>().spriteName = "ChampionScene2_paiminglanmu_Background_Normal2";
            labelName.color = SvipData.SvipNameColor(SceneId.None);
        }
        else
        {
            target.Find("SpriteSvip").gameObject.SetActive(false);
            target.Find("Sprite").GetComponent<UISprite>().spriteName = "ChampionScene2_paiminglanmu_Background_Normal";
        }
        spriteIcon.spriteName = string.Format("Common_{0}ST_Background_Normal", item.rankIndex);
        spriteIcon.gameObject.SetActive(isTopville);
        labelRank.text = item.rankIndex.ToString();
        labelRank.gameObject.SetActive(!isTopville);
        labelQualifying.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(info);
        labelScore.text = item.playerScore.ToString();
        // Highlights the row whose player is the current selection; OnItemClick refreshes the rows
        // so the highlight follows the new selection.
        spriteSelect.gameObject.SetActive(playerId == item.playerId);

        //为当前对象添加对象数据
        UIEventListener eventListener = UIEventListener.Get(target.gameObject);
        // The row's data item is stored on its listener so OnItemClick can read it back from the
        // clicked object.
        eventListener.onClick = OnItemClick;
        eventListener.parameter = item;
    }

    //滑动列表到达边缘后执行的事件
    public void OnWrapTableEdge(UIWrapContent.WrapEdge edge)//这里的edge是UIWarpContent.WrapEdge的枚举
    {
        // Reaching the end of the list asks for the next page from begin; UpdateUI then appends
        // the rows.
        if (edge == UIWrapContent.WrapEdge.Finish)
        {
            matchData.ReqSeasonRank(begin, 7, UpdateUI);
        }
    }

    //显示帮助内容子界面
    void OnButtonAwardInfoClick()
    {
        rootChampionHelp.ShowQualifyingReward();
    }

    //滑动列表中选定item事件
    void OnItemClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        // Reads back the item stored in OnItemChange, makes its player the selection, then
        // refreshes the visible rows and the detail view.
        ChampionSeasonRankData.ChampionSeasonRankItem item = (ChampionSeasonRankData.ChampionSeasonRankItem)eventListener.parameter;
        playerId = item.playerId;
        rankDynamicTable.WrapValue();
        rankExCtrl.PlayerId = playerId;
    }

    //确定领取物品奖励事件
    void OnButtonAddItemClick()
    {
        // Each click creates a new ChampionRaceReceive object and calls its
        // SendAddRankItemPackage.
        var ch = new ChampionRaceReceive();
        ch.SendAddRankItemPackage();
    }

    void OnButtonAddIntegralClick()
    {
        // Adds 10 to the score of each loaded row in local data only, so 500 becomes 510; no
        // request is sent.
        for (int i = 0, len = rankData.list.Count; i < len; i++)
        {
            ChampionSeasonRankData.ChampionSeasonRankItem item = rankData.list[i];
            item.playerScore += 10;
        }
        // Scrolls back to the first row and refreshes so the changed scores are shown.
        rankDynamicTable.startIndex = 0;
        rankDynamicTable.WrapValue();
    }
}
