/*
 * Shows the player's finishing rank, the rank title and the reward items after a championship
 * race, all read from ChampionShipData each time the window is shown. UpdateUI hides every rank
 * badge and the title, then shows the badge for rank 1, 2 or 3, or the generic one, and a
 * coroutine reveals the title half a second later. The reward button closes the window, and the
 * share button captures part of the screen through ChampionshipCaptureView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIChampionRaceNormalResultWindow : UIWindow
{
    protected UIMLabel labelTitle;
    protected UIMLabel labelRank;
    protected UIButton buttonReward;
    protected UIButton buttonShare;
    protected UIRepeat tableReward;
    protected GameObject no1;
    protected GameObject no2;
    protected GameObject no3;
    protected GameObject noElse;

    protected GameObject anchorSdk;

    protected ChampionshipCaptureView capViewCtrl;

    private ChampionShipData TheShipData;

    public override void Init()
    {
        TheShipData = ChampionShipData.Data;

        labelTitle = transform.Find("RootTween/Panel/_LabelTitle").gameObject.GetComponent<UIMLabel>();
        labelRank = transform.Find("RootTween/TableRank/_LabelRank").gameObject.GetComponent<UIMLabel>();
        buttonReward = transform.Find("RootTween/_ButtonReward").gameObject.GetComponent<UIButton>();
        buttonShare = transform.Find("RootTween/_ButtonShare").gameObject.GetComponent<UIButton>();
        tableReward = transform.Find("RootTween/_TableReward").gameObject.GetComponent<UIRepeat>();
        no1 = transform.Find("RootTween/_Title/_No1").gameObject;
        no2 = transform.Find("RootTween/_Title/_No2").gameObject;
        no3 = transform.Find("RootTween/_Title/_No3").gameObject;
        noElse = transform.Find("RootTween/_Title/_NoElse").gameObject;
        anchorSdk = transform.Find("RootTween/_AnchorSdk").gameObject;

        capViewCtrl = transform.Find("RootTween/CaptureView").gameObject.GetComponent<ChampionshipCaptureView>();
        // The capture view is set up once here, with the rest of the window.
        capViewCtrl.Init();

        NGUIEvent.AddClick(buttonReward,OnButtonRewardClick);
        NGUIEvent.AddClick(buttonShare, OnButtonShareClick);
    }

    public override void Release()
    {
        base.Release();
    }
    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        int race_id = TheShipData.raceIndex;
        int rank = TheShipData.gameOverRank;

        no1.SetActive(false);
        no2.SetActive(false);
        no3.SetActive(false);
        noElse.SetActive(false);
        labelTitle.gameObject.SetActive(false);

        labelRank.text = TheShipData.gameOverRank.ToString();

        labelTitle.text = ChampionShipData.GetRankTitle(race_id, rank);

        // After the label finishes repositioning, its y is forced to 50 while x keeps the layout
        // value.
        labelRank.OnLabelRespositionFinish = ()=>{
            Vector3 lPos = labelRank.transform.localPosition;
            lPos.y = 50;
            labelRank.transform.localPosition = lPos;
        };

        List<ItemNetVo> rewardItems = TheShipData.gameOverRewards;

        // Fills each repeated cell from gameOverRewards by its index. The callback is assigned
        // before Count so it is already in place when cells are produced.
        Action<GameObject, int> onReach = (GameObject target, int index) => {
            ItemNetVo dataItem = rewardItems[index];
            ItemViewCtrl ItemObj = target.GetComponent<ItemViewCtrl>();
            ItemObj.UpdateAllUI(dataItem.id, dataItem.count, dataItem.days , true , true , false);
        };
        tableReward.OnReachCallBack = onReach;
        tableReward.Count = rewardItems.Count;

        // Ranks 1 to 3 place the title group at y 210. Any other rank, including 0 or negative
        // values, shows noElse at y 263; for example, rank 4 shows noElse with the title at 263.
        switch (TheShipData.gameOverRank)
        {
            case 1:
                no1.SetActive(true);
                labelTitle.transform.parent.localPosition = new Vector3(0, 210, 0);
                break;
            case 2:
                no2.SetActive(true);
                labelTitle.transform.parent.localPosition = new Vector3(0, 210, 0);
                break;
            case 3:
                no3.SetActive(true);
                labelTitle.transform.parent.localPosition = new Vector3(0, 210, 0);
                break;
            default:
                noElse.SetActive(true);
                labelTitle.transform.parent.localPosition = new Vector3(0, 263, 0);
                break;
        }
        // Stopping first leaves only one pending title reveal when UpdateUI runs twice in quick
        // succession.
        StopCoroutine("WaitingEffect");
        StartCoroutine("WaitingEffect");
    }

    void OnButtonRewardClick()
    {
        SetVisable(false);
    }

    void OnButtonShareClick()
    {
        // The first time the camera is missing, the capture uses the nearest Camera among this
        // window's parents.
        if (capViewCtrl.camUI == null)
        {
            capViewCtrl.camUI = transform.GetComponentInParent<Camera>();
        }

        capViewCtrl.PartScreenCapture();
    }

    IEnumerator WaitingEffect()
    {
        yield return new WaitForSeconds(0.5f);
        labelTitle.gameObject.SetActive(true);
    }
}
