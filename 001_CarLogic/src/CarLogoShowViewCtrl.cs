/*
 * Shows the player's car logo collection: a row of level tabs picks which list of CarLogoItem rows
 * the wrap table shows, and clicking a row opens either a detail panel or a compound panel.
 * Per-level lists come from CopsViewModel.UpdateShowCarLogoData and are cached in showCarLogoDic.
 * The current tab's list becomes dataSource, which OnItemChange and OnItemClick both index by row.
 * Tab object names double as level names and are turned into CarLogoLevel values by
 * getLevelByName. A reward claim goes out through CopsSender, and its result comes back through
 * the CopsViewModel callback subscribed in Awake, which updates the open detail panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CarLogic;
using Object = UnityEngine.Object;

public class CarLogoShowViewCtrl : MonoBehaviour
{
    public UIGrid grid;
    public UIWrapTable wrapTable;

    [Header("详细信息")]
    public GameObject DetailView;
    public TextureTemplateViewCtrl DetailTTVC;
    public UILabel lblCarLogoName;
    public UILabel lblDetail;
    public UILabel lblCharming;
    public UISprite spriteQualityDetail;
    //未激活的相关信息
    [Space(5)]
    [Header("未激活")]
    public GameObject UnLighted;
    public GameObject Achievement;
    public GameObject NotAchievement;
    public UIRepeat tableReward;
    public UILabel lblNeedAchieve;
    public UILabel lblNeedCount;
    public UILabel lblNeddNotAchieve;
    public GameObject BtnReward;

    //已激活的相关信息
    [Header("已激活")]
    public GameObject Lighted;
    public UILabel lblGetTime;
    public GameObject BtnRecord;

    [Space(10)]
    [Header("合成界面")]
    public GameObject CompoundView;
    public UIRepeat tableCompound;
    public UILabel lblLogoName;
    public UILabel lblCompoundCost;
    public UILabel lblMyCoinCount;
    public UILabel lblLightTime;
    public TextureTemplateViewCtrl CompoundTTVC;
    public UISprite spriteQualityCompound;

    [Space(10)]
    [Header("战绩")]
    public CarLogoRecordViewCtrl recordVC;
    public UILabel labelTitle;

    /// <summary>
    /// Rows for the selected tab. It is null until the first tab is selected; after that
    /// ResetDataSource always assigns a list, even for a level with no data.
    /// </summary>
    private List<CarLogoItem> dataSource = null;
    /// <summary>
    /// Logo rows grouped by level. A level with nothing to show may be absent, and InitGrid uses
    /// that to decide which tabs to turn on.
    /// </summary>
    private Dictionary<CarLogoLevel,List<CarLogoItem>> showCarLogoDic;
    private bool canGetReward = false;
    /// <summary>
    /// Id of the last clicked row; OnLightBtnClick sends it, and the reward callback removes it
    /// from CanRewardCarLogoList.
    /// </summary>
    public int selecetedCarLogoId = 0;

    /// <summary>
    /// Name of the active tab object, kept so RestAll can rebuild the same list; an empty name maps
    /// to the Achievement level.
    /// </summary>
    string currentTypeName = string.Empty;

    #region 公有方法--Release

    private void Awake()
    {
        // Rows are filled lazily: the wrap table calls OnItemChange with a data index whenever it
        // reuses a row.
        wrapTable.OnItemChange = OnItemChange;
        showCarLogoDic = Singleton<CopsViewModel>.Instance.UpdateShowCarLogoData();

        // Removing before adding keeps exactly one registration of this handler, even if the
        // subscription runs again.
        Singleton<CopsViewModel>.Instance.callbackResponseCarLogoGetRewarResult -= callbackResponseCarLogoGetRewarResult;
        Singleton<CopsViewModel>.Instance.callbackResponseCarLogoGetRewarResult += callbackResponseCarLogoGetRewarResult;
    }


    private void OnDestroy()
    {
        // Unsubscribing stops the singleton from invoking a handler on a destroyed view.
        Singleton<CopsViewModel>.Instance.callbackResponseCarLogoGetRewarResult -= callbackResponseCarLogoGetRewarResult;
    }

    public void Release()
    {
        Object.Destroy(gameObject);
    }
    #endregion

    #region 界面显示
    void Start()
    {
        InitGrid();
        // The grid needs at least one child here; the first tab is switched on as the default
        // selection.
        var tran = grid.GetChildList()[0];
        tran.GetComponent<UIToggle>().value = true;
    }
    void InitGrid()
    {
        // Only tabs whose object name equals a level name that has data are turned on; other tabs
        // keep their scene state.
        foreach (CarLogoLevel level in System.Enum.GetValues(typeof(CarLogoLevel)))
        {
            var tmp = grid.transform.Find(level.ToString());
            if (tmp!=null && showCarLogoDic.ContainsKey(level))
            {
                tmp.gameObject.SetActive(true);
            }
        }

        // Every child name must be "achievement", empty, or a CarLogoLevel name, because both
        // helpers pass it through getLevelByName, where Enum.Parse throws on other names.
        var transList = grid.GetChildList();
        for (int i = 0; i < transList.Count; i++)
        {
            var child = transList[i];
            UpdateGridRedPoint(child);
            UpdateGridCountLabel(child);
        }
    }
    //车标可合成才显示红点
    void UpdateGridRedPoint(Transform tran)
    {
        CarLogoLevel currentLevel = getLevelByName(tran.gameObject.name);
        var canCompound = Singleton<CopsViewModel>.Instance.CanCarLogoCompoundByLevel(currentLevel);
        tran.Find("SpriteRedPoint").gameObject.SetActive(canCompound);
    }

    void UpdateGridCountLabel(Transform tran)
    {
        CarLogoLevel currentLevel = getLevelByName(tran.gameObject.name);
        // The label reads owned over configured count for the level; for example, 3 owned out of
        // 10 configured gives "3/10".
        string countString = string.Format("{0}/{1}",
            Singleton<CopsViewModel>.Instance.GetOwnCountByLevel(currentLevel).ToString(),
            Singleton<CopsViewModel>.Instance.GetCountFromConfigByLevel(currentLevel).ToString());
        tran.Find("Label").GetComponent<UILabel>().text = countString;
    }

    void RestAll()
    {
        // Re-fetches all levels, then rebuilds the current tab's list and resets the table to its
        // first row.
        showCarLogoDic = Singleton<CopsViewModel>.Instance.UpdateShowCarLogoData();
        ResetDataSource(currentTypeName);
        wrapTable.UpdateWrapTable(dataSource.Count, 0);
    }
    void ResetDataSource(string key)
    {
        CarLogoLevel currentLevel = this.getLevelByName(key);
        // A level without data gets a new empty list, so dataSource.Count is 0 and the table shows
        // no rows instead of the previous tab's rows.
        if (showCarLogoDic.ContainsKey(currentLevel)) 
        {
            dataSource = showCarLogoDic[currentLevel];
            return;
        }
        dataSource = new List<CarLogoItem>();
    }

    //根据命名规则获取车标等级
    CarLogoLevel getLevelByName(string strType)
    {
        CarLogoLevel currentLevel = CarLogoLevel.D;
        // Null, empty and the exact string "achievement" all map to Achievement, and so does an
        // unset currentTypeName.
        if (string.IsNullOrEmpty(strType) || strType == "achievement")
        {
            currentLevel = CarLogoLevel.Achievement;
            return currentLevel;
        }

        // Parsing ignores case. A name that matches no member makes Enum.Parse throw. A numeric
        // string parses but fails IsDefined if undefined, which logs and falls back to D.
        CarLogoLevel tmpLevel=  (CarLogoLevel)System.Enum.Parse(typeof(CarLogoLevel),strType,true);
        if (System.Enum.IsDefined(typeof(CarLogoLevel),tmpLevel))
        {
            currentLevel = tmpLevel;
            return currentLevel;
        }

        D.LogError("======== something wrong");

        return currentLevel;
    }

    #endregion
    #region 回调方法
    //关闭车标界面
    public void OnClose()
    {
        gameObject.SetActive(false);
    }
    //Toggle回调
    public void OnCarLogoTypeClick(Transform tran)
    {
        // The toggle reports both turning on and turning off; only the tab being turned on
        // rebuilds the list.
        if (tran.GetComponent<UIToggle>().value)
        {
            currentTypeName = tran.gameObject.name;
            UISprite labelBg = labelTitle.transform.parent.Find("SpriteBg").GetComponent<UISprite>();

            CarLogoLevel currentLevel = getLevelByName(currentTypeName);
            if (currentLevel == CarLogoLevel.Achievement)
            {
                labelTitle.text = "激活印记可佩带";
                labelTitle.transform.Find("SpriteNor").gameObject.SetActive(false);
                labelTitle.transform.Find("SpriteSpe").gameObject.SetActive(true);
                labelBg.spriteName = "Common_newtongyongbg_Background_Normal";
            }
            else
            {
                // The first character of the level name fills both slots of the hint, so level D
                // produces the hint with "D" in both places.
                char first = currentLevel.ToString()[0];                
                string str = string.Format("打败{0}车可收集{1}级车标", first.ToString(), first.ToString());
                labelTitle.text = str;
                labelTitle.transform.Find("SpriteNor").gameObject.SetActive(true);
                labelTitle.transform.Find("SpriteSpe").gameObject.SetActive(false);
                labelBg.spriteName = "Common_newtongyongbg_Background_Normal1";
            }


            // Switching tabs resets the table to index 0 with the new row count.
            ResetDataSource(currentTypeName);
            wrapTable.UpdateWrapTable(dataSource.Count, 0);
        }
    }
    #region WrapTable数据刷新回调

    void OnItemChange(int index, Transform tran)
    {
        // index is a position in dataSource, so the list must not change between UpdateWrapTable
        // and this call.
        CarLogoItem item = dataSource[index];
        TextureTemplateViewCtrl logoItemIcon = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        logoItemIcon.SetTextureById(item.iconId, true);
        UILabel lblLogoNum = tran.Find("LabelCount").GetComponent<UILabel>();
        // The count text appears only for owned logos, and the label is hidden entirely for
        // achievement logos.
        lblLogoNum.text = item.hasOwn ? "X " + item.count.ToString() : string.Empty;
        if (item.level == CarLogoLevel.Achievement)
        {
            lblLogoNum.gameObject.SetActive(false);
        }
        else
        {
            lblLogoNum.gameObject.SetActive(true);
        }
        
        // The server time is shown as year.month.day with two-digit month and day (month 3 becomes
        // 03). Unowned rows show the not-obtained text instead.
        DateTime dateServ = LGUtils.ConvertIntToDateTime(item.time);
        string strGetDate = string.Format("{0}.{1}.{2}", dateServ.Year, dateServ.Month.ToString("D2"), dateServ.Day.ToString("D2"));
        tran.Find("LabelTime").GetComponent<UILabel>().text = item.hasOwn ? strGetDate : "未获得";

        tran.gameObject.name = index.ToString();

        UISprite spriteQuality = tran.Find("SpriteQuality").GetComponent<UISprite>();
        spriteQuality.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(Singleton<CarLogoConfig>.Instance.GetItemById(item.id));
        UISprite spriteIcon = tran.Find("SpriteIcon").GetComponent<UISprite>();
        if (item.level == CarLogoLevel.Achievement)
        {            
            spriteIcon.gameObject.SetActive(false);
        }
        else
        {
            string spriteIconName = string.Format("Common_{0}ico_Background_Normal", item.level.ToString());
            spriteIcon.spriteName = spriteIconName;
            spriteIcon.gameObject.SetActive(true);
        }

        // This red point is per logo, separate from the per-level red point on the tabs.
        bool showRedPoint = Singleton<CopsViewModel>.Instance.CanCarLogoCompound(item.id);
        tran.Find("SpriteRedPoint").gameObject.SetActive(showRedPoint);

        if (!item.hasOwn)//没有的话 车标和车标图标变成灰色
        {
            // Unowned logos are dimmed: the quality frame to 130/255 (about 0.51) grey and the
            // icon to 100/255 (about 0.39). Owned rows reset to white, because reused rows would
            // otherwise keep the grey.
            spriteQuality.color = new Color(130 / 255f, 130 / 255f, 130 / 255f);
            tran.Find("TextureTemplate").Find("TextureIcon").GetComponent<UITexture>().color =  new Color(100/255f,100/255f,100/255f);
        }
        else
        {
            spriteQuality.color = new Color(1,1,1);
            tran.Find("TextureTemplate").Find("TextureIcon").GetComponent<UITexture>().color =  new Color(1,1,1);
        }
    }

    public void OnItemClick(Transform tran)
    {
        // The row's data index comes from the wrap table, not from the object name.
        int index = wrapTable.GetIndexOfItem(tran);
        D.Log("======= index = " + index);
        CarLogoItem item = dataSource[index];
        selecetedCarLogoId = item.id;
        CarLogoItemInfo itemInfo = Singleton<CarLogoConfig>.Instance.GetItemById(item.id);
        // A makeNeedItem value of "-1" opens the detail panel; any other value opens the compound
        // panel.
        if (itemInfo.makeNeedItem.Equals("-1"))//奖励领取
        {
            spriteQualityDetail.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(itemInfo);
            showCarLogoDetail(item, itemInfo);
        }
        else//合成界面
        {
            spriteQualityCompound.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(itemInfo);
            showCarLogoCompound(item, itemInfo);
        }
    }
    #endregion

    //展示车标详细信息
    public void showCarLogoDetail(CarLogoItem item, CarLogoItemInfo itemInfo)
    {
        //名字
        lblCarLogoName.text = itemInfo.logoName;
        //介绍
        ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.id);
        // A missing template entry returns before any panel state changes, so the panel keeps its
        // previous contents and visibility.
        if (templateInfo == null)
        {
            Toast.Debug("无该ID，请策划检查ItemTemplate表");
            return;
        }
        // The config text stores line breaks as a backslash followed by n; these are converted to
        // real newlines.
        lblDetail.text = templateInfo.m_description.Replace("\\n", "\n");
        lblCharming.text = templateInfo.m_baseGlamour.ToString();
        // The charm label is hidden when the base glamour is 0.
        lblCharming.gameObject.SetActive(templateInfo.m_baseGlamour != 0);
        //获取时间
        DateTime dateServ = LGUtils.ConvertIntToDateTime(item.time);
       
        // Resets the panel before the branches: the record button is hidden and the description
        // shown, and the branches below switch them as needed.
        BtnRecord.gameObject.SetActive(false);
        lblDetail.gameObject.SetActive(true);
        if (item.hasOwn)//已激活
        {
            lblGetTime.text = string.Format("点亮时间:{0}.{1}.{2}", dateServ.Year.ToString(), dateServ.Month.ToString("D2"),
                dateServ.Day.ToString("D2"));

        }
        else//未激活
        {
            lblGetTime.text = "未激活";
        }
        if (item.level == CarLogoLevel.Achievement)//成就界面
        {
            // An owned achievement logo shows the lit layout only once its reward is no longer
            // claimable. While its id is still in CanRewardCarLogoList, it keeps the unlit layout
            // with the claim button.
            if (item.hasOwn && !Singleton<CopsViewModel>.Instance.CanRewardCarLogoList.Contains(item.id))
            {
                lblGetTime.gameObject.SetActive(true);
                UnLighted.SetActive(false);
                Lighted.SetActive(true);

                lblDetail.gameObject.SetActive(true);
            }
            else
            {
                string countString = string.Empty;
                int ownCount = 0;
                int needCount = 0;
                if (Singleton<CopsViewModel>.Instance.CanRewardCarLogoList.Contains(item.id))
                {
                    BtnReward.gameObject.SetActive(true);
                    lblGetTime.gameObject.SetActive(false);
                }
                else
                {
                    BtnReward.gameObject.SetActive(false);
                    lblGetTime.gameObject.SetActive(true);
                }


                // The requirement is either a count of one specific logo (isCar) or a count of
                // logos of a given level and quality.
                if (itemInfo.needItemSimple.isCar)
                {
                    CarLogoItemInfo logoInof = Singleton<CarLogoConfig>.Instance.GetItemById(itemInfo.needItemSimple.logoId);
                    countString = string.Format("需要{0}个{1}", itemInfo.needItemSimple.count, logoInof.logoName);
                    ownCount = Singleton<CopsViewModel>.Instance.getCountOfOwnCarLogo(itemInfo.needItemSimple.logoId);
                    needCount = itemInfo.needItemSimple.count;

                    // Progress is capped at the requirement: owning 5 of a needed 3 shows "3/3",
                    // and owning 2 shows "2/3".
                    if (ownCount <= needCount)
                    {
                        lblNeedCount.text = string.Format("{0}/{1}", ownCount, needCount);
                    }
                    else if (ownCount > needCount)
                    {
                        lblNeedCount.text = string.Format("{0}/{1}", needCount, needCount);
                    }
                }
                else
                {
                    CarLogoLevel tmpLevel = itemInfo.needItemSimple.logoLevel;
                    CarLogoQuality tmpQuality = itemInfo.needItemSimple.logoQuality;

                    string levelStr = LGUtils.getNameByCarLevel(tmpLevel);
                    string qualityStr = LGUtils.getNameByQuality(tmpQuality);
                    // Level X is labelled "X2" in the requirement text instead of the name from
                    // getNameByCarLevel.
                    if (tmpLevel == CarLogoLevel.X)
                    {
                        levelStr = "X2";
                    }
                    countString = string.Format("需要{0}种{1}级车标",itemInfo.needItemSimple.count, levelStr);
                    ownCount = Singleton<CopsViewModel>.Instance.getCountOfOwnCarLogo(tmpLevel, tmpQuality);
                    needCount = itemInfo.needItemSimple.count;
                    if (ownCount <= needCount)
                    {
                        lblNeedCount.text = string.Format("{0}/{1}", ownCount, needCount);
                    }
                    else if (ownCount > needCount)
                    {
                        lblNeedCount.text = string.Format("{0}/{1}", needCount, needCount);
                    }
                }

                List<ItemSimple> rewardList = itemInfo.rewardList;
                // UIRepeat calls this once per reward slot with that slot's index. The lambda
                // captures this item's rewardList, so setting Count afterwards draws this item's
                // rewards.
                Action<GameObject,int> reachAction = (target, indexTmp) =>
                {
                    ItemSimple reward = rewardList[indexTmp];
                    ItemViewCtrl logoItemIcon = target.GetComponent<ItemViewCtrl>();
                    logoItemIcon.UpdateAllUI(reward.itemId, reward.countOrTime, reward.countOrTime, true, true, false);
                };
                tableReward.OnReachCallBack = reachAction;
                tableReward.Count = rewardList.Count;

                // The requirement sentence is passed through UIText as a lookup key before it is
                // displayed.
                string strNeedAchieve = Singleton<UIText>.Instance.GetTextValue(countString);
                lblNeedAchieve.text = strNeedAchieve;

                lblDetail.gameObject.SetActive(false);
                UnLighted.SetActive(true);
                Lighted.SetActive(false);

            }
            // Inside this branch item.level is always Achievement, so Achievement is shown and
            // NotAchievement is hidden.
            Achievement.SetActive(item.level == CarLogoLevel.Achievement);
            NotAchievement.SetActive(item.level != CarLogoLevel.Achievement);
            DetailTTVC.SetTextureById(item.iconId, true);
            DetailView.SetActive(true);

        }
        else//战绩界面
        {
            // Non-achievement logos never open DetailView. Owned ones open the record view;
            // unowned ones only show a toast naming the logo.
            if (item.hasOwn)
            {
                BtnRecord.gameObject.SetActive(true);
                recordVC.showRecordView();
            }
            else
            {
                Toast.MakeText(string.Format("获得{0}点亮",itemInfo.logoName), 2f, ToastMark.correct);
            }

            UnLighted.SetActive(!item.hasOwn);
            Lighted.SetActive(item.hasOwn);
            DetailView.SetActive(false);
        }

    }
    //展示车标合成信息
    public void showCarLogoCompound(CarLogoItem item, CarLogoItemInfo itemInfo)
    {
        lblLogoName.text = itemInfo.logoName;
        // The light time is formatted from item.time whether or not the logo is owned.
        DateTime dateServ = LGUtils.ConvertIntToDateTime(item.time);
        lblLightTime.text = string.Format("{0}.{1}.{2}", dateServ.Year, dateServ.Month.ToString("D2"), dateServ.Day.ToString("D2"));
        ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.id);
        CompoundTTVC.SetTextureById(item.iconId, true);
        //需要车标
        Action<GameObject, int> reachAction = (target, indexTmp) =>
        {
            // Runs once per compoundList entry; itemId names a required logo and countOrTime is
            // how many are needed.
            ItemSimple itemSimple = itemInfo.compoundList[indexTmp];
            CarLogoItemInfo needLogoItemInfo = Singleton<CarLogoConfig>.Instance.GetItemById(itemSimple.itemId);
            if (itemInfo == null || needLogoItemInfo == null)
            {
                Toast.Debug("找不到该ID的logoItemInfo");
                return;
            }
            // The frame sprite comes from the target logo's info (itemInfo), while the name and
            // icon come from the required logo.
            target.transform.Find("Sprite").GetComponent<UISprite>().spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(itemInfo);
            target.transform.Find("LabelName").GetComponent<UILabel>().text = needLogoItemInfo.logoName;
            target.transform.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(needLogoItemInfo.iconId, true);
            int ownCount = 0;
            // Logos missing from ownCarLogoDic count as 0 owned.
            if (Singleton<CopsViewModel>.Instance.ownCarLogoDic.ContainsKey(itemSimple.itemId))
            {
                ownCount = Singleton<CopsViewModel>.Instance.ownCarLogoDic[itemSimple.itemId].count;
            }
            int needCount = itemSimple.countOrTime;
            string countString = string.Empty;
            // Below the requirement, owned and needed counts use two color keys. At or above it,
            // the text is capped as need/need in one color; for example, owning 4 of 2 shows
            // "2/2".
            if (ownCount < needCount)
            {
                countString = ColorPresets.FormatColorKey("[#12]{0}[-]/[#8]{1}[-]", ownCount, needCount);                
            }
            else if (ownCount >= needCount)
            {
                countString = ColorPresets.FormatColorKey("[#6]{0}/{1}[-]", needCount, needCount);
            }

            target.transform.Find("LabelCount").GetComponent<UILabel>().text = countString;

        };

        tableCompound.OnReachCallBack = reachAction;
        tableCompound.Count = itemInfo.compoundList.Count;
        // Shows the cost amount followed by the localized compound label.
        lblCompoundCost.text = string.Format("{0} {1}", itemInfo.compoundMoneyCount, Singleton<UIText>.Instance.GetTextValue("合成"));
        CompoundView.SetActive(true);
    }

    //领取车标
    public void OnLightBtnClick()
    {
        // Only ids in CanRewardCarLogoList are sent; the answer returns through
        // callbackResponseCarLogoGetRewarResult.
        if (Singleton<CopsViewModel>.Instance.CanRewardCarLogoList.Contains(selecetedCarLogoId))
        {
            CopsSender.RequestGetCarLogoReward(selecetedCarLogoId);
        }
        else
        {
            Toast.MakeText("未达到领取条件", 2f, ToastMark.correct);
        }
        
    }
    //关闭详情界面
    public void closeCarLogoDetail()
    {
        DetailView.SetActive(false);
    }

    public void closeCarLogoCompound()
    {
        CompoundView.SetActive(false);
    }

    private void callbackResponseCarLogoGetRewarResult(int code,List<ObtainItemData> listItem)
    {
        // Code 1 is the only failure code checked; any other code is treated as success.
        if (code == 1)
        {
            Toast.MakeText("领取失败!", 2f, ToastMark.correct);
        }
        else
        {
            Toast.MakeText("领取成功!", 2f, ToastMark.correct);

            // Removing the id makes showCarLogoDetail and OnLightBtnClick treat this logo as
            // claimed without refetching.
            Singleton<CopsViewModel>.Instance.CanRewardCarLogoList.Remove(selecetedCarLogoId);
            // The item popup is queued only when the server sent rewards.
            if (listItem != null && listItem.Count !=0)
            {
                WindowPriorityMessageQueue.SendItemObtainMessage(listItem, string.Empty);
            }
            
            // The panel shows today's server UTC date as the light time instead of waiting for the
            // item data to refresh.
            DateTime date = Utils.GetServerUtcTime();
            lblGetTime.text = string.Format("点亮时间:{0}.{1}.{2}", date.Year, date.Month.ToString("D2"),
                date.Day.ToString("D2"));
            lblGetTime.gameObject.SetActive(true);

            // Switches the open detail panel to the lit layout, matching what showCarLogoDetail
            // shows for a claimed achievement logo.
            UnLighted.SetActive(false);
            Lighted.SetActive(true);

            lblDetail.gameObject.SetActive(true);
        }

        
    }
    #endregion
}
