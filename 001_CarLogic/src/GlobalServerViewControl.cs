/*
 * Shows the global region ranking and lets the player vote for one region. OnEnable subscribes to
 * the view model's rank-list callback and sends a request. Each response updates the vote label,
 * and it resizes the wrap table only while shouldUpdateRankNow is set. The table then calls
 * OnItemChange for each visible row, which reads the view model's parallel lists at that row's
 * index. A vote goes through a confirm box, a one-shot success callback and a vote request. A
 * successful vote asks for the list again so the rows redraw in their voted state.
 */
using UnityEngine;

public class GlobalServerViewControl : MonoBehaviour {

    public UILabel lblVoteNum;
    public UIWrapTable wrapTable;

    /// <summary>
    /// Set before each request that should redraw the rows, and cleared once a non-empty list has
    /// been drawn. Responses that arrive while it is false only update the vote label.
    /// </summary>
    bool shouldUpdateRankNow = false;

	// Use this for initialization
	void Awake () {
        wrapTable.OnItemChange = OnItemChange;
    }

    void OnEnable() {
        // Removing the handler before adding it keeps it subscribed once, even if OnEnable runs
        // more than once.
        Singleton<GlobalServerViewModel>.Instance.callBackResponseGlobalRankList -= OnCallBackGlobalRankList;
        Singleton<GlobalServerViewModel>.Instance.callBackResponseGlobalRankList += OnCallBackGlobalRankList;
        shouldUpdateRankNow = true;
        GlobalServerSender.RequestGlobalRankList();
    }



    void OnCallBackGlobalRankList(){

        //票数更新
        lblVoteNum.text = Singleton<GlobalServerViewModel>.Instance.voteNum.ToString();

        // The vote count is refreshed on every response; only the table rebuild depends on the
        // flag.
        if (!shouldUpdateRankNow)
        {
            return;
        }

        // An empty region list leaves the flag set, so the next response tries the rebuild again.
        if (Singleton<GlobalServerViewModel>.Instance.regions.Count > 0)
        {
            wrapTable.UpdateWrapTable(Singleton<GlobalServerViewModel>.Instance.regions.Count);
            shouldUpdateRankNow = false;
        }
       

    }

    /// <summary>
    /// The index selects the same position in regions, votes, names, icons and rankChange, so those
    /// lists must line up entry for entry.
    /// </summary>
    void OnItemChange(int index, Transform tran){
        UISprite spRank = tran.Find("SpriteRank").GetComponent<UISprite>();
        TextureTemplateViewCtrl tempIcon = tran.Find("Icon").GetComponent<TextureTemplateViewCtrl>();
        UISprite spRankChange = tran.Find("SpriteChange").GetComponent<UISprite>();
        UILabel lblRank = tran.Find("LabelRank").GetComponent<UILabel>();
        UILabel lblRankChange = tran.Find("LabelChange").GetComponent<UILabel>();
        UILabel lblRankChangeNull = tran.Find("LabelNoChange").GetComponent<UILabel>();
        UILabel lblScore = tran.Find("LabelScore").GetComponent<UILabel>();
        UILabel lblCountry = tran.Find("LabelCountryName").GetComponent<UILabel>();

        UIButton btnVote = tran.Find("BtnVote").GetComponent<UIButton>();

        // The first three places use numbered sprites: index 0 gives "...Normal1" and index 2
        // gives "...Normal3". From index 3 on, a text label shows index+1.
        if (index <= 2)
        {
            spRank.spriteName = string.Format("Sociality_quanqiutongfuicon_Background_Normal{0}", index + 1);
            spRank.gameObject.SetActive(true);
            lblRank.gameObject.SetActive(false);
        }
        else
        {
            spRank.gameObject.SetActive(false);
            lblRank.text = (index + 1).ToString();
            lblRank.gameObject.SetActive(true);
        } 

        lblScore.text = Singleton<GlobalServerViewModel>.Instance.votes[index].ToString();

        // The region the player voted for is coloured with preset #7, and every other region with
        // preset #8.
        if (Singleton<GlobalServerViewModel>.Instance.regions[index] == Singleton<GlobalServerViewModel>.Instance.voteRegion)
        {
            lblCountry.text = ColorPresets.FormatColor("[#7]{0}[-]", Singleton<GlobalServerViewModel>.Instance.names[index] + "");
        }
        else
        {
            lblCountry.text = ColorPresets.FormatColor("[#8]{0}[-]", Singleton<GlobalServerViewModel>.Instance.names[index] + "");
        }

        if (Singleton<GlobalServerViewModel>.Instance.isVote)
        {
            lblRankChange.gameObject.SetActive(true);
            spRankChange.gameObject.SetActive(true);
            lblRankChangeNull.gameObject.SetActive(false);



            // A positive change is shown with a minus sign and the down sprite, and a negative
            // change with a plus sign and the up sprite: rankChange -2 shows "+2". Zero shows the
            // no-change label instead.
            if (Singleton<GlobalServerViewModel>.Instance.rankChange[index] > 0)
            {
                lblRankChange.text = ColorPresets.FormatColor("[#12]-{0}[-]", Mathf.Abs(Singleton<GlobalServerViewModel>.Instance.rankChange[index]));
                spRankChange.spriteName = "Common_xiajiang_Background_Normal";
            }
            else if (Singleton<GlobalServerViewModel>.Instance.rankChange[index] < 0)
            {
                lblRankChange.text = ColorPresets.FormatColor("[#7]+{0}[-]", Mathf.Abs(Singleton<GlobalServerViewModel>.Instance.rankChange[index]));
                spRankChange.spriteName = "Common_shangsheng_Background_Normal";
            }
            else
            {
                lblRankChange.gameObject.SetActive(false);
                spRankChange.gameObject.SetActive(false);
                lblRankChangeNull.gameObject.SetActive(true);
            }

        }
        else
        {
            // Each row's button is given a delegate carrying its own index. The method is found by
            // the name "OnBtnVoteClick", so it must keep that name and its int parameter.
            lblRankChange.gameObject.SetActive(false);
            spRankChange.gameObject.SetActive(false);
            EventDelegate eventDelegate = new EventDelegate(this, "OnBtnVoteClick");
            eventDelegate.parameters[0] = new EventDelegate.Parameter(index);
            btnVote.GetComponent<UIEventNotify>().onClick = eventDelegate;
        }

        // The vote button is visible only until the player has voted.
        btnVote.gameObject.SetActive(!Singleton<GlobalServerViewModel>.Instance.isVote);
        // An empty icon name clears the texture instead of loading a path.
        if (string.IsNullOrEmpty(Singleton<GlobalServerViewModel>.Instance.icons[index]) == true)
        {
            tempIcon.transform.Find("TextureIcon").GetComponent<UITexture>().mainTexture = null;
        }else{
            // The icon path is BaseLoad.IconLocalURL followed by the icon name in lowercase.
            tempIcon.SetTextureByPath(BaseLoad.IconLocalURL + Singleton<GlobalServerViewModel>.Instance.icons[index].ToLower(), false);
        }




    }

    /// <summary>
    /// 点击投票
    /// </summary>
    /// <param name="index">Index.</param>
    public void OnBtnVoteClick(int index)
    {
        // Both messages take the region name at click time, so the success toast names the region
        // that was confirmed.
        string content = string.Format("全球争霸赛即将开启，你是否确认选择 {0} 作为代表地区车手，地区一旦确认无法更改？", Singleton<GlobalServerViewModel>.Instance.names[index]);
        string content2 = string.Format("报名成功，全球争霸赛开启后将是 {0} 的代表车手", Singleton<GlobalServerViewModel>.Instance.names[index]);

        //弹出投票面板
        MsgBox.Show(content, MsgBoxType.OK_CANCEL, e =>
        {
            if (MsgBoxEvent.CONFIRM == e)
            {
                // The callback is installed before the vote is sent, so the sub 88 reply can find
                // it. It is cleared after it runs, so a later reply does not run it again.
                Singleton<GlobalServerViewModel>.Instance.callBackVoteSuccess = (isSuccess) =>
                    {
                        if(isSuccess){
                            Toast.MakeText(content2, 2, ToastMark.correct);

                            //更新全球服务界面
                            shouldUpdateRankNow = true;
                            // The flag is set first so the response rebuilds the rows, hiding the
                            // vote buttons and showing the rank changes.
                            GlobalServerSender.RequestGlobalRankList();
                        }else{
                            D.LogError("已投过票，怎么肥四");
                        }

                        Singleton<GlobalServerViewModel>.Instance.callBackVoteSuccess = null;
                    };

                // The request sends the region id stored at this row, not the row index.
                GlobalServerSender.RequestGlobalRankVote(Singleton<GlobalServerViewModel>.Instance.regions[index]);
            }
        });
    }

    /// <summary>
    /// Clears the flag before the request, so the response updates only the vote count label and
    /// not the table.
    /// </summary>
    void CheckVoteNum()
    {
        shouldUpdateRankNow = false;
        GlobalServerSender.RequestGlobalRankList();
    }

    /// <summary>
    /// Unsubscribing keeps responses that arrive while the panel is hidden from touching its
    /// labels.
    /// </summary>
    void OnDisable(){
        Singleton<GlobalServerViewModel>.Instance.callBackResponseGlobalRankList -= OnCallBackGlobalRankList;
    }
	
}
