/*
 * Shows a popup for one carport: the parked car and its driver in 3D, driver name, car score,
 * friendship, park time, income and total glamour. Action buttons depend on whether the local
 * player owns the carport (isOwner) or the parked car (isRoler). CreateGrabParkingCarInfo loads
 * the prefab and sets Info, which runs updateUI and starts loading the 3D car and character. Each
 * button sends a server request with a one-shot handler on GrabParkingAction. Handlers either
 * close the popup or zero the reward and redraw the buttons. OnDestroy removes every handler and
 * destroys the loaded models.
 */
using UnityEngine;
using Glow11;

public class UIGrabParkingCarInfo : UIBase
{
    public UIGrid gridBottom;
    public UIButton btnAddAd;
    public UIButton btnClean;
    public UIButton btnGrab;
    public UIButton btnRemove;
    public UIButton btnIncome;

    public UILabel labelPlayerName;
    public UILabel labelLv;
    public UILabel labelCarName;
    public UILabel labelScore;
    public UISprite spriteFriendShip;
    public UILabel labelFriendShip;
    public UIButton btnAddFriend;
    public UILabel labelParkTime;
    public UILabel labelIncomeType;
    public UILabel labelIncome;
    public UILabel labelExtraIncome;
    public UIPlayTween tweenCancel;
    public UILabel labelGlamour;

    public GameObject conPersonCar3D;
    public GameObject conExtraHelp;
    public UILabel labelExtraHelp;

    /// <summary>
    /// Sum of the base glamour of the driver's appearance items. It is computed in updateUI and
    /// used by OnExtraHelp.
    /// </summary>
    private int _totalGlamour;

    private GPDataCarport _cpInfo;
    public GPDataCarport Info
    {
        get { return _cpInfo; }
        set
        {
            _cpInfo = value;
            updateUI();
        }
    }

    public ShotPlace shotPlace_PersonCar;
    private BaseGenerate carForShowPCar3D;
    private CharacterGenerate personForShowPCar3D;

    private static string _path = "UIPrefabs/GrabParking/GrabParkingCarInfo";
    /// <summary>
    /// 生成对象
    /// </summary>
    public static void CreateGrabParkingCarInfo(GPDataCarport carport)
    {
        // Info is assigned inside the load callback, so updateUI runs only once the prefab
        // instance exists.
        Singleton<ResourcesManager>.Instance.CreatBase(_path, delegate (BaseGenerate bg, object extra)
        {
            bg.BaseObjectInstance.GetComponent<UIGrabParkingCarInfo>().Info = carport;
            bg.BaseObjectInstance.transform.localScale = Vector3.one;
        });
    }

    #region 主流程
    /// <summary>
    /// Removes all six response handlers, so a reply arriving after the popup is gone does not run
    /// against destroyed widgets. Models are destroyed with zero delay.
    /// </summary>
    void OnDestroy()
    {
        receiveCleanCarportRemove();
        receiveGetCarportRewardRemove();
        receiveGetCarRewardRemove();
        receiveRemoveCarRemove();
        receiveSnatchCarRemove();
        receiveStickCardRemove();

        if (carForShowPCar3D != null)
        {
            carForShowPCar3D.OnDestory(0f);
            carForShowPCar3D = null;
        }

        if (personForShowPCar3D != null)
        {
            personForShowPCar3D.OnDestory(0f);
            personForShowPCar3D = null;
        }
    }

    void close()
    {
        // Closing plays the cancel tween, while OnClose destroys the object directly.
        tweenCancel.Play(true);
    }

    void selectCar(int carId)
    {
        close();
    }

    // 更新改变的UI
    void updateChangeUI()
    {
        // Button rules, for example. As owner, only Remove and Income show. With the local
        // player's car parked on a friend's carport, Income shows, plus Clean when the carport is
        // dirty. With a third player's car, Grab shows, Clean shows if the carport is dirty, and
        // AddAd shows when cardId is 0 or below.
        bool isOwner = _cpInfo.ownerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        bool isRoler = _cpInfo.roleId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        btnAddAd.gameObject.SetActive(!isOwner && !isRoler && _cpInfo.cardId <= 0);
        btnClean.gameObject.SetActive(!isOwner && !_cpInfo.isClean);
        btnGrab.gameObject.SetActive(!isRoler && !isOwner);
        btnRemove.gameObject.SetActive(isOwner);
        btnIncome.gameObject.SetActive(isOwner || isRoler);
        // The set of visible buttons changes, so the grid is laid out again.
        gridBottom.repositionNow = true;

        // For both owner and car holder, the income label shows cpReward.
        labelIncome.text = _cpInfo.cpReward.ToString();
    }

    void updateUI()
    {
        //添加3D显示人和车
        dealOtherPersonInfoForShowPCar3D();

        // 更新变动
        updateChangeUI();

        bool isOwner = _cpInfo.ownerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        bool isRoler = _cpInfo.roleId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        labelPlayerName.text = _cpInfo.roleName;
        GrabParkingCarHelper helper = new GrabParkingCarHelper(_cpInfo.carId);
        labelCarName.text = helper.getCarName();
        labelScore.text = _cpInfo.carScore.ToString();
        // A friend driver shows the friendship value. A stranger gets the add-friend button. The
        // local player's own car shows neither.
        if (FriendManager.GetInstance().checkIsFriend(_cpInfo.roleId))
        {
            spriteFriendShip.gameObject.SetActive(true);
            labelFriendShip.text = FriendManager.GetInstance().getFriendVO(_cpInfo.roleId).friendShip.ToString();
            btnAddFriend.gameObject.SetActive(false);
        }
        else if (!isRoler)
        {
            spriteFriendShip.gameObject.SetActive(false);
            labelFriendShip.text = string.Empty;
            btnAddFriend.gameObject.SetActive(true);
        }
        else
        {
            spriteFriendShip.gameObject.SetActive(false);
            labelFriendShip.text = string.Empty;
            btnAddFriend.gameObject.SetActive(false);
        }
        labelParkTime.text = GrabParkingCommon.CarportTimeStr(_cpInfo.parkTime);
        labelIncomeType.text = Singleton<UIText>.Instance.GetTextValue(isOwner ? "GrabParking_CarportIncome" : "GrabParking_CarIncome");
        labelExtraIncome.text = _cpInfo.incGlamour.ToString();

        //计算收益
        int[] personAppear;
        // Zero ids are skipped, and each other template id adds its item's base glamour. Example:
        // ids 0, A and B with base glamour 5 and 7 give a total of 12.
        personAppear = Utils.AnalyzeApearStringSuitToId(_cpInfo.appearString, _cpInfo.roleSex);
        _totalGlamour = 0;
        if (null != personAppear)
        {
            for (int i = 0; i < personAppear.Length; i++)
            {
                if (0 == personAppear[i])
                {
                    continue;
                }
                MallItemVo item = ShopDataManager.GetInstance().GetItemInfoByTemplateId(personAppear[i]);
                int glamour = item.Template_BaseGlamour;
                _totalGlamour += glamour;
            }
        }
        labelGlamour.text = _totalGlamour.ToString();
    }
    #endregion

    #region OnClick
    public void OnClose()
    {
        Destroy(gameObject);
    }

    public void OnAddAd()
    {
        requestStickCard();
    }

    public void OnClean()
    {
        requestCleanCarport();
    }

    public void OnGrab()
    {
        requestSnatchCar();
    }

    public void OnRemove()
    {
        requestRemoveCar();
    }

    public void OnIncome()
    {
        // The owner collects the carport's income. Anyone else reaching this button collects the
        // car's reward.
        bool isOwner = _cpInfo.ownerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        if (isOwner)
        {
            requestGetCarportReward();
        }
        else
        {
            requestGetCarReward();
        }
    }

    public void OnAddFriend()
    {
        FriendUtily.Instance.AddFriend(_cpInfo.roleId, null, -100);
    }

    public void OnExtraHelp()
    {
        // The help text shows the glamour factor for the current total, the next glamour
        // threshold, and that threshold's factor.
        int nextGlamour = GrabParkingGlamourHelper.Instance.GetNextGlamour(_totalGlamour);

        labelExtraHelp.text = string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_GlamourIncomeHelp"), GrabParkingGlamourHelper.Instance.GetGlamourFactor(_totalGlamour), nextGlamour, GrabParkingGlamourHelper.Instance.GetGlamourFactor(nextGlamour));
        conExtraHelp.SetActive(true);
    }

    public void OnExtraHelpBg()
    {
        conExtraHelp.SetActive(false);
    }
    #endregion

    #region 逻辑请求
    // 撤回车
    private void requestRemoveCar()
    {
        // Same pattern in every request below: show network loading, drop any earlier handler so
        // only one is subscribed, subscribe, then send.
        Loading.ShowForNet();
        receiveRemoveCarRemove();
        GrabParkingAction.Instance.onReceiveRemoveCar += receiveRemoveCarOk;
        GrabParkingSender.RequestRemoveCar(_cpInfo.cpId);
    }
    private void receiveRemoveCarRemove()
    {
        GrabParkingAction.Instance.onReceiveRemoveCar -= receiveRemoveCarOk;
    }
    private void receiveRemoveCarOk()
    {
        receiveRemoveCarRemove();
        Loading.DismissSimple();

        close();
    }

    // 整理车位
    private void requestCleanCarport()
    {
        Loading.ShowForNet();
        receiveCleanCarportRemove();
        GrabParkingAction.Instance.onReceiveCleanCarport += receiveCleanCarportOk;
        GrabParkingSender.RequestCleanCarport(_cpInfo.ownerId, _cpInfo.cpId);
    }
    private void receiveCleanCarportRemove()
    {
        GrabParkingAction.Instance.onReceiveCleanCarport -= receiveCleanCarportOk;
    }
    private void receiveCleanCarportOk(int income)
    {
        receiveCleanCarportRemove();
        Loading.DismissSimple();

        close();
    }

    // 获取车位收益
    private void requestGetCarportReward()
    {
        Loading.ShowForNet();
        receiveGetCarportRewardRemove();
        GrabParkingAction.Instance.onReceiveGetCarportReward += receiveGetCarportRewardOk;
        GrabParkingSender.RequestGetCarportReward(_cpInfo.cpId);
    }
    private void receiveGetCarportRewardRemove()
    {
        GrabParkingAction.Instance.onReceiveGetCarportReward -= receiveGetCarportRewardOk;
    }
    private void receiveGetCarportRewardOk(int income)
    {
        receiveGetCarportRewardRemove();
        Loading.DismissSimple();

        // After collection, the reward is zeroed locally and only the changing parts are redrawn,
        // and the popup stays open.
        _cpInfo.cpReward = 0;
        updateChangeUI();
    }

    // 获取车的代币
    private void requestGetCarReward()
    {
        Loading.ShowForNet();
        receiveGetCarRewardRemove();
        GrabParkingAction.Instance.onReceiveGetCarReward += receiveGetCarRewardOk;
        GrabParkingSender.RequestGetCarReward(_cpInfo.carId);
    }
    private void receiveGetCarRewardRemove()
    {
        GrabParkingAction.Instance.onReceiveGetCarReward -= receiveGetCarRewardOk;
    }
    private void receiveGetCarRewardOk(int income)
    {
        receiveGetCarRewardRemove();
        Loading.DismissSimple();

        // The car reward is also stored in cpReward, so zeroing it updates the same income label.
        _cpInfo.cpReward = 0;
        updateChangeUI();
    }

    // 获取车位上盖卡片
    private void requestStickCard()
    {
        Loading.ShowForNet();
        receiveStickCardRemove();
        GrabParkingAction.Instance.onReceiveStickCard += receiveStickCardOk;
        // Sends the carport owner's id and name, the carport id, and the parked car's role id.
        GrabParkingSender.RequestStickCard(_cpInfo.ownerId, GrabParkingCommon.GetFriendName(_cpInfo.ownerId), _cpInfo.cpId, _cpInfo.roleId);
    }
    private void receiveStickCardRemove()
    {
        GrabParkingAction.Instance.onReceiveStickCard -= receiveStickCardOk;
    }
    private void receiveStickCardOk()
    {
        receiveStickCardRemove();
        Loading.DismissSimple();

        close();
    }

    // 抢停车位
    private void requestSnatchCar()
    {
        Loading.ShowForNet();
        receiveSnatchCarRemove();
        GrabParkingAction.Instance.onReceiveSnatchCarport += receiveSnatchCarOk;
        GrabParkingSender.RequestSnatchCarportFirst(_cpInfo.ownerId, GrabParkingCommon.GetFriendName(_cpInfo.ownerId), _cpInfo.cpId);
    }
    private void receiveSnatchCarRemove()
    {
        GrabParkingAction.Instance.onReceiveSnatchCarport -= receiveSnatchCarOk;
    }
    /// <summary>
    /// A successful first snatch step opens the choose-car window in Grab mode for this carport,
    /// and this popup then closes.
    /// </summary>
    private void receiveSnatchCarOk()
    {
        receiveSnatchCarRemove();
        Loading.DismissSimple();

        UIGrabParkingChooseCar.CreateGrabParkingChooseCar(GrabParkingChooseCarType.Grab, null, _cpInfo);
        close();
    }
    #endregion

    #region 更新3D车和人
    /// <summary>
    /// 处理额外人信息
    /// </summary>
    private void dealOtherPersonInfoForShowPCar3D()
    {
        string[] personAppear = new string[21];
        personAppear = Utils.AnalyzeApearStringSuit(_cpInfo.appearString, _cpInfo.roleSex);
        // The parsed appearance array is passed by ref, so IdentityClothes may replace or change
        // it before the character is built from it.
        ChangeClothesLogic.IdentityClothes(ref personAppear);
        dealPersonInfoForShowPCar3D(_cpInfo.carId, personAppear);
    }

    /// <summary>
    /// 处理3D显示car和人的信息(车展)
    /// </summary>
    private void dealPersonInfoForShowPCar3D(int carId, string[] personAppear)
    {
        conPersonCar3D.SetActive(true);
        // Each model is loaded only once per popup, so assigning Info again keeps the existing car
        // and character. Every load shows a loading indicator, and its callback dismisses it.
        if (null == carForShowPCar3D)
        {
            Loading.ShowSimple();
            string carPath = CarGenerate.GetCarPath(carId, true);
            CarGenerate.getInstance().LoadCar(carId, true, createCarForShowPCar3D, false, -1, carId);
        }

        if (null == personForShowPCar3D)
        {
            Loading.ShowSimple();
            // The appearance array is passed a second time as the extra argument, so the callback
            // receives it as o.
            Singleton<ResourcesManager>.Instance.Character(personAppear,
                                                           createCharacterForShowPCar3D,
                                                           personAppear);
        }
    }

    /// <summary>
    /// 响应创建车展示list的代码
    /// </summary>
    /// <param name="bg"></param>
    /// <param name="o"></param>
    private void createCarForShowPCar3D(BaseGenerate bg, object o)
    {
        // The model is parented to the shot place when one is set. It is then moved to the MiniMap
        // layer, so only cameras that render that layer show it.
        if (null != shotPlace_PersonCar)
        {
            bg.BaseObjectInstance.transform.parent = shotPlace_PersonCar.transform;
        }

        NGUITools.SetLayer(bg.BaseObjectInstance,
                           LayerMask.NameToLayer("MiniMap"));

        // The model gets a fixed local placement and a uniform scale of 360 inside the shot place.
        bg.BaseObjectInstance.transform.localPosition = new Vector3(220f,
                                                                    -60,
                                                                    -80f);
        bg.BaseObjectInstance.transform.localScale = new Vector3(360f, 360f, 360f);
        bg.BaseObjectInstance.transform.localRotation = Quaternion.Euler(Vector3.one);
        carForShowPCar3D = bg;
        Loading.DismissSimple();
    }

    /// <summary>
    /// 响应创建人物展示list的Action
    /// </summary>
    /// <param name="cg"></param>
    /// <param name="o"></param>
    private void createCharacterForShowPCar3D(CharacterGenerate cg, object o)
    {
        if (null != shotPlace_PersonCar)
        {
            cg.BaseObjectInstance.transform.parent = shotPlace_PersonCar.transform;
        }

        NGUITools.SetLayer(cg.BaseObjectInstance,
                           LayerMask.NameToLayer("MiniMap"));

        cg.BaseObjectInstance.transform.localPosition = new Vector3(-179f,
                                                                    -101f,
                                                                    52f);
        cg.BaseObjectInstance.transform.localScale = new Vector3(360f, 360f, 360f);
        cg.BaseObjectInstance.transform.localRotation = Quaternion.Euler(new Vector3(1.5f, -38.5f, 0f));

        // o is the appearance array from the load call. ShowWingInShotPlace uses it for the wing
        // display.
        string[] appear = o as string[];
        Utils.ShowWingInShotPlace(cg, appear);

        // An AnimationPlayer is added if the model lacks one, then set to the main-scene animation
        // group.
        AnimationPlayer animPlayer = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
        if (null == animPlayer)
        {
            animPlayer = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        animPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, false);
        personForShowPCar3D = cg;
        Loading.DismissSimple();
    }
    #endregion
}
