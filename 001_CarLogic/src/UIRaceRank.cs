/*
 * Leaderboard window that loads ranking pages from the server into a recycling UIWrapTable and
 * shows the selected player's details through RankExViewCtrl. Showing the window requests the
 * first page, and reaching the table's bottom edge requests the next. Results are appended to
 * listRank, which OnItemChange reads by index to fill each recycled row. Hiding the window clears
 * the table and the list and resets paging, so the next show starts again from rank 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RankEx = RankExViewCtrl;
using RankItem = RankItemVo;

public class UIRaceRank : UIWindow
{
    protected UILabel labelMyRank;
    protected UILabel labelRankChange;
    protected GameObject gObjLeftRoot; 
    protected RankEx rankExCtrl;
    protected UIWrapTable table;
    /// <summary>请求排行数据</summary>
    public int MainProtocl;
    public int SendProtocl;
    public int RecProtocl;

    protected List<RankItem> listRank = new List<RankItem>();
    /// <summary>
    /// Number of entries asked for in each page request.
    /// </summary>
    public int PageCount = 10;
    /// <summary>
    /// Index into listRank of the highlighted row; it is reset to 0 when the first page arrives.
    /// </summary>
    protected int selectedIndex = 0;

    /// <summary>
    /// Rank of the next entry to request, counting from 1; a value of 1 means nothing has loaded
    /// since the last reset.
    /// </summary>
    protected int begin = 1;
    /// <summary>
    /// Set while a page request is in flight, so that only one runs at a time.
    /// </summary>
    protected bool reqLock = false;

    public override void Init()
    {
        // Each path must exist in the prefab, because Find returns null otherwise and the
        // .gameObject access throws.
        table = transform.Find("RootTween/RankMainView/RootRight/MainViewAnchor/RightCenter/WrapTable").gameObject.GetComponent<UIWrapTable>();
        labelMyRank = transform.Find("RootTween/RankMainView/RootRight/MainViewAnchor/RightTop/MyRankChangeInfo/_LabelMyRank").gameObject.GetComponent<UILabel>();
        labelRankChange = transform.Find("RootTween/RankMainView/RootRight/MainViewAnchor/RightTop/MyRankChangeInfo/_LabelRankChange").gameObject.GetComponent<UILabel>();
        gObjLeftRoot = transform.Find("RootTween/RankExViewAnchor/RankPrefabEx/RootLeft").gameObject;
        rankExCtrl = transform.Find("RootTween/RankExViewAnchor/RankPrefabEx").gameObject.GetComponent<RankEx>();

        table.OnItemChange = OnItemChange;
        table.OnWrapTableEdge = OnWrapTableEdge;

        rankExCtrl.SetParentTran(transform);
        rankExCtrl.SetBtnRuleVisiable(false);

        // The own-rank labels and the left panel stay hidden until a page arrives.
        SetDockVisable(false);
    }

    public override void Release()
    {
    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            // Only the first show after a reset fetches data; once a page has loaded, begin is
            // past 1 and no request is made.
            if (begin == 1)
            {
                RequestRank();
            }
        }
        else
        {
            // reset data
            table.ItemCount = 0;
            rankExCtrl.RestorePlayerRotation();
            begin = 1;
            // Clearing the lock lets the next show request again, even if an earlier reply never
            // completed.
            reqLock = false;
            listRank.Clear();
        }
    }

    protected virtual void RequestRank()
    {
        if (reqLock)
            return;

        reqLock = true;
        Rank_Data.ReqRank(MainProtocl, SendProtocl, RecProtocl, begin, PageCount, null, (list, startIndex) =>
        {
            // A null list hides the dock and leaves reqLock set, so further requests from this
            // window are skipped until it is hidden.
            if (null == list)
            {
                SetDockVisable(false);
                MsgBox.ShowDebug("还未有人上榜 @策划");
            }
            else
            {
                int length = list.Count;
                for (int i = 0; i < length; i++)
                {
                    listRank.Add(list[i]);
                }
                SetDockVisable(true);

                // First page: select the top row and fill the player's own rank and rank-change
                // labels from Rank_Data.
                if (startIndex == 1)
                {
                    bool isUpOneRank = (Rank_Data.new_up == 1);

                    selectedIndex = 0;
                    rankExCtrl.PlayerId = listRank[selectedIndex].rankPlayerId;
                    rankExCtrl.SetPlayerRank(labelMyRank, Rank_Data.playerRank);
                    rankExCtrl.SetRankChange(labelRankChange, Rank_Data.playerRankChange, isUpOneRank);
                }

                // Later pages extend the table by the new count, and the first page sets the
                // total. Example: a reply at startIndex 1 with 10 rows calls UpdateWrapTable(10)
                // and sets begin to 11. A following reply at 11 with 4 rows calls AddItems(4) and
                // sets begin to 15.
                if (startIndex > 1)
                {
                    if (length > 0)
                    {
                        table.AddItems(length);
                    }
                }
                else
                {
                    table.UpdateWrapTable(listRank.Count);
                }

                begin = startIndex + length;
                reqLock = false;
            }
        });
    }

    protected virtual void OnItemChange(int index, Transform target)
    {
        // The wrap table passes the data index, which maps directly into listRank.
        RankItem item = listRank[index];
        UILabel labelIndex = target.Find("LabelRank").GetComponent<UILabel>();
        UISprite select = target.Find("SpriteSelect").GetComponent<UISprite>();
        UISprite spriteRank = target.Find("SpriteIcon").GetComponent<UISprite>();
        UILabel labeName = target.Find("LabelName").GetComponent<UILabel>();
        UILabel labeScore = target.Find("LabelScore").GetComponent<UILabel>();
        UIItemList items = target.Find("ItemList").GetComponent<UIItemList>();
        GameObject objHelp = target.Find("PlayerHead").gameObject;
        // Ranks 1 to 3 show the sprite built from the rank, such as Common_2ST_Background_Normal
        // for rank 2, and hide the number label; other ranks show the number instead.
        bool isShowRankIcon = (item.rankIndex <= 3);

        labeName.text = item.rankPlayerName + "";
        spriteRank.spriteName = string.Format("Common_{0}ST_Background_Normal", item.rankIndex);
        spriteRank.gameObject.SetActive(isShowRankIcon);

        labelIndex.text = item.rankIndex.ToString();
        labelIndex.gameObject.SetActive(!isShowRankIcon);

        //Set rankScore rewards
        labeScore.text = Rank_ReceiveData.calculateTime(item.rankScore);
        // Reward items are shown only when the math data holds a reward entry for this rank.
        var rankData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.GetChampionShipReward(item.rankIndex);
        if (null != rankData)
        {
            items.Set(rankData.ItemIds, rankData.ItemAmounts, null, null);
        }
        items.gameObject.SetActive(null != rankData);

        //show select target
        select.gameObject.SetActive(selectedIndex == index);

        //player icon objHelp
        UIHelper.SetPlayerHead(objHelp, item);

        // Rows are recycled, so the highlight above is recomputed from selectedIndex on every
        // refresh. Assigning onClick replaces any earlier handler, and parameter is rebound to the
        // item now shown in the row, which OnItemClick reads back.
        UIEventListener listener = UIEventListener.Get(target.gameObject);
        listener.onClick = OnItemClick;
        listener.parameter = item;
        
    }
    private void OnWrapTableEdge(UIWrapContent.WrapEdge edge)
    {
        // Only the bottom edge loads more, and reqLock in RequestRank drops repeat triggers while
        // a page is pending.
        if (edge == UIWrapContent.WrapEdge.Bottom)
        {
            RequestRank();
        }
    }

    protected void OnItemClick(GameObject target)
    {
        // refresh target
        UIEventListener listener = target.GetComponent<UIEventListener>();
        RankItem item = (RankItem)listener.parameter;
        // The table maps the clicked row's transform back to its data index.
        int newSelectedIndex = table.GetIndexOfItem(target.transform);
        if (selectedIndex != newSelectedIndex)
        {
            // When no transform comes back for the old index, only the new row is highlighted.
            Transform lastItem = table.GetItemTranByIndex(selectedIndex);
            if (lastItem)
            {
                lastItem.Find("SpriteSelect").gameObject.SetActive(false);
            }
            UISprite select = target.transform.Find("SpriteSelect").GetComponent<UISprite>();
            select.gameObject.SetActive(true);
        }
        selectedIndex = newSelectedIndex;

        // Passes the clicked player's id to the detail controller.
        rankExCtrl.PlayerId = item.rankPlayerId;
    }

    protected void SetDockVisable(bool val)
    {
        // Shows or hides the own-rank labels and the left detail panel together.
        labelMyRank.gameObject.SetActive(val);
        labelRankChange.gameObject.SetActive(val);
        gObjLeftRoot.gameObject.SetActive(val);
    }

}
