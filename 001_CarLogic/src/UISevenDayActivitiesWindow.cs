/*
 * Drives a seven-day activity window: day tabs along the top, category tabs on the left, and
 * either a mission list or a single flash-sale offer for the chosen category. Init reads the view
 * model's ActivityMissionData, binds buttons, subscribes to view-model events and draws the first
 * day. Mission data arrives as flat parallel lists: tagSizes gives missions per category, and
 * missionItemSizes gives items per mission, so every refresh first computes offsets into those
 * lists. Day clicks send a request, and the reply returns through the UpdateActivityMissionData
 * event into OnUpdateEachDayInfo. Sale purchases go through a confirm box, and the TakeRewark
 * event then switches the buy button to its bought state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISevenDayActivitiesWindow : UIWindow
{
    protected UIButton btnClose;
    protected UIButton btnBuy;
    /// <summary>
    /// Seven day-tab buttons, filled from child paths 001 to 007 in InitBtns, so the prefab must
    /// have that many.
    /// </summary>
    protected UIMButton[] btnDay = new UIMButton[7];
    /// <summary>
    /// Up to four category tabs; any without a matching tag name is hidden in
    /// InitDetailTabRedPointAndName.
    /// </summary>
    protected UIMButton[] btnDetail1 = new UIMButton[4];
    private Transform detailView;
    protected UIButton btnBackScreen;
    protected int dayNum = 7;
    /// <summary>
    /// Selected category tab; InitDetailTabRedPointAndName and the refresh use it to index bSales
    /// and btnDetail1, so it must stay below 4.
    /// </summary>
    private int btnDetailIndex;
    /// <summary>
    /// Per-day unlock flags, rewritten in InitBtns from activityMissionData.dayNum; the initializer
    /// values are replaced before use.
    /// </summary>
    public bool[] bOpen = new bool[] { true, false, false, false, false, false, false };
    /// <summary>
    /// Per-category flag telling whether that tab is a flash-sale tab (tagTypes value 2) rather
    /// than a mission list; refreshed from data on every update.
    /// </summary>
    public bool[] bSales = new bool[] { false, false, false, true};

    static private Texture2D texBg;
    static private Texture2D texTitle;
    static private Texture2D texIcon;

    private ActivityMissionData activityMissionData;

    /// <summary>
    /// Order matters: the data field must be set before InitBtns reads dayNum and tagNames, and
    /// InitBtns must fill bOpen before InitDayLockStyle draws the locks and triggers the first
    /// refresh.
    /// </summary>
    public override void Init() 
    {
        base.Init();
        LoadBannerPic();
        // The window keeps this reference; later handlers read sale prices and item lists from it,
        // while some writes go through the view model's current instance.
        activityMissionData = SevenDayActivitiesViewModel.Instance.activityMissionData;
        InitBtns();
        InitDelegate();
        InitDayLockStyle();
        InitTitleTex();
    }

    private GameObject obj_, obj2_;
    /// <summary>
    /// Day index shown by the last refresh that drew an unlocked day; a category click restores
    /// index from it.
    /// </summary>
    private int lastIndex;
    /// <summary>
    /// Currently selected day tab, zero-based.
    /// </summary>
    private int index;
    /// <summary>
    /// Set by a day click so the refresh triggered by the server reply skips the red-point
    /// recalculation once.
    /// </summary>
    private bool isClickDayBtn = false;
    private int itemIndex;
    private int missionIndex;
    private string[] missionNames;
    /// <summary>
    /// False after a day change, which makes the next refresh reset the category selection to the
    /// first tab.
    /// </summary>
    private bool isDetial = false;
    /// <summary>
    /// Category whose missions GetIndexAndName extracts; reset to 0 on every day change.
    /// </summary>
    private int index_ = 0;
    private int num_name;
    private int num_item;
    private int num_items;
    /// <summary>
    /// Marks a purchase started from this window, so UpdateBuyButton reacts only to reward events
    /// that follow it.
    /// </summary>
    private bool isBuy = false;
    private int salesIdIndex;
    private Vector3[] dayTabPositions;
    /// <summary>
    /// Current buy handler; rebuilt each time a sale tab with an unbought offer opens, while the
    /// button's click listener is attached once and calls whatever this holds.
    /// </summary>
    private Action buyAction;

    /// <summary>
    /// Removing before adding keeps each handler registered once even if Init runs again on the
    /// same window.
    /// </summary>
    private void InitDelegate()
    {
        SevenDayActivitiesViewModel.Instance.UpdateActivityMissionData -= OnUpdateEachDayInfo;
        SevenDayActivitiesViewModel.Instance.UpdateActivityMissionData += OnUpdateEachDayInfo;

        SevenDayActivitiesViewModel.Instance.UpdateActivityMissionData2 -= OnUpdateEachDayInfo_notOpen;
        SevenDayActivitiesViewModel.Instance.UpdateActivityMissionData2 += OnUpdateEachDayInfo_notOpen;

        SevenDayActivitiesViewModel.Instance.TakeRewark -= UpdateBuyButton;
        SevenDayActivitiesViewModel.Instance.TakeRewark += UpdateBuyButton;
    }

    private void InitBtns()
    {
        btnClose = transform.Find("window_anim/RootContent/Texture/AnchorRightTop/ButtonClose").gameObject.GetComponent<UIButton>();
        NGUIEvent.AddClick(btnClose, () => { OnColseButtonClick(null); });

        // Days up to dayNum are unlocked; for example dayNum 3 unlocks indices 0, 1 and 2 and
        // locks 3 to 6.
        for (int i = 0; i < bOpen.Length; i++)
        {
            if (i <= activityMissionData.dayNum - 1)
            {
                bOpen[i] = true;
            }
            else
            {
                bOpen[i] = false;
            }
        }

        for (int i = 0; i < btnDay.Length; i++)
        {
            btnDay[i] = transform.Find("window_anim/RootContent/View/TopTitleItems/00" + (i + 1)).gameObject.GetComponent<UIMButton>();
            btnDay[i].gameObject.SetActive(true);
            // Copied into a local so each lambda captures its own day number instead of the shared
            // loop variable.
            int index = i;
            NGUIEvent.AddClick(btnDay[i], () => { OnClickDayBtn(index); });
        }

        for (int i = 0; i < btnDetail1.Length; i++)
        {
            btnDetail1[i] = transform.Find("window_anim/RootContent/View/LeftTitleItems/ItemTitle" + (i + 1)).gameObject.GetComponent<UIMButton>();
            if (i < activityMissionData.tagNames.Count) 
            {
                UILabel BtnLabelDetail1 = btnDetail1[i].gameObject.transform.Find("LabelName").GetComponent<UILabel>();
                BtnLabelDetail1.text = activityMissionData.tagNames[i];
            }
            int index = i;
            NGUIEvent.AddClick(btnDetail1[i], () => { OnButtonDetailClick(index); });
        }
        detailView = transform.Find("DetailView");
        btnBackScreen = transform.Find("DetailView/BackScreen").gameObject.GetComponent<UIButton>();
        NGUIEvent.AddClick(btnBackScreen, () => { OnHideDetail(null); });
    }


    private void InitTitleTex()
    {
        // Picks the header text: types 1 and 2 show days left until the grand prize or that it is
        // active; type 3 shows the date range on its first day and days left afterwards; other
        // types leave the label empty.
        int type = activityMissionData.type;
        int dayLeft = activityMissionData.dayLeft;
        int startTime = activityMissionData.startTime;
        int endTime = activityMissionData.endTime;
        int currentDay = activityMissionData.dayStep;

        UILabel LabelRemainingTime = transform.Find("window_anim/RootContent/_LabelRemainingTime").GetComponent<UILabel>();
        string str = string.Empty;
        switch (type) { 
            case 1:
            case 2:
                if (dayLeft > 0)
                {
                    str = UIText.Str("距离大奖还剩：" + dayLeft + "天");
                }
                else
                {
                    str = UIText.Str("大奖已激活");
                }
                break;
            case 3:
                if (currentDay == 1)
                {
                    str = UIText.Str("活动持续时间：" + getTime(startTime) + "-" + getTime(endTime));
                }
                else
                {
                    str = UIText.Str("剩余时间：" + dayLeft + "天");
                }
                break;
            default:
                break;
        }
        LabelRemainingTime.text = str;
    }

    /// <summary>
    /// Converts a Unix timestamp in seconds to a month-day string in the local zone; for example 0
    /// in a UTC+8 zone becomes 1970-01-01 08:00 and formats as 01月01日.
    /// </summary>
    static private string getTime(long time)
    {
        System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0);
        System.TimeZone localZone = System.TimeZone.CurrentTimeZone;
        // Shifts the epoch into local time first, so adding the seconds gives local wall-clock
        // time.
        dt = localZone.ToLocalTime(dt);
        dt = dt.AddSeconds(time);
        return dt.ToString("MM月dd日");
    }

    private void InitDayLockStyle()
    {
        for (int i = 0; i < bOpen.Length; i++)
        {
            transform.Find("window_anim/RootContent/View/TopTitleItems/00" + (i + 1) + "/LockSprite").gameObject.SetActive(!bOpen[i]);
        }
        // Starts on the latest unlocked day, so with dayNum 3 the window opens on tab index 2.
        index = activityMissionData.dayNum - 1;
        OnUpdateEachDayInfo(activityMissionData);
    }

    /// <summary>
    /// Redraws the selected day from freshly received data: tab art and red points, then the
    /// missions of category index_, each with its reward items and progress. This runs both on the
    /// view-model event and directly from InitDayLockStyle and category clicks.
    /// </summary>
    public void OnUpdateEachDayInfo(ActivityMissionData activityMissionData)
    {
        InitDayRedPointAndName(activityMissionData);
        InitDayTabActivateAndPosi(activityMissionData);
        InitDetailTabRedPointAndName(activityMissionData);
        // Sets missionNames, missionIndex and itemIndex for category index_; the loop below
        // depends on these offsets.
        GetIndexAndName(activityMissionData);

        bool redPointDetail = false;


        List<SevenDayActivitiesViewModel.EachDayViewInfo> listInfo = new List<SevenDayActivitiesViewModel.EachDayViewInfo>();
        for (int i = 0; i < missionNames.Length; i++)
        {
            // Missions are addressed by position in the flat lists, offset by the category's first
            // mission; state 1 lights the category red point.
            int state = activityMissionData.missionStates[i + missionIndex];
            if (!redPointDetail)
            { 
                redPointDetail = (state == 1); 
            }
            List<SevenDayActivitiesViewModel.EachDayItemViewInfo> infos = new List<SevenDayActivitiesViewModel.EachDayItemViewInfo>();

            

            // Reads this mission's items from the flat item lists starting at itemIndex, then
            // advances itemIndex by the item count so the next mission starts right after.
            for (int j = 0; j < activityMissionData.missionItemSizes[i + missionIndex]; j++)
            {
                SevenDayActivitiesViewModel.EachDayItemViewInfo info = new SevenDayActivitiesViewModel.EachDayItemViewInfo(
                       activityMissionData.missionItemIds[j + itemIndex],
                       activityMissionData.missionItemNums[j + itemIndex],
                       "",
                       "这是第" + i + "个奖励物品",
                       activityMissionData.missionItemDays[j + itemIndex]
                   );
                infos.Add(info);
            }

            itemIndex += activityMissionData.missionItemSizes[i + missionIndex];
            

            // Clamps shown progress to the requirement, so current 7 of 5 displays as (5/5); a
            // requirement of 0 or less shows no progress text.
            int curProgress = Mathf.Min(activityMissionData.missionCurrs[i + missionIndex], activityMissionData.missionRequests[i + missionIndex]);
            string progress = activityMissionData.missionRequests[i + missionIndex] > 0 ? UIText.Str("进度：(") + curProgress + "/" + activityMissionData.missionRequests[i + missionIndex] + ")" : "";
            SevenDayActivitiesViewModel.EachDayViewInfo infoo = new SevenDayActivitiesViewModel.EachDayViewInfo(
                   missionNames[i],
                   progress,
                   state,
                   infos,
                   activityMissionData.missionJumps[i + missionIndex],
                   activityMissionData.missionJumpTypes[i + missionIndex],
                   activityMissionData.missionIds[i + missionIndex],
                   i + missionIndex
               );
            listInfo.Add(infoo);
        }

        // After a day click the day's red points are drawn from the server's own values in
        // InitDayRedPointAndName, so the local recalculation below is skipped once.
        if (!isClickDayBtn)
        {
            if (!bSales[btnDetailIndex])
            {
                btnDetail1[btnDetailIndex].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(redPointDetail);
            }
            // Writes this category's red state back into the data, then the day tab lights if any
            // category is still marked.
            activityMissionData.tagRedPoint[btnDetailIndex] = redPointDetail ? 1 : 0;

            bool redPointDay = false;
            for (int i = 0; i < activityMissionData.tagRedPoint.Count; i++) 
            {
                if (activityMissionData.tagRedPoint[i] == 1)
                {
                    redPointDay = true;
                    break;
                }
            }
            btnDay[index].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(redPointDay);
        }

        isClickDayBtn = false;

        // Selection marks move only when the target day is unlocked; a locked day leaves the
        // previous highlight.
        if (bOpen[index])
        {
            for (int i = 0; i < bOpen.Length; i++)
            {
                transform.Find("window_anim/RootContent/View/TopTitleItems/00" + (i + 1) + "/SelectedSprite").gameObject.SetActive(false);
            }
        }
        transform.Find("window_anim/RootContent/View/TopTitleItems/00" + (index + 1) + "/SelectedSprite").gameObject.SetActive(bOpen[index]);

        if (bOpen[index])
        {
            obj_ = this.transform.Find("window_anim/RootContent/View/ScrollView").gameObject;
            // Sorts before handing to the list view, so missions with type 1 come first, then type
            // 0, then type 2.
            listInfo = GetSortInfo(listInfo);
            obj_.GetComponent<UISevenDayActivitiesTipsView>().Init(missionNames, listInfo);

            // After a day change, the highlight returns to the first category, matching index_
            // being reset to 0 by the day click.
            if (!isDetial)
            {
                btnDetail1[btnDetailIndex].transform.Find("SelectedSprite").gameObject.SetActive(false);
                btnDetail1[0].transform.Find("SelectedSprite").gameObject.SetActive(true);
                btnDetailIndex = 0;
            }
            // Shows either the sale panel or the mission list for the selected category, never
            // both.
            this.transform.Find("window_anim/RootContent/View/SalesView").gameObject.SetActive(bSales[btnDetailIndex]);
            this.transform.Find("window_anim/RootContent/View/ScrollView").gameObject.SetActive(!bSales[btnDetailIndex]);
            lastIndex = index;
        }
    }

    /// <summary>
    /// Builds a read-only preview for a locked day: every mission in the data, in order, with only
    /// item ids filled. The fixed value -10086 goes into each state, count, day, jump and id field.
    /// </summary>
    private void OnUpdateEachDayInfo_notOpen(ActivityMissionData activityMissionData)
    {
        string[] names = new string[activityMissionData.missionDescs.Count];
        for (int i = 0; i < activityMissionData.missionDescs.Count; i++)
        {
            names[i] = activityMissionData.missionDescs[i];
        }

        int itemOffset = 0;

        List<SevenDayActivitiesViewModel.EachDayViewInfo> previewInfos = new List<SevenDayActivitiesViewModel.EachDayViewInfo>();
        for (int i = 0; i < names.Length; i++)
        {
            int state = -10086;
            List<SevenDayActivitiesViewModel.EachDayItemViewInfo> infos = new List<SevenDayActivitiesViewModel.EachDayItemViewInfo>();

            for (int j = 0; j < activityMissionData.missionItemSizes[i]; j++)
            {
                SevenDayActivitiesViewModel.EachDayItemViewInfo info = new SevenDayActivitiesViewModel.EachDayItemViewInfo(
                       activityMissionData.missionItemIds[j + itemOffset],
                       -10086,
                       "",
                       "",
                       -10086
                   );
                infos.Add(info);
            }
            // Same flat-list walk as the unlocked refresh: each mission consumes
            // missionItemSizes[i] entries of the item lists.
            itemOffset += activityMissionData.missionItemSizes[i];

            string progress = "";
            SevenDayActivitiesViewModel.EachDayViewInfo infoo = new SevenDayActivitiesViewModel.EachDayViewInfo(
                   names[i],
                   progress,
                   state,
                   infos,
                   "",
                   -10086,
                   -10086,
                   -10086
               );
            previewInfos.Add(infoo);
        }

        // The preview prefab is loaded once and reused; it is placed as a sibling of this window
        // with the same position and scale.
        if (null == obj2_)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/SevenDayActivities/SevenDayActivitiesTipsView", (goUI, o) =>
            {
                obj2_ = UnityEngine.Object.Instantiate(goUI) as GameObject;
                obj2_.transform.parent = this.transform.parent;
                obj2_.transform.localPosition = this.transform.localPosition;
                obj2_.transform.localScale = this.transform.localScale;
                obj2_.GetComponent<UISevenDayActivitiesTipsView>().Init(names, previewInfos);
                obj2_.SetActive(true);
            }
            );
        }
        else 
        {
            obj2_.GetComponent<UISevenDayActivitiesTipsView>().Init(names, previewInfos);
            obj2_.SetActive(true);
        }
    }

    private void InitDayRedPointAndName(ActivityMissionData activityMissionData)
    {
        // The day count comes from the length of topIsSupers; it must not exceed the seven tab
        // buttons.
        dayNum = activityMissionData.topIsSupers.Count;

        for (int i = 0; i < dayNum; i++)
        {
            Transform gameObject = btnDay[i].gameObject.transform.Find("TextureTemplate");
            gameObject.GetComponent<TextureTemplateViewCtrl>().SetTextureById(activityMissionData.topItemIds[i]);

            UILabel BtnLabelDay = btnDay[i].gameObject.transform.Find("LabelName").GetComponent<UILabel>();
            BtnLabelDay.text = activityMissionData.topDescs[i];

            GameObject BgSprite = btnDay[i].gameObject.transform.Find("BgSprite").gameObject;
            // The extra background shows only for days flagged 1 in topIsSupers.
            BgSprite.SetActive(activityMissionData.topIsSupers[i] == 1);

            btnDay[i].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(activityMissionData.topRedPoint[i] == 1);
        }
    }

    private void InitDayTabActivateAndPosi(ActivityMissionData activityMissionData)
    {
        dayNum = activityMissionData.topIsSupers.Count;

        // When there are fewer than 7 days, the shown tabs are shifted onto the positions of the
        // last dayNum slots, and the rest are hidden. For example, with 5 days, tab 0 takes slot
        // 2's position and tab 4 takes slot 6's. The original slot positions are kept from the
        // first call, so every refresh reads the same sources.
        if (dayNum < this.btnDay.Length)
        {
            if (dayTabPositions == null)
            {
                dayTabPositions = new Vector3[btnDay.Length];
                for (int i = 0; i < btnDay.Length; i++)
                {
                    dayTabPositions[i] = btnDay[i].gameObject.transform.localPosition;
                }
            }
            for (int i = 0; i < dayNum; i++)
            {
                btnDay[i].gameObject.transform.localPosition = dayTabPositions[i + btnDay.Length - dayNum];
            }

            for (int i = dayNum; i < btnDay.Length; i++)
            {
                btnDay[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows one category tab per tag name and hides the rest; it also refreshes bSales from
    /// tagTypes, so sale flags follow the latest data.
    /// </summary>
    private void InitDetailTabRedPointAndName(ActivityMissionData activityMissionData)
    {
        int SpriteSize = activityMissionData.tagNames.Count;

        for (int i = 0; i < btnDetail1.Length; i++)
        {
            if (i < SpriteSize)
            {
                btnDetail1[i].gameObject.SetActive(true);

                UILabel BtnLabelDetail1 = btnDetail1[i].gameObject.transform.Find("LabelName").GetComponent<UILabel>();
                BtnLabelDetail1.text = activityMissionData.tagNames[i];

                bSales[i] = activityMissionData.tagTypes[i] == 2;
                btnDetail1[i].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(activityMissionData.tagRedPoint[i] == 1);
            }
            else 
            {
                btnDetail1[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Finds where category index_ starts in the flat lists by summing earlier categories' missions
    /// and items. For example, with tagSizes [2,3] and missionItemSizes [1,2,1,1,3], index_ 1 gives
    /// missionIndex 2 and itemIndex 1+2=3.
    /// </summary>
    private void GetIndexAndName(ActivityMissionData activityMissionData)
    {
        missionNames = new string[activityMissionData.tagSizes[index_]];
        itemIndex = 0;
        missionIndex = 0;
        for (int i = 0; i < index_; i++)
        {
            int item = 0;
            for (int j = 0; j < activityMissionData.tagSizes[i]; j++)
            {
                item += activityMissionData.missionItemSizes[j + missionIndex];
            }
            missionIndex += activityMissionData.tagSizes[i];
            itemIndex += item;
        }

        // Names are the descriptions of this category's missions only, so missionNames.Length
        // equals tagSizes[index_].
        for (int j = 0; j < activityMissionData.tagSizes[index_]; j++)
        {
            missionNames[j] = activityMissionData.missionDescs[j + missionIndex];
        }
    }

    /// <summary>
    /// Switches category: mission tabs redraw through OnUpdateEachDayInfo, while sale tabs fill the
    /// sale panel directly from the stored data. Clicking the already selected tab does nothing.
    /// </summary>
    private void OnButtonDetailClick(int index)
    {
        if (index == btnDetailIndex)
        {
            return;
        }
        // Restores the day shown last, so the refresh below redraws that day rather than one
        // chosen elsewhere.
        this.index = lastIndex;
        // Keeps the refresh from resetting the selection back to the first category.
        isDetial = true;

        btnDetail1[btnDetailIndex].transform.Find("SelectedSprite").gameObject.SetActive(false);
        btnDetail1[index].transform.Find("SelectedSprite").gameObject.SetActive(true);

        transform.Find("window_anim/RootContent/View/SalesView").gameObject.SetActive(bSales[index]);
        transform.Find("window_anim/RootContent/View/ScrollView").gameObject.SetActive(!bSales[index]);
        btnDetailIndex = index;
        index_ = index;

        if (!bSales[index])
        {
            num_name = index;
            num_item = 0;
            num_items = 0;
            for (int i = 0; i < bSales.Length; i++)
            {
                if (i < index && !bSales[i])
                { 
                    num_item += activityMissionData.missionItemSizes[i];
                    num_items += activityMissionData.missionItemNums[i];
                }
            }
            OnUpdateEachDayInfo(SevenDayActivitiesViewModel.Instance.activityMissionData);
        }
        else 
        {
            // Opening a sale tab clears its red point both in the data and on the tab.
            SevenDayActivitiesViewModel.Instance.activityMissionData.tagRedPoint[btnDetailIndex] = 0;
            btnDetail1[btnDetailIndex].transform.Find("SpriteRedPointFlashSale").gameObject.SetActive(false);

            // Counts sale tabs up to and including this one, giving its 1-based rank among sale
            // tabs; the sale price lists are indexed by rank minus one. For example, tagTypes
            // [1,2,1,2] with index 3 gives salesIndex 2, so entry 1 is used.
            int salesIndex = 0;
            for (int i = 0; i <= index; i++) {
                if (activityMissionData.tagTypes[i] == 2) {
                    salesIndex ++;
                }
            }

            // missionId becomes the first mission of this tag and itemIndex that mission's first
            // item; the sale shows that single item.
            int itemIndex = 0;
            int missionId = 0;
            for (int i = 0; i < index_; i++)
            {
                missionId += activityMissionData.tagSizes[i];
            }
            for (int i = 0; i < missionId; i++)
            {
                itemIndex += activityMissionData.missionItemSizes[i];
            }

            int id_ = activityMissionData.missionItemIds[itemIndex];

            transform.Find("window_anim/RootContent/View/SalesView/Prize/ItemTemplatePrefab").GetComponent<ItemViewCtrl>().ttVC.SetTextureById(id_);
            transform.Find("window_anim/RootContent/View/SalesView/SpriteIcon/LabelPriceOld").GetComponent<UILabel>().text = activityMissionData.missionOriginCostItemNums[salesIndex - 1] + "";
            transform.Find("window_anim/RootContent/View/SalesView/ButtonBuy/LabelPriceNow").GetComponent<UILabel>().text = activityMissionData.missionCostItemNums[salesIndex - 1] + "";
            transform.Find("window_anim/RootContent/View/SalesView/ButtonBuyAlready/LabelPriceNow").GetComponent<UILabel>().text = activityMissionData.missionCostItemNums[salesIndex - 1] + "";

            transform.Find("window_anim/RootContent/View/SalesView/SpriteIcon/TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(activityMissionData.missionOriginCostItemIds[salesIndex - 1]);
            transform.Find("window_anim/RootContent/View/SalesView/ButtonBuy/TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(activityMissionData.missionCostItemIds[salesIndex - 1]);
            transform.Find("window_anim/RootContent/View/SalesView/ButtonBuyAlready/TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(activityMissionData.missionCostItemIds[salesIndex - 1]);
            // State 0 is the only state that offers the buy button; any other state shows the
            // bought variant.
            if (activityMissionData.missionStates[missionId] == 0)
            {
                // Remembered so UpdateBuyButton can mark this mission bought after the server
                // confirms.
                salesIdIndex = missionId;

                GameObject buttonBuy = transform.Find("window_anim/RootContent/View/SalesView/ButtonBuy").gameObject;
                buttonBuy.SetActive(true);

                GameObject buttonBuyAlready = transform.Find("window_anim/RootContent/View/SalesView/ButtonBuyAlready").gameObject;
                buttonBuyAlready.SetActive(false);

                UIButton btn = buttonBuy.GetComponent<UIButton>();
                // The listener is added only on the first sale setup; later setups just replace
                // buyAction, which the listener reads at click time.
                bool addBuyClick = buyAction == null;
                buyAction = () =>
                {
                    int moneyType = activityMissionData.missionCostItemIds[salesIndex - 1];
                    int price = activityMissionData.missionCostItemNums[salesIndex - 1];
                    
                    int moneyType_ = activityMissionData.missionCostItemIds[salesIndex - 1];
                    ItemTemplateInfo costInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(moneyType_);
                    ItemTemplateInfo goodsInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(id_);
                    string confirmText = "购买" + goodsInfo.m_itemName + "需要花费" + activityMissionData.missionCostItemNums[salesIndex - 1] + costInfo.m_itemName + ",是否确认购买？";
                    OnBuySales(moneyType, price, missionId, confirmText);
                };
                if (addBuyClick)
                {
                    NGUIEvent.AddClick(btn, () => { buyAction(); });
                }
            }
            else 
            {
                GameObject buttonBuy = transform.Find("window_anim/RootContent/View/SalesView/ButtonBuy").gameObject;
                buttonBuy.SetActive(false);

                GameObject buttonBuyAlready = transform.Find("window_anim/RootContent/View/SalesView/ButtonBuyAlready").gameObject;
                buttonBuyAlready.SetActive(true);
            }

            GameObject Prize = transform.Find("window_anim/RootContent/View/SalesView/Prize/ItemTemplatePrefab").gameObject;
            ItemViewCtrl itemViewCtrl = Prize.GetComponent<ItemViewCtrl>();
            itemViewCtrl.UpdateAllUI(
                 activityMissionData.missionItemIds[itemIndex],
                 activityMissionData.missionItemNums[itemIndex],
                 activityMissionData.missionItemDays[itemIndex],
                 true, true, false
                 );

            // A custom sale background is loaded only if the list is non-empty and this sale's
            // entry is a non-empty path.
            if (activityMissionData.missionBackgroundPic.Count > 0 && activityMissionData.missionBackgroundPic[salesIndex - 1].Length > 0) 
            {
                LoadSalsePic(activityMissionData.missionBackgroundPic[salesIndex - 1]);
            }

            UIButton prizeButton = Prize.GetComponent<UIButton>();
            NGUIEvent.AddClick(prizeButton, () =>
            {
                this.transform.Find("window_anim/RootContent/View/ScrollView").GetComponent<UISevenDayActivitiesTipsView>().OnShowAwardDetailView(
                    activityMissionData.missionItemIds[itemIndex],
                    activityMissionData.missionItemNums[itemIndex],
                    activityMissionData.missionItemDays[itemIndex]
                );
            });
        }
    }

    /// <summary>
    /// Shows a confirm box and, on OK, asks the server to take the mission reward. If funds are
    /// short, UtilsEx.HasEnoughMoney receives onFight as its callback; otherwise the box opens at
    /// once.
    /// </summary>
    public void OnBuySales(int moneyType, int price, int index, string str) 
    {
        Action onFight = () => {
            MsgBox.Show(str, MsgBoxType.OK_CANCEL, (e) =>
            {
                if (e == MsgBoxEvent.OK_CLICK)
                {
                    isBuy = true;
                    // Clamps the position to the last mission id, so an index past the end uses
                    // the final mission.
                    index = Math.Min(index, SevenDayActivitiesViewModel.Instance.activityMissionData.missionIds.Count - 1);
                    //发送购买请求                   
                    SevenDayActivitiesSender.RequestTakeRewark(SevenDayActivitiesViewModel.Instance.activityMissionData.missionIds[index]);
                }
            });
        };

        bool bool_ = UtilsEx.HasEnoughMoney((MoneyType)moneyType, price, true, onFight);
        if (bool_) {
            onFight();
        }
    }

    /// <summary>
    /// Handles the view model's reward event; the isBuy check ignores rewards not started by this
    /// window's buy button.
    /// </summary>
    private void UpdateBuyButton() 
    {
        if (isBuy)
        {
            isBuy = false;
            GameObject buttonBuy = transform.Find("window_anim/RootContent/View/SalesView/ButtonBuy").gameObject;
            buttonBuy.SetActive(false);

            GameObject buttonBuyAlready = transform.Find("window_anim/RootContent/View/SalesView/ButtonBuyAlready").gameObject;
            buttonBuyAlready.SetActive(true);

            // Marks the sale bought in the shared data, so reopening the tab takes the
            // non-zero-state path and shows the bought button.
            SevenDayActivitiesViewModel.Instance.activityMissionData.missionStates[salesIdIndex] = 2;

            Toast.MakeText("购买成功", 2f, ToastMark.correct);
        }
    }

    /// <summary>
    /// Pairwise swap pass over the list in place: any later type 1 entry moves ahead of a non-1
    /// entry, and a later type 0 moves ahead of a type 2. For example, types [2,0,1] end as
    /// [1,0,2]; the same list is returned.
    /// </summary>
    private List<SevenDayActivitiesViewModel.EachDayViewInfo> GetSortInfo(List<SevenDayActivitiesViewModel.EachDayViewInfo> listInfo) 
    {
        for (int i = 0; i < listInfo.Count - 1; i++) 
        { 
            for (int j = i + 1; j < listInfo.Count; j ++)
            {
                if (listInfo[i].type != 1 && listInfo[j].type == 1) 
                {
                    SevenDayActivitiesViewModel.EachDayViewInfo value_ = listInfo[i];
                    listInfo[i] = listInfo[j];
                    listInfo[j] = value_;
                }
                if (listInfo[i].type == 2 && listInfo[j].type == 0)
                {
                    SevenDayActivitiesViewModel.EachDayViewInfo value_ = listInfo[i];
                    listInfo[i] = listInfo[j];
                    listInfo[j] = value_;
                }
            }
        }
        return listInfo;
    }

    private void OnHideDetail(Transform target)
    {
        detailView.gameObject.SetActive(false);
    }

    private void ActivityOverTips(){
        Toast.MakeText("活动已结束", 2f, ToastMark.correct);
    }

    /// <summary>
    /// Shared across window instances but not read in this class.
    /// </summary>
    static HttpHandle handleBgTex = null;
    /// <summary>
    /// Loads background, banner and title images from cache or network; each callback checks the
    /// window still exists, since a download can finish after it is destroyed.
    /// </summary>
    private void LoadBannerPic()
    {
        HttpUtil.LoadImageFromCacheOrDownload(SevenDayActivitiesViewModel.Instance.activityMissionData.backgroundPic, (Texture2D tex) =>
        {
            if (this != null && this.gameObject && tex != null)
            {
                transform.Find("window_anim/RootContent/Texture").transform.GetComponent<UITexture>().mainTexture = tex;
            }
        }, false);

        HttpUtil.LoadImageFromCacheOrDownload(SevenDayActivitiesViewModel.Instance.activityMissionData.bannerPic, (Texture2D tex) =>
        {
            if (this != null && this.gameObject && tex != null)
            {
                transform.Find("window_anim/RootContent/Texture/GirlIcon").transform.GetComponent<UITexture>().mainTexture = tex;
            }
        }, false);

        HttpUtil.LoadImageFromCacheOrDownload(SevenDayActivitiesViewModel.Instance.activityMissionData.titlePic, (Texture2D tex) =>
        {
            if (this != null && this.gameObject && tex != null)
            {
                transform.Find("window_anim/RootContent/Texture/TitleIcon").transform.GetComponent<UITexture>().mainTexture = tex;
            }
        }, false);
    }

    private void LoadSalsePic(string path) 
    { 
        HttpUtil.LoadImageFromCacheOrDownload(path, (Texture2D tex) =>
        {
            if (this != null && this.gameObject && tex != null)
            {
                transform.Find("window_anim/RootContent/View/SalesView/Prize").transform.GetComponent<UITexture>().mainTexture = tex;
            }
        }, false);
    }

    /// <summary>
    /// Releases the window and pops the current scene.
    /// </summary>
    private void OnColseButtonClick(Transform target)
    {
        base.Release();
        SceneManager.Instance.PopScene();
    }

    /// <summary>
    /// Changes day: an unlocked day resets to the first category and requests that day's missions,
    /// with the day sent as 1-based. A locked day requests a preview and leaves index unchanged.
    /// </summary>
    private void OnClickDayBtn(int index)
    {
        if (this.index == index)
        {
            return;
        }
        index_ = 0;
        // The request carries the banner id at the view model's current position in
        // bannerData.ids.
        List<int> ids = SevenDayActivitiesViewModel.Instance.bannerData.ids;
        int id = SevenDayActivitiesViewModel.Instance.id;

        if (index <= activityMissionData.dayNum - 1)
        {
            isDetial = false;
            isClickDayBtn = true;
            this.index = index;
            SevenDayActivitiesSender.RequestMissionList(ids[id], index + 1);
        }
        else
        {
            SevenDayActivitiesSender.RequestPreviewMissionList(ids[id], index + 1);
        }
    }

    /// <summary>
    /// Unsubscribes all three view-model handlers, so events arriving after the window closes no
    /// longer reach it.
    /// </summary>
    public override void Release()
    {
        base.Release();
        SevenDayActivitiesViewModel.Instance.UpdateActivityMissionData -= OnUpdateEachDayInfo;
        SevenDayActivitiesViewModel.Instance.UpdateActivityMissionData2 -= OnUpdateEachDayInfo_notOpen;
        SevenDayActivitiesViewModel.Instance.TakeRewark -= UpdateBuyButton;
    }
}
