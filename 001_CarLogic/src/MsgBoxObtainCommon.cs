/*
 * Shows a popup listing the items the player obtained, with boxes opened into their contents.
 * LoadObtaimPrefab loads and instantiates the prefab, hides RootTween and passes the list to
 * SetShowData. SetShowData turns the list into listMallInfo: boxes of main type 4 and sub type 15
 * become their contents, filtered by the player's sex. The grid cells are built by whichever of
 * SetShowData and OnShowTweenFinish runs second, guarded by bSetData and bShowFinish. After the
 * hide tween, OnHideTweenFinish destroys the object and advances the PVE tip, and OnDestroy fires
 * the static OnFinishCallBack.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CarRaceGlobal;
using UnityEngine;
using EventSpace;

public class MsgBoxObtainCommon : UIBase
{
    public class itemTemplate
    {
        public UITexture texureIcon;
        public UILabel labelCount;
        public UILabel labelName;
        public UILabel labelDate;
        public int nTemplateid = -1;
    };

    /// <summary>
    /// One displayed cell: template info, count, duration (read as hours by updateSingleItemUI) and
    /// nSpecial, which picks the quality background and, when 2, turns on the effect.
    /// </summary>
    public class ItemData
    {
        public ItemTemplateInfo mallInfo;
        public int nCount;
        public int nDay;
        public int nSpecial;
    };

    /// <summary>
    /// Prefab loaded by LoadObtaimPrefab.
    /// </summary>
    static string strObtainPrefab = "Assets/RawResources/ResPublicUI/Prefabs/MsgBoxObtainCommon";    //获得物品面板

    public GameObject objRootTween;                                 //播放动画的节点
    public GameObject objTemplate;                                  //channelItem模板
    public GameObject objItems;                                     //道具格子的父节点
    public GameObject objTitle;                                     //恭喜获得标题 
    public UILabel lblDescribe;                                     //描述
    private static MsgBoxObtainCommon msgBoxO = null;

    public GameObject ButtonMail;
    public GameObject ButtonCancel;

    /// <summary>
    /// Cells built from the last SetShowData call; OnShowTweenFinish also reads them, so data that
    /// arrives before the tween ends is not lost.
    /// </summary>
    List<ItemData> listMallInfo = new List<ItemData>();

    /// <summary>
    /// Static, so it is shared by every instance; the first instance to be destroyed invokes it and
    /// clears it.
    /// </summary>
    public static Action OnFinishCallBack;

    string curAniPath;
    /// <summary>
    /// bSetData records that the cells were built and bShowFinish that the show tween ended;
    /// together they let UpdateUI run exactly once, whichever side comes last.
    /// </summary>
    bool bSetData = false;
    bool bShowFinish = false;

    /// <summary>
    /// Fetched in SetShowData and used in OnHideTweenFinish, so SetShowData must have run before
    /// the hide tween ends in the Task scene.
    /// </summary>
    Tip tipPve;

    /// <summary>
    /// Runs after the Destroy in OnHideTweenFinish; clearing the field keeps the callback from
    /// firing a second time.
    /// </summary>
    void OnDestroy()
    {
        if (OnFinishCallBack != null)
        {
            OnFinishCallBack();
            OnFinishCallBack = null;
        }
    }

    /// <summary>
    /// Coroutine that waits fTime seconds and then reveals RootTween.
    /// </summary>
    IEnumerator waitForPlayAni(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        ShowObtainItem();
    }

    void ShowObtainItem()
    {
        transform.Find("RootTween").gameObject.SetActive(true);
    }

    /// <summary>
    /// An empty list is logged and returns before RootTween is reactivated, so a popup opened
    /// through LoadObtaimPrefab stays hidden.
    /// </summary>
    public void SetShowData(List<ObtainItemData> obtainData, string strDescribe = "")
    {
        if (obtainData.Count == 0)
        {
            D.LogError("MsgBoxObtainCommon：SetShowData item num is zero");
            return;
        }

        if (strDescribe.IsNullOrEmpty())
        {
            lblDescribe.gameObject.SetActive(false);
        }
        else
        {
            lblDescribe.text = strDescribe;
            lblDescribe.gameObject.SetActive(true);
        }

        // Used only for the bonus report of template id -2 below.
        SceneGame sceneGame = SceneManager.Instance.CurrentScene;

        // Cleared so that a repeated call replaces the cells instead of appending to them.
        listMallInfo.Clear();
        for (int i = 0; i < obtainData.Count; i++)
        {
            ObtainItemData data = obtainData[i];
            int nTemplateId = data.nTemplateId;
            int nCount = data.nCount;
            int nDays = data.nDays;
            int nSpecial = data.nSpecial;

            // The id is indexed directly, so every template id, box contents included, must have
            // an entry in m_Defines.
            ItemTemplateInfo item = ItemTemplateConfig.GetInstance().m_Defines[nTemplateId];

            // Only items of main type 4 with sub type 15 are checked against BoxConfig; other
            // items always become one cell.
            if (item.m_mainItemType == 4 && item.m_subItemType == 15)
            {
                if (Singleton<BoxConfig>.Instance.IsBox(nTemplateId))
                {
                    BoxConfigInfo boxInfo = Singleton<BoxConfig>.Instance.GetBoxInfo(nTemplateId);
                    List<int> itemIds = boxInfo.itemIds;
                    // Each box entry is scaled by the obtained count: item values [2,5] with
                    // nCount 3 give cells of 6 and 15. itemDay is copied as is, and nSpecial stays
                    // 0.
                    for (int j = 0, cnt = itemIds.Count; j < cnt; j++)
                    {
                        int itemId = itemIds[j];
                        ItemTemplateInfo subItem = ItemTemplateConfig.GetInstance().m_Defines[itemId];

                        // An entry is kept when its m_needSex matches the player's sex, or when it
                        // is 0.
                        if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex == subItem.m_needSex ||
                            subItem.m_needSex == 0)
                        {
                            ItemData info = new ItemData();
                            info.mallInfo = subItem;
                            info.nCount = boxInfo.itemValue[j] * nCount;
                            info.nDay = boxInfo.itemDay[j];
                            listMallInfo.Add(info);
                        }
                    }
                }
                else
                {
                    // A type 4 and sub type 15 item that is not a box is the only path that copies
                    // nSpecial; the other paths leave it at 0.
                    ItemData info = new ItemData();
                    info.mallInfo = item;
                    info.nCount = nCount;
                    info.nDay = nDays;
                    info.nSpecial = nSpecial;
                    listMallInfo.Add(info);
                }
            }
            else
            {

                ItemData info = new ItemData();
                info.mallInfo = item;
                info.nCount = nCount;
                info.nDay = nDays;
                listMallInfo.Add(info);
            }

            // Template id -2 also reports its count to DataAmbush, with one BonusSource in the
            // MailEx scene and the other elsewhere. It still gets its own cell above.
            if (nTemplateId == -2)
            {
                if (sceneGame.Id == SceneId.MailEx)
                {
                    DataAmbush.Instance.Bonus(nCount, BonusSource.邮件奖励);
                }
                else
                {
                    DataAmbush.Instance.Bonus(nCount, BonusSource.游戏奖励);
                }
            }
        }

        transform.Find("RootTween").gameObject.SetActive(true);
        // Builds now only if the show tween has already finished; otherwise OnShowTweenFinish does
        // it.
        if (bShowFinish && !bSetData)
        {
            UpdateUI(listMallInfo);
            bSetData = true;
        }

        // Registers the PVE focus tip here so that OnHideTweenFinish can click it and display it
        // later.
        tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
        tipPve.Register(null, 3);
    }

    /// <summary>
    /// Clones objTemplate under objItems once for each entry. Earlier clones are not removed, so a
    /// second call appends more cells, which the bSetData guard prevents.
    /// </summary>
    public void UpdateUI(List<ItemData> listData)
    {
        if (listData.Count == 0)
        {
            D.LogError("MsgBoxObtainCommon：UpdateUI  data is error!");
            return;
        }

        int nObjCount = 0;
        nObjCount = listData.Count;

        // The template itself is hidden so that only the activated clones show.
        objTemplate.SetActive(false);
        for (int i = 0; i < nObjCount; i++)
        {
            ItemData info = listData[i];
            GameObject objItem = NGUITools.AddChild(objItems.gameObject, objTemplate);

            objItem.name = "dressTableItem";
            // The transform is reset so that the UIGrid alone decides placement.
            objItem.transform.localPosition = Vector3.zero;
            objItem.transform.localScale = Vector3.one;
            objItem.transform.localEulerAngles = Vector3.zero;

            objItem.SetActive(true);

            updateSingleItemUI(objItem, info);
        }

        // The grid lays out the new children on its next update.
        objItems.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// After 0.2 seconds the panel depth is set to 2000 and the content to 2001, so the content
    /// draws above its own panel. The title is hidden until the show tween ends. A PVP invite jump
    /// closes the popup. Guild-rank jumps and invitation alerts are paused under this window's key.
    /// </summary>
    protected virtual void OnEnable()
    {
        base.OnEnable();

        GlobalDelegate.Instance.View.CallDelay(() =>
        {
            transform.GetComponent<UIPanel>().depth = 2000;
            transform.Find("RootTween/Content").GetComponent<UIPanel>().depth = 2001;
        }, 0.2f);

        objTitle.SetActive(false);

        EventDispatcher.Instance.AddEventListener(EventConstant.PVPINVITE_jump, OnResponsePvpInvite);
		GuildDefine.PauseGoToGuildRank("MsgBoxObtainCommon");
        UIInvitationAlert.Pause("MsgBoxObtainCommon");

    }
    /// <summary>
    /// Reverses each of the three OnEnable registrations, using the same "MsgBoxObtainCommon" key,
    /// which must match for the resume to pair with the pause.
    /// </summary>
    protected virtual void OnDisable()
    {
        base.OnDisable();
        EventDispatcher.Instance.RemoveEventListener(EventConstant.PVPINVITE_jump, OnResponsePvpInvite);
		GuildDefine.ResumeGoToGuildRank("MsgBoxObtainCommon");
        UIInvitationAlert.Resume("MsgBoxObtainCommon");
    }

    /// <summary>
    /// Only deactivates the object, which runs OnDisable; no hide tween runs and the object is not
    /// destroyed here.
    /// </summary>
    void OnResponsePvpInvite()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks up the child widgets of the clone by fixed names, so the template prefab must contain
    /// TextureIcon, LabelNum, LabelName, LabelDate, SpriteBg and ui_choujiang_effect.
    /// </summary>
    void updateSingleItemUI(GameObject objItem, ItemData data)
    { 
        UITexture texureIcon = objItem.transform.Find("TextureIcon").GetComponent<UITexture>();
        UILabel labelCount = objItem.transform.Find("LabelNum").GetComponent<UILabel>();
        UILabel labelName = objItem.transform.Find("LabelName").GetComponent<UILabel>();
        UILabel labelDate = objItem.transform.Find("LabelDate").GetComponent<UILabel>();

        string strName = data.mallInfo.m_itemName;

        labelName.text = strName;

        // Main types 1, 2 and 7 show a duration instead of a count. nDay is read as hours: 0 shows
        // the "Forever" text, and any other value goes through GetMonthDayHourFromHour. The
        // ObtainItemData default of -100000 is non-zero, so it takes the formatted branch.
        if (data.mallInfo.m_mainItemType == 1 || data.mallInfo.m_mainItemType == 2 || data.mallInfo.m_mainItemType == 7)
        {
            labelCount.text = string.Empty;
            int hour = data.nDay;
            if (hour != 0)
            {
                string strDataFormat = Utils.GetMonthDayHourFromHour(hour);
                labelDate.text = strDataFormat;
            }
            else
            {
                labelDate.text = Singleton<UIText>.Instance.GetTextValue("Forever");
            }
        }
        else
        {
            // Other types show the count with an "x" prefix, for example 15 becomes "x15", and
            // leave the date blank.
            labelDate.text = string.Empty;


            int nCount = data.nCount;
            labelCount.text = "x" + nCount.ToString();
        }
        loadIcon(data.mallInfo.m_templateId, texureIcon);

        // The effect is set both on and off because each clone starts from the template's state.
        objItem.transform.Find("SpriteBg").GetComponent<UISprite>().spriteName = QualityBackGroud.GetBgByQuality(data.nSpecial);
        if (data.nSpecial == 2)
        {
            objItem.transform.Find("ui_choujiang_effect").gameObject.SetActive(true);
        }
        else
        {
            objItem.transform.Find("ui_choujiang_effect").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-reads the template by id and loads its icon asynchronously. The texture is assigned only
    /// when the loaded object is non-null; the `as Texture` cast yields null for a non-texture
    /// asset.
    /// </summary>
    void loadIcon(int nTemplate, UITexture texture = null)
    {
        ItemTemplateInfo item = ItemTemplateConfig.GetInstance().m_Defines[nTemplate];
        string path = Utils.GetIconPath(item.m_pic);
        Singleton<ResourcesManager>.Instance.CreatBase(path, item.m_pic, ((bg, obj) =>
        {
            if (bg != null)
            {
                UnityEngine.Object loadobj = bg.BaseLoadObject;
                if (loadobj != null)
                {
                    texture.mainTexture = loadobj as Texture;
                }
            }
        }));
    }

    /// <summary>
    /// Reveals the title hidden in OnEnable, marks the tween done, and builds the cells if
    /// SetShowData has already filled listMallInfo.
    /// </summary>
    protected override void OnShowTweenFinish()
    {
        base.OnShowTweenFinish();

        objTitle.SetActive(true);
        bShowFinish = true;

        int nCount = listMallInfo.Count;
        if (nCount != 0)
        {
            bSetData = true;
            UpdateUI(listMallInfo);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the rest of this method still runs, and
    /// OnDestroy follows.
    /// </summary>
    protected override void OnHideTweenFinish()
    {
        base.OnHideTweenFinish();

        Destroy(gameObject);

        // In the Task scene the PVE tip is clicked. If it is then at the GetCar step, a car show
        // of c_InitedCar is queued, and its callback reports GetECar and displays that step.
        if (SceneManager.Instance.CurrentScene.Id == SceneId.Task)
        {
            tipPve.Click(3);
            if (tipPve.CurStep == (int)PVEFocusStep.GetCar)
            {
                WindowPriorityMessageQueue.SendCarShowMessage(
                    new List<int>() { GlobalConfig.c_InitedCar },
                    new List<int>() { 0 },
                    () =>
                    {
                        DataAmbush.OnEvent(AmbushEvent.GetECar);
                        tipPve.Display((int)PVEFocusStep.GetCar);
                    });
                UI3DBgMainViewCtrl.Instance.VisibleCarAnchor = true;
            }
        }
        // This tip display runs on every close, in any scene.
        Singleton<TipManager>.Instance.Display(FocusId.DiamondGambleFocus, 17);
    }

    /// <summary>
    /// Queues the item through WindowPriorityMessageQueue instead of showing it at once. nTime
    /// becomes nDays, and nSpecial stays 0.
    /// </summary>
    public static void CreateGlobalSingleObtainWindow(int nTemplateId, int nCount, int nTime)
    {
        ObtainItemData data = new ObtainItemData();
        data.nTemplateId = nTemplateId;
        data.nCount = nCount;
        data.nDays = nTime;

        List<ObtainItemData> list = new List<ObtainItemData>();
        list.Add(data);

        WindowPriorityMessageQueue.SendItemObtainMessage(list);
    }

    /// <summary>
    /// onDestroy is attached to the AbstractView's OnRelease, which is separate from the static
    /// OnFinishCallBack. RootTween is hidden before SetShowData, which reactivates it when the list
    /// is not empty.
    /// </summary>
    public static void LoadObtaimPrefab(List<ObtainItemData> obtainData, Action onDestroy, string strDescribe = "")
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strObtainPrefab, delegate(GameObject obj, object data)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            MsgBoxObtainCommon temp = go.transform.GetComponent<MsgBoxObtainCommon>();
            if (temp)
            {
                temp.transform.Find("RootTween").gameObject.SetActive(false);
                temp.SetShowData(obtainData, strDescribe);
            }
            go.transform.localScale = Vector3.one;
            AbstractView view = temp.gameObject.GetComponent<AbstractView>();
            if (view == null)
            {
                view = temp.gameObject.AddComponent<AbstractView>();
            }
            view.OnRelease = onDestroy;
        }
        , null
        , false, false);
    }

    /// <summary>
    /// Null or empty input returns before the lock is touched.
    /// </summary>
    public static void CreateOneKeyReceiveObtainWindow(List<List<ObtainItemData>> obtainData)
    {
        if (obtainData == null || obtainData.Count <= 0)
        {
            return;
        }

        // NewCarEventLock is held while each inner list is queued as its own popup. NewCarEventPop
        // then runs once after the lock is released.
        GarageViewModel.Instance.NewCarEventLock = true;
        for (int i = 0, length = obtainData.Count; i < length; i++)
        {
            var data = obtainData[i];
            WindowPriorityMessageQueue.SendItemObtainMessage(data);
        }
        GarageViewModel.Instance.NewCarEventLock = false;
        GarageViewModel.Instance.NewCarEventPop();
    }

    /// <summary>
    /// Clears the static msgBoxO and starts the hide tween, whose end runs OnHideTweenFinish.
    /// </summary>
    public void OnClickButton()
    {
        msgBoxO = null;
        this.PlayHideTween();
    }
}

/// <summary>
/// Input record for one obtained item. Because nDays defaults to -100000, an unset value is
/// non-zero, and nSpecial defaults to 0.
/// </summary>
public class ObtainItemData
{
    public int nTemplateId;
    public int nCount;
    public int nDays = -100000;
    public int nSpecial;
}
