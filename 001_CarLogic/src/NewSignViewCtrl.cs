/*
 * Runs the monthly sign-in screen. On enable it subscribes to three callbacks on the
 * NewSignViewModel singleton. It then either asks the server for state or replays the cached
 * state, and from that state it builds the header, the strip of cumulative awards and a wrap table
 * of daily cells. After the table's first page loads, it sends an automatic sign for today if
 * today is unsigned. Clicking a past unsigned cell stores dayOfResign, which OnShowRepairView
 * later uses for a paid re-sign. Every request shows the shared loading overlay, and the response
 * handlers dismiss it.
 */
using System;
using UnityEngine;
using Assets.Scripts.Custom.Utils;

public class NewSignViewCtrl : MonoBehaviour
{
    [SerializeField]
    private UILabel labelDay;

    [SerializeField]
    private UILabel labelDes;

    /// <summary>
    /// Parent of the cloned award items. UpdateAwardEx reads its children by position, so their
    /// order must match totalSignAwardList.
    /// </summary>
    [SerializeField]
    private UIGrid gridAwardEx;

    [SerializeField]
    private UIProgressBar proBar;

    [SerializeField]
    private Transform anchorLeft;

    [SerializeField]
    private Transform anchorRight;

    /// <summary>
    /// InitAwardEx clones this once per cumulative award and names each clone after its list index,
    /// which OnClickTotalAwardItem parses back.
    /// </summary>
    [SerializeField]
    private GameObject gObjTemplateAwardEx;

    /// <summary>
    /// Recycles the daily cells. OnItemChange fills a cell for a zero-based day index, and
    /// GetIndexOfItem and GetItemTranByIndex map between cells and indices.
    /// </summary>
    [SerializeField]
    private UIWrapTable wrapTable;

    // item的详情界面
    [SerializeField]
    private ItemViewCtrl itemDetailVC;

    // 是否使用本地数据
    [SerializeField]
    private bool isUseLocalData = false;

    // 新手指引tip
    Tip tipPve;
    // 记录点击补签时，具体是哪一天
    int dayOfResign = -1;

    /// <summary>
    /// Subscribing here and again in OnEnable adds no duplicates, because InitDelegate removes each
    /// handler before it adds it.
    /// </summary>
    void Awake()
    {
        InitDelegate();
    }

    void OnEnable()
    {
        InitDelegate();
        // The pop-ups are paused under this scene's id, and OnDisable resumes them with the same
        // key.
        PvpInvitationAlert.Pause(SceneId.NewSign.ToString());
        UIInvitationAlert.Pause(SceneId.NewSign.ToString());
        SceneLovers.Pause(SceneId.NewSign.ToString());
        // Step 5 of the PVE focus tip triggers DataAmbush events here, in OnClose and in
        // OnShowSignAward.
        tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
        if (tipPve.CurStep == 5)
        {
            DataAmbush.OnEvent(AmbushEvent.SignAppear);
        }
        GarageViewModel.Instance.IsReceiveNewCarEvent = true;
        wrapTable.OnItemChange = OnItemChange;
        // This handler clears itself, so the automatic sign runs only after the first page load
        // that follows this enable. With local data the sign is triggered by the delayed call
        // below instead.
        wrapTable.OnLoadFirstPageFinish = () =>
        {
            wrapTable.OnLoadFirstPageFinish = null;
            if (!isUseLocalData)
            {
                OnShowSignAward();
            }
        };
        // When the flag is set, state comes from the server and OnResponseNewSignState later
        // dismisses the overlay. Otherwise the cached model data is replayed at once through the
        // callback, which InitDelegate has just made non-null.
        if (NewSignViewModel.Instance.ShouldRequestNewSignStatue)
        {
            // 请求界面的基本数据
            ShowLoading();
            NewSignViewModel.Instance.RequestNewSignState();
        }
        else
        {
            NewSignViewModel.Instance.callbackOfSignState();
        }
        if (isUseLocalData)
        {           
            // In local-data mode, test data is filled at 0.5 s, which fires
            // OnResponseNewSignState, and the sign flow runs at 1.5 s so it finds the list already
            // filled.
            GlobalDelegate.Instance.View.CallDelay(() =>
            {
                NewSignViewModel.Instance.TestGetAllAData();
            }, 0.5f);
            GlobalDelegate.Instance.View.CallDelay(() =>
            {
                OnShowSignAward();
            }, 1.5f);
        }
    }

    void OnDisable()
    {
        PvpInvitationAlert.Resume(SceneId.NewSign.ToString());
        UIInvitationAlert.Resume(SceneId.NewSign.ToString());
        SceneLovers.Resume(SceneId.NewSign.ToString());
        // Unsubscribing keeps model replies from reaching this view while it is hidden.
        NewSignViewModel.Instance.callbackOfSignState -= OnResponseNewSignState;
        NewSignViewModel.Instance.callbackOfTotalSignAward -= OnResponseGetTotalSignAward;
        NewSignViewModel.Instance.callbackOfSign -= OnResponseSign;
    }

    void InitDelegate()
    {
        NewSignViewModel.Instance.callbackOfSignState -= OnResponseNewSignState;
        NewSignViewModel.Instance.callbackOfTotalSignAward -= OnResponseGetTotalSignAward;
        NewSignViewModel.Instance.callbackOfSign -= OnResponseSign;
        NewSignViewModel.Instance.callbackOfSignState += OnResponseNewSignState;
        NewSignViewModel.Instance.callbackOfTotalSignAward += OnResponseGetTotalSignAward;
        NewSignViewModel.Instance.callbackOfSign += OnResponseSign;
    }

    // 点击关闭
    public void OnClose()
    {
        if (tipPve.CurStep == 5)
        {
            DataAmbush.OnEvent(AmbushEvent.CloseSignPage);
        }
        Singleton<SceneManager>.Instance.PopScene();
    }

    public void OnReleaseTotalAwardItem()
    {
        itemDetailVC.gameObject.SetActive(false);
    }

    // 点击总奖励
    public void OnClickTotalAwardItem(Transform tran)
    {
        // InitAwardEx names each award clone with its index, so a clone with any other name would
        // make int.Parse throw.
        int index = int.Parse(tran.gameObject.name);
        SignExAwardData totalSignAwardData = NewSignViewModel.Instance.totalSignAwardList[index];
        // An award can be claimed when it has not been taken and enough days are signed; for
        // example needDays 10 with hadSignDays 12 qualifies. A claimed or still-locked award opens
        // the detail view instead.
        if (!totalSignAwardData.HadGet && totalSignAwardData.needDays <= NewSignViewModel.Instance.hadSignDays)
        {
            ShowLoading();
            // The reply arrives through OnResponseGetTotalSignAward, which dismisses the loading
            // overlay.
            NewSignViewModel.Instance.RequestTotalSignAward(totalSignAwardData.needDays);
            if (isUseLocalData)
            {
                GlobalDelegate.Instance.View.CallDelay(() =>
                {
                    NewSignViewModel.Instance.TestAwardSign(0, totalSignAwardData.needDays);
                }, 1.5f);
            }
        }
        else
        {
            // 显示详情界面
            SignData signData = new SignData(totalSignAwardData.id, totalSignAwardData.day, totalSignAwardData.count, 1, 1);
            // The re-sign panel applies only to daily cells, so it is hidden for award details.
            itemDetailVC.transform.Find("Resign").gameObject.SetActive(false);
            itemDetailVC.UpdateAllUI(signData.id, signData.count, signData.day);
            itemDetailVC.transform.gameObject.SetActive(true);
        }
    }

    public void OnCloseItemDetailView()
    {
        itemDetailVC.transform.Find("Resign").gameObject.SetActive(false);
        itemDetailVC.transform.gameObject.SetActive(false);
    }

    // 具体是哪一好，信息是什么
    void OnItemChange(int index, Transform tran)
    {
        SignData signData = NewSignViewModel.Instance.signDataList[index];
        // The index is zero-based, so the label shows index + 1 as the day number.
        tran.Find("LabelDay").GetComponent<UILabel>().text = (index + 1).ToString();
        tran.Find("SpriteMask").gameObject.SetActive(signData.hadSign);
        // The sign effect starts hidden. OnResponseSign turns it on during an automatic sign.
        tran.Find("Effect").gameObject.SetActive(false);
        // 过去的日子没签到则显示补签效果
        bool isShowRepairEffect = !signData.hadSign && (index + 1) < NewSignViewModel.Instance.curDayOfMonth;
        tran.Find("SpriteRepair").gameObject.SetActive(isShowRepairEffect);
        ItemViewCtrl itemCtrl = tran.GetComponent<ItemViewCtrl>();
        itemCtrl.UpdateAllUI(signData.id, signData.count, signData.day);
        // Forever items show a badge in place of the time/count label.
        tran.Find("SpriteForever").gameObject.SetActive(itemCtrl.IsForeverItem());
        tran.Find("LabelTimeOrCount").gameObject.SetActive(!itemCtrl.IsForeverItem());
        GameObject spriteDoubleObj = tran.Find("SpriteDouble").gameObject;
        // A positive vipLevelToDouble shows a badge whose text formats that level into the
        // NewSignPre_Double template.
        spriteDoubleObj.SetActive(signData.vipLevelToDouble > 0);
        if (signData.vipLevelToDouble > 0)
        {
            string templateStr = Singleton<UIText>.Instance.GetTextValue("NewSignPre_Double");
            string labelContent = String.Format(templateStr, signData.vipLevelToDouble);
            spriteDoubleObj.transform.Find("Label").GetComponent<UILabel>().text = labelContent;
        }
        UIEventListener eventListener = UIEventListener.Get(tran.gameObject);
        // The click handler is set on every refresh, so a recycled cell always routes to
        // OnSignItemClick.
        eventListener.onClick = OnSignItemClick;
    }

    void OnSignItemClick(GameObject go)
    {
        Transform tran = go.transform;
        // The index is asked from the wrap table because a recycled transform stands for different
        // days over time.
        int i = wrapTable.GetIndexOfItem(tran);
        SignData signData = NewSignViewModel.Instance.signDataList[i];
        // This is the same rule as the repair marker in OnItemChange: only past, unsigned days
        // offer a re-sign.
        if (!signData.hadSign && (i + 1) < NewSignViewModel.Instance.curDayOfMonth)
        {
            // Stored as a 1-based day for OnShowRepairView. It holds the last qualifying day that
            // was clicked.
            dayOfResign = i+1;
            itemDetailVC.transform.Find("Resign").gameObject.SetActive(true);
            // The cost comes from repairSignMoneyType and repairSignMoneyCount, which the model
            // refreshes on every sign reply.
            string iconName = UtilsEx.GetIconNameByType((MoneyType)NewSignViewModel.Instance.repairSignMoneyType);
            itemDetailVC.transform.Find("Resign/SpriteIcon").GetComponent<UISprite>().spriteName = iconName;
            itemDetailVC.transform.Find("Resign/LabelCount").GetComponent<UILabel>().text = NewSignViewModel.Instance.repairSignMoneyCount.ToString();
        }
        else
        {
            itemDetailVC.transform.Find("Resign").gameObject.SetActive(false);
        }
        itemDetailVC.UpdateAllUI(signData.id, signData.count, signData.day);
        itemDetailVC.transform.gameObject.SetActive(true);
    }

    // 点击想起补签的具体一天时显示的界面
    public void OnShowRepairView()
    {
        // Below resignVipLevel the player only sees a toast naming the required level, and no
        // request is sent.
        int vipLevel = (int)PlayerData.Data.VipLevel;
        if (vipLevel < NewSignViewModel.Instance.resignVipLevel)
        {
            string templateStr = Singleton<UIText>.Instance.GetTextValue("Ability_to_sign_up");
            string contensStr = String.Format(templateStr, NewSignViewModel.Instance.resignVipLevel.ToString());
            Toast.MakeText(contensStr, 2f, ToastMark.correct);
        }
        else
        {
            // The day is copied to a local, so the request uses the day captured now even if
            // dayOfResign changes before onSuccess runs.
            int day = dayOfResign;
            System.Action onSuccess = () =>
            {
                ShowLoading();
                // isResign 1 marks a paid re-sign, so OnResponseSign shows the reward at once
                // without the effect delay.
                NewSignViewModel.Instance.RequestRepairSign(day, 1);
                if (isUseLocalData)
                {
                    GlobalDelegate.Instance.View.CallDelay(() =>
                    {                        
                        NewSignViewModel.Instance.TestRepairSign(0, day, 1);
                    }, 3f);
                }
            };
            // When funds are enough, onSuccess runs directly below. Otherwise onSuccess is only
            // handed to the helper and is not called here.
            bool hasEnoughMoney = UtilsEx.HasEnoughMoney((MoneyType)NewSignViewModel.Instance.repairSignMoneyType, NewSignViewModel.Instance.repairSignMoneyCount, true, onSuccess, null, null);
            if (hasEnoughMoney)
            {
                onSuccess();
            }
        }       
    }

    void UpdateBasicView()
    {
        labelDay.text = NewSignViewModel.Instance.curDayOfMonth.ToString();
        string templateLabelDesStr = Singleton<UIText>.Instance.GetTextValue("NewSignPre_Des");
        labelDes.text = String.Format(templateLabelDesStr, NewSignViewModel.Instance.hadSignDays, NewSignViewModel.Instance.resignVipLevel);
        // SignProBar spaces the award nodes evenly along the bar and places the signed-day count
        // between them.
        proBar.value = NewSignViewModel.Instance.SignProBar();
    }

    /// <summary>
    /// Called from OnResponseNewSignState. Later refreshes go through UpdateAwardEx, which only
    /// toggles the mask and effect on the existing clones.
    /// </summary>
    void InitAwardEx()
    {
        for (int i = 0; i < NewSignViewModel.Instance.totalSignAwardList.Count; ++i)
        {
            GameObject itemObj = UnityEngine.Object.Instantiate(gObjTemplateAwardEx) as GameObject;
            itemObj.name = i.ToString();
            ItemViewCtrl itemCtrl = itemObj.transform.GetComponent<ItemViewCtrl>();
            GameObjectTools.SetParentNode(itemObj, gridAwardEx.transform);
            GameObjectTools.Identity(itemObj);
            SignExAwardData signExAwardData = NewSignViewModel.Instance.totalSignAwardList[i];
            itemCtrl.UpdateAllUI(signExAwardData.id, signExAwardData.count, signExAwardData.day);
            if (itemCtrl.IsForeverItem())
            {
                itemObj.transform.Find("SpriteForever").gameObject.SetActive(true);
            }
            if (signExAwardData.HadGet)
            {
                itemObj.transform.Find("SpriteMask").gameObject.SetActive(true);
            }
            else
            {
                // The effect marks an award that can be claimed now: not taken, and needDays no
                // greater than hadSignDays.
                bool isShowEffect = !signExAwardData.HadGet && !(signExAwardData.needDays > NewSignViewModel.Instance.hadSignDays);
                itemObj.transform.Find("Effect").gameObject.SetActive(isShowEffect);
                if (isShowEffect)
                {
                    // The effect content is created on demand, and its RenderQueueUtilEx is
                    // enabled at the same time.
                    itemObj.transform.Find("Effect").GetComponent<InstantiateCtrl>().Instantiate();
					itemObj.transform.Find("Effect").GetComponent<RenderQueueUtilEx>().enabled = true;
                }
            }
            // The label is needDays followed by the localized Luckycat_Times suffix.
            itemObj.transform.Find("Label").GetComponent<UILabel>().text = signExAwardData.needDays.ToString() + Singleton<UIText>.Instance.GetTextValue("Luckycat_Times");
            itemObj.SetActive(true);
        }
        // The awards share a 945-unit strip equally, so 3 awards give 315-wide cells.
        // repositionNow makes the grid lay them out again.
        float itemWidth = 945.0f / NewSignViewModel.Instance.totalSignAwardList.Count;
        gridAwardEx.cellWidth = itemWidth;
        gridAwardEx.repositionNow = true;
    }

    /// <summary>
    /// Updates the clones in place by child position. It relies on InitAwardEx having built one
    /// child per award in list order.
    /// </summary>
    void UpdateAwardEx()
    {
        for (int i = 0; i < NewSignViewModel.Instance.totalSignAwardList.Count; ++i)
        {
            SignExAwardData signExAwardData = NewSignViewModel.Instance.totalSignAwardList[i];
            GameObject itemObj = gridAwardEx.GetChild(i).gameObject;
            if (signExAwardData.HadGet)
            {
                itemObj.transform.Find("SpriteMask").gameObject.SetActive(true);
                itemObj.transform.Find("Effect").gameObject.SetActive(false);
            }
            else
            {
                bool isShowEffect = !signExAwardData.HadGet && !(signExAwardData.needDays > NewSignViewModel.Instance.hadSignDays);
                itemObj.transform.Find("Effect").gameObject.SetActive(isShowEffect);
                if (isShowEffect)
                {
                    itemObj.transform.Find("Effect").GetComponent<InstantiateCtrl>().Instantiate();
					itemObj.transform.Find("Effect").GetComponent<RenderQueueUtilEx>().enabled = true;
                }
            }
        }
    }

    void OnShowSignAward()
    {
        // HadSignToday reads today's cell, so signDataList must already hold at least
        // curDayOfMonth entries.
        if (!NewSignViewModel.Instance.HadSignToday)
        {
            // 自动签到
            ShowLoading();
            // Today's automatic sign reuses the re-sign request with isResign 0. That value makes
            // OnResponseSign play the cell effect before the reward window.
            NewSignViewModel.Instance.RequestRepairSign(NewSignViewModel.Instance.curDayOfMonth, 0);
            if(isUseLocalData)
            {
                GlobalDelegate.Instance.View.CallDelay(() =>
                {   
                    NewSignViewModel.Instance.TestRepairSign(0, NewSignViewModel.Instance.curDayOfMonth, 0);
                }, 3f);
            }
        }
        if (tipPve.CurStep == 5)
        {
            DataAmbush.OnEvent(AmbushEvent.GetSignReward);
        }
    }

    void ShowLoading(System.Action ac = null)
    {
        // After an 8-second timeout the overlay is dismissed here, then ac runs or a
        // network-failure toast appears. No caller in this class passes ac.
        Loading.ShowSimple(8f, false, () =>
        {
            Loading.DismissSimple();
            if (ac != null)
                ac();
            else
                Toast.MakeText("请求服务器数据失败，请检查网络后重试", 2f, ToastMark.correct);
        });
    }

	// 响应请求界面数据的回调
    void OnResponseNewSignState()
    {
        // The header and award strip are built from fresh model data first. Then the wrap table is
        // sized to the month and positioned at today's zero-based index.
        UpdateBasicView();
        InitAwardEx();
        wrapTable.UpdateWrapTable(NewSignViewModel.Instance.signDataList.Count, NewSignViewModel.Instance.curDayOfMonth - 1);
        Loading.DismissSimple();
    }

    void OnResponseSign(int result, int day, int isRepairSign)
    {
        if (result == 0)
        {
            // day is 1-based, so day − 1 indexes both the data list and the wrap table cell.
            SignData signData = NewSignViewModel.Instance.signDataList[day - 1];
            Transform tran = wrapTable.GetItemTranByIndex(day - 1);
            OnCloseItemDetailView();
            // A paid re-sign shows its reward at once. The automatic sign below plays the effect
            // first.
            if (isRepairSign == 1)
            {
                Loading.DismissSimple();
                MsgBoxObtainCommon.CreateGlobalSingleObtainWindow(signData.id, signData.count, signData.day);
                UpdateBasicView();
                UpdateAwardEx();
                // Calling OnItemChange again redraws the cell, which now shows its signed mask.
                wrapTable.OnItemChange(day - 1, tran);
            }
            else
            {
                tran.Find("Effect").GetComponent<InstantiateCtrl>().Instantiate();
                tran.Find("Effect").gameObject.SetActive(true);
				tran.Find("Effect").GetComponent<RenderQueueUtilEx>().enabled = true;
                // The effect plays for 1.8 s before the reward window and refreshes appear. The
                // loading overlay stays up until then, so it covers the whole animation.
                GlobalDelegate.Instance.View.CallDelay(() =>
                {
                    MsgBoxObtainCommon.CreateGlobalSingleObtainWindow(signData.id, signData.count, signData.day);
                    UpdateBasicView();
                    UpdateAwardEx();
                    wrapTable.OnItemChange(day - 1, tran);
                    Loading.DismissSimple();
                }, 1.8f);
            }
        }
        else
        {
            // Failure codes map to toasts: -1 already signed, -2 not enough currency, -3 cannot
            // re-sign ahead of time, -4 re-sign not open, -5 VIP level too low. Any other code
            // only dismisses the overlay.
            Loading.DismissSimple();
            if (result == -1)
                Toast.MakeText("已签到", 2f, ToastMark.correct);
            else if (result == -2)
                Toast.MakeText("货币不足", 2f, ToastMark.correct);
            else if (result == -3)
                Toast.MakeText("不能提前补签", 2f, ToastMark.correct);
            else if (result == -4)
                Toast.MakeText("补签功能暂未开放", 2f, ToastMark.correct);
            else if (result == -5)
                Toast.MakeText("vip等级不够", 2f, ToastMark.correct);
        }
    }
    /// <summary>
    /// index is the position of the award whose needDays matched the reply. The model marks that
    /// award claimed before raising this callback, so UpdateAwardEx draws it masked.
    /// </summary>
    void OnResponseGetTotalSignAward(int result, int day, int index)
    {
        Loading.DismissSimple();
        if (result == 0)
        {
            SignExAwardData signExAwardData = NewSignViewModel.Instance.totalSignAwardList[index];
            MsgBoxObtainCommon.CreateGlobalSingleObtainWindow(signExAwardData.id, signExAwardData.count, signExAwardData.day);
            UpdateAwardEx();
        }
        else if (result == -1)
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("签到天数不够"), 2f, ToastMark.correct);
        else if (result == -2)
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已领取"), 2f, ToastMark.correct);

    }
}
