/*
 * Drives the activity window: a category list on the left, a list of activity boxes for the chosen
 * category, and a centre panel built from the chosen box. On enable it subscribes to the singleton
 * ActivitySceneViewModel's callbacks, asks it to pick the box named by the scene's subId, and
 * waits for two things before filling the category list: the 0.5 second opening tween and the
 * server's activity data. Choosing a category refills the box list, and choosing a box rebuilds
 * the centre table. Server replies for awards, cumulative rewards, rank data and backgrounds then
 * refresh the parts already built. currentIndexOfcategory, currentIndexOfActBox and
 * currentActivityBox are the selection state that every handler reads, so a box must be selected
 * before any of these replies can be handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
/// <summary>
/// Activity scene view ctrl.
/// </summary>
public class ActivitySceneViewCtrl : MonoBehaviour
{
    /// <summary>
    /// Category list; each row's label, red point and highlight are filled by OnItemChangeCategory,
    /// and a row click should reach OnCategoryChange.
    /// </summary>
    public UIWrapTable wrapTableCategory;
    /// <summary>
    /// Box list for the selected category; rows are filled by OnItemChange, and a row click should
    /// reach OnActiveChange.
    /// </summary>
    public UIWrapTable wrapTableBox;
    public UIScrollView _scrollView;
    public UITable _table;
    public UILabel _labelTitle;
    public UILabel _labelSubTitle;
    public GameObject _gObjBottom;
    public BoxCollider _boxColliderOfScrollView;
    public UILabel _labelWarnning;
    public ItemViewCtrl itemDetailViewCtrl;
    public GameObject _gObjTimeTemplate;
    public GameObject _gObjTimeInfosTempalte;
    public GameObject _gObjContentTemplate;
    public GameObject _gObjContentInfosTemplate;
    public GameObject _gObjTextureTemplate;
    public GameObject _gObjTexAndLabelTemplate;
    public GameObject _gObjGiftUnitTemplate;
    public GameObject _gObjGiftUnitTempNew;
    public GameObject _gObjJumpTemplate;
    public GameObject _gObjAwardDecTemplate;
    public GameObject _gObjAwardUnitTemPlate;
    public GameObject _gObjAwardItemTemplate;
    public GameObject _gObjCumTemplate;
    public GameObject _gObjBottomJumpTemplate;
    public UIPlayTween playTween;
    public UIPlayTween playHideTween;
    /// <summary>
    /// -1 means no category is selected yet. OnCategoryChange compares against the row at this
    /// index to find out whether the selection really changed.
    /// </summary>
    private int currentIndexOfcategory = -1;
    /// <summary>
    /// -1 means no box is selected. OnCategoryChange resets it so the next OnActiveChange always
    /// counts as a change.
    /// </summary>
    private int currentIndexOfActBox = -1;
    /// <summary>
    /// The box shown in the centre panel. Set only by OnActiveChange and read by every builder and
    /// refresher below.
    /// </summary>
    private ActivityBox currentActivityBox = null;
    /// <summary>
    /// Downloaded textures keyed by the name or path passed to HttpUtil. Both the jump background
    /// and the [P:]/[TP:] pictures share it, so switching back to a box does not download again.
    /// </summary>
    private Dictionary<string, Texture2D> texDicCache = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Handle of the pending jump-background download. It is cancelled before a new one starts so
    /// an older image cannot land on the template after the box changes.
    /// </summary>
    private HttpHandle handleBgTex = null;
    /// <summary>
    /// View controllers of the free-scroll act rows, in the order they were added. UpdateActUI
    /// refreshes them by index against currentActivityBox.activityList.
    /// </summary>
    private List<ActivityActViewCtrl> actViewCtrlList = new List<ActivityActViewCtrl>();

    /// <summary>
    /// Inspector toggle; Update consumes it once to clear the view model's request time and click
    /// record.
    /// </summary>
    public bool ResetUpdateTime;

    /// <summary>
    /// Style A: the scroll view sits at y 20 with a 382 high clip region, leaving room for a bottom
    /// bar. Style B drops to y -37 and grows to 496 for boxes with nothing at the bottom.
    /// </summary>
    private float _positionYOfScollViewStyleA = 20f;
    private float _heightOfScollViewStyleA = 382;
    private float _positionYOfScollViewStyleB = -37;
    private float _heightOfScollViewStyleB = 496;

    /// <summary>
    /// UpdateAllUI only runs when both flags are true. It is called from both the tween timer and
    /// the data callback, so whichever finishes second fills the category list. OnDisable clears
    /// both flags for the next opening.
    /// </summary>
    bool hadFinishTween = false;
    bool hadReceiveServerData = false;

    void OnEnable()
    {
        // Requests the update time and registers callbacks on every enable, because OnDisable
        // removes them.
        ActivitySceneViewModel.Instance.RequestActivityUpdateTime();
        Init();
        playTween.Play(true);
        // 0.5 seconds is taken as the length of the opening tween; after it, OnShowTweenFinish
        // sets hadFinishTween.
        Invoke("OnShowTweenFinish", 0.5f);
    }

    void Start()
    {
    }

    void Init()
    {
        // Removing before adding keeps exactly one subscription per callback even if Init runs
        // again without OnDisable in between.
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityDicOk -= OnReceiveActivityDic;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityAwardOk -= OnReceiveActivityAward;
        ActivitySceneViewModel.Instance._callBackOnReceiveBackgroundOk -= OnReceiveActivityBackground;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityAwardDecOk -= OnReceiveActivityDec;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityRankOk -= OnReceiveActivityRank;
        ActivitySceneViewModel.Instance._callBackOnReceiveCumAwardOk -= OnReceiveActivityCumAward;

        ActivitySceneViewModel.Instance._callBackOnReceiveActivityDicOk += OnReceiveActivityDic;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityAwardOk += OnReceiveActivityAward;
        ActivitySceneViewModel.Instance._callBackOnReceiveBackgroundOk += OnReceiveActivityBackground;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityAwardDecOk += OnReceiveActivityDec;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityRankOk += OnReceiveActivityRank;
        ActivitySceneViewModel.Instance._callBackOnReceiveCumAwardOk += OnReceiveActivityCumAward;

        // The model is initialised before the box lookup so the lookup works on fresh data.
        ActivitySceneViewModel.Instance.Init();      
        // The scene's subId is treated as a box id; the indices this lookup leaves in cateIndex
        // and boxIndex are read when the lists finish loading.
        ActivitySceneViewModel.Instance.GetSpecifiedBoxById((int)Singleton<SceneManager>.Instance.CurrentScene.subId);

        wrapTableBox.OnItemChange = OnItemChange;

        // One-shot handler: it clears itself first, so a later reload of the category list does
        // not select a category again.
        wrapTableCategory.OnLoadFirstPageFinish = () =>
        {
            wrapTableCategory.OnLoadFirstPageFinish = null;

            if (wrapTableCategory.ItemCount > 0)
            {
                // The row is fetched at cateIndex before cateIndex is reset to 0. The requested
                // category is used this once, and later openings start at the first category.
                Transform tran = wrapTableCategory.GetItemTranByIndex(ActivitySceneViewModel.Instance.cateIndex);
				//set default cateIndex is zero
                ActivitySceneViewModel.Instance.cateIndex = 0;//Default always be zero
                if (tran != null)
                {
                    OnCategoryChange(tran);
                }
            }
        };

        wrapTableCategory.OnItemChange = OnItemChangeCategory;
    }

    // For debug
    void TestData()
    {
        ActivitySceneViewModel.Instance.actToBoxDic.Clear();
        ActivitySceneViewModel.Instance.activityActDic.Clear();
        ActivitySceneViewModel.Instance.CreateDataTest();
    }

    /// <summary>
    /// Undoes Init's subscriptions so a hidden window gets no replies. It also drops the close
    /// callback, unlocks the new-car popup and recomputes the activity red point for the rest of
    /// the UI.
    /// </summary>
    void OnDisable()
    {
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityDicOk -= OnReceiveActivityDic;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityAwardOk -= OnReceiveActivityAward;
        ActivitySceneViewModel.Instance._callBackOnReceiveBackgroundOk -= OnReceiveActivityBackground;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityAwardDecOk -= OnReceiveActivityDec;
        ActivitySceneViewModel.Instance._callBackOnReceiveActivityRankOk -= OnReceiveActivityRank;
        ActivitySceneViewModel.Instance._callBackOnReceiveCumAwardOk -= OnReceiveActivityCumAward;
        // acCloseEvent is cleared here as well as in OnHideActivityView, so a close handler never
        // outlives the window.
        SceneActivity.acCloseEvent = null;

        hadFinishTween = false;
        hadReceiveServerData = false;

        GarageViewModel.Instance.NewCarEventLock = false;

        ActivitySceneViewModel.Instance.UpdateActivityRedPoint();
    }

    void Update()
    {
        // Cleared before acting so the reset runs once per tick of the toggle.
        if (ResetUpdateTime)
        {
            ResetUpdateTime = false;
            ActivitySceneViewModel.Instance.requestTime = null;
            ActivitySceneViewModel.Instance.ResetClickRecord();
        }
    }

    /// <summary>
    /// Fills a category row by index into boxCategoryList. Only the row matching
    /// currentIndexOfcategory shows its highlight, which keeps the highlight right when the wrap
    /// table reuses rows.
    /// </summary>
    void OnItemChangeCategory(int index, Transform tran)
    {
        BoxCategory box = ActivitySceneViewModel.Instance.boxCategoryList[index];
        tran.Find("Label").GetComponent<UILabel>().text = box.name;

        tran.Find("SpriteRedPoint").gameObject.SetActive(box.hasAward);
        tran.Find("SpriteBgSelect").gameObject.SetActive(currentIndexOfcategory == index);
    }

    /// <summary>
    /// Fills a box row from the selected category's activityBoxList. Needs currentIndexOfcategory
    /// to be a valid index, so it relies on a category being chosen before the box table is filled.
    /// </summary>
    void OnItemChange(int index, Transform tran)
    {
        ActivityBox box = ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList[index];
        tran.FindChild("LabelTitle").GetComponent<UILabel>().text = box.title;

        // 红点
        tran.Find("SpriteRedPoint").gameObject.SetActive(box.hasAward);

        // 角标
        bool hasConnorFlag = box.connorFlag != 0;
        tran.Find("SpriteFlag").gameObject.SetActive(hasConnorFlag);
        // The corner-flag number picks the sprite by suffix: connorFlag 2 gives
        // "HotScene_huodongjiaobiao_Background_Normal2". 0 hides the flag.
        if (hasConnorFlag)
        {
            string connorFlagSpriteName = "HotScene_huodongjiaobiao_Background_Normal" + box.connorFlag;
            tran.Find("SpriteFlag").GetComponent<UISprite>().spriteName = connorFlagSpriteName;
        }

        // The index is read back from the table, not taken from the parameter, before being
        // compared with the selected box to set the highlight.
        int indexCur = wrapTableBox.GetIndexOfItem(tran);
        bool isCur = indexCur == currentIndexOfActBox;
        tran.Find("SpriteBgSelect").gameObject.SetActive(isCur);
    }


    // expand scroll view context according by its type 
    void AdjustScrollView()
    {
        // Momentum and spring are stopped so the old box's scroll motion does not carry into the
        // resized view.
        _scrollView.DisableSpring();
        _scrollView.currentMomentum = Vector3.zero;
        Vector3 posOfScrollView = _scrollView.transform.localPosition;
        Vector4 clipRegion = _scrollView.gameObject.GetComponent<UIPanel>().baseClipRegion;
        // use default offset so the content is shown completely
        _scrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        Vector3 posOfTable = _table.transform.localPosition;
        Vector2 localSize = _boxColliderOfScrollView.transform.GetComponent<UIWidget>().localSize;

        // Fixed-bottom, rank, and free-scroll boxes with a jump link need the bottom bar, so they
        // get the shorter style A. Example: the table top goes to 0.5 * 382 - 5 = 186. Free-scroll
        // boxes without a link use style B, so the table top is 0.5 * 496 - 5 = 243. Any other
        // type writes back the values it read, so only the clip offset and motion reset take
        // effect.
        if (currentActivityBox.type == ActivityType.Type_FixedBottom || currentActivityBox.type == ActivityType.Type_Rank
            || (currentActivityBox.type == ActivityType.Type_FreeScroll && !string.IsNullOrEmpty(currentActivityBox.strJumpInfo)))
        {
            posOfScrollView.y = _positionYOfScollViewStyleA;
            clipRegion.w = _heightOfScollViewStyleA;
            posOfTable.y = 0.5f * _heightOfScollViewStyleA - 5f;
            localSize.y = _heightOfScollViewStyleA;
        }
        else if (currentActivityBox.type == ActivityType.Type_FreeScroll)
        {
            posOfScrollView.y = _positionYOfScollViewStyleB;
            clipRegion.w = _heightOfScollViewStyleB;
            posOfTable.y = 0.5f * _heightOfScollViewStyleB - 5f;
            localSize.y = _heightOfScollViewStyleB;
        }

        _scrollView.transform.localPosition = posOfScrollView;
        _scrollView.GetComponent<UIPanel>().baseClipRegion = clipRegion;
        _table.transform.localPosition = posOfTable;
        // The box collider gets the same height as the clip region so drags are caught over the
        // whole visible area.
        _boxColliderOfScrollView.size = localSize;

        _scrollView.UpdatePosition();
    }


    /// <summary>
    /// Rebuilds the centre panel for currentActivityBox. Jump boxes only fill the fixed jump
    /// template. Other types resize the scroll view, then add time, description and cumulative
    /// rows, then either free-scroll act rows or the bottom gift unit.
    /// </summary>
    void UpdateCenterUI()
    {
        foreach (Transform child in _table.GetChildList())
        {
            // DestroyImmediate removes old rows at once, so the table does not count them when it
            // repositions the rows added below in the same frame.
            DestroyImmediate(child.gameObject);
        }
        actViewCtrlList.Clear();
        _gObjJumpTemplate.SetActive(false);
        _gObjBottom.SetActive(false);
        _gObjBottomJumpTemplate.SetActive(false);

        _labelTitle.text = currentActivityBox.title;

        // special type
        if (currentActivityBox.type == ActivityType.Type_Jump)
        {
            _gObjBottom.SetActive(false);
            _gObjJumpTemplate.SetActive(true);
            _gObjJumpTemplate.transform.Find("MonthCard").gameObject.SetActive(false);
            _gObjJumpTemplate.transform.Find("BtnJump").gameObject.SetActive(!string.IsNullOrEmpty(currentActivityBox.strJumpInfo));
            string strTexName = currentActivityBox.showBg;
            // Boxes without their own background fall back to the fixed texture name.
            if (string.IsNullOrEmpty(strTexName))
            {
                strTexName = "huodongguanggao";
            }

            GameObject btnJump = _gObjJumpTemplate.transform.Find("BtnJump").gameObject;

            if (string.IsNullOrEmpty(currentActivityBox.strJumpInfo))
            {
                btnJump.SetActive(false);
            }
            else
            {
                UILabel jumpLabel = btnJump.transform.Find("Label").GetComponent<UILabel>();
                // Jump type 3 labels the button as a purchase; every other type uses the "go now"
                // text.
                if (currentActivityBox.jumpType == 3)
                {
                    jumpLabel.text = Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_RootTween_BottomJump_BtnJump_Buy_now");
                }
                else
                {
                    jumpLabel.text = Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_RootTween_BottomJump_BtnJump_Go_now");
                }
                btnJump.SetActive(true);
            }
            

            if (handleBgTex != null)
                handleBgTex.Cancel();
            TextureTemplateViewCtrl texVC = _gObjJumpTemplate.transform.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
            if (texDicCache.ContainsKey(strTexName))
            {
                texVC.OwnTexture.mainTexture = texDicCache[strTexName];
            }
            else
            {
                handleBgTex = HttpUtil.LoadImageFromCacheOrDownload(strTexName, (Texture2D tex) =>
                {
                    // The window may be destroyed before the download finishes; Unity's overloaded
                    // null check on this and gameObject stops the write in that case.
                    if (this != null && gameObject != null && tex != null)
                    {
                        texVC.OwnTexture.mainTexture = tex;
                        texDicCache.Add(strTexName, tex);
                    }
                }, false);
            }
        }
        else  // other 5 type
        {
            AdjustScrollView();
            //create basic item
            CreateBasicItem(currentActivityBox);
            // create cum ui
            CreateCumulateItem(currentActivityBox);
            //Ordinary act or free scroll act type
            if (currentActivityBox.type == ActivityType.Type_FreeScroll)// free scroll
            {
                // add 
                CreateActItemToTable(currentActivityBox);
                if (!string.IsNullOrEmpty(currentActivityBox.strJumpInfo))
                {
                    UILabel jumpLabel = _gObjBottomJumpTemplate.transform.Find("BtnJump/Label").GetComponent<UILabel>();
                    if (currentActivityBox.jumpType == 3)
                    {
                        jumpLabel.text = Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_RootTween_BottomJump_BtnJump_Buy_now");
                    }
                    else
                    {
                        jumpLabel.text = Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_RootTween_BottomJump_BtnJump_Go_now");
                    }
                    _gObjBottomJumpTemplate.SetActive(true);
                }
            }
            else // normal 
            {
                // Non-free-scroll boxes show only their first act, in the bottom gift unit, so
                // activityList must not be empty here.
                _gObjBottom.SetActive(true);
                ActivityActViewCtrl actCtrl = _gObjBottom.transform.Find("GiftUnitPrefab").GetComponent<ActivityActViewCtrl>();
                actCtrl.DestroyAllChildItem();
                actCtrl.InitUI(currentActivityBox.activityList[0], ShowAwardDetail);
                // Special for rank type
                if (currentActivityBox.type == ActivityType.Type_Rank)
                {
                    AddChildToTable(_gObjAwardDecTemplate);

                    Loading.ShowSimple(5f, false, () =>
                    {
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Failed_to_get_the_prize_list"), 2f, ToastMark.correct);
                    });
                }
            }
            // The table repositions once, after every row of this rebuild has been added.
            _table.repositionNow = true;
        }
    }

    /// <summary>
    /// Copies a template under the table, active and at unit scale. The (-500, 500) position is
    /// only temporary, since the table repositions every child on its next reposition.
    /// </summary>
    GameObject AddChildToTable(GameObject objTemplate)
    {
        GameObject obj = GameObject.Instantiate(objTemplate);
        obj.SetActive(true);
        obj.transform.parent = _table.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(-500f, 500f);

        return obj;
    }

    /// <summary>
    /// Adds one row per rank band from the server description, numbered from 1, then asks the table
    /// to lay them out.
    /// </summary>
    void AddAwardDecToTable(ActivityRankAwardDec awardDec)
    {
        for (int i = 0; i < awardDec.rankAawrdList.Count; i++)
        {
            ActivityRankAwardDecUnit unit = awardDec.rankAawrdList[i];
            Transform unitTran = UpdateOneAward(i + 1, unit); // Server does not register Rank starting from 0.
            unitTran.parent = _table.transform;
            unitTran.localScale = Vector3.one;
            unitTran.localPosition = new Vector3(-500f, 500f);
            unitTran.gameObject.SetActive(true);
            // Must position now to avoid all awards overlap
            unitTran.GetComponent<UIGrid>().repositionNow = true;
        }

        _table.repositionNow = true;
    }


    /// <summary>
    /// Builds one award row. Ranks 1 to 3 use a medal sprite named by the rank, for example rank 2
    /// gives "Common_2ST_Background_Normal". Lower rows show "from to to" text. Each reward becomes
    /// an icon item whose texture loads asynchronously.
    /// </summary>
    Transform UpdateOneAward(int rank, ActivityRankAwardDecUnit awardDecUnit)
    {
        int nowUnitCnt = awardDecUnit.awardDecItemList.Count;
        int UnitCnt = nowUnitCnt;
        

        GameObject tmpGO = GameObject.Instantiate(_gObjAwardUnitTemPlate);
        Transform tran = tmpGO.transform;

        // Show Rank
        if (rank <= 3)
        {
            string spriteName = "Common_" + rank + "ST_Background_Normal";
            UISprite sprite = tran.Find("Rank/Sprite").GetComponent<UISprite>();
            sprite.gameObject.SetActive(true);
            sprite.spriteName = spriteName;
        }
        else
        {
            UILabel rankLabel = tran.Find("Rank/Label").GetComponent<UILabel>();
            rankLabel.text = awardDecUnit.from + " " + Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_To") + " "
                + awardDecUnit.to;
            rankLabel.gameObject.SetActive(true);
        }
        // Show items
        for (int i = 0; i < UnitCnt; i++)
        {
            GameObject tmpItem = GameObject.Instantiate(_gObjAwardItemTemplate);
            Transform tranItem = tmpItem.transform;

            tranItem.parent = tran;
            tranItem.localScale = Vector3.one;
            tranItem.localPosition = new Vector3(-500f, 500f);
            tranItem.gameObject.SetActive(true);

            // The reward id must exist in ItemTemplateConfig's m_Defines. Main item types 1 and 2
            // show rewardDay followed by the hour text; other types show rewardValue.
            ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().m_Defines[awardDecUnit.awardDecItemList[i].rewardId];
            if (itemInfo.m_mainItemType == 1 || itemInfo.m_mainItemType == 2)
            {
                tranItem.Find("LabelCount").GetComponent<UILabel>().text = "" + awardDecUnit.awardDecItemList[i].rewardDay + Singleton<UIText>.Instance.GetTextValue("小时");
            }
            else
            {
                tranItem.Find("LabelCount").GetComponent<UILabel>().text = "" + awardDecUnit.awardDecItemList[i].rewardValue;
            }
            string iconPath = Utils.GetIconPath(itemInfo.m_pic);

            // The icon texture is applied only if the loaded resource came back non-null.
            Singleton<ResourcesManager>.Instance.CreatBase(iconPath, itemInfo.m_pic,
                (BaseGenerate bg1, object obj) =>
                {
                    if (bg1 != null && bg1.BaseLoadObject != null)
                    {
                        tranItem.Find("TextureIcon").GetComponent<UITexture>().mainTexture = bg1.BaseLoadObject as Texture;
                    }
                }, null);
        }
        return tran;
    }

    //2级内容显示区:用于截取内容的型如[T:0*32]剩余为显示区
    //3级活动区: 用于截取活动跳转的内容(型如[TP:]图片资源名:[:]跳转专区:[:]跳转专区的子Id:[:]下行的资源中文字) 内容显示区 活动区(不含X那些活动)
    void CreateBasicItem(ActivityBox actBox)
    {
        // Only boxes that are not forever get the time header, time text and content header.
        if (!actBox.isForever)
        {
            AddChildToTable(_gObjTimeTemplate);
            GameObject objTime = AddChildToTable(_gObjTimeInfosTempalte);
            objTime.GetComponent<UILabel>().text = "           " + actBox.timeInfo;
            GameObject objContent = AddChildToTable(_gObjContentTemplate);
        }

        string[] textArray = actBox.des.Split(new string[] { "[~]" }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string text in textArray)
        {
            if (text.StartsWith("[TP:]"))
            {
                // After "[TP:]" the fields are split on "[:]": 0 picture, 1 jump path, 2 jump
                // type, 3 and 4 the two label texts, 5 start time and 6 end time. Empty fields are
                // dropped by RemoveEmptyEntries, which would shift the later fields.
                string[] subTextArray = text.Substring(5).Split(new string[] { "[:]" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (subTextArray.Length >= 7)
                {
                    //subTextArray[5]是开始时间亦是唯一编号
                    //subTextArray[6]是结束时间
                    int nBeginTime = 0;
                    int nEndtTime = 0;
                    int nNowTimeSec = (int)UtilsEx.CulServerUtcTimeSecond();
                    int.TryParse(subTextArray[5], out nBeginTime);
                    int.TryParse(subTextArray[6], out nEndtTime);
                    // A failed parse leaves 0, so a bad end time puts every time after it, which
                    // is any current time, out of the window. "continue" then skips only this
                    // entry, so later pictures and text are still shown.
                    if (nNowTimeSec < nBeginTime || nNowTimeSec > nEndtTime)
                    {
                        D.Log("================ 不在开放时间段内");
                        continue;
                    }

                    GameObject texAndLabel = AddChildToTable(_gObjTexAndLabelTemplate);
                    UITexture tex = texAndLabel.transform.Find("Texture").GetComponent<UITexture>();
                    UILabel lablel1 = texAndLabel.transform.Find("Label1").GetComponent<UILabel>();
                    UILabel lablel2 = texAndLabel.transform.Find("Label2").GetComponent<UILabel>();
                    CreateBasicItemTexture(subTextArray[0], tex);
                    // The two labels are passed with isRichText false, so their text is shown as
                    // is without "[T:" parsing.
                    CreateBasicItemLabel(subTextArray[3], lablel1, false);
                    CreateBasicItemLabel(subTextArray[4], lablel2, false);

                    // The button calls JumpReal by name through NGUI's EventDelegate, with the
                    // path and the parsed jump type as its two parameters. int.Parse throws if
                    // field 2 is not a number.
                    EventDelegate eventDeleGate = new EventDelegate(this, "JumpReal");
                    eventDeleGate.parameters[0] = new EventDelegate.Parameter(subTextArray[1]);
                    eventDeleGate.parameters[1] = new EventDelegate.Parameter(int.Parse(subTextArray[2]));
                    UIButton btn = texAndLabel.transform.GetComponent<UIButton>();
                    btn.onClick.Clear();
                    btn.onClick.Add(eventDeleGate);
                }
                else
                {
                    D.LogError("========== 活动内容格式有误： " + text);
                }
            }
            else if (text.StartsWith("[P:]"))
            {
                string path = text.Substring(4);
                GameObject texture = AddChildToTable(_gObjTextureTemplate);
                UITexture tex = texture.GetComponent<UITexture>();

                CreateBasicItemTexture(path, tex);
            }
            else if (text.StartsWith("[T:"))
            {
                GameObject objContentTemplate = AddChildToTable(_gObjContentInfosTemplate);

                UILabel labContent = objContentTemplate.GetComponent<UILabel>();
                CreateBasicItemLabel(text, labContent);

            }
            else
            {
                D.LogWarning("服务端数据格式不对: " + text);
            }
        }
    }

    /// <summary>
    /// Uses the cached texture if there is one; otherwise downloads it and caches it once it
    /// arrives, provided the window still exists.
    /// </summary>
    void CreateBasicItemTexture(string path, UITexture texture)
    {
        if (texDicCache.ContainsKey(path))
        {
            texture.mainTexture = texDicCache[path];
        }
        else
        {
            HttpUtil.LoadImageFromCacheOrDownload(path, (Texture2D tex) =>
            {
                if (this != null && gameObject != null && tex != null)
                {
                    texture.mainTexture = tex;
                    texDicCache.Add(path, tex);
                }
            }, false);
        }
    }

    /// <summary>
    /// 格式为: [T:对齐方式][FontSize=字体大小]文字，其中对齐方式与字体大小可省略
    /// </summary>
    /// <param name="content"></param>
    /// <param name="label"></param>
    void CreateBasicItemLabel(string content, UILabel label, bool isRichText = true)
    {
        // Example: "[T:2][FontSize=24]Hi" takes alignment 2 from the fourth character and starts
        // at index 5. The font tag then ends at index 12, so "24" becomes the font size and "Hi"
        // is shown. For "[T:]Hi" the fourth character is not a digit, the alignment stays
        // unchanged and the text starts at index 4.
        string showTxt = content;
        if (isRichText)
        {
            int nAlignment = 0;
            if (content.Length >= 3)
            {
                if (int.TryParse(content[3].ToString(), out nAlignment))
                {
                    label.alignment = (NGUIText.Alignment)nAlignment;
                }
            }
            // A parsed non-zero digit takes one more character, so the text starts at 5 rather
            // than 4.
            int nBeginIndex = nAlignment == 0 ? 4 : 5;

            showTxt = content.Substring(nBeginIndex);
            string fontSizeFlag = "[FontSize=";
            if (showTxt.StartsWith(fontSizeFlag))
            {
                // The text before the first ']' minus the "[FontSize=" prefix is the size. If it
                // does not parse, the tag is still removed and the font size is kept.
                int nFlagEndIndex = showTxt.IndexOf(']', 0);
                string strFont = showTxt.Substring(0, nFlagEndIndex);
                strFont = strFont.Remove(0, fontSizeFlag.Length);

                int nFontSize = 0;
                if (int.TryParse(strFont, out nFontSize))
                {
                    label.fontSize = nFontSize;

                }
                showTxt = showTxt.Substring(nFlagEndIndex + 1);
            }
        }
        label.text = showTxt;
    }

    /// <summary>
    /// Adds the cumulative-reward strip when the box has milestones. The grid's template already
    /// holds the item slots, which are filled by position, and the cell width spreads them over 640
    /// units. Example: 5 milestones gives 640 / 4 = 160; a single one gets 640.
    /// </summary>
    void CreateCumulateItem(ActivityBox actBox)
    {
        if (actBox.cumulateList.Count < 1)
        {
            return;
        }
        GameObject gObjCum = GameObject.Instantiate(_gObjCumTemplate);

        GameObjectTools.SetParentNode(gObjCum, _table.transform, false);
        GameObjectTools.Identity(gObjCum);
        gObjCum.SetActive(true);

        UIGrid grid = gObjCum.transform.Find("Items").GetComponent<UIGrid>();
        float gridWidth = actBox.cumulateList.Count > 1 ? 640f / (actBox.cumulateList.Count - 1) : 640f;

        gObjCum.transform.Find("LabelCurTime").GetComponent<UILabel>().text = "当前次数:" + actBox.cumulateFinishCount;
        for (int i = 0; i < actBox.cumulateList.Count; i++)
        {
            ActivityCumulate cum = actBox.cumulateList[i];
            // grid.GetChild(i) expects the template to hold at least as many slots as there are
            // milestones.
            Transform item = grid.GetChild(i);
            item.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(cum.id, true);
            item.Find("LabelMulti").GetComponent<UILabel>().text = cum.multi > 1 ? "x" + cum.multi : string.Empty;
            item.Find("LabelTime").GetComponent<UILabel>().text = cum.taskCount.ToString() + "次";
            // Claimable milestones get a clickable highlight that requests the reward. All others
            // open the item detail, and claimed ones also show the mask.
            if (cum.getState == CumulateState.CanGet)
            {
                GameObject objSelect = item.Find("SpriteSelect").gameObject;
                objSelect.SetActive(true);
                UIEventListener.Get(objSelect).onClick = OnClickCumItem;
            }
            else
            {
                GameObject objBg = item.Find("SpriteBg").gameObject;
                UIEventListener.Get(objBg).onClick = OnCumItemShowClick;

                if (cum.getState == CumulateState.HadGet)
                {
                    item.Find("SpriteMask").gameObject.SetActive(true);
                }
            }
            item.gameObject.SetActive(true);
        }

        grid.cellWidth = gridWidth;
        grid.repositionNow = true;
    }

    /// <summary>
    /// The clicked object's parent is the grid item and its grandparent is the grid, so the item's
    /// grid index is also its index in cumulateList. The detail scales count and time by multi:
    /// count 10 with multi 3 shows 30.
    /// </summary>
    void OnCumItemShowClick(GameObject gObj)
    {
        UIGrid grid = gObj.transform.parent.parent.GetComponent<UIGrid>();
        int index = grid.GetIndex(gObj.transform.parent);
        ActivityCumulate cum = currentActivityBox.cumulateList[index];
        ShowAwardDetail(cum.id, cum.count * cum.multi, cum.time * cum.multi);
    }

    /// <summary>
    /// Refreshes the strip built by CreateCumulateItem in place. It finds the strip by the
    /// "(Clone)" name Unity gives to instantiated copies, so it depends on the template's name.
    /// Unlike the build step, claimed milestones also hide their highlight here.
    /// </summary>
    void UpdateCumUI()
    {
        ActivityBox actBox = currentActivityBox;
        if (actBox == null || actBox.cumulateList.Count < 1)
        {
            return;
        }
        Transform tran = _table.transform.Find("CumulativeTemplate(Clone)");
        UIGrid grid = tran.Find("Items").GetComponent<UIGrid>();
        tran.Find("LabelCurTime").GetComponent<UILabel>().text = "当前次数：" + actBox.cumulateFinishCount;
        for (int i = 0; i < actBox.cumulateList.Count; i++)
        {
            ActivityCumulate cum = actBox.cumulateList[i];
            Transform item = grid.GetChild(i);
            if (cum.getState == CumulateState.CanGet)
            {
                GameObject objSelect = item.Find("SpriteSelect").gameObject;
                objSelect.SetActive(true);
                UIEventListener.Get(objSelect).onClick = OnClickCumItem;
            }
            else
            {
                GameObject objBg = item.Find("SpriteBg").gameObject;
                UIEventListener.Get(objBg).onClick = OnCumItemShowClick;

                if (cum.getState == CumulateState.HadGet)
                {
                    item.Find("SpriteSelect").gameObject.SetActive(false);
                    item.Find("SpriteMask").gameObject.SetActive(true);
                }
            }
            item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates one row per act for free-scroll boxes. actType 0 uses the older gift template and
    /// every other type the new one. When the first act has actType 1 the order comes from the view
    /// model's ExchangeSort instead of activityList.
    /// </summary>
    void CreateActItemToTable(ActivityBox actBox)
    {
        // Cleared before the early returns so an empty box leaves no stale controllers for
        // UpdateActUI.
        actViewCtrlList.Clear();
        
        List<ActivityAct> newSortActList = new List<ActivityAct>();
        if (actBox == null)
        {
            return;
        }
        if (actBox.activityList.Count == 0)
        {
            return;
        }

        // 排序与分类
        if (actBox.activityList[0].actType == 1)
        {
            //两类活动分别解析
            newSortActList = ActivitySceneViewModel.Instance.ExchangeSort(actBox);
        }
        else
        {
            newSortActList = actBox.activityList;
        }


        for (int i = 0; i < newSortActList.Count; i++)
        {
            ActivityAct act = newSortActList[i];
            GameObject gObjTemplate = act.actType == 0 ? _gObjGiftUnitTemplate : _gObjGiftUnitTempNew;
            GameObject go = GameObject.Instantiate(gObjTemplate);
            go.SetActive(true);
            go.transform.parent = _table.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(-500f, 500f);
            ActivityActViewCtrl actCtrl = go.transform.GetComponent<ActivityActViewCtrl>();
            actCtrl.InitUI(act, ShowAwardDetail);
            actViewCtrlList.Add(actCtrl);
        }

        _table.repositionNow = true;
    }

    /// <summary>
    /// Pairs each act controller with activityList at the same index, then refreshes the cumulative
    /// strip. It expects the rows to be in the same order and number as activityList.
    /// </summary>
    void UpdateActUI()
    {
        for (int i = 0; i < actViewCtrlList.Count; i++)
        {
            actViewCtrlList[i].UpdateUI(currentActivityBox.activityList[i]);
        }
        UpdateCumUI();
    }

    /// <summary>
    /// Builds the item-obtained popup for a claimed act. actType 1 shows only the last award in
    /// awardList; other types show every award with its count and days.
    /// </summary>
    void ShowAward(int actId)
    {
        ActivityAct act = ActivitySceneViewModel.Instance.activityActDic[actId];
        if (act != null)
        {
            List<ActivityAward> actList = act.awardList;
            List<ObtainItemData> tempItemList = new List<ObtainItemData>();

            if (act.actType != 1)
            {
                for (var i = 0; i < actList.Count; i++)
                {
                    ObtainItemData obtainItem = new ObtainItemData();
                    ActivityAward act_tmp = actList[i];
                    obtainItem.nTemplateId = act_tmp.id;
                    obtainItem.nCount = act_tmp.count;
                    obtainItem.nDays = act_tmp.time;
                    tempItemList.Add(obtainItem);
                }
            }
            else
            {
                ObtainItemData obtainItem = new ObtainItemData();
                ActivityAward act_tmp = actList[actList.Count - 1];
                obtainItem.nTemplateId = act_tmp.id;
                obtainItem.nCount = act_tmp.count;
                obtainItem.nDays = act_tmp.time;
                tempItemList.Add(obtainItem);
            }
            WindowPriorityMessageQueue.SendItemObtainMessage(tempItemList, string.Empty);
            // If a new-car popup was held back by the lock, it is released and shown after the
            // award message has been queued.
            if (GarageViewModel.Instance.NewCarEventLock)
            {
                GarageViewModel.Instance.NewCarEventLock = false;
                GarageViewModel.Instance.NewCarEventPop(null);
            }
        }
        else
        {
            D.LogError("==================== actId is illegal. id = " + actId);
        }
    }

    /// <summary>
    /// Opens the shared item detail panel. OnCloseAwardDetailView hides it again.
    /// </summary>
    void ShowAwardDetail(int id, int count, int timeHour)
    {
        itemDetailViewCtrl.UpdateAllUI(id, count, timeHour, true, true, false);
        itemDetailViewCtrl.gameObject.SetActive(true);
    }
    // Callback for WrapTabaleCategory
    public void OnCategoryChange(Transform tran)
    {
        // The previously selected row is looked up by index; with -1 it is expected to be null.
        // The highlight moves only when a different row was clicked.
        Transform pTran = wrapTableCategory.GetItemTranByIndex(currentIndexOfcategory);
        if (pTran != tran)
        {
            if (pTran != null)
                pTran.Find("SpriteBgSelect").gameObject.SetActive(false);
            tran.Find("SpriteBgSelect").gameObject.SetActive(true);

            currentIndexOfcategory = wrapTableCategory.GetIndexOfItem(tran);
            currentIndexOfActBox = -1;

            // One-shot: once the box list has loaded, select the box at the model's boxIndex and
            // reset boxIndex to 0. This makes a requested box open once, with later category
            // changes starting at the first box.
            wrapTableBox.OnLoadFirstPageFinish = () =>
            {
                wrapTableBox.OnLoadFirstPageFinish = null;

                if (wrapTableBox.ItemCount > 0)
                {
                    Transform boxTran = wrapTableBox.GetItemTranByIndex(ActivitySceneViewModel.Instance.boxIndex);
                    ActivitySceneViewModel.Instance.boxIndex = 0;
                    if (boxTran != null)
                    {
                        OnActiveChange(boxTran);
                    }
                    
                }
            };
            // The box list is refilled with the new category's count, starting at boxIndex.
            wrapTableBox.UpdateWrapTable(ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList.Count, ActivitySceneViewModel.Instance.boxIndex);
        }
    }

    // Callback for WrapTabaleBox
    public void OnActiveChange(Transform tran)
    {
        // Same change check as OnCategoryChange, on the box list. Clicking the selected box again
        // does not rebuild anything.
        Transform pTran = wrapTableBox.GetItemTranByIndex(currentIndexOfActBox);
        if (pTran != tran)
        {
            if (pTran != null)
                pTran.Find("SpriteBgSelect").gameObject.SetActive(false);
            tran.Find("SpriteBgSelect").gameObject.SetActive(true);

            currentIndexOfActBox = wrapTableBox.GetIndexOfItem(tran);
            // The box is set before UpdateCenterUI, which reads it.
            currentActivityBox = ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList[currentIndexOfActBox];

            D.Log("====== test  boxId = " + currentActivityBox.id);

            UpdateCenterUI();
            // Update red point
            ActivitySceneViewModel.Instance.SaveBoxClickRecord(currentActivityBox.id);
            // For boxes with a red point, the click record is saved first so the recomputed
            // hasAward takes it into account. Then the box row and the category rows are
            // refreshed.
            if (currentActivityBox.redPoint)
            {
                currentActivityBox.hasAward = ActivitySceneViewModel.Instance.ShouldBoxShowRedPoint(currentActivityBox);

                wrapTableBox.UpdateItemByIndex(currentIndexOfActBox);

                BoxCategory category = ActivitySceneViewModel.Instance.boxCategoryDic[currentActivityBox.categoryId];
                if (category != null)
                {
                    category.hasAward = ActivitySceneViewModel.Instance.ShowCategoryShowRedPoint(category);
                }
                wrapTableCategory.WrapValue();
            }

            // 打点
            Dictionary<string, string> opsParam = new Dictionary<string, string>();
            opsParam["activityName"] = currentActivityBox.title;
            // The id is sent as "category.box", for example category 3 and box 17 give "3.17".
            opsParam["activityId"] = currentActivityBox.categoryId + "." + currentActivityBox.id;
            DataAmbush.OnEventWithMoney(AmbushEvent.ClickActivityNotice, opsParam);// 点击环节入口点击
        }
    }

    /// <summary>
    /// Coroutine that switches the toggle on after 0.01 seconds instead of in the current frame.
    /// </summary>
    IEnumerator ExcuteDelay(UIToggle toggle)
    {
        yield return new WaitForSeconds(0.01f);
        toggle.value = true;
    }

    /// <summary>
    /// Asks the server for a milestone's reward, naming it by its taskCount. The reply arrives in
    /// OnReceiveActivityCumAward.
    /// </summary>
    public void OnClickCumItem(GameObject gObj)
    {
        UIGrid grid = gObj.transform.parent.parent.GetComponent<UIGrid>();
        int index = grid.GetIndex(gObj.transform.parent);
        ActivitySceneViewModel.Instance.RequestBoxCumAward(currentActivityBox.id, currentActivityBox.cumulateList[index].taskCount);
    }

    /// <summary>
    /// Handler for the box-level jump button; it uses the box's own jump path and type.
    /// </summary>
    public void OnJump()
    {
        ActivityBox actBox = currentActivityBox;
        string pathTemp = actBox.strJumpInfo;

        JumpReal(pathTemp, actBox.jumpType);
    }

    /// <summary>
    /// Tries first to switch to another box inside this window. Only if that is not possible does
    /// it hand the path to the global jump or buy routine. That routine may close this window
    /// through acGoAway, which is called once and then cleared.
    /// </summary>
    void JumpReal(string path, int type)
    {
        if (!ChangeSelectAct(path, type))
        {
            string toastTip = string.Empty;
            Action onGoAwayCallback = () =>
            {
                if (SceneActivity.acGoAway != null)
                {
                    SceneActivity.acGoAway();
                    SceneActivity.acGoAway = null;
                }
            };

            UtilsEx.GlobalJumpOrBuy(path, out toastTip, onGoAwayCallback, type);

            if (!string.IsNullOrEmpty(toastTip))
            {
                Toast.MakeText(toastTip, 2f, ToastMark.correct);
            }
        }
    }

    // 首先判断当前窗口是否是活动窗口，如果 true，直接切换
    // 然后，如果中转用的是 跳转界面或者新手指引界面，需要关闭活动窗口，然后关闭跳转界面，启动传入的 path
    bool ChangeSelectAct(string path, int type) 
    {
        bool hadClose = false;
        if(type == -1)
        {
            Toast.Debug("无跳转：跳转类型 = " + type);
            return hadClose;
        }

        int mainID;
        int subID;
        string[] subStrArr = path.Split(new char[] { '*', ',' });
        if (subStrArr.Length < 2 || !int.TryParse(subStrArr[0], out mainID) || !int.TryParse(subStrArr[1], out subID))
        {
            Toast.Debug("跳转路径不合法：jumpPath = " + path);
            return hadClose;
        }

        if (type == 2 && mainID == 32) 
        {
            hadClose = true;
            ActivitySceneViewModel.Instance.GetSpecifiedBoxById(subID);
            // When the target is in another category, the category switch selects the box through
            // OnCategoryChange's own one-shot handler.
            if(ActivitySceneViewModel.Instance.cateIndex != currentIndexOfcategory) // 另外一个大类
            {
                Transform tran = wrapTableCategory.GetItemTranByIndex(ActivitySceneViewModel.Instance.cateIndex);
                ActivitySceneViewModel.Instance.cateIndex = 0;//Default always be zero
                if (tran != null)
                {
                    OnCategoryChange(tran);
                }
            }
            else // 同一个大类
            {
                // 注：标签页个数一样，就不会重置了吧，如果是新加入一个标签页，才会重置，所以这里需要注册这个回调，重置里面的内容
                wrapTableBox.OnLoadFirstPageFinish = () =>
                {
                    wrapTableBox.OnLoadFirstPageFinish = null;

                    if (wrapTableBox.ItemCount > 0)
                    {
                        Transform pTran = wrapTableBox.GetItemTranByIndex(ActivitySceneViewModel.Instance.boxIndex);
                        ActivitySceneViewModel.Instance.boxIndex = 0;
                        if (pTran != null)
                        {
                            OnActiveChange(pTran);
                        }
                    }
                };
                // Same category: the box list is reloaded in place, and the handler above selects
                // the box at boxIndex.
                wrapTableBox.UpdateWrapTable(ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList.Count, ActivitySceneViewModel.Instance.boxIndex);
            }
        }

        return hadClose;
    }

    /// <summary>
    /// Maps a scene id to a scene push. Through also sets the section and checkpoint to show. Pvp
    /// opens the score store unless the new-feature gate blocks it with a toast. Ids not listed are
    /// logged.
    /// </summary>
    void OnGoToClick(int mainId, int subId = 0, int subId2 = 0)
    {
        SceneId sceneId = (SceneId)mainId;
        switch (sceneId)
        {
            case SceneId.Through:
                ThroughDefines.subID = ThroughDefines.SceneSubID.showSpecify;
                ThroughDefines.jumpSectionID = subId;
                ThroughDefines.jumpCheckpointID = subId2;
                Singleton<SceneManager>.Instance.AutoPush(sceneId, (int)ThroughDefines.subID);
                break;
            case SceneId.Gamble:
                Singleton<SceneManager>.Instance.AutoPush(sceneId, 0);
                break;
            case SceneId.Task:
                Singleton<SceneManager>.Instance.AutoPush(sceneId, 0);
                break;
            case SceneId.Pvp:
                if (GlobalConfig.IsOpenNewFeature  && !TipManager.CanPVPFocus())
                {
                    Toast.MakeKeyText("FocusProgress_Pvp");
                    return;
                }
                else
                {
                    Singleton<SceneManager>.Instance.AutoPush(SceneId.ScoreStore, 0);
                }
                break;
            case SceneId.GrabParking:
            case SceneId.Shop:
            case SceneId.Recharge:
                Singleton<SceneManager>.Instance.AutoPush(sceneId, subId);
                break;
            case SceneId.ChampionRace:
                Singleton<SceneManager>.Instance.AutoPush(sceneId, subId);
                break;
            default:
                D.LogError("没法处理SceneId: " + sceneId);
                break;
        }
    }

    public void OnCloseAwardDetailView()
    {
        itemDetailViewCtrl.gameObject.SetActive(false);
    }

    public void OnShowActivityView()
    {
    }

    /// <summary>
    /// Runs the one-shot close callback before popping the scene.
    /// </summary>
    public void OnHideActivityView()
    {
        if (SceneActivity.acCloseEvent != null)
        {
            SceneActivity.acCloseEvent();
            SceneActivity.acCloseEvent = null;
        }
        Singleton<SceneManager>.Instance.PopScene();

    }

    void OnShowTweenFinish()
    {
        hadFinishTween = true;

        UpdateAllUI();
    }
    /// <summary>
    /// Shows the empty-list warning when there are no categories. Setting ItemCount fills the
    /// category list, which triggers the one-shot first-page handler registered in Init.
    /// </summary>
    void UpdateAllUI()
    {
        if (hadFinishTween && hadReceiveServerData)
        {
            if (ActivitySceneViewModel.Instance.boxCategoryList.Count > 0)
            {
                _labelWarnning.gameObject.SetActive(false);
            }
            else
            {
                _labelWarnning.gameObject.SetActive(true);
            }
            wrapTableCategory.ItemCount = ActivitySceneViewModel.Instance.boxCategoryList.Count;
        }
    }

    /// <summary>
    /// The rank rows for the rank box arrive here; the loading view shown in UpdateCenterUI is
    /// dismissed before they are added.
    /// </summary>
    void OnReceiveActivityDec(int activityId, ActivityRankAwardDec awardDec)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        AddAwardDecToTable(awardDec);
    }

    void OnReceiveActivityRank(ActivityRankData rankData)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        if (rankData == null)
        {
            return;
        }
        SceneActivityRank.createWindow((UIRankPrefabViewCtrl rankPrefabViewCtrl) =>
        {
            string rankTemp = string.Empty;
            // A rank of 0 is shown as "100+". An empty rank title falls back to the default
            // ranking text.
            if (rankData.curRank == 0)
            {
                rankTemp = "100+";
            }
            else
            {
                rankTemp = rankData.curRank.ToString();
            }

            string rankTitleTemp = string.Empty;
            if (string.IsNullOrEmpty(rankData.rankTitle))
            {
                rankTitleTemp = Singleton<UIText>.Instance.GetTextValue("Champ_ranklist");
            }
            else
            {
                rankTitleTemp = rankData.rankTitle.ToString();
            }

            rankPrefabViewCtrl.UpdateBasicUI(rankTitleTemp, rankData.dataTitle, rankTemp);
            rankPrefabViewCtrl.UpdateRankUI(rankData);
        });
    }

    void OnReceiveActivityDic()
    {
        hadReceiveServerData = true;
        UpdateAllUI();
    }

    /// <summary>
    /// The index list is not used; both lists and all act rows are refreshed.
    /// </summary>
    void OnReceiveActivityBackground(List<int> actBoxIndexList)
    {
        wrapTableCategory.WrapValue();
        wrapTableBox.WrapValue();
        UpdateActUI();
    }

    /// <summary>
    /// Claim reply. For boxes whose first act has actType 1 the whole centre is rebuilt, which also
    /// runs ExchangeSort again. Otherwise the rows are updated in place only if the reply is for
    /// the selected box. The award popup is shown in every case.
    /// </summary>
    void OnReceiveActivityAward(int boxId, int actId)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        int curBoxId = ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList[currentIndexOfActBox].id;
        if (ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList[currentIndexOfActBox].activityList[0]
            .actType == 1)
        {
            wrapTableCategory.WrapValue();
            wrapTableBox.WrapValue();
            UpdateCenterUI();
        }
        else if (boxId == curBoxId)
        {
            wrapTableCategory.WrapValue();
            wrapTableBox.WrapValue();
            UpdateActUI();
        }
        else
        {
            D.LogError("================ something wrong");
        }

        ShowAward(actId);
    }

    /// <summary>
    /// A result of 0 means success. The obtained items are shown and the strip refreshed only if
    /// the reply belongs to the box still selected; other results are only logged.
    /// </summary>
    void OnReceiveActivityCumAward(int result, int boxId, int times, List<ObtainItemData> obtainItems)
    {
        Loading.DismissSimple();
        if (result == 0)
        {
            int curBoxId = ActivitySceneViewModel.Instance.boxCategoryList[currentIndexOfcategory].activityBoxList[currentIndexOfActBox].id;
            if (boxId == curBoxId)
            {
                WindowPriorityMessageQueue.SendItemObtainMessage(obtainItems, string.Empty);
                UpdateCumUI();
            }
        }
        else
        {
            D.LogError("=== activity get cumAward has error, result = " + result);
        }
    }
}
