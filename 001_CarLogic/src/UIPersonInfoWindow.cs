/*
 * Shows one player's profile window, starting from a player id, and lets the local player edit
 * their own details. Show sends an info request. Its callback copies the PersonInfoData statics
 * into PlayerInfo and a few fields, then SetUILabelTexts fills the labels and starts loading the
 * car, the character models and the pets. Each pending load raises cannotClose and lowers it in
 * its callback, and closeAllColliders keeps the close colliders off until the count is back to
 * zero. Tab handlers fetch car lists or the photo library on demand. Edits are sent as requests,
 * each with a handler that removes itself when the reply comes. OnRelease frees the models, and
 * models that came from PersonalShowCache are only detached and hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIPersonInfoWindow : UIBase
{
    /// <summary>
    /// Refreshed by the car logo tab after its first activation, and destroyed in OnRelease.
    /// </summary>
    public CarLogoViewCtrl carLogoViewCtrl;
    /// <summary>
    /// Read once in OnInit to show or hide the edit icon. Setting PlayerID clears it, so a caller
    /// that wants the icon must set this after PlayerID.
    /// </summary>
    public static bool IsAllowChangeName = false;
    /// <summary>
    /// Called once by OnRelease and then cleared, so a callback set here fires for only one window
    /// close.
    /// </summary>
    public static Action OnClossCallBack;
    /// <summary>
    /// Starts as None. The first activation of the game-info or car-logo tab only records the tab
    /// and returns early, which skips the car-logo refresh on that first pass.
    /// </summary>
    UIPersonInfoWindowSubId subId = UIPersonInfoWindowSubId.None;
    public PlayerData PlayerInfo = new PlayerData();
    /// <summary>
    /// Backed by the static showPlayerID, which starts at -1. OnInit shows whatever id is stored
    /// here, so callers set it before the window initialises.
    /// </summary>
    public static int PlayerID
    {
        get
        {
            return showPlayerID;
        }
        set
        {
            showPlayerID = value;
            IsAllowChangeName = false;
        }
    }

    /// <summary> 当前showPlayerId是否使用缓存的数据或者模型是否使用PersonalShowCache内缓存的模型 </summary>
    private bool clotherReadFromCache = false;
    /// <summary>
    /// True when the displayed car was taken from PersonalShowCache. OnRelease and GotoLoveInfo
    /// then detach and hide the car instead of destroying it.
    /// </summary>
    private bool carReadFradFromCache = false;

    /// <summary>
    /// Holds the raw license level from the reply. The driver badge switch and CanChampionSeason
    /// both read it.
    /// </summary>
    DriverLevelType driverLevel = DriverLevelType.Unknow;
    int age = 1;
    string Birthy = "";
    string city = string.Empty;
    /// <summary>
    /// Stays -1 until a reply arrives. Any value other than 1 selects the girl toggle and the
    /// female caption.
    /// </summary>
    int sex = -1;
    string signature = string.Empty;
    bool isFriend = true;
    /// <summary>
    /// Item template id used both to count rename cards in the bag and to open the purchase window
    /// for one.
    /// </summary>
    int nickNameCardTemId = 50005;
    /// <summary>
    /// Overwritten by each info reply, then passed to LoadModel.
    /// </summary>
    int currentCar = 20001;
    /// <summary>
    /// Pet id of the lover's pet. It is only loaded when the player has a lover and the pet has a
    /// config entry.
    /// </summary>
    int LovepetId = 0;

    /// <summary>
    /// Replaced or refilled by the car-list replies and read by index when the wrap table builds
    /// rows.
    /// </summary>
    public List<CarVO> CarList = new List<CarVO>();
    /// <summary>
    /// Keyed by photo slot index. GetPictureListReceive replaces this map and the two below as a
    /// set.
    /// </summary>
    Dictionary<int, string> PhotoLibrary = new Dictionary<int, string>();
    Dictionary<int, int> PhotoLibraryLike = new Dictionary<int, int>();//相片库中的赞
    Dictionary<int, int> likes = new Dictionary<int, int>();//自己对别人相片库的赞
    List<int> actionIds = new List<int>();
    /// <summary>
    /// Filled by AnalsisActs from act configs: type 1 goes into the stand-by list and type 2 into
    /// the relax list.
    /// </summary>
    List<string> loverActsStandBy = new List<string>();
    List<string> loverActsRelex = new List<string>();

    public UIToggle firstToggle;
    public UILabel lblPlayerID;
    public UIInput inputPlayerName;
    public UILabel lblPlayerLevel;
    public UILabel lblVIP;
    public UILabel lblHonor;
    public UILabel lblPlayerTitle;
    public UILabel lblAchievement;
    public UILabel lblGuildName;
    public UILabel lblOfficeLevel;
    public UILabel lblDriverLevel;
    public UILabel lblTotalGlomour;
    public UISprite spriteDriverLevel;
    public Transform buttonDriverLevel;
    public GameObject containerSex;
    public UIToggle toggleGirl;
    public UIToggle toggleBoy;
    public UILabel labelSex;
    public UIInput inputAge;
    public UILabel lblCity;
    public UILabel lblBirthy;
    public UIToggle toggleCity;
    public UIInput inputSignature;
    public UISprite spriteGuildIcon_PH;
    public UISprite spriteGuildIcon_BG;
    public UISprite spriteEditIcon;
	public GameObject containerVIP;
	public GameObject containerSvip;
	public GameObject containerMember;
	public GameObject containerSeasonRank;
    public UIProgressBar ProgressBarAchievement;
    public UILabel labelSelectCar;
    public UILabel labelTotalCar;
    public UILabel LabelCardiac;

    public UITexture PlayerHead;
    public GameObject GoBtnOpenAvatar;
    public UILabel LblHeadOperate;
    public UISprite spriteMembership;
    public UISprite spriteIntegral;

    public UIBottomSelectBar CarSelectBar;
    private CarInfosViewCtrl carInfosViewCtrl;

    public UIInput InputCity;
    public UIInput InputBirthday;

    public UILabel LabelLoverName;
    public UILabel LabelLoveTime;
	public UILabel LabelServerName;
	public UILabel LabelPopularity;
	public UILabel LabelPopularity2;

    public GameObject buttonLoveRoom;
    public GameObject buttonPetRoom;
    public GameObject buttonRequestFriend;
    public GameObject buttonChangeAppellationTitle;
    /// <summary>
    /// Shown when the viewed player is someone else, or is the local player inside a comparison
    /// scene. The next list always gets the opposite state.
    /// </summary>
    public List<GameObject> OtherPlayerInfoNeedActive;
    public List<GameObject> OtherPlayerInfoNotNeedActive;

    PetView _petView;
    PetView _petLoveView;

    CarPerformanceViewCtrl carPerformanceViewCtrl;
    DriverLicenseDetailLogic driverDetail;

    public Transform panelCarInfo;
    public UIWrapTable CarTable;
    public UIWrapTable PhotoTable;
    bool showTopMenu = false;
    public UITexture BgTexture, BGPersonTexture, BGCarLogoTexture;
    public GameObject Carinfo;
    public ShotPlace BgActor;
    public UIGrid ListGridRight;
    /// <summary>
    /// Disabled while any model or pet is loading, so the window cannot be closed mid-load.
    /// </summary>
    public Collider[] CloseColliders;

    /// <summary> 当前不能关闭界面的"理由"数，当各种"理由"数结束时</summary>
    int cannotClose = 0;

    /// <summary> 当前显示的车辆，用作展示自定义层数 </summary>
    BaseGenerate carForShowPCar3D;

    /// <summary> 当前展示使用的车数据 </summary>
    CarVO carItemCurrentCar;

    /// <summary>
    /// Used only in lover mode: the player's model goes into the left field and the lover's model
    /// into the right field.
    /// </summary>
    CharacterGenerate playerLeft, playerRight;
    AnimationPlayer aniPlayerLeft, aniPlayerRight;

    public Transform anchorPlayerLeft;
    public Transform anchorPlayerRight;
    public Transform anchorPlayerCenter;

    public Transform carLogoAnchor;
    public UIPopZ PopZ;
    public UISprite SvipBGMain;
    public UISprite SvipBGTwo;

    public GameObject _PhotoLibEnter;
    public UILabel _PhotoLibTip;

    public GameObject _enClub;
    public GameObject ClubRedPoint;
    public bool _existUnreadClub;

    public UILabel lblGrade;
    public UISprite spriteGrade;

    /// <summary>
    /// The single character model shown when the player has no lover. Its ownership depends on
    /// clotherReadFromCache.
    /// </summary>
    BaseGenerate actorBaseGene;
    public UIAvatarSetting AvatarSetting;
    public UIPhotoLibrarySetting PhotoLibrarySetting;
    public UIBigPhotoLibrary BigPhotoLibrary;

    /// <summary>
    /// Hooks the wrap tables to their row builders, shows the loading overlay and waits 0.1 seconds
    /// before calling Show. Setting firstToggle off and then on makes the toggle pass through a
    /// change to true, which runs its bound tab handler.
    /// </summary>
    public override void OnInit()
    {
        _PhotoLibEnter.SetActive(GlobalConfig.IsOpenPhotoLib);
        _PhotoLibTip.text = ColorPresets.FormatColor(GlobalConfig.PhotoLibraryTip);
        CarTable.OnItemChange += initCarInfo;
        PhotoTable.OnItemChange += initPhotoInfo;
        spriteEditIcon.gameObject.SetActive(IsAllowChangeName);

        CarRaceUIStyle.SetKeyboardType(inputPlayerName);
        CarRaceUIStyle.SetKeyboardType(inputSignature);

        Loading.ShowTransparent(LoadingKey.Global);
        GlobalDelegate.Instance.View.CallDelay(() =>
        {
            Show(showPlayerID);
            firstToggle.Set(false);
            firstToggle.Set(true);
            Loading.DismissTransparent();
        }, 0.1f);
    }

    void OnGoBack(object obj)
    {
        SceneManager.Instance.PopScene();
    }

    void OnClubEntranceChange()
    {
        // Needs PlayerInfo filled in, so it runs after the info reply. The club entrance shows
        // only when the module is open, the SDK environment is active, the club is not closed and
        // the viewed player is the local player.
        _enClub.gameObject.SetActive(Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Club)
            && EnvUtil.IsSdk() && !HeroHelperPlugin.Instance.IsCloseStatusClub()
            && LGUtils.IsPlayerMyself(PlayerInfo));
    }

    /// <summary>
    /// Writes showPlayerID directly instead of through PlayerID, so IsAllowChangeName keeps its
    /// value. The reply goes to _RequestPersonInfo, while the widgets for own or other players are
    /// switched right away.
    /// </summary>
    public void Show(int playerId)
    {
        Loading.ShowTransparent(LoadingKey.Global);
        showPlayerID = playerId;
        PersonInfo_Util.RequestPersonInfo(playerId, _RequestPersonInfo);

        // A parent scene of TheLoveOfCupid, Pvp or SeasonRoom counts as comparison. For example,
        // viewing your own id inside Pvp gives IsCompare true, so the other-player widgets show
        // and the own-player widgets hide.
        var IsCompare = SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.TheLoveOfCupid ||
              SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.Pvp || SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.SeasonRoom;

        for (int i = 0; i < OtherPlayerInfoNeedActive.Count; i++)
            OtherPlayerInfoNeedActive[i].SetActive(!(CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId == playerId && !IsCompare));
        for (int j = 0; j < OtherPlayerInfoNotNeedActive.Count; j++)
            OtherPlayerInfoNotNeedActive[j].SetActive(CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId == playerId && !IsCompare);
    }

    /// <summary>
    /// Builds a new PlayerData so that values from a previously shown player cannot carry over,
    /// then fills it from the m_other statics that the request callback left in PersonInfoData.
    /// </summary>
    private void _RequestPersonInfo()
    {
        PlayerInfo = new PlayerData();
        PlayerInfo.PlayerId = PersonInfoData.m_otherId;
        PlayerInfo.PlayerName = PersonInfoData.m_otherName;
        PlayerInfo.Level = PersonInfoData.m_otherLevel;
        PlayerInfo.Title = PersonInfoData.m_otherTitle.ToString();
        PlayerInfo.Achivement = PersonInfoData.m_otherAchivement;
        PlayerInfo.VipLevel = PersonInfoData.m_otherVip;
        PlayerInfo.GuildName = PersonInfoData.m_otherGuildName;
        PlayerInfo.GuideLogoId = PersonInfoData.m_otherGuideLogo;
        PlayerInfo.GuildOfficeLevel = PersonInfoData.m_otherOfficeLevel;

        PlayerInfo.Avatar = PersonInfoData.m_otherAvatar;
        age = PersonInfoData.m_otherAge;
        city = PersonInfoData.m_otherCity;
        sex = PersonInfoData.m_otherSex;
        Birthy = PersonInfoData.m_otherBirthy;
        signature = PersonInfoData.m_otherSignature;
        PlayerInfo.Sex = PersonInfoData.m_otherRoleSex;
        PlayerInfo.Honor = PersonInfoData.m_otherHonor;
        // The stored opened level is one above the reply value, while driverLevel keeps the raw
        // value. For example, a reply value of 3 gives OpenedDriverLevel (DriverLevelType)4 and
        // driverLevel (DriverLevelType)3.
        PlayerInfo.OpenedDriverLevel = (DriverLevelType)(PersonInfoData.m_otherLicenseLevel + 1);
        driverLevel = (DriverLevelType)(PersonInfoData.m_otherLicenseLevel);
        PlayerInfo.DriverUpTime = PersonInfoData.m_otherLicenseUpTime;
        PlayerInfo.Glamour = PersonInfoData.m_otherGlamour;
        PlayerInfo.MembershipLevel = PersonInfoData.m_otherMemberShip;
        PlayerInfo.integral = PersonInfoData.m_otherIntegral;
        isFriend = PersonInfoData.m_otherIsFriend;

        PlayerInfo.loverData = PersonInfoData.loverData;
        PlayerInfo.beckoning = PersonInfoData.m_otherBeckoning;
        PlayerInfo.petId = PersonInfoData.m_otherPetId;
        PlayerInfo.ServerId = PersonInfoData.m_otherServerId;
        LovepetId = PersonInfoData.m_otherFerePetId;

        // The appearance string is parsed with the role sex into the clothes list used by the
        // character loaders.
        PlayerInfo.SetPlayerClothes(Utils.AnalyzeApearStringSuit(PersonInfoData.m_otherAppear, PersonInfoData.m_otherRoleSex));
        PlayerInfo.carLogoIdList = PersonInfoData.carLogoIdList;
        PlayerInfo.currentCar = new CarVO(PersonInfoData.m_otherCurrCarId);

        PlayerInfo.SvipGrade = PersonInfoData.m_otherSvipGrade;
        PlayerInfo.Sviplevel = PersonInfoData.m_otherSviplevel;
        PlayerInfo.Popularity = PersonInfoData.m_otherPopularity;

        PlayerInfo.qualifyRank = PersonInfoData.m_otherQualifyRank;

        // The part ids set here are compared with the local player's current car in LoadModel to
        // decide between the cached model and a fresh load.
        PlayerInfo.currentCar.car_id = PersonInfoData.m_otherCurrCarId;
        PlayerInfo.currentCar.equipSuitPartIds = PersonInfoData.carHyunList;
        currentCar = PersonInfoData.m_otherCurrCarId;

        // Labels must come first, because OnClubEntranceChange reads the PlayerInfo that was just
        // rebuilt.
        SetUILabelTexts();
        OnClubEntranceChange();
    }


    /// <summary>
    /// Starts every async load and fills all profile widgets in one pass. Each load raises
    /// cannotClose before it starts, and its callback lowers it. For example, car plus pet plus
    /// single character gives 3, and the close colliders come back only after the third callback.
    /// </summary>
    void SetUILabelTexts()
    {
        // Passing true disables the close colliders whatever the count is. Passing false later
        // enables them only once the count is zero.
        closeAllColliders(true);
        cannotClose++;
        LoadModel(currentCar);

        // A pet whose config is missing is skipped and never raises cannotClose. A pet load that
        // fails still gives its count back before returning.
        if (PetData.GetCfgPet(PlayerInfo.petId) != null)
        {
            Loading.ShowTransparent(LoadingKey.Global);
            cannotClose++;
            // Without a lover the pet stands on the left spot. With a lover the spot is picked
            // from the player's own Sex: value 2 selects PlayerInfoMale and anything else selects
            // PlayerInfoFemale.
            var performPlace = PetPerformer.PerformPlace.PlayerInfoLeft;
            if (PlayerInfo.loverData.HaveLover())
            {
                performPlace = PlayerInfo.Sex == 2 ? PetPerformer.PerformPlace.PlayerInfoMale : PetPerformer.PerformPlace.PlayerInfoFemale;
            }
            ResourcesManager.Instance.Pet(PlayerInfo.petId, performPlace, delegate (PetView pet, object arg)
            {
                if (pet == null)
                {
                    cannotClose--;
                    closeAllColliders(false);
                    Loading.DismissTransparent();
                    D.LogError("load pet fail!");
                    return;
                }
                // A second Show, as done by GotoLoveInfo, would otherwise leave the earlier pet in
                // the scene, so the old view is destroyed before the new one is kept.
                if (_petView != null)
                {
                    _petView.OnDestroy();
                    _petView = null;
                }
                _petView = pet;
                // The pet is parented under the left anchor, given the center anchor's layer so
                // the same camera renders it, and reset to an identity local transform.
                pet.transform.parent = anchorPlayerLeft;
                pet.transform.SetLayer(anchorPlayerCenter.gameObject.layer);
                pet.transform.Identity();
                cannotClose--;
                closeAllColliders(false);
                Loading.DismissTransparent();
            }
            );
		}
        // The lover's pet spot comes from loverSex, with the same 2-to-male rule as the player's
        // pet. It is also parented under the left anchor.
        if(PlayerInfo.loverData.HaveLover() && PetData.GetCfgPet(LovepetId) != null)
        {
            cannotClose++;
            Loading.ShowTransparent(LoadingKey.Global);
            var performPlace = PetPerformer.PerformPlace.PlayerInfoRight;
            performPlace = PlayerInfo.loverData.loverSex ==  2? PetPerformer.PerformPlace.PlayerInfoMale : PetPerformer.PerformPlace.PlayerInfoFemale;
            ResourcesManager.Instance.Pet(LovepetId, performPlace, delegate (PetView pet, object arg)
            {
                if (pet == null)
                {
                    cannotClose--;
                    closeAllColliders(false);
                    Loading.DismissTransparent();
                    D.LogError("load pet fail!");
                    return;
                }
                if (_petLoveView != null)
                {
                    _petLoveView.OnDestroy();
                    _petLoveView = null;
                }
                _petLoveView = pet;
                pet.transform.parent = anchorPlayerLeft;
                pet.transform.SetLayer(anchorPlayerCenter.gameObject.layer);
                pet.transform.Identity();
                cannotClose--;
                closeAllColliders(false);
                Loading.DismissTransparent();
            }
            );
        }
        // LoadModels raises cannotClose once for both lover models. The single-model path raises
        // it here, and loadSuitCallBack lowers it.
        if (PlayerInfo.loverData.HaveLover())
        {
            LoadModels();
        }
        else
        {
            cannotClose++;
            Load3DModel(PlayerInfo.PlayerClothes, PlayerInfo.PlayerId);
		}
        lblPlayerID.text = PlayerInfo.PlayerId.ToString();
        inputPlayerName.value = PlayerInfo.PlayerName;
        inputPlayerName.defaultText = PlayerInfo.PlayerName;
        lblPlayerLevel.text = PlayerInfo.Level.ToString();

        // The VIP icon is the child named Sprite under the label's parent.
        Vip_Util.SetVipICon(lblVIP.transform.parent.Find("Sprite").gameObject, lblVIP, (int)PlayerInfo.VipLevel);
        lblHonor.text = PlayerInfo.Honor.ToString();
        lblPlayerTitle.text = this.PlayerInfo.Title;
        // Above 9999 the number is capped in the text, but the title lookup still uses the real
        // value. For example, 12000 shows 9999+ followed by the title in brackets, and 500 shows
        // 500 followed by its title in brackets.
        LabelPopularity.text = this.PlayerInfo.Popularity > 9999 ? ("9999+" + "(" + GetPopularityTitle(this.PlayerInfo.Popularity) + ")") : (this.PlayerInfo.Popularity + "(" + GetPopularityTitle(this.PlayerInfo.Popularity) + ")");
        LabelPopularity2.text = this.PlayerInfo.Popularity > 9999 ? ("9999+") : (this.PlayerInfo.Popularity + "");
        // The viewed player's achievement count is divided by the local player's AchivementTotal
        // after conversion to float, so the result is fractional. For example, 30 over a total of
        // 120 gives 0.25.
        ProgressBarAchievement.value = (float.Parse(this.PlayerInfo.Achivement.ToString())) / CarRaceGlobal.GlobalData.Instance.PlayerInfo.AchivementTotal;
        lblAchievement.text = this.PlayerInfo.Achivement.ToString() + '/' + CarRaceGlobal.GlobalData.Instance.PlayerInfo.AchivementTotal;
        lblTotalGlomour.text = this.PlayerInfo.Glamour.ToString();

		containerVIP.SetActive(this.PlayerInfo.VipLevel > 0 ? true : false);
        containerVIP.SetActive(true);
		// No guild shows the NULL text entry and hides both logo sprites. Otherwise both sprites
		// take their names from the logo config for GuideLogoId and are resized to their pixel
		// size.
		if ( PlayerInfo.GuildName == string.Empty)
        {
            lblGuildName.text = Singleton<UIText>.Instance.GetTextValue("NULL");
            spriteGuildIcon_BG.gameObject.SetActive(false);
            spriteGuildIcon_PH.gameObject.SetActive(false);
        }
        else
        {
            lblGuildName.text = PlayerInfo.GuildName;
            spriteGuildIcon_BG.spriteName = GuildDefine.GetLogoByID(PlayerInfo.GuideLogoId).bgName;
            spriteGuildIcon_BG.MakePixelPerfect();
            spriteGuildIcon_PH.spriteName = GuildDefine.GetLogoByID(PlayerInfo.GuideLogoId).phName;
            spriteGuildIcon_PH.MakePixelPerfect();
            spriteGuildIcon_BG.gameObject.SetActive(true);
            spriteGuildIcon_PH.gameObject.SetActive(true);
        }

        string officelevel;
        if (PlayerInfo.GuildOfficeLevel >= 0)//不是国王、六贤人、侍卫长
        {
            officelevel = GuildDefine.GetOfficialLevel(PlayerInfo.GuildOfficeLevel);
        }
        else//国王、六贤人、侍卫长
        {
            officelevel = string.Empty;
        }

        // The office label shows the NULL text entry either when there is no guild or when the
        // level is negative, because both cases leave officelevel empty.
        if (PlayerInfo.GuildName == string.Empty || officelevel == string.Empty)
            lblOfficeLevel.text = Singleton<UIText>.Instance.GetTextValue("NULL");
        else lblOfficeLevel.text = officelevel;

        // Only sex 1 selects the boy toggle. Every other value, including the starting -1, selects
        // the girl toggle.
        if (sex == 1)
        {
            toggleBoy.value = true;
        }
        else
        {
            toggleGirl.value = true;
        }
        labelSex.text = sex == 1 ? Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_MALE") : Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_FEMALE");

        // Loads the avatar into PlayerHead using the viewed player's id, avatar string and sex.
        AvatarUtil.GetAvatarTexture(PlayerInfo.PlayerId, PlayerInfo.Avatar, (SexType)PlayerInfo.Sex, this.PlayerHead);
        GoBtnOpenAvatar.SetActive(GlobalConfig.IsOpenUploadAvatar);
        // The head button caption shows one text for the local player's own profile and another
        // for other players.
        LblHeadOperate.text = PlayerInfo.PlayerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId ? UIText.Str("更换") : UIText.Str("查看");

        inputAge.value = age.ToString();
        inputAge.defaultText = age.ToString();
        InputCity.value = city;
        InputBirthday.value = Birthy;
        inputSignature.value = signature;
        inputSignature.defaultText = signature;
        // Only the local player can open the signature editor, because the input's collider is
        // disabled on other players' profiles.
        if (PlayerInfo.PlayerId != CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId)
        {
            inputSignature.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            inputSignature.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        LabelCardiac.text = PlayerInfo.beckoning.ToString();
        // The friend request button appears only for another player who is not already a friend.
        buttonRequestFriend.SetActive(PlayerInfo.PlayerId != CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId && !isFriend);

        string SpriteDriverLevel = string.Empty;
        bool needdLevel = true;
        // Maps the raw license level to a letter used in the badge sprite name. Any other value
        // hides the badge button and shows the plain driver label instead.
        switch ((int)driverLevel)
        {
            case (int)DriverLevelType.LicenseS:
                SpriteDriverLevel = "S";
                break;
            case (int)DriverLevelType.LicenseA:
                SpriteDriverLevel = "A";
                break;
            case (int)DriverLevelType.LicenseB:
                SpriteDriverLevel = "B";
                break;
            case (int)DriverLevelType.LicenseC:
                SpriteDriverLevel = "C";
                break;
            case (int)DriverLevelType.LicenseD:
                SpriteDriverLevel = "D";
                break;
            default:
                needdLevel = false;
                break;
        }
		containerSeasonRank.SetActive(true);
		LabelServerName.text = "[" + ServerCfgVo.getServerNameById(this.PlayerInfo.ServerId) + "]";
        // The grade label and sprite come from the season rank for qualifyRank. spriteIntegral
        // instead uses the local helper, which can switch to the grade-0 sprite when the season is
        // locked for this player.
        SeasonRankInfo seasonRank = MatchConfig.Instance.GetSeasonRank(this.PlayerInfo.qualifyRank);
        this.lblGrade.text = MatchConfig.Instance.GetSeasonRankDescription(seasonRank);
        this.spriteGrade.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(seasonRank);
        spriteIntegral.spriteName = GetSeasonIntegralSpriteName(MatchConfig.Instance.GetSeasonRank(this.PlayerInfo.qualifyRank));

        // Membership and SVIP containers show only for positive levels.
        containerMember.SetActive(this.PlayerInfo.MembershipLevel > 0 ? true : false);
		containerSvip.SetActive(this.PlayerInfo.SvipGrade > 0 ? true : false);

		containerSvip.transform.GetChild(0).GetComponent<UISprite>().spriteName = SvipData.svipIcon(this.PlayerInfo.SvipGrade, this.PlayerInfo.Sviplevel);
        // Both background sprites are chosen from SVIP grade and level, with the normal background
        // name passed along.
        SvipBGMain.spriteName = SvipData.Instance.personInfoBGName(this.PlayerInfo.SvipGrade ,this.PlayerInfo.Sviplevel,"PersonInfoWindow_gerenxinxibg_Background_Normal");
        SvipBGTwo.spriteName = SvipData.Instance.personInfoBGName(this.PlayerInfo.SvipGrade, this.PlayerInfo.Sviplevel, "PersonInfoWindow_gerenxinxibg_Background_Normal");

        spriteMembership.spriteName = MembershipCardData.GetMemberShipIcon(MembershipCardData.ConvertTo(this.PlayerInfo.MembershipLevel));

        buttonDriverLevel.gameObject.SetActive(needdLevel);
        lblDriverLevel.gameObject.SetActive(!needdLevel);
        // The bracket tags make NGUI draw the lover name underlined.
        LabelLoverName.text = "[u]" + PlayerInfo.loverData.loverName + "[/u]";
        if (PlayerInfo.loverData.HaveLover())
        {
            // The lover time is converted to a DateTime and shown as month/day/year.
            var date = PlayerInfo.loverData.loverTime.ConvertIntDateTime();
            LabelLoveTime.text = date.Month + "/" + date.Day + "/" + date.Year;
        }
        else
        {
            LabelLoveTime.text = string.Empty;
        }
        // The love room button hides in TheLoveOfCupid, Lovers and Pvp parent scenes. Elsewhere it
        // follows HaveLover. This scene set differs from the pet room and title checks below,
        // which use SeasonRoom instead of Lovers.
        if (SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.TheLoveOfCupid || SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.Lovers || SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.Pvp)
        {
            buttonLoveRoom.SetActive(false);
        }
        else
        {
            buttonLoveRoom.SetActive(PlayerInfo.loverData.HaveLover());
        }
        // The pet room button needs the pet system unlocked and enabled in GlobalConfig, and the
        // parent scene must not be a comparison scene.
        if (!TipManager.IsSystemOpen(SystemLimitType.Pet) || !GlobalConfig.IsOpenPet ||
            SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.TheLoveOfCupid || SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.Pvp|| SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.SeasonRoom)
        {
            buttonPetRoom.SetActive(false);
        }
        else
        {
            buttonPetRoom.SetActive(true);
        }
        if (SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.TheLoveOfCupid || SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.Pvp || SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.SeasonRoom)
        {
            buttonChangeAppellationTitle.SetActive(false);
        }
        else
        {
            // Outside comparison scenes, the title change button is offered only on the local
            // player's own profile.
            buttonChangeAppellationTitle.SetActive(PlayerInfo.PlayerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId);
        }

        if (needdLevel)
        {
            // The sprite name is built from the letter. For example, LicenseA gives
            // DriversLicence_Ajiazhaodengjianniu_Background_Normal.
            spriteDriverLevel.spriteName = "DriversLicence_" + SpriteDriverLevel + "jiazhaodengjianniu_Background_Normal";
        }
        // Children of the right grid were just shown or hidden, so the grid repositions on its
        // next update.
        ListGridRight.repositionNow = true;
        Loading.DismissTransparent();
    }

    /// <summary>
    /// Grade falls back to 1 when no rank info exists. When CanChampionSeason fails, suffix 0 is
    /// used whatever the grade is. For example, grade 3 with the season unlocked gives the name
    /// ending in 3.
    /// </summary>
    private string GetSeasonIntegralSpriteName(SeasonRankInfo info)
    {
        int grade = 1;
        if (info != null)
        {
            grade = info.grade;
        }

        if (!CanChampionSeason(this.PlayerInfo.Level, (int)driverLevel))
        {
            return "ChampionScene_paiweisaiico_Background_Normal0";
        }
        return "ChampionScene_paiweisaiico_Background_Normal" + grade.ToString();
    }

    /// <summary>
    /// Returns true when there is no unlock entry for SeasonRace or when new features are off.
    /// Otherwise the player level must reach the configured level, and the driver level is first
    /// clamped into 6..11 before it is compared. For example, dLvl 3 is compared as 6.
    /// </summary>
    private bool CanChampionSeason(int playerLevel, int dLvl)
    {
        UnlockLimitInfo info = TableReader.GetInfo<UnlockLimitInfo>(SystemLimitType.SeasonRace.ToString());
        if (info == null)
        {
            return true;
        }
        if (!GlobalConfig.IsOpenNewFeature)
        {
            return true;
        }
        if (playerLevel < info.PlayerLevel)
        {
            return false;
        }
        if (Mathf.Clamp(dLvl, 6, 11) < (int)info.OpenedDriverLevel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends the viewed player's server id along with the id in the friend request.
    /// </summary>
    public void onButtonRequestFriend()
    {
        FriendUtily.Instance.AddFriend(PlayerInfo.PlayerId, null, PlayerInfo.ServerId);
    }

    /// <summary>
    /// Refused with a toast inside TheLoveOfCupid. The license detail is created once and kept in
    /// driverDetail, and later clicks reuse it. isSelft is captured at click time, while
    /// driverLevel and PlayerInfo are read when the create callback runs.
    /// </summary>
    public void OnShowDriverLicense()
    {
			if(SceneManager.Instance.CurrentScene.ParentScene.Id == SceneId.TheLoveOfCupid)
			{
				Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("当前模式不可用"), 2.0f, ToastMark.correct);
				return;
			}
        bool isSelft = PlayerInfo.IsSelf;
        int tempId = PlayerInfo.PlayerId;
        if (driverDetail == null)
            DriverLicenseDetailLogic.Create(delegate (DriverLicenseDetailLogic driverDetail)
            {
                this.driverDetail = driverDetail;
                driverDetail.Show(driverLevel, PlayerInfo, true, isSelft);
            }
            );
        else
            driverDetail.Show(driverLevel, PlayerInfo, true, isSelft);
    }

    public void OnShowSex()
    {
        containerSex.SetActive(!containerSex.activeSelf);
    }

    /// <summary>
    /// A request is sent only when the pick differs from the stored sex. The picker closes either
    /// way.
    /// </summary>
    public void OnToggleSexGirl()
    {
        if (sex != (int)SexType.female)
        {
            sexChange(SexType.female);
        }
        containerSex.SetActive(false);
    }

    public void OnToggleSexBoy()
    {
        if (sex != (int)SexType.male)
        {
            sexChange(SexType.male);
        }
        containerSex.SetActive(false);
    }

    /// <summary>
    /// The reply handler is added before the request is sent and removes itself when the reply
    /// arrives. Age, birthday and city go out with their stored values, so only sex changes.
    /// </summary>
    void sexChange(SexType sexType)
    {
        PersonInfoAction.Instance.onReceiveSexAgeCity += onReceiveSexAgeBirthdayCity;
        PersonInfoSender.RequestChangeSexAgeBirthdayCity((int)sexType, age, Birthy, city);
        Loading.ShowTransparent(LoadingKey.Global);
    }

    public void ChangeAppellationTitle()
    {
        SceneManager.Instance.AutoPush(SceneId.Task, 2, false);
    }

    /// <summary>
    /// Runs when an input loses focus and dispatches on which input it was. Each branch normalises
    /// the text and sends a request only when the result differs from the stored value. Rejected
    /// text is restored from defaultText or from the stored field.
    /// </summary>
    public void OnDeSelect(UIInput input, UIToggle toggle)
    {
        if (toggle != null)
        {
            toggle.value = false;
        }

        if (input == inputPlayerName)
        {
            // Removes every space, not just those at the ends. For example, " Ab c " becomes
            // "Abc".
            inputPlayerName.value = inputPlayerName.value.Trim().Replace(" ", string.Empty);
            string name = inputPlayerName.value;

            if (string.IsNullOrEmpty(name))
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountNotInputInfo"), 2.0f, ToastMark.correct);
                inputPlayerName.value = inputPlayerName.defaultText;
            }
            else
            {
                // Checks run in order and the first failure wins: filtered characters, length
                // outside 3..20 by Text_Length, all punctuation or digits, emoji, unsupported
                // characters. A name that passes them all and differs from the current name goes
                // to the server check.
                string newName = Singleton<GlobalManager>.Instance.DeleteIllegal(name);
                if (name != newName)
                {
                    inputPlayerName.value = inputPlayerName.defaultText;
                    Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("Character_InputName_Invalid"));
                }
                else if (UICharacterScene.Text_Length(name) < 3)
                {
                    inputPlayerName.value = inputPlayerName.defaultText;
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthMin"), 2.0f, ToastMark.correct);
                }
                else if (UICharacterScene.Text_Length(name) > 20)
                {
                    inputPlayerName.value = inputPlayerName.defaultText;
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthLong"), 2.0f, ToastMark.correct);
                }
                else if (CharacterFilter.IsAllPunctuationOrNum(name))
                {
                    inputPlayerName.value = inputPlayerName.defaultText;
                    Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("AccountAllNumError"));
                }
                else if (StringValidEx.IsContainsEmoji(name))
                {
                    inputPlayerName.value = inputPlayerName.defaultText;
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputEmojiError"), 2.0f, ToastMark.correct);
                }
                else if (StringValidEx.IsNotSupported(name))
                {
                    inputPlayerName.value = inputPlayerName.defaultText;
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputNotSupportError"), 2.0f, ToastMark.correct);
                }
                else if (inputPlayerName.value != PlayerInfo.PlayerName)
                {
                    // The availability reply arrives in onReceiveCheckNewName, which removes this
                    // handler again.
                    PersonInfoAction.Instance.onReceiveCheckNewName += onReceiveCheckNewName;
                    PersonInfoSender.CheckNewNickName(inputPlayerName.value, PlayerInfo.PlayerId);
                }
            }
        }
        else if (input == inputAge)
        {
            // Clearing the age field restores the previous text and sends nothing.
            if (inputAge.value == string.Empty)
            {
                inputAge.value = inputAge.defaultText;
            }
            else
            {
                inputAge.value = inputAge.value.Trim();

                // Nothing is sent unless the text differs from the stored age. Any character
                // outside codes 48 to 57, the ASCII digits, aborts with a message. For example,
                // "2a" is rejected and reset, while "25" is sent along with the stored sex,
                // birthday and city.
                if (this.age.ToString() != inputAge.value)
                {
                    foreach (var c in inputAge.value)
                    {
                        if (c < 48 || 57 < c)
                        {
                            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("AccountAgeHaveErrorChar"), MsgBoxType.OK_ONLY, null);
                            inputAge.value = age.ToString();
                            return;
                        }
                    }

                    PersonInfoAction.Instance.onReceiveSexAgeCity += onReceiveSexAgeBirthdayCity;
                    Loading.ShowTransparent(LoadingKey.Global);
                    PersonInfoSender.RequestChangeSexAgeBirthdayCity(sex, int.Parse(inputAge.value), Birthy, city);
                }
            }
        }
        else if (input == inputSignature)
        {
            // The signature is trimmed twice and then filtered. The filtered text is written back
            // to the input even when no request is needed.
            inputSignature.value = inputSignature.value.Trim();
            inputSignature.value = StringValidEx.TrimEx(inputSignature.value);
            var newSignature = Singleton<GlobalManager>.Instance.DeleteIllegal(inputSignature.value);

            if (newSignature != this.signature)
            {
                inputSignature.value = newSignature;
                PersonInfoAction.Instance.onReceiveSignature += onReceiveSignature;
                Loading.ShowTransparent(LoadingKey.Global);
                PersonInfoSender.RequestChangeSignature(newSignature);
            }
            else
            {
                inputSignature.value = newSignature;
            }
        }
        else if (input == InputBirthday)
        {
            InputBirthday.value = InputBirthday.value.Trim();
            InputBirthday.value = StringValidEx.TrimEx(InputBirthday.value);
            var newBirthday = Singleton<GlobalManager>.Instance.DeleteIllegal(InputBirthday.value);

            // A changed birthday goes out in the shared sex, age, birthday and city request, with
            // the other three taken from stored values.
            if (newBirthday != Birthy)
            {
                InputBirthday.value = newBirthday;
                PersonInfoAction.Instance.onReceiveSexAgeCity += onReceiveSexAgeBirthdayCity;
                Loading.ShowTransparent(LoadingKey.Global);
                PersonInfoSender.RequestChangeSexAgeBirthdayCity(sex, age, InputBirthday.value, city);
            }
            else
            {
                InputBirthday.value = newBirthday;
            }
        }
        else if (input == InputCity)
        {
            InputCity.value = InputCity.value.Trim();
            InputCity.value = StringValidEx.TrimEx(InputCity.value);
            var newCity = Singleton<GlobalManager>.Instance.DeleteIllegal(InputCity.value);

            // City follows the same path as birthday, sending the new city with the stored sex,
            // age and birthday.
            if (newCity != city)
            {
                InputCity.value = newCity;
                PersonInfoAction.Instance.onReceiveSexAgeCity += onReceiveSexAgeBirthdayCity;
                Loading.ShowTransparent(LoadingKey.Global);
                PersonInfoSender.RequestChangeSexAgeBirthdayCity(sex, age, Birthy, InputCity.value);
            }
            else
            {
                InputCity.value = newCity;
            }
        }
    }

    /// <summary>
    /// One reply handler serves sex, age, birthday and city changes. On success it reads all four
    /// back from the UI controls, because any of them may have been the one changed, and copies
    /// them into the global player data and the m_true statics.
    /// </summary>
    void onReceiveSexAgeBirthdayCity(int result)
    {
        PersonInfoAction.Instance.onReceiveSexAgeCity -= onReceiveSexAgeBirthdayCity;
        Loading.DismissTransparent();
        if (result == 0)
        {
            age = int.Parse(inputAge.value);
            if (inputAge != null)
            {
                inputAge.value = int.Parse(inputAge.value).ToString();
            }

            // Sex is read from the boy toggle: 1 when it is on and 2 otherwise.
            sex = toggleBoy.value ? 1 : 2;
            labelSex.text = sex == 1 ? Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_MALE") : Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_FEMALE");
            CarRaceGlobal.GlobalData.Instance.PlayerInfo.Age = age;
            city = InputCity.value;
            Birthy = InputBirthday.value;

            PersonInfoData.m_trueAge = age;
            PersonInfoData.m_trueSex = sex;
            PersonInfoData.m_trueCity = InputCity.value;
            PersonInfoData.m_trueBirthy = InputBirthday.value;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Modify_Success"), 2.0f, ToastMark.correct);
        }
        else
        {
            // On failure the age text goes back to the stored value and the toggle that matches
            // the stored sex is switched on again.
            inputAge.value = age.ToString();
            if (sex == 1)
            {
                toggleBoy.value = true;
            }
            else
            {
                toggleGirl.value = true;
            }
        }


    }

    /// <summary>
    /// On success the signature becomes the new defaultText, so later restores use it. On failure
    /// the input returns to the stored signature.
    /// </summary>
    void onReceiveSignature(int result)
    {
        PersonInfoAction.Instance.onReceiveSignature -= onReceiveSignature;
        Loading.DismissTransparent();
        if (result == 0)
        {
            signature = inputSignature.value;
            inputSignature.defaultText = inputSignature.value;
            CarRaceGlobal.GlobalData.Instance.PlayerInfo.Signature = signature;
            PersonInfoData.m_signature = signature;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Modify_Success"), 2.0f, ToastMark.correct);
        }
        else
        {
            inputSignature.value = signature;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("PersonInfo_ModiftyNameFailForInvalidChar"), 2.0f, ToastMark.correct);
        }
    }

    /// <summary>
    /// The lover scene reads the master id and zone from statics, so both are set before entering.
    /// </summary>
    public void GotoLoverRoom()
    {
        if (PlayerInfo.loverData.HaveLover())
        {
            SceneLovers.masterId = this.PlayerInfo.PlayerId;
            SceneLovers.zoneId = this.PlayerInfo.ServerId;
            SceneLovers.EnterLoversScene();
        }
    }

    /// <summary>
    /// The local player goes to the own-pet scene. Other players go to the other-pet scene, which
    /// receives this PlayerInfo and a new PetData.
    /// </summary>
    public void GotoPetRoom()
    {
        if (CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId == PlayerInfo.PlayerId)
        {

            ScenePet scene = SceneManager.Instance.GetScene<ScenePet>(SceneId.Pet);
            SceneManager.Instance.AutoPush(scene, 0, false);
        }
        else
        {
            SceneOtherPet scene = SceneManager.Instance.GetScene<SceneOtherPet>(SceneId.OtherPet);
            scene.thePlayerData = PlayerInfo;
            scene.thePetData = new PetData();
            SceneManager.Instance.AutoPush(scene, 0, false);
        }

    }

    /// <summary>
    /// Confirming installs a done callback by plain assignment, which replaces any earlier one. The
    /// callback clears itself, then writes the new name into PlayerInfo, the input value and
    /// defaultText, and the global player data. Cancelling restores the input.
    /// </summary>
    void changeNameSuccessCallback(MsgBoxEvent e)
    {
        if (e == MsgBoxEvent.OK)
        {
            PersonInfoAction.Instance.onReceiveChangeNickNameDone = (newName) =>
            {
                PersonInfoAction.Instance.onReceiveChangeNickNameDone = null;
                PlayerInfo.PlayerName = inputPlayerName.value = inputPlayerName.defaultText = newName;
                CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerName = newName;
            };

            PersonInfoSender.ChangeNickName(inputPlayerName.value);
        }
        else
        {
            inputPlayerName.value = inputPlayerName.defaultText;
        }
    }


    void changeNameByFirst()
    {
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("NickName_1stTimeChangeDes"), MsgBoxType.OK_CANCEL, changeNameSuccessCallback);
    }

    void changeNameByCard()
    {
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("CheckUseChangeNameCard"), MsgBoxType.OK_CANCEL, changeNameSuccessCallback);
    }

    /// <summary>
    /// A player who has never renamed gets the first-time prompt. Otherwise a rename card is
    /// needed. With no card in the bag, the player is offered a purchase: buying leads to the card
    /// prompt, and cancelling restores the old name.
    /// </summary>
    void changeName()
    {
        if (!CarRaceGlobal.GlobalData.Instance.PlayerInfo.hasRenamed)
        {
            changeNameByFirst();

        }
        else
        {
            var cardCount = PersonInfo_Util.GetBagItemNumber(nickNameCardTemId);
            if (cardCount > 0)
            {
                changeNameByCard();

            }
            else
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("ChangeNickNameTip"), MsgBoxType.OK_CANCEL, (e) =>
                {
                    if (e == MsgBoxEvent.OK)
                    {

                        // 购买成功回调( 直接引导玩家去改昵称 )
                        Action buySucc = changeNameByCard;

                        // 购买取消回调
                        var buyCancel = new Action(() =>
                        {
                            inputPlayerName.value = inputPlayerName.defaultText;
                        });

                        MsgBoxPurchase.CreateGlobalPurchasePropWindow(nickNameCardTemId, null, buyCancel, buySucc);
                    }
                    // 取消（不改名）
                    else
                    {
                        inputPlayerName.value = inputPlayerName.defaultText;
                    }
                });
            }
        }
    }

    /// <summary>
    /// A negative result means invalid characters and a positive result means the name is taken,
    /// and both restore the current name. Zero continues to the rename flow.
    /// </summary>
    void onReceiveCheckNewName(int result)
    {
        PersonInfoAction.Instance.onReceiveCheckNewName -= onReceiveCheckNewName;
        if (result < 0)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("AccountNameHaveErrorChar"), MsgBoxType.OK_ONLY, null);
            inputPlayerName.value = PlayerInfo.PlayerName;
        }
        else if (result > 0)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("AccountNameIsExist"), MsgBoxType.OK_ONLY, null);
            inputPlayerName.value = PlayerInfo.PlayerName;
        }
        else
        {
            changeName();
        }
    }

    /// <summary>
    /// Uses UIToggle.current, so it only works from a toggle callback. The input's collider and its
    /// selection both follow the toggle, and nothing happens unless the object has both components.
    /// </summary>
    public void OnChangeInputBoxColliderEnabled(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        UIInput input = go.GetComponent<UIInput>();
        if (box != null && input != null)
        {
            box.enabled = UIToggle.current.value;
            input.isSelected = UIToggle.current.value;
        }
    }

    /// <summary>
    /// Removes event handlers, destroys the pets and the car logo control, and then frees the
    /// models. Models that came from PersonalShowCache are detached and hidden instead of
    /// destroyed. The close callback runs once, and the suit viewer and lover models are destroyed.
    /// </summary>
    public override void OnRelease()
    {
        CarTable.OnItemChange -= initCarInfo;
        RefitAction.Instance.onReceiveCarIds -= GetCarIdReceive;
        RefitAction.Instance.onReceiveCarInfos -= GetCarReceive;
        PersonInfoAction.Instance.onReceiveOtherRoleBasicInfo -= PersonInfo_Util.OnReceiveOtherRoleBasicInfo;
        PersonInfoAction.Instance.onReceiveOtherRoleRealInfo -= PersonInfo_Util.OnReceiveOtherRoleRealInfo;
        if (_petView != null)
        {
            _petView.OnDestroy();
            _petView = null;
        }

        if (_petLoveView != null)
        {
            _petLoveView.OnDestroy();
            _petLoveView = null;
        }

        if (carLogoViewCtrl != null)
        {
            Destroy(carLogoViewCtrl);
            carLogoViewCtrl = null;
        }
        // 释放展示用汽车模型
        if (!carReadFradFromCache)
        {
            if (carForShowPCar3D != null)
            {
                carForShowPCar3D.OnDestory();
                carForShowPCar3D = null;
            }
        }
        else
        {
            if (carForShowPCar3D != null)
            {
                carForShowPCar3D.BaseObjectInstance.transform.parent = null;
                carForShowPCar3D.BaseObjectInstance.SetActive(false);
                carForShowPCar3D = null;
            }
        }
        // 释放展示用玩家模型
        if (!clotherReadFromCache)
        {
            if (actorBaseGene != null)
            {
                actorBaseGene.OnDestory();
                actorBaseGene = null;
            }
        }
        else
        {
            if (actorBaseGene != null)
            {
                actorBaseGene.BaseObjectInstance.transform.parent = null;
                actorBaseGene.BaseObjectInstance.SetActive(false);
                actorBaseGene = null;
            }
        }
        // 卸载“驾照”prefab
        if (driverDetail != null)
        {
            driverDetail.OnRelease();
        }
        driverDetail = null;

        if (OnClossCallBack != null)
        {
            OnClossCallBack();
            OnClossCallBack = null;
        }

        if (csvc != null)
        {
            GameObject.Destroy(csvc.gameObject);
        }
        DestroyModels();
        base.OnRelease();
    }

    CarSuitShowViewCtrl csvc;

    /// <summary>
    /// Ignores the toggle-off event and any switch while loads are pending. The backgrounds are set
    /// before the first-time None check.
    /// </summary>
    public void OnToggleGameInfo()
    {
        //如果没切换过，不处理
        if (!UIToggle.current.value || cannotClose != 0)
        {
            return;
        }
        BgTexture.gameObject.SetActive(true);
        BGPersonTexture.gameObject.SetActive(true);
        BGCarLogoTexture.gameObject.SetActive(false);
        if (subId == UIPersonInfoWindowSubId.None)
        {
            subId = UIPersonInfoWindowSubId.GameInfo;
            return;
        }
        subId = UIPersonInfoWindowSubId.GameInfo;
    }

    /// <summary>
    /// On a repeat activation the logo list is refreshed with the player's logo ids and a flag for
    /// whether the profile is the local player's.
    /// </summary>
    public void OnToggleCarLogoInfo()
    {
        //如果没切换过，不处理
        if (!UIToggle.current.value || cannotClose != 0)
        {
            return;
        }
        BgTexture.gameObject.SetActive(true);
        BGPersonTexture.gameObject.SetActive(true);
        BGCarLogoTexture.gameObject.SetActive(true);
        if (subId == UIPersonInfoWindowSubId.None)
        {
            subId = UIPersonInfoWindowSubId.CarLogoInfo;
            return;
        }
        subId = UIPersonInfoWindowSubId.CarLogoInfo;
        if (carLogoViewCtrl == null)
        {
            D.LogError("carLogoVC为空");
        }
        else
        {
            carLogoViewCtrl.UpdateAll(PlayerInfo.carLogoIdList, LGUtils.IsPlayerMyself(PlayerInfo));
        }
    }

    public void OnTogglePersonInfo()
    {
        //如果没切换过，不处理
        if (!UIToggle.current.value || cannotClose != 0)
        {
            return;
        }
        BgTexture.gameObject.SetActive(true);
        BGPersonTexture.gameObject.SetActive(true);
        BGCarLogoTexture.gameObject.SetActive(false);
        subId = UIPersonInfoWindowSubId.PersonInfo;
    }


    /// <summary>
    /// A toggle-off or a blocked switch empties the car table. The local player gets full car data,
    /// while other players get id arrays. Handlers are removed before being added so repeated
    /// toggles keep a single subscription.
    /// </summary>
    public void OnToggleCarInfo()
    {
        //如果没切换过，不处理
        if (!UIToggle.current.value || cannotClose != 0)
        {
            CarTable.ItemCount = 0;
            return;
        }
        if (cannotClose != 0) return;
        BgTexture.gameObject.SetActive(false);
        BGCarLogoTexture.gameObject.SetActive(false);
        BGPersonTexture.gameObject.SetActive(false);
        subId = UIPersonInfoWindowSubId.CarInfo;
        Loading.ShowTransparent(LoadingKey.Global);
        if (PlayerInfo.PlayerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId)
        {
            RefitAction.Instance.onReceiveCarInfos -= GetCarReceive;
            RefitAction.Instance.onReceiveCarInfos += GetCarReceive;
            CarSend.RequestCarList();
        }
        else
        {
            RefitAction.Instance.onReceiveCarIds -= GetCarIdReceive;
            RefitAction.Instance.onReceiveCarIds += GetCarIdReceive;

            CarSend.RequestCarIdList(PlayerInfo.PlayerId);
        }
    }

    /// <summary>
    /// The photo wall always has eight slots. Empty slots are drawn as placeholders by
    /// initPhotoInfo until the library reply fills them.
    /// </summary>
    public void OnTogglePhotoInfo()
    {
        //如果没切换过，不处理
        if (!UIToggle.current.value || cannotClose != 0)
        {
            PhotoTable.ItemCount = 0;
            return;
        }
        if (cannotClose != 0) return;
        BgTexture.gameObject.SetActive(false);
        BGCarLogoTexture.gameObject.SetActive(false);
        BGPersonTexture.gameObject.SetActive(false);
        subId = UIPersonInfoWindowSubId.PhotoInfo;
        Loading.ShowTransparent(LoadingKey.Global);
        PhotoTable.ItemCount = 8;
        GetPictureList();
    }

    /// <summary>
    /// Removing the handler before adding it keeps a single subscription, and GetPictureListReceive
    /// removes it again when the reply arrives.
    /// </summary>
    public void GetPictureList()
    {
        RefitAction.Instance.onReceivephotoLibraryInfos -= GetPictureListReceive;
        RefitAction.Instance.onReceivephotoLibraryInfos += GetPictureListReceive;
        PhotoLibrarySend.GetPictureList(PlayerInfo.PlayerId);
    }

    /// <summary>
    /// The three maps are replaced, not merged, and WrapValue rebuilds the visible slots through
    /// initPhotoInfo.
    /// </summary>
    public void GetPictureListReceive(Dictionary<int, string> PhotoLibrary, Dictionary<int, int> PhotoLibraryLike, Dictionary<int, int> likes, int popularity)
    {
        RefitAction.Instance.onReceivephotoLibraryInfos -= GetPictureListReceive;
        this.PhotoLibrary = PhotoLibrary;
        this.PhotoLibraryLike = PhotoLibraryLike;
        this.likes = likes;
        PhotoTable.WrapValue();

        Loading.DismissTransparent();
    }

    /// <summary>
    /// Replaces the stored avatar string and reloads the head texture from it.
    /// </summary>
    public void UpdateAvatar(string Avatar)
    {
        this.PlayerInfo.Avatar = Avatar;
        AvatarUtil.GetAvatarTexture(PlayerInfo.PlayerId, PlayerInfo.Avatar, (SexType)PlayerInfo.Sex, this.PlayerHead);
    }

    /// <summary>
    /// The arrays are parallel by index, and carParts holds five part ids per car. For example, car
    /// 2 takes carParts[10..14], so GetRange throws if fewer than five entries per car are present.
    /// Expired cars are removed walking backward so removals don't shift indexes still to be
    /// visited.
    /// </summary>
    public void GetCarIdReceive(int[] mCarList, int[] end_times, int[] stars, List<int> carParts)
    {
        List<int> mCars = new List<int>(mCarList);

        CarList.Clear();
        for (int i = 0; i < mCars.Count; ++i)
        {
            CarVO item = new CarVO(mCars[i]);
            item.end_time = end_times[i];
            item.starLevel = stars[i];
            item.equipSuitPartIds.Clear();
            item.equipSuitPartIds.AddRange(carParts.GetRange(i * 5, 5));
            CarList.Add(item);
        }
        for (int i = CarList.Count - 1; i >= 0; --i)
        {
            bool isTimeEnd;
            UtilsEx.GetLeftTime(CarList[i].end_time, out isTimeEnd);
            if (isTimeEnd)
            {
                CarList.RemoveAt(i);
            }
        }
        CarList.Sort(Compare);
        carItemCurrentCar = null;
        // SetFirstCar is hooked before ItemCount is set, so it runs when the rebuilt table
        // finishes its first page.
        CarTable.OnLoadFirstPageFinish += SetFirstCar;
        CarTable.ItemCount = CarList.Count;
        Loading.DismissTransparent();
    }

    /// <summary>
    /// Sorts by descending quality and then by descending car id. For example, quality 3 comes
    /// before quality 2, and within equal quality id 20005 comes before 20001.
    /// </summary>
    public static int Compare(CarVO r1, CarVO r2)
    {
        // 先按品质排序
        if (r1.carInfo.m_carQuality != r2.carInfo.m_carQuality)
        {
            return -r1.carInfo.m_carQuality.CompareTo(r2.carInfo.m_carQuality);
        }

        // 同品质再按ID排序
        return -r1.car_id.CompareTo(r2.car_id);
    }

    public void GetCarReceive(System.Collections.Generic.List<CarVO> mCarList)
    {
        // CarList now refers to the received list itself, so removing expired cars also shortens
        // that list.
        CarList = mCarList;
        for (int i = CarList.Count - 1; i >= 0; --i)
        {
            bool isTimeEnd;
            UtilsEx.GetLeftTime(CarList[i].end_time, out isTimeEnd);
            if (isTimeEnd)
            {
                CarList.RemoveAt(i);
            }
        }
        CarTable.OnLoadFirstPageFinish += SetFirstCar;
        carItemCurrentCar = null;

        CarList.Sort(Compare);
        CarTable.ItemCount = CarList.Count;
        Loading.DismissTransparent();

    }



    /// <summary>
    /// 默认高亮第一辆
    /// </summary>
    public void SetFirstCar()
    {
        // Unhooks itself so it runs only once per list load. It reads CarList[0], so it relies on
        // at least one car being listed. Running the item's click delegates fills the detail panel
        // through OnCarItemClick.
        CarTable.OnLoadFirstPageFinish -= SetFirstCar;
        carItemCurrentCar = CarList[0];
        var trans = CarTable.GetItemTranByIndex(0);
        trans.GetComponent<UIToggle>().Set(true);
        EventDelegate.Execute(trans.GetComponent<UIButton>().onClick);
    }
    //初始化相册信息
    private void initPhotoInfo(int index, Transform tagTransform)
    {
        // A filled slot shows its like count, capped as 9999+, and loads the photo texture. This
        // relies on the like map having the same key. An empty slot shows 0 and clears its texture
        // and material, so a recycled row cannot keep an earlier photo.
        if (PhotoLibrary.ContainsKey(index))
        {
            tagTransform.FindChild("LabelName").GetComponent<UILabel>().text = PhotoLibraryLike[index] > 9999 ? "9999+" : PhotoLibraryLike[index].ToString();
            var icon = tagTransform.FindChild("playerHead").GetComponent<UITexture>();
            icon.gameObject.SetActive(true);
            AvatarUtil.GetPhotoLibraryTexture(this.PlayerInfo, PhotoLibrary[index], icon);
        }
        else
        {
            tagTransform.FindChild("LabelName").GetComponent<UILabel>().text = "0";
            var mIcon = tagTransform.FindChild("playerHead").GetComponent<UITexture>();
            mIcon.gameObject.SetActive(false);
            mIcon.mainTexture = null;
            mIcon.material = null;
        }

        // On the local player's profile, slots 3 and 7 get a separate background. OnPhotoClick
        // gates the same two slots behind SVIP status.
        tagTransform.FindChild("SpriteBg").GetComponent<UISprite>().spriteName = (CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId == this.PlayerInfo.PlayerId && (index == 3 || index == 7)) ? "PersonInfoWindow_svipzhaopianqiangtouxiangbg_Background_Normal" : "PersonInfoWindow_zhaopianqiangtouxiangbg_Background_Normal";

        tagTransform.FindChild("SpriteBgADD").gameObject.SetActive(CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId == this.PlayerInfo.PlayerId);

        // Rows are recycled, so the click list is cleared before the delegate carrying this slot
        // index is added. Otherwise handlers would pile up on reused rows.
        tagTransform.GetComponent<UIButton>().onClick.Clear();
        EventDelegate notice = new EventDelegate(this, "OnPhotoClick");
        notice.parameters[0] = new EventDelegate.Parameter(index);
        tagTransform.GetComponent<UIButton>().onClick.Add(notice);
    }
    /// <summary>
    /// A filled slot opens the large viewer. An empty slot does nothing for other players. For the
    /// local player it checks the upload level first, and then requires SVIP for slots 3 and 7 or
    /// offers to open the recharge scene.
    /// </summary>
    void OnPhotoClick(int index)
    {
        if (!PhotoLibrary.ContainsKey(index))
        {
            if (this.PlayerInfo.PlayerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId)
            {
                if (this.PlayerInfo.Level < GlobalConfig.OpenUpLoadPhotoLibLevel)
                {
                    Toast.MakeText(GlobalConfig.OpenUpLoadPhotoLibLevel + Singleton<UIText>.Instance.GetTextValue("级开启"), 2.0f, ToastMark.correct);
                    return;
                }
                if (index == 3 || index == 7)
                {
                    if (this.PlayerInfo.isSvip())
                    {
                        PhotoLibrarySetting.Show(this.PlayerInfo, index, this);
                    }
                    else
                    {
                        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("王爵身份可上传更多的照片，是否前往开通？"), Singleton<UIText>.Instance.GetTextValue("开通王爵"), callback =>
                         {
                             if (callback == MsgBoxEvent.OK)
                             {
                                 Singleton<SceneManager>.Instance.AutoPush(SceneId.Recharge, 6, false);
                             }
                         });
                    }
                }
                else
                {
                    PhotoLibrarySetting.Show(this.PlayerInfo, index, this);
                }
            }
        }
        else
        {
            this.BigPhotoLibrary.gameObject.SetActive(true);
            this.BigPhotoLibrary.Show(this.PlayerInfo, this.PhotoLibrary, this.PhotoLibraryLike, index, this);
        }
    }

    private void initCarInfo(int index, Transform tagTransform)
    {
        // Rows are built from CarList by index, so the list must stay in sync with ItemCount.
        CarVO vo = CarList[index];

        var coolLookMain = tagTransform.Find("TTVCCarCoolLook").GetComponent<TextureTemplateViewCtrl>();
        Singleton<CarSuitConfig>.Instance.SetCoolLookLevelIcon(vo, coolLookMain);

        tagTransform.Find("LabelName").GetComponent<UILabel>().text = vo.CarName;
        tagTransform.Find("toggle").gameObject.SetActive(false);

        string btmName = GarageViewModel.Instance.GetCarRankIconName(vo);

        UISprite RankSprite = tagTransform.Find("SpriteQua").GetComponent<UISprite>();
        RankSprite.spriteName = btmName;


        CarLevelClass CarLevel = vo.carLevel;
        // R1 cars show no level badge. Other levels show the number sprite from the garage view
        // model.
        if (CarLevel == CarLevelClass.R1)
        {

            tagTransform.Find("CarLevel").gameObject.SetActive(false);

        }
        else
        {


            tagTransform.Find("CarLevel").gameObject.SetActive(true);

            string numName = GarageViewModel.Instance.GetCarLevelIconName(CarLevel);

            tagTransform.Find("CarLevel/SpriteNum").GetComponent<UISprite>().spriteName = numName;

        }


        SetCarState(vo, tagTransform);
        var posMain = tagTransform.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();

        bool isTimeEnd;
        UtilsEx.GetLeftTime(vo.end_time, out isTimeEnd);
        // The thumbnail is greyed when the car has expired or is not owned.
        posMain.SetGray = isTimeEnd || !vo.IsHave;
        posMain.SetTextureById(vo.car_id);
        UIButton button = tagTransform.GetComponent<UIButton>();
        button.onClick.Clear();
        EventDelegate notice = new EventDelegate(this, "OnCarItemClick");
        notice.parameters[0] = new EventDelegate.Parameter(vo);
        // Selection is matched by reference to carItemCurrentCar, so a recycled row shows as
        // selected only for the exact object last clicked.
        if ((carItemCurrentCar != null) && (vo == carItemCurrentCar))
        {
            //默认选中
            tagTransform.GetComponent<UIToggle>().Set(true);
        }
        else
        {
            tagTransform.GetComponent<UIToggle>().Set(false);
        }
        button.onClick.Add(notice);

    }

    //设置车辆的时间状态
    private void SetCarState(CarVO carVO, Transform tranItem)
    {
        // Both badges are hidden first. An owned permanent car shows Forever, and an owned timed
        // car that hasn't expired shows its remaining time. Expired or unowned cars show neither
        // badge.
        bool isTimeEnd = false;
        string time = UtilsEx.GetLeftTime(carVO.end_time, out isTimeEnd);
        var tranTime = tranItem.Find("CarTime");
        tranTime.Find("Forever").gameObject.SetActive(false);
        tranTime.Find("LimitCar").gameObject.SetActive(false);

        if (carVO.IsHave)
        {
            if (!carVO.IsTimeLimitCar())
            {
                tranTime.Find("Forever").gameObject.SetActive(true);
                tranTime.Find("Forever/LabelTimeOrCount").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Garage_Forever");
            }
            else if (!isTimeEnd)
            {
                tranTime.Find("LimitCar/LabelTimeOrCount").GetComponent<UILabel>().text = time;
                tranTime.Find("LimitCar").gameObject.SetActive(true);
            }
        }
        else
        {
            if (carVO.IsHave)
            {
                UtilsEx.LogError("get car time state wrong");
            }
        }
    }

    /// <summary>
    /// 车辆列表点击事件
    /// </summary>
    private void OnCarItemClick(CarVO tempCar)
    {
        // The click is remembered so initCarInfo can mark this car again when its row is rebuilt
        // during scrolling. The detail panel is filled from the same car.
        carItemCurrentCar = tempCar;

        Carinfo.SetActive(true);
        Carinfo.transform.FindChild("LabelCarName").GetComponent<UILabel>().text = tempCar.CarName;
        Carinfo.transform.FindChild("SpriteCarrRankIcon").GetComponent<UISprite>().spriteName = GarageViewModel.Instance.GetCarRankIconName(tempCar);
        Carinfo.transform.FindChild("SpriteCarrRankIcon").GetComponent<UISprite>().MakePixelPerfect();
        InitCarLevelIcon(tempCar);
        SetCarState(tempCar, Carinfo.transform);

        Carinfo.transform.FindChild("CarDevicePerformances").GetComponent<CarPerformanceViewCtrl>().Init(tempCar);
        //tempCar.starLevel中站着几个星星，右侧的数字也高亮几个
        for (int i = 0; i < tempCar.starLevel; i++)
        {
            // Star children are named SpriteStar1 to SpriteStar6, and missing ones are skipped.
            // For example, starLevel 4 lights stars 1 to 4, and the next loop dims stars 5 and 6.
            string name = "GridStars/SpriteStar" + (i + 1);
            Transform Child = Carinfo.transform.FindChild(name);
            if (Child != null)
            {
                var light = Child.GetComponent<UISprite>();
                light.spriteName = "GarageScene_xixi_Background_Normal";
            }
        }
        //没达到的星星就灭了
        for (int i = tempCar.starLevel; i < 6; i++)
        {
            string name = "GridStars/SpriteStar" + (i + 1);
            Transform Child = Carinfo.transform.FindChild(name);
            if (Child != null)
            {
                var light = Child.GetComponent<UISprite>();
                light.spriteName = "GarageScene_xixibuk_Background_Normal";
            }
        }

        // The cool-look button shows only when the equipped parts produce a non-empty icon name.
        // Its handler is rebound with the clicked car each time.
        Transform tranCoolLook = Carinfo.transform.Find("SpriteCoolLook");
        string coolLevel = Singleton<CarSuitConfig>.Instance.GetCarCoolLookLevelIconName(tempCar.equipSuitPartIds);
        tranCoolLook.gameObject.SetActive(!string.IsNullOrEmpty(coolLevel));

        UIButton btnCoolLook = tranCoolLook.GetComponent<UIButton>();
        EventDelegate noticeOpenCoolLook = new EventDelegate(this, "OnCheckCarCoolLook");
        noticeOpenCoolLook.parameters[0] = new EventDelegate.Parameter(tempCar);
        btnCoolLook.onClick.Clear();
        btnCoolLook.onClick.Add(noticeOpenCoolLook);

    }

    /// <summary>
    /// Does nothing unless the car's cool look is open. The suit viewer is created asynchronously
    /// once and cached in csvc, and later calls just update it.
    /// </summary>
    void OnCheckCarCoolLook(CarVO tempCar)
    {
        if (tempCar.IsOpenCoolLook)
        {
            if (csvc != null)
            {
                csvc.UpdateView(tempCar.car_id, tempCar.equipSuitPartIds);
            }
            else
            {
                CarSuitShowViewCtrl.ShowCarSuitPrefab(null, (tran) =>
                {
                    csvc = tran.GetComponent<CarSuitShowViewCtrl>();
                    csvc.UpdateView(tempCar.car_id, tempCar.equipSuitPartIds);
                });


            }
        }
    }

    /// <summary>
    /// R1 hides both the class and level sprites. Other levels show both, but only the level sprite
    /// gets a new name.
    /// </summary>
    private void InitCarLevelIcon(CarVO CarVo)
    {
        CarLevelClass CarLevel = CarVo.carLevel;

        UISprite CarClassSprite = Carinfo.transform.FindChild("SpriteCarClass").GetComponent<UISprite>();

        Transform CarLevelSprite = Carinfo.transform.FindChild("SpriteCarLevel");
        if (CarLevel == CarLevelClass.R1)
        {
            CarClassSprite.gameObject.SetActive(false);
            CarLevelSprite.gameObject.SetActive(false);
        }
        else
        {
            CarClassSprite.gameObject.SetActive(true);
            CarLevelSprite.gameObject.SetActive(true);

            string levelName = GarageViewModel.Instance.GetCarLevelIconName(CarLevel);
            CarLevelSprite.GetComponent<UISprite>().spriteName = levelName;
        }

    }

    /// <summary>
    /// Raises the close event.
    /// </summary>
    public void OnClose()
    {
        // Frees the character first. A cached model is detached and hidden, but the field keeps
        // it. The scene is popped only when no loading overlay is showing and cannotClose is zero.
        if (!clotherReadFromCache)
        {
            if (actorBaseGene != null)
            {
                actorBaseGene.OnDestory();
                actorBaseGene = null;
            }
        }
        else if (actorBaseGene != null)
        {
            actorBaseGene.BaseObjectInstance.transform.parent = null;
            actorBaseGene.BaseObjectInstance.SetActive(false);
        }

        DestroyModels();
        if (!Singleton<Loading>.Instance.IsShowing && cannotClose == 0)
        {
            SceneManager.Instance.PopScene();
        }
    }


    /// <summary>
    /// The local player's model comes from PersonalShowCache and sets the cache flag inside its
    /// callback. Other players get a fresh character with the flag cleared. Both paths end in
    /// loadSuitCallBack.
    /// </summary>
    void Load3DModel(string[] clothes, int playerId)
    {
        Loading.ShowTransparent(LoadingKey.Global);
        if (playerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId)
        {
            PersonalShowCache.Instance.GetCurPlayerModel(player =>
            {
                clotherReadFromCache = true;
                loadSuitCallBack(player, null);
            });
        }
        else
        {
            clotherReadFromCache = false;
            ResourcesManager.Instance.Character(clothes, loadSuitCallBack, null, false, false);
        }
    }

    /// <summary> 下载所有需要展示的玩家数据 </summary>
    void LoadModels()
    {
        // Both lover models share one cannotClose increment. The shared counter releases it,
        // re-enables the colliders and starts the animation only when the second model arrives.
        // Both models go to the center anchor.
        cannotClose++;
        Loading.ShowTransparent(LoadingKey.Global);
        int finishLoadOnes = 0;
        Action loadOneFin = () =>
        {
            ++finishLoadOnes;
            if (finishLoadOnes == 2)
            {
                finishLoadOnes = 0;
                D.Log("=================== load models finish");
                cannotClose--;
                closeAllColliders(false);
                PlayAnimation();
                Loading.DismissTransparent();
            }
        };

        DestroyModels();
        Transform leftAnchor = anchorPlayerCenter;
        Transform rightAnchor = anchorPlayerCenter;
        LoadPlayerModel(leftAnchor, PlayerInfo.PlayerClothes, loadOneFin, "left");
        LoadPlayerModel(rightAnchor, PlayerInfo.loverData.loverClothes, loadOneFin, "right");
    }

    /// <summary>
    /// msgEx picks the field that stores the result: text containing "left" goes to playerLeft and
    /// text containing "right" goes to playerRight. The clothes array is normalised by reference
    /// before loading.
    /// </summary>
    void LoadPlayerModel(Transform anchor, string[] clothes, Action callback, string msgEx = "")
    {
        ChangeClothesLogic.IdentityClothes(ref clothes);
        ResourcesManager.Instance.Character(clothes, (cg, o) =>
        {
            if (msgEx.Contains("left")) playerLeft = cg;
            else if (msgEx.Contains("right")) playerRight = cg;

            D.Log("=============== load character " + msgEx + " finish");
            AttachModel(anchor, cg.BaseObjectInstance.transform);
            if (callback != null) callback();
        }, null, false, false);
    }

    /// <summary>
    /// Parents the model, resets its local position, scale and rotation, copies the anchor's layer
    /// for rendering, and activates the model.
    /// </summary>
    void AttachModel(Transform tranAnchor, Transform tranModel)
    {
        if (tranAnchor != null) tranModel.parent = tranAnchor;
        tranModel.localPosition = Vector3.zero;
        tranModel.localScale = Vector3.one;
        tranModel.localEulerAngles = Vector3.zero;
        tranModel.SetLayer(tranAnchor.gameObject.layer);
        tranModel.gameObject.SetActive(true);
    }

    /// <summary>
    /// The left model drives the pair animation and receives the right model as its partner. With
    /// no action name given, the lover data's default act is played.
    /// </summary>
    void PlayAnimation(string actionName = null)
    {
        SetAnimationPlayer(ref aniPlayerLeft, playerLeft);
        AnalsisActs();
        aniPlayerLeft.SetLover(playerRight.BaseObjectInstance);
        aniPlayerLeft.SetCurAnimGroup(AnimationPlayer.AnimationGroup.LoversZone);
        aniPlayerLeft.SetLoversZoneAnimations(PlayerInfo.loverData.loverActsStandBy, PlayerInfo.loverData.loverActsRelex);
        if(string.IsNullOrEmpty(actionName))
        actionName = PlayerInfo.loverData.GetDefaultActName();

        aniPlayerLeft.PlayAnimationByName(actionName);
    }

    /// <summary>
    /// Rebuilds both act lists from the lover acts in PlayerData.Data. Acts whose type is neither 1
    /// nor 2 are ignored.
    /// </summary>
    void AnalsisActs()
    {
        loverActsRelex.Clear();
        loverActsStandBy.Clear();
        actionIds = PlayerData.Data.loverData.LoverActs;
        for (int i = 0; i < actionIds.Count; i++)
        {
            var act = Singleton<LoversActConfig>.Instance.GetItemById(actionIds[i]);
            if (act.type == 1)
            {
                loverActsStandBy.Add(act.resource);
            }
            else if (act.type == 2)
            {
                loverActsRelex.Add(act.resource);
            }
        }
    }

    /// <summary>
    /// Leaves an existing player untouched. Otherwise it reuses the model's AnimationPlayer or adds
    /// one, and does nothing when the model or its instance is missing.
    /// </summary>
    void SetAnimationPlayer(ref AnimationPlayer player, CharacterGenerate cg)
    {
        if (player == null && cg != null && cg.BaseObjectInstance != null)
        {
            player = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
            if (player == null)
            {
                player = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
            }
        }
    }

    void DestroyModels()
    {
        DestroyModel(playerLeft);
        DestroyModel(playerRight);
    }

    /// <summary>
    /// Only models whose instance still exists are destroyed.
    /// </summary>
    void DestroyModel(BaseGenerate bg)
    {
        if (bg != null && bg.BaseObjectInstance != null)
        {
            bg.OnDestory();
        }
        bg = null;
    }

    public bool IsSameSex()
    {
        return PlayerInfo.loverData.loverSex == PlayerInfo.Sex;
    }

    /// <summary>
    /// Frees the car, character and pets the same way OnRelease does, then reloads the window for
    /// the lover's id through Show. HaveLover guards the read of loverId.Value.
    /// </summary>
    public void GotoLoveInfo()
    {
        if (PlayerInfo.loverData.HaveLover())
        {
            if (!carReadFradFromCache)
            {
                if (carForShowPCar3D != null)
                {
                    carForShowPCar3D.OnDestory();
                    carForShowPCar3D = null;
                }
            }
            else
            {
                if (carForShowPCar3D != null)
                {
                    carForShowPCar3D.BaseObjectInstance.transform.parent = null;
                    carForShowPCar3D.BaseObjectInstance.SetActive(false);
                    carForShowPCar3D = null;
                }
            }
            // 释放展示用玩家模型
            if (!clotherReadFromCache)
            {
                if (actorBaseGene != null)
                {
                    actorBaseGene.OnDestory();
                    actorBaseGene = null;
                }
            }
            else
            {
                if (actorBaseGene != null)
                {
                    actorBaseGene.BaseObjectInstance.transform.parent = null;
                    actorBaseGene.BaseObjectInstance.SetActive(false);
                    actorBaseGene = null;
                }
            }
            if (_petView != null)
            {
                _petView.OnDestroy();
                _petView = null;
            }

            if (_petLoveView != null)
            {
                _petLoveView.OnDestroy();
                _petLoveView = null;
            }
            Show(PlayerInfo.loverData.loverId.Value);
        }
    }

    /// <summary>
    /// Unity's overloaded null check catches a destroyed window, and in that case the loaded
    /// instance is discarded. A previous non-cached model is destroyed before the new one is
    /// stored, attached to the stage, given wings, and played once. Then the load count drops.
    /// </summary>
    void loadSuitCallBack(CharacterGenerate cg, object o)
    {
        if (this == null || this.gameObject == null)
        {
            D.LogError("场景已被销毁");
            Destroy(cg.BaseObjectInstance);
            return;
        }
        if (!clotherReadFromCache && actorBaseGene != null)
        {
            actorBaseGene.OnDestory();
            actorBaseGene = null;
        }
        if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
        {
            cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }

        actorBaseGene = cg;

        BgActor.AttachCharactor(actorBaseGene.BaseObjectInstance.transform);

        // 添加翅膀
        if (actorBaseGene != null && actorBaseGene.BaseObjectInstance != null)
        {
            Utils.ShowWingInShotPlace(actorBaseGene, PlayerInfo.PlayerClothes);
            AnimationPlayer ap = actorBaseGene.BaseObjectInstance.GetComponent<AnimationPlayer>();
            if (ap != null)
            {
                ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.PlayerInfo);
                ap.PlayAnimationOnce(null);
            }
        }
        cannotClose--;
        closeAllColliders(false);
        Loading.DismissTransparent();
    }

    /// <summary> 使用缓存的数据加载车辆，若appear内容包括改装并且个人展示中改装的数据不同则要重新下载 </summary>
    /// <param name="carId">要加载的车辆ID</param>
    void LoadModel(int carId)
    {
        // The cached car is used when the id matches the local player's current car and the part
        // lists match: every part is contained in the other list and the counts are equal. For
        // example, parts [1,2] against [1,2,3] differ in count and trigger a fresh load.
        Loading.ShowTransparent(LoadingKey.Global);
        if (carId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar.car_id 
            && PlayerInfo.currentCar.equipSuitPartIds.All(CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar.equipSuitPartIds.Contains)
			&& PlayerInfo.currentCar.equipSuitPartIds.Count==CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar.equipSuitPartIds.Count)
        {
            carReadFradFromCache = true;
            PersonalShowCache.Instance.GetCurCarModel((bg,o) =>
            {
                this.LoadCarCallBack(bg,o);
            });
        }
        else
        {
            carReadFradFromCache = false;
            CarGenerate.getInstance().LoadModifyCar(carId, PlayerInfo.currentCar.equipSuitPartIds,true,(bg,o) =>
            {
                this.LoadCarCallBack(bg, o);
            },false,-1,carId);
        }
    }

    /// <summary> 将模型放于展示台上并播放特效 </summary>
    void LoadCarCallBack(BaseGenerate bg,object o)
    {
        // A destroyed window discards the loaded car and drops the overlay. Otherwise any earlier
        // car is destroyed immediately, the new one is switched off and on, attached to the stage,
        // and given lights. Then the load count drops.
        if (this == null || this.gameObject == null)
        {
            D.LogError("场景已被销毁");
            Destroy(bg.BaseObjectInstance);
            Loading.DismissTransparent();
            return;
        }
        if (carForShowPCar3D != null)
        {
            DestroyImmediate(carForShowPCar3D.BaseObjectInstance);
            carForShowPCar3D = null;
        }
		bg.BaseObjectInstance.SetActive(false);
        bg.BaseObjectInstance.SetActive(true);
        carForShowPCar3D = bg;

        BgActor.AttachCar(bg.BaseObjectInstance);
        bg.BaseObjectInstance.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
        cannotClose--;
        var carView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
        if(carView!=null)
        {
            Utils.LoadCarLight(carView);
            Utils.LoadCarRearLamp(carView);
            Utils.ChangeCarWithPRS(carView,1f);
        }
        closeAllColliders(false);
        Loading.DismissTransparent();
    }

    /// <summary>
    /// true always disables the close colliders. false enables them only when no load is pending.
    /// Null entries are skipped.
    /// </summary>
    void closeAllColliders(bool temp)
    {
        if (!temp && cannotClose != 0)
        {
            return;
        }
        for (int i = 0; i < CloseColliders.Length; i++)
        {
            if (CloseColliders[i] != null)
                CloseColliders[i].enabled = !temp;
        }
    }
    public void OnBtnHeadClick()
    {
        // Opens the avatar settings for the shown player.
        AvatarSetting.Show(PlayerInfo);
    }

    /// <summary>
    /// Static, so the last shown id is shared by every window instance and survives between
    /// openings.
    /// </summary>
    static int showPlayerID = -1;

    /// <summary>
    /// The config is parsed as entries separated by semicolons, each holding lower:upper:title with
    /// inclusive bounds. The first match wins and no match returns empty. For example,
    /// "0:99:A;100:999:B" with 150 returns B. An entry with fewer than three fields or non-numeric
    /// bounds throws.
    /// </summary>
    string GetPopularityTitle(int Popularity)
    {
        string popularity = GlobalConfig.PopularityEvaluate;
        string[] parts = popularity.Split(';');
        if (parts != null && parts.Length > 0)
        {
            for (int i = 0; i < parts.Length; ++i)
            {
                string[] part = parts[i].Split(':');
                int lower = int.Parse(part[0]);
                int upper = int.Parse(part[1]);
                string title = part[2];
                if (Popularity >= lower && Popularity <= upper)
                {
                    return title;
                }
            }
        }
        return string.Empty;
    }

    public void OnClickClub()
    {
        // The entrance is hidden when the club fails to open.
        if (!Singleton<HeroPluginBridge>.Instance.ShowClub())
        {
            _enClub.gameObject.SetActive(false);
        }
    }
}
