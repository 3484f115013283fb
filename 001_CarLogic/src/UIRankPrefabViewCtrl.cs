/*
 * Shows an activity ranking in a wrapping scroll list, plus a title, a content caption and the
 * player's own rank. Each time it is enabled, it waits 0.2 seconds and then passes itself to
 * SceneActivityRank.callback if one is set, so data can be pushed in through UpdateRankUI and
 * UpdateBasicUI. UpdateRankUI stores the ranking and has UIWrapContentViewCtrl size the list. The
 * wrap content then calls OnUpdateItem to fill each row.
 */
using System;
using System.Linq;

using UnityEngine;


public class UIRankPrefabViewCtrl : MonoBehaviour 
{

    #region Properties
    public UIWrapContent wrapContent;

    public UILabel _labelRankTitleName;
    public UILabel _labelRankContentName;
    public UILabel _labelPlayerRank;

    /// <summary>
    /// OnUpdateItem reads this, so UpdateRankUI must run before any row is filled.
    /// </summary>
    private ActivityRankData _dataSource;
    /// <summary>
    /// Award sprites for ranks 1 to 3, indexed by itemIndex.
    /// </summary>
    private string[] awardPicName = new string[] { "Common_jinji_Background_Normal", "Common_yinji_Background_Normal", "Common_tongji_Background_Normal" };
    #endregion


    #region Methods

    // Use this for initialization
    void Awake() 
    {
        wrapContent.onInitializeItem = OnUpdateItem;
    }


    void OnEnable()
    {
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() => 
        {
            if (SceneActivityRank.callback != null)
            {
                SceneActivityRank.callback(this);
            }
        }, 0.2f);
    }

    void Start () 
    {

    }
	
	// Update is called once per frame
	void Update () 
    {

	}

    void OnDisable()
    {

    }

    void OnDestroy()
    {

    }

    void OnShowRankView()
    {

    }

    public void OnCloseRankView()
    {
        Singleton<SceneManager>.Instance.PopScene();
    }


    public void UpdateRankUI(ActivityRankData rankData)
    {
        _dataSource = rankData;

        wrapContent.transform.GetComponent<UIWrapContentViewCtrl>().ResetWrapContentData(_dataSource.names.Count);
    }

    public void UpdateBasicUI(string rankListName, string rankContentName, string playerRank)
    {
        _labelRankTitleName.text = rankListName;
        _labelRankContentName.text = rankContentName;
        _labelPlayerRank.text = playerRank;
    }

    public void UpdatePlayerRank(string playerRank)
    {
        _labelPlayerRank.text = playerRank;
    }

    void OnUpdateItem(GameObject gObjRankItem, int index, int realIndex)
    {
        // ResetWrapContentData sets maxIndex to 0 and minIndex to 1 - count, so realIndex counts
        // down from 0; with 5 names, realIndex -3 gives itemIndex 3, shown as rank 4.
        int itemIndex = wrapContent.maxIndex - realIndex;
        if (itemIndex >= _dataSource.names.Count)
        {
            D.LogError("如果只有一个item则先不用管，否则就一定有问题");

            // For an out-of-range index the row is left unfilled and the first child is moved back
            // to the origin.
            var child = wrapContent.transform.GetChild(0);
            child.localPosition = Vector3.zero;
            return;
        }

        string name = _dataSource.names[itemIndex];
        // data must hold at least as many entries as names, because only names.Count was checked.
        int data = _dataSource.data[itemIndex];

        UILabel labelRankName = gObjRankItem.transform.Find("LabelName").GetComponent<UILabel>();
        gObjRankItem.transform.Find("LabelName").GetComponent<UILabel>().text = name;
        gObjRankItem.transform.Find("LabelTime").GetComponent<UILabel>().text = data + "";
        UISprite sprTopThree = gObjRankItem.transform.Find("SpriteTopThree").GetComponent<UISprite>();
        UISprite sprRankBg = gObjRankItem.transform.Find("SpriteRankBg").GetComponent<UISprite>();
        UILabel labelRank = gObjRankItem.transform.Find("LabelRank").GetComponent<UILabel>();

        string spriteName = string.Empty;
        // Ranks 1 to 3 show an award sprite and a gold name instead of a rank number.
        if (itemIndex < 3)
        {
            spriteName = "Common_" + (itemIndex + 1) + "ST_Background_Normal";
            sprTopThree.spriteName = awardPicName[itemIndex];
            sprTopThree.gameObject.SetActive(true);
            sprTopThree.MakePixelPerfect();
            labelRank.gameObject.SetActive(false);
            labelRankName.color = new Color(1, 216/255.0f, 85/255.0f);
        }
        else 
        {
            spriteName = "Common_NST_Background_Normal";
            sprTopThree.gameObject.SetActive(false);
            labelRank.gameObject.SetActive(true);
            labelRank.text = (itemIndex + 1) + "".ToString();
            labelRankName.color = new Color(1, 1, 1);
        }
        sprRankBg.spriteName = spriteName;
        sprRankBg.MakePixelPerfect();
        labelRankName.text = name;
    }
    #endregion
}
