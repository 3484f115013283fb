/*
 * Shows a rotatable 3D preview of one ranked player, or of a couple on the lovers board, next to
 * the rank list. Setting PlayerId starts the flow. For the local player outside the lovers board,
 * data comes straight from GlobalData. In every other case a profile request goes out and
 * OnReceiveOtherPersonInfo handles the answer. UpdateAll or UpdateAllForLovers then loads the car,
 * character and pet models, attaches them to anchors and fills the VIP and glamour labels. A
 * loading overlay is shown while models load and is dismissed by completion flags or a counter;
 * cached models are destroyed before being replaced or in ClearModelCache.
 */
using CarRaceGlobal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankExViewCtrl : MonoBehaviour
{
    /// <summary>
    /// Single-mode car and character are attached here, and its ShowTexture is resized and shifted
    /// by the aspect helpers.
    /// </summary>
    public ShotPlace shotPlace;

    public Transform anchorCar;

    public Transform anchorPlayer;

    public Transform lefAnchor;

    public UILabel labelVipLevel;

    public UILabel labelGlamour;

    public UILabel labelVipLevel2;

    public UISprite SpriteGlamour2;

    public GameObject SpriteCheck2;

    public TextureTemplateViewCtrl hyunTtvc;

    private GameObject gObjRule;

    private GameObject gObjLeftRoot;

    public Transform anchorModel;

    public Transform tranRotate;

    /// <summary>
    /// Degrees of yaw per pixel of horizontal drag; with factor 1, a drag of delta.x = 10 subtracts
    /// 10 from the Y angle.
    /// </summary>
    public float rotateFactor = 1f;

    /// <summary>
    /// Compared with RankType.typeLovers to choose between single and pair display; it must be set
    /// before PlayerId, because the setter starts loading at once.
    /// </summary>
    public int currentRankType;

    /// <summary>
    /// Starts as an empty lambda, so OnShowRule can invoke it even if nobody assigned a handler.
    /// </summary>
    public Action delegateOfShowRule = () => { };

    private Transform tranRelativeParent;

    /// <summary>
    /// Yaw of tranRotate captured in Awake; every model load and RestorePlayerRotation put the view
    /// back to this angle.
    /// </summary>
    private float cacheOfRotateY;

    private bool cacheVisableOf3DBg;

    private SceneGame curScene;

    /// <summary>
    /// Clothes of the last single-mode load; LoadPlayerCallBack reads it later to show wings, so
    /// UpdateAll stores it before loading starts.
    /// </summary>
    private string[] appear;

    private System.Random random;

    private List<int> carParts1;

    /// <summary>
    /// -1 until a car is loaded; LoadModel compares it with the requested id to decide whether the
    /// car must be reloaded.
    /// </summary>
    private int carId = -1;

    private int glamour;
    private int vip;

    private int playerId = -1;

    private int petId = -1;

    /// <summary>
    /// Lover's player id from the last profile response; OnCheck and OnCheck2 open it for one of
    /// the two figures.
    /// </summary>
    private int fereId = -1;
    private SexType sex;
    private SexType fereSex;

    private string[] strClose;

    /// <summary>
    /// True only from a valid PlayerId assignment until one profile response has been handled, so
    /// responses meant for other screens are ignored.
    /// </summary>
    private bool canReceive;

    public Transform anchorPet;

    public Transform anchorPlayerLeft;

    public Transform anchorPlayerRight;

    public Transform anchorPlayerCenter;

    public Transform anchorCarLeft;

    public Transform anchorCarRight;

    public Transform anchorPetLeft;

    public Transform anchorPetRight;

    /// <summary>
    /// Pair-mode models, stored by the left/right tag given to LoadPlayerModel and LoadCarModel and
    /// destroyed by DestroyLoverModels.
    /// </summary>
    private CharacterGenerate playerLeft;

    private BaseGenerate carLeft;

    private CharacterGenerate playerRight;

    private BaseGenerate carRight;

    private AnimationPlayer aniPlayerLeft;

    private AnimationPlayer aniPlayerRight;

    private List<string> loverActsStandBy = new List<string>();

    /// <summary>
    /// Filled by AnalsisActs with the kiss act resource; PlayAnimation plays its first entry.
    /// </summary>
    private List<string> loverActsRelex = new List<string>();

    public UIRankHelp rankHelpView;

    private PetView petModel;

    /// <summary>
    /// Pet slots chosen by LoadPetModel from the anchor name: "PetLeft", "PetRight", or petModel
    /// for any other anchor.
    /// </summary>
    private PetView petLeft;

    private PetView petRight;

    /// <summary>
    /// Height of the show texture read in Awake, before any resize, so SetShotTexWidth always
    /// scales from the same base.
    /// </summary>
    private int oriTexHeight;

    // cache for preview
    private BaseGenerate carForShowPCar3D;
    private CharacterGenerate personForShowPCar3D;

    // attach flag
    private bool bLoadCarFinish;
    /// <summary>
    /// Each flag is set by its own load callback, success or failure; the overlay closes only when
    /// both are true, whichever callback arrives second.
    /// </summary>
    private bool bLoadCharacter;

    /// <summary>
    /// Non-positive ids are logged and ignored, leaving the old id and model in place. A valid id,
    /// even the same one again, opens canReceive and reloads immediately.
    /// </summary>
    public int PlayerId
    {
        get
        {
            return this.playerId;
        }
        set
        {
			if(value <= 0)
			{
                D.LogError("================ playId is illegal !!! playId = " + value);
				return;
			}

            D.Log("====================== rankExVireCtrl  new playerId = " + value);
            this.playerId = value;
            canReceive = true;
            UpdateModel();
        }
    }

    #region UNITY_FUNCTION
    /// <summary>
    /// Removing the handler before adding it keeps at most one registration of
    /// OnReceiveOtherPersonInfo for this component.
    /// </summary>
    private void Awake()
    {
        oriTexHeight = this.shotPlace.ShowTexture.height;
        random = new System.Random();
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo -= OnReceiveOtherPersonInfo;
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo += OnReceiveOtherPersonInfo;

        this.cacheOfRotateY = this.tranRotate.localEulerAngles.y;
        // A child named "3DTouchRect" must exist; its drag events rotate the model.
        var touchRect = this.transform.Find("3DTouchRect").gameObject;
        UIEventListener.Get(touchRect).onDrag = this.OnDrag3DRect;
    }

    /// <summary>
    /// Resetting the flags on enable and disable keeps a half-finished load from counting toward
    /// closing the overlay of a later load.
    /// </summary>
    private void OnEnable()
    {
        bLoadCarFinish = false;
        bLoadCharacter = false;
    }

    private void OnDisable()
    {
        bLoadCarFinish = false;
        bLoadCharacter = false;
    }

    /// <summary>
    /// Unsubscribes so later profile responses are not routed to a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo -= OnReceiveOtherPersonInfo;
    }

    /// <summary>
    /// Sets the field of view by aspect.
    /// </summary>
    private void SetFieldOfViewByAspect()
    {
        float aspect_4_3 = 1.25f;
        float aspect_5_4 = 1.3333334f;
        float aspect_3_2 = 1.5f;
        float aspect_16_10 = 1.6f;
        float aspect_16_9 = 1.7777778f;

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float ratio = screenWidth / screenHeight;


        float fieldValue = 0f;

        if (ratio >= aspect_16_9)
        {
            fieldValue = 0;
        }
        else if (ratio >= aspect_16_10)
        {
            fieldValue = 50;
        }
        else if (ratio >= aspect_3_2)
        {
            fieldValue = 100;
        }
        else if (ratio >= aspect_5_4)
        {
            fieldValue = 200;
        }
        else if (ratio >= aspect_4_3)
        {
            fieldValue = 200;
        }
        else
        {
            fieldValue = 200;
        }

        Vector3 posShow = this.shotPlace.ShowTexture.transform.localPosition;
        // The offset is added to the current position, so every call moves the texture again by
        // the same amount.
        posShow.x += fieldValue;
        this.shotPlace.ShowTexture.transform.localPosition = posShow;
    }

    /// <summary>
    /// Sets the texture height to oriTexHeight scaled by (16/9) divided by the screen ratio; with a
    /// base of 720, 1920x1080 keeps 720, while 1024x768 gives 720*12288/9216 = 960. The cast
    /// truncates any fraction.
    /// </summary>
    private void SetShotTexWidth()
    {

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float ratio = screenWidth / screenHeight;
        {
            shotPlace.ShowTexture.height = (int)(oriTexHeight * 16 * screenHeight / (9 * screenWidth));
        }
    }

    public void SetBtnRuleVisiable(bool isShow)
    {
        if (this.gObjRule == null)
        {
            // Looked up once and cached; later calls reuse the stored object.
            this.gObjRule = transform.Find("RootLeft/SpriteRule").gameObject;
        }
        this.gObjRule.SetActive(isShow);
    }

    public void SetLeftSideVisiable(bool isShow)
    {
        if (this.gObjLeftRoot == null)
        {
            this.gObjLeftRoot = transform.Find("RootLeft").gameObject;
        }
        this.gObjLeftRoot.SetActive(isShow);
    }

    public void SetParentTran(Transform tran)
    {
        this.tranRelativeParent = tran;
    }

    public void SetLeftAnchorVisable(bool isShow)
    {
        if (this.lefAnchor != null)
        {
            this.lefAnchor.gameObject.SetActive(isShow);
        }
    }
    #endregion END UNITY_FUNCTION

    #region UI_INTERFACE
    /// <summary>
    /// The drag delta is subtracted, so dragging right lowers the Y angle; the handler is
    /// registered on the touch rect in Awake.
    /// </summary>
    public void OnDrag3DRect(GameObject go, Vector2 delta)
    {
        D.Log("=================== delta = " + delta);
        var curAngle = this.tranRotate.localEulerAngles;
        curAngle.y -= delta.x * this.rotateFactor;
        this.tranRotate.localEulerAngles = curAngle;
    }
    public void OnShowRule()
    {
        if (null != delegateOfShowRule)
        {
            delegateOfShowRule();
        }
    }

    /// <summary>
    /// Opens the profile of the left figure. On the lovers board with mixed sexes, a male primary
    /// player is shown on the right (see OnReceiveOtherPersonInfo), so the lover's id is used;
    /// otherwise the primary id. UpdateBottom is hooked first, and removing it before adding keeps
    /// a single registration.
    /// </summary>
    public void OnCheck()
    {
        curScene = Singleton<SceneManager>.Instance.CurrentScene as SceneGame;
        curScene.OnUpdateConfigEvent -= UpdateBottom;
        curScene.OnUpdateConfigEvent += UpdateBottom;
        if (!IsSameSex() && currentRankType == RankType.typeLovers)
        {
            if (sex == SexType.female)
            {
                UIPersonInfoWindow.PlayerID = playerId;
            }
            else{
                UIPersonInfoWindow.PlayerID = fereId;
            }
        }else{
            UIPersonInfoWindow.PlayerID = playerId;
        }
        Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo, 0);
    }

    /// <summary>
    /// Counterpart of OnCheck for the right figure, whose check button is only shown in pair mode:
    /// the male primary player with mixed sexes, otherwise the lover.
    /// </summary>
    public void OnCheck2()
    {
        curScene = Singleton<SceneManager>.Instance.CurrentScene as SceneGame;
        curScene.OnUpdateConfigEvent -= UpdateBottom;
        curScene.OnUpdateConfigEvent += UpdateBottom;
        if (!IsSameSex())
        {
            if (sex == SexType.male)
            {
                UIPersonInfoWindow.PlayerID = playerId;
            }
            else
            {
                UIPersonInfoWindow.PlayerID = fereId;
            }
        }else{
            UIPersonInfoWindow.PlayerID = fereId;
        }
        Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo, 0);
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself on the first config event after a check, then shows
    /// the model anchor again and hides the bottom widget.
    /// </summary>
    private void UpdateBottom()
    {
        curScene.OnUpdateConfigEvent -= UpdateBottom;
        anchorModel.gameObject.SetActive(true);
        UIBottomWidget.Current.Visable = false;
    }

    /// <summary>
    /// The local player's VIP and glamour come from GlobalData, and any other player's from the
    /// values left in PersonInfoData by the last profile response.
    /// </summary>
    private void UpdateUI(bool isPlayerSelf)
    {
        int vip = -1;
        int glamour = 0;
        if (isPlayerSelf)
        {
            vip = (int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel;
            glamour = Singleton<GlobalData>.Instance.PlayerInfo.Glamour;
        }else{
            vip = PersonInfoData.m_otherVip;
            glamour = PersonInfoData.m_otherGlamour;
        }
        
        // The VIP label needs a child named "SpriteVip" for the icon.
        Vip_Util.SetVipICon(this.labelVipLevel.transform.Find("SpriteVip").gameObject, this.labelVipLevel, vip);
        this.labelGlamour.text = glamour.ToString();
    }

    /// <summary>
    /// The first slot shows the vip and glamour fields stored from the primary profile; the second
    /// slot shows the lover's values straight from PersonInfoData.
    /// </summary>
    private void UpdateUIForLovers()
    {
        Vip_Util.SetVipICon(this.labelVipLevel.transform.Find("SpriteVip").gameObject, this.labelVipLevel, this.vip);
        this.labelGlamour.text = this.glamour.ToString();

        Vip_Util.SetVipICon(this.labelVipLevel2.transform.Find("SpriteVip").gameObject, this.labelVipLevel2, PersonInfoData.m_otherFereVip);
        this.SpriteGlamour2.transform.FindChild("Label").GetComponent<UILabel>().text = PersonInfoData.m_otherFereGlamour.ToString();
    }

    /// <summary>
    /// Single-mode refresh: hides the second-slot widgets, shows the cool-look icon, then loads
    /// models and fills labels.
    /// </summary>
    private void UpdateAll(int carId, List<int> carParts1, string[] strClose, bool isPlayerSelf)
    {
        this.appear = strClose;

		if (null != this.labelVipLevel2)
		{
			this.labelVipLevel2.gameObject.SetActive(false);
		}
		
		if (null != this.SpriteGlamour2)
		{
			this.SpriteGlamour2.gameObject.SetActive(false);
		}

        if (null != this.SpriteCheck2)
        {
            this.SpriteCheck2.gameObject.SetActive(false);
        }

        if (null != this.hyunTtvc)
        {
            this.hyunTtvc.gameObject.SetActive(true);
        }

        // Other players get a new CarVO for the id carrying the received part list; the local
        // player's current car object replaces it wholesale.
        var tempCarVo = new CarVO(carId);
        if (isPlayerSelf)
        {
            tempCarVo = GlobalData.Instance.PlayerInfo.currentCar;
        }else{
            tempCarVo.equipSuitPartIds = PersonInfoData.carHyunList;
        }
        Singleton<CarSuitConfig>.Instance.SetCoolLookLevelIcon(tempCarVo, hyunTtvc);


        LoadModel(carId, carParts1, strClose);

        UpdateUI(isPlayerSelf);
    }

    /// <summary>
    /// Pair-mode refresh: shows the second-slot widgets and hides the single-mode cool-look icon
    /// before loading four models.
    /// </summary>
    private void UpdateAllForLovers(int carId, List<int> carParts1, string[] strClose, int carID2, List<int> carParts2, string[] strClose2)
    {
		if (null != this.labelVipLevel2)
		{
			this.labelVipLevel2.gameObject.SetActive(true);
		}
		
		if (null != this.SpriteGlamour2)
		{
			this.SpriteGlamour2.gameObject.SetActive(true);
		}

        if (null != this.SpriteCheck2)
        {
            this.SpriteCheck2.gameObject.SetActive(true);
        }

        if (null != this.hyunTtvc)
        {
            this.hyunTtvc.gameObject.SetActive(false);
        }

        LoadModelForLovers(carId, carParts1, strClose, carID2, carParts2, strClose2);
		
		UpdateUIForLovers();
    }

    /// <summary>
    /// The action is passed to Loading.ShowSimple; when none is given, a toast with the
    /// "Server_not_returned" text is supplied.
    /// </summary>
    private void ShowLoading(int showTime = 8, bool ignoreShowFlag = false, Action ac = null)
    {
        if (null == ac)
        {
            ac = () => 
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Server_not_returned"),
                               2,
                               ToastMark.correct);
            };
        }
        
        Loading.ShowSimple(showTime, ignoreShowFlag, ac);
    }

    /// <summary>
    /// Only the local player outside the lovers board is drawn without a request. On the lovers
    /// board even the local player goes through the request, because lover data comes from the
    /// profile response.
    /// </summary>
    private void UpdateModel()
    {
        var carId = -1;
        var appear = new List<int>();

        if (this.PlayerId == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId && this.currentRankType != RankType.typeLovers)
        {
            carId = Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id;
            string[] clothes = Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes;
            appear = Singleton<GlobalData>.Instance.PlayerInfo.currentCar.equipSuitPartIds;
            this.UpdateAll(carId, appear, clothes, true);
            // Closes canReceive so a later profile response does not overwrite the locally built
            // view.
            canReceive = false;

            LoadPetModel(Singleton<GlobalData>.Instance.PlayerInfo.petId, anchorPet);
        }
        else
        {
            ShowLoading();
            PersonInfoSender.RequestOtherRoleBasicInfo(this.playerId);
        }
    }

    /// <summary>
    /// Resets both completion flags, opens the overlay and removes any pair-mode models. The car is
    /// reloaded when none is cached, the id differs, or the parts list is a different list object;
    /// otherwise it is marked done at once. The character is always reloaded.
    /// </summary>
    private void LoadModel(int carId, List<int> carParts1, string[] personAppear)
    {
        this.bLoadCarFinish = false;
        this.bLoadCharacter = false;
        this.ShowLoading();

        DestroyLoverModels();
        // The parts check compares list references, so a new list with the same contents still
        // reloads; the same list object with the same id skips the car load.
        if (null == carForShowPCar3D || this.carId != carId || (this.carId == carId && this.carParts1 != carParts1))
        {
            this.carId = carId; 
            this.carParts1 = carParts1;
            string path = CarGenerate.GetCarPath(carId);
            // carId is passed as the callback state so a failed load can log which car it was.
            CarGenerate.getInstance().LoadModifyCar(carId, carParts1, true, LoadCarCallBack, obj: carId);
        }
        else
        {
            this.bLoadCarFinish = true;
        }
        
        Singleton<ResourcesManager>.Instance.Character(personAppear, LoadPlayerCallBack, personAppear);
    }
    /// <summary>
    /// The flag is set before the failure check, so a failed car load still counts toward closing
    /// the overlay.
    /// </summary>
    private void LoadCarCallBack(BaseGenerate bg, object o)
    {
        this.bLoadCarFinish = true;
        if (null == bg || null == bg.BaseObjectInstance)
        {
            D.LogError("======= RankViewCtrl load car fail! carId = " + (int)o);
            if (this.bLoadCarFinish && this.bLoadCharacter)
            {
                Loading.DismissSimple();
            }
            return;
        }

        // The previous car is destroyed only after a new one arrived, so a failed load leaves the
        // cached car untouched.
        if (null != this.carForShowPCar3D)
        {
            this.carForShowPCar3D.OnDestory(0f);
            this.carForShowPCar3D = null;
        }

        bg.BaseObjectInstance.SetActive(true);
        this.carForShowPCar3D = bg;
        CarView theCarView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
        if (null != theCarView)
        {
            Utils.LoadCarLight(theCarView);
            Utils.LoadCarRearLamp(theCarView);
        }
        CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);

        // Each newly attached car resets the view to the captured yaw, undoing any drag rotation.
        Vector3 theRightAngle = new Vector3(0f, cacheOfRotateY, 0f);
        this.tranRotate.localEulerAngles = theRightAngle;
        this.shotPlace.AttachCar(bg.BaseObjectInstance);

        if (theCarView != null)
        {
            Utils.ChangeCarWithPRS(theCarView);
        }

        if (this.bLoadCarFinish && this.bLoadCharacter)
        {
            Loading.DismissSimple();
        }
    }

    /// <summary>
    /// Mirrors LoadCarCallBack for the character: the flag is set first, and a failed load returns
    /// without touching the cached person.
    /// </summary>
    private void LoadPlayerCallBack(CharacterGenerate cg, object o)
    {
        this.bLoadCharacter = true;
        if (null == cg || null == cg.BaseObjectInstance)
        {
            D.LogError("======= RankViewCtrl load character fail! ");
            if (this.bLoadCarFinish && this.bLoadCharacter)
            {
                Loading.DismissSimple();
            }
            return;
        }

        // Reuses or adds an AnimationPlayer so the character plays the PlayerInfo animation group.
        var animPlayer = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
        if (null == animPlayer)
        {
            animPlayer = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        animPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.PlayerInfo);

        if (null != this.personForShowPCar3D)
        {
            this.personForShowPCar3D.OnDestory(0f);
            this.personForShowPCar3D = null;
        }

        this.personForShowPCar3D = cg;
        Vector3 theRightAngle = new Vector3(0, cacheOfRotateY, 0f);
        this.tranRotate.localEulerAngles = theRightAngle;

        #region 翅膀

        // Wings are chosen from this.appear, which UpdateAll set before the load started.
        Utils.ShowWingInShotPlace(cg, this.appear);
        #endregion
        this.shotPlace.AttachCharactor(cg.BaseObjectInstance);

        if (bLoadCarFinish && bLoadCharacter)
        {
            Loading.DismissSimple();
        }
    }
    #endregion END

    #region 事件监听
    // 查看信息
    private void OnReceiveOtherPersonInfo()
    {
        if (canReceive == false)
            return;
        sex = (SexType)PersonInfoData.m_otherRoleSex;
        // A profile response without a lover id leaves fereId at -1.
        fereId = PersonInfoData.loverData.loverId ?? -1;
        fereSex = (SexType)PersonInfoData.loverData.loverSex;
        vip = PersonInfoData.m_otherVip;
        glamour = PersonInfoData.m_otherGlamour;
        var carId = PersonInfoData.m_otherCurrCarId;
        var carParts1 = PersonInfoData.carHyunList;

        this.strClose = new string[21];
        // Clothes are parsed from the appearance string using the role's sex; IdentityClothes
        // takes the array by ref and may replace it.
        strClose = Utils.AnalyzeApearStringSuit(PersonInfoData.m_otherAppear, PersonInfoData.m_otherRoleSex);
        ChangeClothesLogic.IdentityClothes(ref strClose);
        
        this.petId = PersonInfoData.m_otherPetId;

        // Closes the overlay opened by UpdateModel before the model loads open their own.
        Loading.DismissSimple();

        if (currentRankType == RankType.typeLovers)
        {
            var carID2 = PersonInfoData.m_otherFereCarID;
            var carParts2 = PersonInfoData.fereCarHyunList;

            var strClose2 = new string[21];     
            strClose2 = PersonInfoData.loverData.loverClothes;
            ChangeClothesLogic.IdentityClothes(ref strClose2);

            Loading.DismissSimple();

            // With mixed sexes and a male primary player, the lover's data goes to the left slot
            // and the player's to the right; pets follow the same sides.
            if (!IsSameSex() && sex == SexType.male)
            {
                UpdateAllForLovers(carID2, carParts2, strClose2, carId, carParts1, strClose);

                LoadPetModel(PersonInfoData.m_otherFerePetId, anchorPetLeft);
                LoadPetModel(this.petId, anchorPetRight);
            }else{
                UpdateAllForLovers(carId, carParts1, strClose, carID2, carParts2, strClose2);

                LoadPetModel(this.petId, anchorPetLeft);
                LoadPetModel(PersonInfoData.m_otherFerePetId, anchorPetRight);
            }
        }
        else
        {
            this.UpdateAll(carId, carParts1, strClose, false);
            LoadPetModel(this.petId, anchorPet);
        }
        canReceive = false;
    }

    /// <summary>
    /// The target slot is chosen from the anchor name: "PetLeft", "PetRight", or the single
    /// petModel. If a pet config exists, the pet loads and replaces the slot's old pet only on
    /// success. If not, nothing loads and the slot's current pet is destroyed.
    /// </summary>
    private void LoadPetModel(int petID, Transform anchor)
    {
        if (null != PetData.GetCfgPet(petID))
        {
            ShowLoading();
            Singleton<ResourcesManager>.Instance.Pet(petID, PetPerformer.PerformPlace.RankNormal, (PetView view, object obj) =>
            {
                if (null == view)
                {
                    D.LogError("======= Pet load fail! ");
                    Loading.DismissSimple();
                    return;
                }
                if (anchor.name.Contains("PetLeft"))
                {
                    if (petLeft != null)
                    {
                        petLeft.OnDestroy();
                        petLeft = null;
                    }
                    // The perform place is switched from the RankNormal used for loading to the
                    // one matching the slot.
                    view.GetComponent<PetPerformer>().SetPlace(PetPerformer.PerformPlace.RankShowLoveLeft);
                    petLeft = view;
                }
                else if (anchor.name.Contains("PetRight"))
                {
                    if (petRight != null)
                    {
                        petRight.OnDestroy();
                        petRight = null;
                    }
                    view.GetComponent<PetPerformer>().SetPlace(PetPerformer.PerformPlace.RankShowLoveRight);
                    petRight = view;
                }
                else 
                {
                    if (petModel != null)
                    {
                        petModel.OnDestroy();
                        petModel = null;
                    }
                    view.GetComponent<PetPerformer>().SetPlace(PetPerformer.PerformPlace.RankNormal);
                    petModel = view;
                }

                // Parents the pet to the anchor and resets its local position, scale and rotation.
                AttachModel(anchor, view.transform);

                Loading.DismissSimple();
            });
        }
        else
        {
            if (anchor.name.Contains("PetLeft"))
            {
                if (petLeft != null)
                {
                    petLeft.OnDestroy();
                    petLeft = null;
                }
            }
            else if (anchor.name.Contains("PetRight"))
            {
                if (petRight != null)
                {
                    petRight.OnDestroy();
                    petRight = null;
                }
            }
            else
            {
                if (petModel != null)
                {
                    petModel.OnDestroy();
                    petModel = null;
                }
            }
        }
    }
    #endregion END

    #region 排行列表显示更新
    /// <summary>
    /// 设置当前玩家的排名
    /// </summary>
    /// <param name="label"></param>
    /// <param name="myRank"></param>
    public void SetPlayerRank(UILabel label, int myRank)
    {
        // Zero or negative ranks show the no-rank text; rank 5 is formatted into the
        // "RankWindow_RankDes" template as "5".
        if (myRank <= 0)
        {
            label.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_NoRank");
        }
        else
        {
            label.text = string.Format(Singleton<UIText>.Instance.GetTextValue("RankWindow_RankDes"), myRank.ToString());
        }
    }

    /// <summary>
    /// 设置当前玩家排名变化
    /// </summary>
    /// <param name="label"></param>
    /// <param name="rankDelta"></param>
    public void SetRankChange(UILabel label, int rankDelta, bool isNewUp = false)
    {
        // The label must have a child named "Sprite" for the arrow.
        UISprite arrowSprite = label.transform.Find("Sprite").GetComponent<UISprite>();
        // A zero delta shows either the new-entry text or the no-change text and hides the arrow.
        // Otherwise the sign picks the arrow sprite and the label shows the magnitude, so -3 shows
        // "3" with the second sprite name.
        if (0 == rankDelta)
        {
            if (isNewUp)
            {
                label.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_New_Up");
            }
            else
            {
                label.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_RankNoChange");
            }

            label.transform.Find("Sprite").gameObject.SetActive(false);
        }
        else
        {
            string arrowSpriteName = (rankDelta > 0) ? "Common_shangsheng_Background_Normal" : "Common_xiajiang_Background_Normal";
            arrowSprite.spriteName = arrowSpriteName;
            label.text = Mathf.Abs(rankDelta).ToString();

            label.transform.Find("Sprite").gameObject.SetActive(true);
        }
    }
    #endregion END

    #region 情侣模型加载
    /// <summary>
    /// Removes every single-mode and earlier pair-mode model, then starts two character loads and
    /// two car loads that share one completion callback.
    /// </summary>
    private void LoadModelForLovers(int carId1, List<int> carParts1, string[] strClose1, int carID2, List<int> carParts2, string[] strClose2)
    {
        ShowLoading();

        // The counter is a local captured by the lambda, so each call counts its own four loads;
        // on the fourth it resets, sets up animation and closes the overlay.
        int loadedModelCount = 0;   // 模型载入标记
        Action loadFinishCallback = () =>
        {
            loadedModelCount++;
            if (loadedModelCount == 4)
            {
                loadedModelCount = 0;
                D.Log("=================== load models finish");
                // Clearing the animation players makes PlayAnimation fetch them from the newly
                // loaded characters.
                aniPlayerLeft = null;
                aniPlayerRight = null;
                PlayAnimation();
                Loading.DismissSimple();
            }
        };

        #region Normal Player and Car
        this.DestroyLoverModels();
        if (null != this.personForShowPCar3D)
        {
            this.personForShowPCar3D.OnDestory(0f);
            this.personForShowPCar3D = null;
        }

        if (null != carForShowPCar3D)
        {
            carForShowPCar3D.OnDestory(0f);
            carForShowPCar3D = null;
        }

        if (petModel != null)
        {
            petModel.OnDestroy();
            petModel = null;
        }
        #endregion
        // Both characters attach to the center anchor; the "left"/"right" tag only decides which
        // field stores each one.
        var player1Anchor= anchorPlayerCenter;
        var player2Anchor = anchorPlayerCenter;
       
        LoadPlayerModel(player1Anchor, strClose1, loadFinishCallback, "left");
        LoadPlayerModel(player2Anchor, strClose2, loadFinishCallback, "right");
        LoadCarModel(anchorCarLeft, carId1, carParts1, loadFinishCallback, "left");
        LoadCarModel(anchorCarRight, carID2, carParts2, loadFinishCallback, "right");
    }

    /// <summary>
    /// The tag decides whether the loaded character is stored in playerLeft or playerRight; the
    /// completion callback runs after the model is attached.
    /// </summary>
    private void LoadPlayerModel(Transform anchor, string[] clothes, Action callback, string msgEx = "")
    {
        Singleton<ResourcesManager>.Instance.Character(clothes, (cg, o) =>
        {
            if (msgEx.Contains("left"))
            {
                playerLeft = cg;
            }
            else if (msgEx.Contains("right"))
            {
                playerRight = cg;
            }
            D.Log("=============== load character " + msgEx + " finish");

            AttachModel(anchor, cg.BaseObjectInstance.transform);
            if (null != callback)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Destroys the car already in the tagged slot before storing the new one, then attaches it,
    /// spins the wheels for display and applies lights and PRS settings.
    /// </summary>
    private void LoadCarModel(Transform anchor, int carId, List<int> carParts, Action callback, string msgEx = "")
    {
        CarGenerate.getInstance().LoadModifyCar(carId, carParts, true, (bg, obj) =>
        {
            if (msgEx.Contains("left"))
            {
                DestroyModel(carLeft);
                carLeft = bg;
            }
            else if (msgEx.Contains("right"))
            {
                DestroyModel(carRight);
                carRight = bg;
            }
            D.Log("=============== load car " + msgEx + " finish");

            AttachModel(anchor, bg.BaseObjectInstance.transform);
            CarView theCarView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
            CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);
            if(null != theCarView)
            {
                Utils.LoadCarLight(theCarView);
                Utils.LoadCarRearLamp(theCarView);
                Utils.ChangeCarWithPRS(theCarView);
            }
            if (null != callback)
            {
                callback();
            }
        }, obj: carId);
    }

    /// <summary>
    /// Destroys pair-mode characters, cars and pets; the single-mode person, car and petModel are
    /// left alone.
    /// </summary>
    private void DestroyLoverModels()
    {
        DestroyModel(playerLeft);
        DestroyModel(playerRight);
        DestroyModel(carLeft);
        DestroyModel(carRight);

        if (null != petLeft)
        {
            petLeft.OnDestroy();
            petLeft = null;
        }
        if (null != petRight)
        {
            petRight.OnDestroy();
            petRight = null;
        }
    }       

    /// <summary>
    /// Destroys only when a live instance exists. Setting bg to null clears just the parameter, so
    /// callers that must drop their reference, such as ClearModelCache, null their own field.
    /// </summary>
    private void DestroyModel(BaseGenerate bg)
    {
        if (null != bg && null != bg.BaseObjectInstance)
        {
            bg.OnDestory();
        }
        bg = null;
    }

    /// <summary>
    /// Parenting happens before the local values are reset, so the model ends up exactly at the
    /// anchor's origin, unscaled and unrotated, on the anchor's layer.
    /// </summary>
    private void AttachModel(Transform tranAnchor, Transform tranModel)
    {
        if (null != tranAnchor)
        {
            tranModel.parent = tranAnchor;
        }

        tranModel.localPosition = new Vector3(0, 0, 0);
        tranModel.localScale = new Vector3(1, 1, 1);
        tranModel.localEulerAngles = new Vector3(0, 0, 0);
        GameObjectTools.SetLayer(tranModel, tranAnchor.gameObject.layer);
        tranModel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the left character gets an AnimationPlayer; it is linked to the right character and
    /// plays the first relax act in the LoversZone group.
    /// </summary>
    private void PlayAnimation(string actionName = null)
    {
        SetAnimationPlayer(ref aniPlayerLeft, playerLeft);

        AnalsisActs();

        aniPlayerLeft.SetLover(playerRight.BaseObjectInstance);
        aniPlayerLeft.SetCurAnimGroup(AnimationPlayer.AnimationGroup.LoversZone);

        aniPlayerLeft.SetLoversZoneAnimations(loverActsStandBy, loverActsRelex);
        aniPlayerLeft.PlayAnimationByName(loverActsRelex[0]);
    }

    /// <summary>
    /// Fills the ref only when it is still null and the character has a live instance, reusing an
    /// existing component before adding one.
    /// </summary>
    private void SetAnimationPlayer(ref AnimationPlayer player, CharacterGenerate cg)
    {
        if (null == player && null != cg && null != cg.BaseObjectInstance)
        {
            player = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
            if (null == player)
            {
                player = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
            }
        }
    }

    /// <summary>
    /// Both lists are cleared first. The act id depends on whether the role's sex in PersonInfoData
    /// equals the lover's sex: same sex gives the same-sex kiss and different sexes the normal
    /// kiss. A missing config entry is logged and leaves the lists empty.
    /// </summary>
    private void AnalsisActs()
    {
        loverActsRelex.Clear();
        loverActsStandBy.Clear();
        int lActId = 0;
        if (PersonInfoData.m_otherRoleSex == PersonInfoData.loverData.loverSex)
        {
            lActId = (int)LoversActNo.LOVERS_SAMESEX_KISS;
        }else{
            lActId = (int)LoversActNo.LOVERS_NORMALSEX_KISS;
        }
        LoversActInfo ainfo = Singleton<LoversActConfig>.Instance.GetItemById(lActId);
        if (null == ainfo)
        {
            D.LogError("LoversActInfo读表为空");
            return;
        }
        
        loverActsRelex.Add(ainfo.resource);
    }

    /// <summary>
    /// Compares the sex and fereSex fields stored by the last handled profile response.
    /// </summary>
    private bool IsSameSex()
    {
        if (this.fereSex == this.sex)
        {
            return true;
        }
        return false;
    }
    #endregion END

    /// <summary>
    /// Puts the view back to the yaw captured in Awake; the null check lets it run before or
    /// without a rotate transform.
    /// </summary>
    public void RestorePlayerRotation()
    {
        Vector3 theRightAngle = new Vector3(0, cacheOfRotateY, 0f);
        if(null != this.tranRotate)
        {
            this.tranRotate.localEulerAngles = theRightAngle;
        }
    }

    /// <summary>
    /// Destroys every cached model of both modes and nulls each field, so the next LoadModel finds
    /// no cached car and reloads it.
    /// </summary>
    public void ClearModelCache()
    {
        this.DestroyModel(this.carLeft);
        this.carLeft = null;

        this.DestroyModel(this.carRight);
        this.carRight = null;

        this.DestroyModel(this.playerLeft);
        this.playerLeft = null;

        this.DestroyModel(this.playerRight);
        this.playerRight = null;

        if (null != this.petLeft)
        {
            this.petLeft.OnDestroy();
            this.petLeft = null;
        }
        if (null != this.petRight)
        {
            this.petRight.OnDestroy();
            this.petRight = null;
        }

        if (null != this.personForShowPCar3D)
        {
            this.personForShowPCar3D.OnDestory(0);
            this.personForShowPCar3D = null;
        }

        if (null != this.carForShowPCar3D)
        {
            this.carForShowPCar3D.OnDestory(0);
            this.carForShowPCar3D = null;
        }

        if (null != this.petModel)
        {
            this.petModel.OnDestroy();
            this.petModel = null;
        }
    }
}
