/*
 * Shows the weekly map-challenge rank rewards as a table of rows cloned from a hidden template.
 * OnInit hooks the reward-reply callback on Rank_Action and caches the table container and the
 * template. The first time the view is shown with an empty container, it sends a request. The
 * reply then builds one row per entry in Rank_Data.RankAwardInfoList. Rows are never cleared here,
 * so later showings reuse them without asking again.
 */
using System;
using CarRaceLogic;
using UnityEngine;

public class MapChallengeRankAwardViewCtrl : UIBehaviour
{
    private UIEventCollections uiCollections;
    private Transform _tranAwardTableContainer = null;
    private GameObject _gObjAwardItemTemplate = null;

    public override void OnInit()
    {
        // Plain assignment, so this replaces any handler another view had placed on the same
        // callback.
        Rank_Action.Instance.onGetMapRankRewardOk = OnReceiveMapWeekRankAward;
        uiCollections = gameObject.GetComponent<UIEventCollections>();
        _tranAwardTableContainer = uiCollections["TableContainer"].transform;
        _gObjAwardItemTemplate = this.Find<GameObject>("TweenRoot/GiftItemTemplate");
    }

    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            base.Visable = value;
            // The empty-container check makes the request happen once; after the reply has filled
            // the table, reopening the view sends nothing.
            if (value && _tranAwardTableContainer.childCount <= 0)
            {
                OnRequestMapWeekRankAward();
            }
        }
    }

    protected override void OnRegister()
    {
        
    }

    protected override void UnRegister()
    {
        
    }

    public override void OnRelease()
    {
        
    }

    public void OnCloseAwardView()
    {
        Visable = false;
    }

    private void OnRequestMapWeekRankAward()
    {
        RankSend.RequestMapRankAwardInfo();
    }

    private void OnReceiveMapWeekRankAward()
    {
        UpdateAwardView();
    }

    private void UpdateAwardView()
    {
        // A row's rank is its list position plus one, so list order decides which entries get the
        // top-three badges.
        for (int i = 0; i < Rank_Data.RankAwardInfoList.Count; i++)
        {
            RankAwardInfoVo rankAwardInfo = Rank_Data.RankAwardInfoList[i];
            Transform tranAwardInfo = UpdateOneAward(i + 1, rankAwardInfo);
        }
        _tranAwardTableContainer.GetComponent<UITable>().repositionNow = true;
    }

    private Transform UpdateOneAward(int rank, RankAwardInfoVo rankAwardInfo)
    {
        GameObject gObjAwardItem = (GameObject)(UnityEngine.Object.Instantiate(_gObjAwardItemTemplate));
        Transform tranAwardItem = gObjAwardItem.transform;
        // Reparenting through parent keeps the world transform, so scale and local position are
        // reset to seat the clone in the table.
        tranAwardItem.parent = _tranAwardTableContainer;
        tranAwardItem.localScale = Vector3.one;
        tranAwardItem.localPosition = Vector3.zero;
        tranAwardItem.gameObject.SetActive(true);

        UIItemList uilistAward = tranAwardItem.Find("ItemList").GetComponent<UIItemList>();
        UISprite uilogoRankIndex = tranAwardItem.Find("Sprite").GetComponent<UISprite>();
        UILabel uilblRankIndex = tranAwardItem.Find("Label").GetComponent<UILabel>();

        if (rank <= 3)
        {
            // For example, rank 2 gives Common_2ST_Background_Normal; ranks 1 to 3 show this
            // sprite and hide the text label.
            string spriteName = "Common_" + rank + "ST_Background_Normal";
            uilblRankIndex.gameObject.SetActive(false);
            uilogoRankIndex.gameObject.SetActive(true);
            uilogoRankIndex.spriteName = spriteName;
        }
        else
        {
            // Other rows show a range: From 4 and To 10 show as 4, the localized separator, then
            // 10.
            uilblRankIndex.text = rankAwardInfo.From + " " + Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_To") + " " + rankAwardInfo.To;
            uilogoRankIndex.gameObject.SetActive(false);
            uilblRankIndex.gameObject.SetActive(true);
        }

        uilistAward.Set(rankAwardInfo.reward);
        return tranAwardItem;
    }
}
