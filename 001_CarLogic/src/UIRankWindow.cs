/*
 * Drives the leaderboard window, where left-side toggles choose the total or weekly board and a
 * board type, and entries are fetched page by page into a wrap table. A toggle change runs
 * SwithTotalWeekRank or ChangeRankType, and these call request(). request subscribes receive to
 * the matching Rank_Action event and asks RankSend for rankPageCount entries after those already
 * held. receive merges Rank_Data.RankItemList into a per-type cache through DealRankData and sizes
 * the wrap table, whose OnItemChange fills rows and asks for the next page at a page boundary. The
 * award panel follows the same pattern through GetAwarInfoOk, Awardreceive, OnItemChange1 and
 * UpdateOneAward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIRankWindow : UIBase
{
	
	public UILabel labelLevelOrScore;
	/// <summary>
	/// Award list table. Start hooks OnItemChange1 to it, and Awardreceive sets its Count from
	/// awerTableItems.
	/// </summary>
	public UIDynamicTable _itemTable;
    /// <summary>
    /// Ranking list table. Start hooks OnItemChange to it, and receive sets its startIndex and
    /// ItemCount.
    /// </summary>
    public UIWrapTable wrapTable;

    private UIToggle toggleWealthTotalRank;
    /// <summary>
    /// Start points this at the ToggleHonorTotalRank toggle under AwarView and hides it.
    /// </summary>
    private UIToggle toggleWealthTotalRankDesc;
	
	public UIGrid _container;
	
	public Transform _templet;
	
    public UILabel lblPlayerRank;



	Rank_QuestManager questManager;

    /// <summary>
    /// 排行样式修改引起的按字段替换
    /// </summary>
    public UILabel Rank_rankrank;
    public UILabel Rank_playerName;
    public UILabel Rank_rankScore;
    public UILabel Rank_title;
    public UILabel Rank_myRank;
    public UILabel Rank_totalRank;
    public UILabel Rank_weekRank;
    public UILabel Rank_awardDescription1;
    public UILabel Rank_awardDescription2;

    public UILabel Rank_awardDescription;
    public UILabel Rank_pluteRank2;
    public UILabel Rank_honorRank2;

    /// <summary>
    /// Rows shown in the wrap table. After DealRankData this is the same list object as the cache
    /// entry in _totalRankListDic or _weekRankListDic, so clearing it also empties that cached
    /// list.
    /// </summary>
    private List<RankItemVo> rankTableItems = new List<RankItemVo>();

    public UILabel Rank_rankLevel;

    /// <summary>
    /// Award rows copied from Rank_Data.RankAwardInfoList in Awardreceive and read by index in
    /// OnItemChange1.
    /// </summary>
    private List<RankAwardInfoVo> awerTableItems = new List<RankAwardInfoVo>();

    /// <summary>
    /// Set only in SwithTotalWeekRank. Until it is true, request and ChangeRankType send nothing,
    /// so a total/week toggle must fire before any list is fetched.
    /// </summary>
    private bool started;

    /// <summary>
    /// Matches the 22 InitToggleLeft calls in Start (11 total, 11 weekly). Visibility from
    /// GlobalConfig.RANKToggle is applied only when every one of them was found.
    /// </summary>
    private const int totalToggle = 22;

    /// <summary>
    /// 显示奖励界面的ToggleName
    /// </summary>
    private string currentTotalRankTypeString = "ToggleWeekRank";

    /// <summary>
    /// -1 means no board type has been chosen yet on that side. SwithTotalWeekRank requests only
    /// when the matching value is 0 or above.
    /// </summary>
    private int currentTotalRankType = -1;
    private int currentWeekRankType = -1;
	
	//0代表总榜rank,1代表周榜rank
	private int currentTotalOrWeekType = -1;
    public GameObject RankToggle = null;

    private int myRank = -1;
	
	/// <summary>
	/// Entries asked for in each request. OnItemChange also uses this number to detect a page
	/// boundary.
	/// </summary>
	int rankPageCount = 20;
	/// <summary>
	/// Upper limit for OnItemChange's paging check. The instance initializer can read rankMostCount
	/// because static fields are set before any instance is built, so this starts at 100.
	/// </summary>
	int rankTotalCount = rankMostCount;//用来限制显示最多个数

	private static int rankMostCount = 100;

    public GameObject AwarView = null;

    public UIPlayTween ShowTween = null;
	
	/// <summary>
	/// Badge sprites for ranks 1 to 3, indexed by row index 0 to 2 in OnItemChange.
	/// </summary>
	string[] awardPicName = new string[]{	"Common_jinji_Background_Normal",
		"Common_yinji_Background_Normal" ,
		"Common_tongji_Background_Normal" };

    private string ToggleLeftListPath = "RootTween/Content/ToggleLeftList/ToggleLeftList/";
    private string ToggleLeftWeekListPath = "RootTween/Content/ToggleLeftWeekList/ToggleLeftWeekList/";
    /// <summary>
    /// Maps each toggle name to the toggle's GameObject (the parent of its label), filled by
    /// InitToggleLeft.
    /// </summary>
    private Dictionary<string, GameObject> ToggleBOX = new Dictionary<string, GameObject>();

    /// <summary>
    /// These flags let only the first toggle in each list that GlobalConfig.RANKToggle enables
    /// become startsActive. totalOrweekToggleInit tells InitToggleLeft which list it is filling.
    /// </summary>
    private bool totalToggleInitChoose = true;
    private bool weekToggleInitChoose = true;
    private bool totalOrweekToggleInit = true;

    /// <summary>
    /// Maps each icon slot transform to its current "rank+index" key. UpdateOneAward writes it so
    /// that an icon which finishes loading late can find the slot that now shows that key.
    /// </summary>
    private Dictionary<Transform, string> transFormIndexMapping = new Dictionary<Transform, string>();

    public Dictionary<int, int> _totalRankDic = new Dictionary<int, int>();
    public Dictionary<int, int> _weekRankDic = new Dictionary<int, int>();

    /// <summary>
    /// Per-board-type caches of loaded entries for the total and weekly boards, filled by
    /// DealRankData.
    /// </summary>
    private Dictionary<int, List<RankItemVo>> _totalRankListDic = new Dictionary<int, List<RankItemVo>>();
    private Dictionary<int, List<RankItemVo>> _weekRankListDic = new Dictionary<int, List<RankItemVo>>();

    /// <summary>
    /// Finds the toggle label at bacePath + PathKEY + Text and registers its parent toggle object
    /// under PathKEY. It then sets the localized label text and may mark the toggle as the one that
    /// starts active. Dictionary.Add throws if the same PathKEY is registered twice.
    /// </summary>
    private void InitToggleLeft(string bacePath, string PathKEY, string Text, string KEY)
    {
        GameObject id = null;
        id = GameObject.Find(bacePath + PathKEY + Text);
        if (id != null)
        {
            ToggleBOX.Add(PathKEY, id.transform.parent.gameObject);

            id.GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue(KEY);
            // Example: if GlobalConfig.RANKToggle disables ToggleLevelTotalRank and enables
            // ToggleCarTotalRank, the car toggle starts active and later total toggles are left
            // alone.
            if (totalOrweekToggleInit && totalToggleInitChoose && GlobalConfig.RANKToggle[PathKEY])
            {
                totalToggleInitChoose = false;
                id.transform.parent.GetComponent<UIToggle>().startsActive = true;
            }
            else if (!totalOrweekToggleInit && weekToggleInitChoose && GlobalConfig.RANKToggle[PathKEY])
            {
                weekToggleInitChoose = false;
                id.transform.parent.GetComponent<UIToggle>().startsActive = true;
            }
        }

    }
    GameObject objMain = null;
    /// <summary>
    /// Hides the main scene object a short moment after the window wakes, and OnDestroy shows it
    /// again.
    /// </summary>
    void Awake()
    {
        StartCoroutine(SetMainSceneVisible());
    }

	IEnumerator SetMainSceneVisible()
    {

        // Nothing is hidden until 0.2 seconds have passed, so the main scene object stays active
        // during that time.
        yield return new WaitForSeconds(0.2f);
        objMain = GameObject.Find("MainScene(Clone)");
        if (objMain != null)
        {
            objMain.SetActive(false);
        }
    }
	
    void Start()
    {
        #region ToggleMoudle
        InitToggleLeft(ToggleLeftListPath, "ToggleLevelTotalRank", "/LabelName", "Rank_ToggleLevel");    
        InitToggleLeft(ToggleLeftListPath, "ToggleCarTotalRank", "/LabelName", "Rank_ToggleCar");
        InitToggleLeft(ToggleLeftListPath, "ToggleCharmTotalRank", "/LabelName", "Rank_ToggleCharm");
        InitToggleLeft(ToggleLeftListPath, "TogglechampionTotalRank", "/LabelName", "Rank_Togglechampion");
        InitToggleLeft(ToggleLeftListPath, "ToggleAchievementTotalRank", "/LabelName", "Rank_ToggleAchievement");
        InitToggleLeft(ToggleLeftListPath, "ToggleModifiedTotalRank", "/LabelName", "Rank_ToggleModified");
        InitToggleLeft(ToggleLeftListPath, "TogglePropagandaTotalRank", "/LabelName", "Rank_TogglePropaganda");
        InitToggleLeft(ToggleLeftListPath, "ToggleMatchTotalRank", "/LabelName", "Rank_ToggleMatch");
        InitToggleLeft(ToggleLeftListPath, "ToggleWealthTotalRank", "/LabelName", "Rank_ToggleWealth");
        InitToggleLeft(ToggleLeftListPath, "ToggleCarScoreTotalRank", "/LabelName", "Rank_ToggleCarScore");
        InitToggleLeft(ToggleLeftListPath, "ToggleHonorTotalRank", "/LabelName", "Rank_ToggleHonor");
        totalOrweekToggleInit = false;
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleLevelWeekRank", "/LabelName", "Rank_ToggleLevel");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleCarWeekRank", "/LabelName", "Rank_ToggleCar");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleCharmWeekRank", "/LabelName", "Rank_ToggleCharm");
        InitToggleLeft(ToggleLeftWeekListPath, "TogglechampionWeekRank", "/LabelName", "Rank_Togglechampion");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleAchievementWeekRank", "/LabelName", "Rank_ToggleAchievement");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleModifiedWeekRank", "/LabelName", "Rank_ToggleModified");
        InitToggleLeft(ToggleLeftWeekListPath, "TogglePropagandaWeekRank", "/LabelName", "Rank_TogglePropaganda");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleMatchWeekRank", "/LabelName", "Rank_ToggleMatch");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleWealthWeekRank", "/LabelName", "Rank_ToggleWealth");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleCarScoreWeekRank", "/LabelName", "Rank_ToggleCarScore");
        InitToggleLeft(ToggleLeftWeekListPath, "ToggleHonorWeekRank", "/LabelName", "Rank_ToggleHonor");
        // If any toggle label was not found, the count is below 22 and every toggle keeps its
        // current active state.
        if (ToggleBOX.Count == totalToggle)
        {
            foreach (var temp in ToggleBOX.Keys)
            {
                ToggleBOX[temp].SetActive(GlobalConfig.RANKToggle[temp]);
            }
        }
        GameObject temp1 = null;
        // Each list's RankGrid gets repositionNow after toggles were shown or hidden above.
        temp1 = GameObject.Find(ToggleLeftListPath);
        if (temp1 != null)
        {
            temp1.GetComponent<RankGrid>().repositionNow = true;
        }
        temp1 = null;
        temp1 = GameObject.Find(ToggleLeftWeekListPath);
        if (temp1 != null)
        {
            temp1.GetComponent<RankGrid>().repositionNow = true;
        }
        #endregion


        // Both tables call back with a row index and the row Transform. The handlers read
        // awerTableItems and rankTableItems by that index.
        _itemTable.OnItemChange = OnItemChange1;
        wrapTable.OnItemChange = OnItemChange;
        questManager = new Rank_QuestManager();
        questManager.Init();


        /// 排行样式修改引起的按字段替换
        Rank_rankrank.text = Singleton<UIText>.Instance.GetTextValue("Rank_rankrank");
        Rank_playerName.text = Singleton<UIText>.Instance.GetTextValue("Rank_playerName");
        Rank_rankScore.text = Singleton<UIText>.Instance.GetTextValue("Rank_rankScore");
        Rank_title.text = Singleton<UIText>.Instance.GetTextValue("Rank_title");
        Rank_myRank.text = Singleton<UIText>.Instance.GetTextValue("Rank_myRank");
        Rank_totalRank.text = Singleton<UIText>.Instance.GetTextValue("Rank_totalRank");
        Rank_weekRank.text = Singleton<UIText>.Instance.GetTextValue("Rank_weekRank");
        Rank_awardDescription1.text = Singleton<UIText>.Instance.GetTextValue("Rank_awardDescription");
        Rank_awardDescription2.text = Singleton<UIText>.Instance.GetTextValue("Rank_awardDescription1");

        Rank_awardDescription.text = Singleton<UIText>.Instance.GetTextValue("Rank_awarRank");
        Rank_honorRank2.text = Singleton<UIText>.Instance.GetTextValue("Rank_ToggleHonor");

        toggleWealthTotalRankDesc = NGUIExtension.FindPath<UIToggle>(this, "AwarView/TweenRoot/ToggleLeftList/ToggleHonorTotalRank");
        toggleWealthTotalRankDesc.gameObject.SetActive(false);

        toggleWealthTotalRankDesc.transform.parent.GetComponent<UIGrid>().enabled = true;

        // The window starts on the weekly board, and SwithTotalWeekRank changes this when a
        // total/week toggle turns on.
        currentTotalOrWeekType = 1;
        RankToggle.SetActive(true);//排行左侧栏
	}

    /// <summary>
    /// Removes receive from both list events in case a response has not arrived, then releases the
    /// base window.
    /// </summary>
    public override void OnRelease()
    {
        Rank_Action.Instance.onReceiveRankList -= receive;
        Rank_Action.Instance.onReceiveRankWeekList -= receive;
        base.OnRelease();
    }

    /// <summary>
    /// 实现榜单的切换
    /// </summary>
    public void SwithTotalWeekRank()
    {
		// The first total/week toggle callback unlocks requests for the whole window.
		if (!started)
        {
			started = true;
		}
		bool realRank = true;
		// UIToggle.current reports both switching on and switching off, and only the toggle being
		// switched on is handled.
		if(UIToggle.current != null && UIToggle.current.value){
			string toggleName = UIToggle.current.name;
			if (!realRank)
            {
				return;
			}

			// Clearing here makes request start again at rank 1. Because rankTableItems may be a
			// cached list, that cached list is emptied too.
			rankTableItems.Clear();
			
			switch (toggleName) {
			case "ToggleTotalRank":
				currentTotalOrWeekType = 0;					
				// No request is sent until a board type has been picked on this side.
				if(currentTotalRankType >= 0)
					request();
				break;
				
			case "ToggleWeekRank":
				currentTotalOrWeekType = 1;

				if(currentWeekRankType >= 0)
					request();
				break;
			default:
				break;
			}
        }
		
	}

    /// <summary>
    /// 根据instanceID判断当前索引奖励
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="tran"></param>
    /// <param name="awardInfo"></param>
    private void UpdateOneAward(int rank, Transform tran, RankAwardInfoVo awardInfo)
    {
        // Fills one award row, where rank is the 1-based row number. The box's item list decides
        // how many GiftItemPrefab slots are filled, so the row needs a GiftItemPrefab child for
        // each item index.
        BoxConfigInfo boxInfo = Singleton<BoxConfig>.Instance.GetBoxInfo(awardInfo.BoxId);
        int max = boxInfo.itemIds.Count;
        int awardCount = max;
        UILabel sptRankNum = tran.Find("L\u0008blRankNum").GetComponent<UILabel>();
        UISprite sprRankNum = tran.Find("SptRankNum").GetComponent<UISprite>();

        // Ranks 1 to 3 show a medal sprite and hide the text. Any other row shows the From–To
        // range; for example, From 4 and To 10 gives "4 至 10".
        switch (rank)
        {
            case 1:
                {
                    sprRankNum.spriteName = "Common_1ST_Background_Normal";
                    sptRankNum.gameObject.SetActive(false);
                    sprRankNum.gameObject.SetActive(true);
                }
                break;
            case 2:
                {
                    sprRankNum.spriteName = "Common_2ST_Background_Normal";
                    sptRankNum.gameObject.SetActive(false);
                    sprRankNum.gameObject.SetActive(true);
                }
                break;
            case 3:
                {
                    sprRankNum.spriteName = "Common_3ST_Background_Normal";
                    sptRankNum.gameObject.SetActive(false);
                    sprRankNum.gameObject.SetActive(true);
                }
                break;
            default:
                {
                    sptRankNum.text = awardInfo.From + " 至 " + awardInfo.To;
                    sptRankNum.gameObject.SetActive(true);
                    sprRankNum.gameObject.SetActive(false);
                }
                break;
        }

        // The third gift slot is hidden on the honor total board and shown otherwise. The loop
        // below still fills it when the box has three or more items.
        if (currentTotalRankTypeString.Equals("ToggleHonorTotalRank"))
        {
            Transform itemTran = tran.Find("GiftItemPrefab2").transform;
            itemTran.gameObject.SetActive(false);
        }
        else
        {
            Transform itemTran = tran.Find("GiftItemPrefab2").transform;
            itemTran.gameObject.SetActive(true);
        }
        for (int i = 0; i < awardCount; i++)
        {
            // The key reads "4+1" for rank 4, item 1. It is recorded against the slot so the async
            // icon load can find it.
            string keyTemp = rank + "+" +i;
            Transform itemTran = tran.Find("GiftItemPrefab" + i).transform;
            transFormIndexMapping[itemTran] = keyTemp;
            ItemTemplateInfo itemTemplateInfo = ItemTemplateConfig.GetInstance().m_Defines[boxInfo.itemIds[i]];
            // FirstDay and HoursCar items show itemDay followed by the hour text, and other items
            // show itemValue.
            if (itemTemplateInfo.m_mainItemType == (int)ItemMainType.FirstDay)
            {
                itemTran.Find("LabelCount").GetComponent<UILabel>().text = string.Empty + boxInfo.itemDay[i] + Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Hour");
            }
            else if (itemTemplateInfo.m_mainItemType == (int)ItemMainType.HoursCar)
            {
                itemTran.Find("LabelCount").GetComponent<UILabel>().text = string.Empty + boxInfo.itemDay[i] + Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Hour");
            }
            else
            {
                itemTran.Find("LabelCount").GetComponent<UILabel>().text = string.Empty + boxInfo.itemValue[i];
            }
            string path = Utils.GetIconPath(itemTemplateInfo.m_pic);
            UITexture texture = itemTran.Find("TextureIcon").GetComponent<UITexture>();
            // The old icon is cleared first so a reused slot does not keep a previous row's
            // picture while loading.
            texture.mainTexture = null;
            int tempRank = rank;
            int tempIndex = i;
            // These are captured copies of rank and i, so the callback builds this iteration's
            // key.
            string tempValue = tempRank + "+" + tempIndex;
            Singleton<ResourcesManager>.Instance.CreatBase(path, itemTemplateInfo.m_pic, (bg, o) => {
                if (bg != null && bg.BaseLoadObject != null)
                {
                    Transform temptran = null;
                    // Searches for the slot currently keyed with this row's rank and index. If the
                    // slot was since reused for another row, no match is found and the texture is
                    // not applied.
                    foreach (KeyValuePair<Transform, string> kv in transFormIndexMapping)
                    {
                        if (kv.Value == tempValue)
                        {
                            temptran = kv.Key;
                        }
                    }

                    if (temptran)
                    {
                        temptran.Find("TextureIcon").GetComponent<UITexture>().mainTexture = bg.BaseLoadObject as Texture;
                    }
                }
            });
        }
    }

    /// <summary>
    /// Subscribes Awardreceive and asks for award info. The wealth total board passes 11 and every
    /// other board passes 9 to RequestRankAwardInfoOk, each with its own description text.
    /// </summary>
    private void GetAwarInfoOk()
    {
        int pageCount = 0;//总页数
        if (currentTotalRankTypeString.Equals("ToggleWealthTotalRank"))
        {
            // Removing before adding keeps a single subscription even when this runs repeatedly.
            Rank_Action.Instance.onReceiveRankAwardInfo -= Awardreceive;
            Rank_Action.Instance.onReceiveRankAwardInfo += Awardreceive;

            Rank_awardDescription.text = Singleton<UIText>.Instance.GetTextValue("Rank_awarRank"); //宝箱说明
            pageCount = 11;
        }
        else
        {
            Rank_Action.Instance.onReceiveRankAwardInfo -= Awardreceive;
            Rank_Action.Instance.onReceiveRankAwardInfo += Awardreceive;

            Rank_awardDescription.text = Singleton<UIText>.Instance.GetTextValue("Rank_awrRank1");  //排行奖励说明
            pageCount = 9;
        }

        // The loading overlay stays up until OnItemChange1 fills an award row.
        Loading.ShowSimple(-1);
        RankSend.RequestRankAwardInfoOk(pageCount);
    }




    /// <summary>
    /// Only acts inside a toggle's change callback while that toggle is on. The toggle's name
    /// becomes currentTotalRankTypeString, then award info is requested.
    /// </summary>
    public void ChangeAwarList()
    {
        if (UIToggle.current != null && UIToggle.current.value)
        {
            string toggleName = UIToggle.current.name;
            if (!toggleName.Equals(currentTotalRankTypeString))
            {
                currentTotalRankTypeString = toggleName;
                D.LogError(currentTotalRankTypeString);
            }
            GetAwarInfoOk();
        }
    }

    /// <summary>
    /// 打开奖励页面
    /// </summary>
    public void OnShowAwarViewPanel()
    {
        // The panel is activated before the list is requested and the tween is played.
        AwarView.SetActive(true);
        ChangeAwarList();
        ShowTween.Play(true);
    }
    /// <summary>
    /// 关闭奖励页面
    /// </summary>
    public void OnCloseAwarViewPanel()
    {
        AwarView.SetActive(false);
    }

	/// <summary>
	/// Maps the left-side toggle that was switched on to a RankType for the total or weekly board.
	/// Picking the type already selected returns without requesting, after rankTableItems has
	/// already been cleared.
	/// </summary>
	public void ChangeRankType()
    {
		bool realRank = true;
        string toggleName = string.Empty;
		if (UIToggle.current != null && UIToggle.current.value)
        {
            toggleName = UIToggle.current.name;
			if (!realRank)
            {
				return;
			}
			rankTableItems.Clear();

			switch(toggleName)
            {
                    #region 总榜
                case "ToggleLevelTotalRank":
                    if (currentTotalRankType == RankType.typeLevel)
                        return;
                    currentTotalRankType = RankType.typeLevel;
				break;

                    case "ToggleCarTotalRank":
                    if (currentTotalRankType == RankType.typeCarNum)
                        return;
                    currentTotalRankType = RankType.typeCarNum;
                    break;
                    case "ToggleCharmTotalRank":
                    if (currentTotalRankType == RankType.typeGlamour)
                        return;
                    currentTotalRankType = RankType.typeGlamour;
                    break;
                    case "TogglechampionTotalRank":
                    if (currentTotalRankType == RankType.typeChampion)
                        return;
                    currentTotalRankType = RankType.typeChampion;
                    break;
                    case "ToggleAchievementTotalRank":
                    if (currentTotalRankType == RankType.typeAchievement)
                        return;
                    currentTotalRankType = RankType.typeAchievement;
                    break;
                    case "ToggleModifiedTotalRank":
                    if (currentTotalRankType == RankType.typeUpgradeNum)
                        return;
                    currentTotalRankType = RankType.typeUpgradeNum;
                    break;
                    case "TogglePropagandaTotalRank":
                    if (currentTotalRankType == RankType.typeTrumpet)
                        return;
                    currentTotalRankType = RankType.typeTrumpet;
                    break;
                    case "ToggleMatchTotalRank":
                    if (currentTotalRankType == RankType.type8)
                        return;
                    currentTotalRankType = RankType.type8;
                    break;
                    case "ToggleWealthTotalRank":
                    if (currentTotalRankType == RankType.typeRich)
                        return;
                    currentTotalRankType = RankType.typeRich;
                    break;
                    case "ToggleCarScoreTotalRank":
                    if (currentTotalRankType == RankType.type10)
                        return;
                    currentTotalRankType = RankType.type10;
                    break;
                case "ToggleHonorTotalRank":
                    if (currentTotalRankType == RankType.typeHonor)
                        return;
                    currentTotalRankType = RankType.typeHonor;
                    break;
                #endregion
                #region 周榜
                case "ToggleLevelWeekRank":
                    if (currentWeekRankType == RankType.typeLevel)
                        return;
                    currentWeekRankType = RankType.typeLevel;
				break;

                    case "ToggleCarWeekRank":
                    if (currentWeekRankType == RankType.typeCarNum)
                        return;
                    currentWeekRankType = RankType.typeCarNum;
                    break;
                    case "ToggleCharmWeekRank":
                    if (currentWeekRankType == RankType.typeGlamour)
                        return;
                    currentWeekRankType = RankType.typeGlamour;
                    break;
                    case "TogglechampionWeekRank":
                    if (currentWeekRankType == RankType.typeChampion)
                        return;
                    currentWeekRankType = RankType.typeChampion;
                    break;
                    case "ToggleAchievementWeekRank":
                    if (currentWeekRankType == RankType.typeAchievement)
                        return;
                    currentWeekRankType = RankType.typeAchievement;
                    break;
                    case "ToggleModifiedWeekRank":
                    if (currentWeekRankType == RankType.typeUpgradeNum)
                        return;
                    currentWeekRankType = RankType.typeUpgradeNum;
                    break;
                    case "TogglePropagandaWeekRank":
                    if (currentWeekRankType == RankType.typeTrumpet)
                        return;
                    currentWeekRankType = RankType.typeTrumpet;
                    break;
                    case "ToggleMatchWeekRank":
                    if (currentWeekRankType == RankType.type8)
                        return;
                    currentWeekRankType = RankType.type8;
                    break;
                    case "ToggleWealthWeekRank":
                    if (currentWeekRankType == RankType.typeRich)
                        return;
                    currentWeekRankType = RankType.typeRich;
                    break;
                    case "ToggleCarScoreWeekRank":
                    if (currentWeekRankType == RankType.type10)
                        return;
                    currentWeekRankType = RankType.type10;
                    break;
                case "ToggleHonorWeekRank":
                    if (currentWeekRankType == RankType.typeHonor)
                        return;
                    currentWeekRankType = RankType.typeHonor;
                    break;
                #endregion
                default:
                    break;
            }

			// Requests for whichever side currentTotalOrWeekType points to, so changing a weekly
			// toggle while the total board is shown requests the total list.
			if(currentTotalOrWeekType >= 0 && started)
            {
				request();
            }
		}
	}
	
	
	
    #region 发送请求接收回应
    /// <summary>
    /// Asks for the next page of the current board. Example: with 20 entries held, startIndex is 21
    /// and ranks 21–40 are asked for. With an empty list or a single entry, it is 1.
    /// </summary>
    private void request()
    {
        if (!started)
        {
            return;
        }
        
		D.Log("-------------发送请求-------------");
		Loading.ShowSimple(-1);

		int startIndex = 1;
		if(rankTableItems != null && rankTableItems.Count > 1){
			startIndex = rankTableItems.Count + 1;
		}

		D.LogWarning("startIndex: " + startIndex);

        if (currentTotalOrWeekType == 0)
        {
            // The handler is removed then added so only one subscription exists, and receive
            // removes it again when data arrives.
            Rank_Action.Instance.onReceiveRankList -= receive;
            Rank_Action.Instance.onReceiveRankList += receive;
            RankSend.RequestRankListByType(currentTotalRankType, startIndex, rankPageCount);
        }
        else
        {
            Rank_Action.Instance.onReceiveRankWeekList -= receive;
            Rank_Action.Instance.onReceiveRankWeekList += receive;
            RankSend.RequestRankWeekListByPage(currentWeekRankType,startIndex,rankPageCount);
        }
		
	}

    /// <summary>
    /// 处理奖励信息变化通知
    /// </summary>
    private void Awardreceive()
    {
        // This is a one-shot handler that unsubscribes first. On a null or empty award list it
        // keeps the previous rows.
        Rank_Action.Instance.onReceiveRankAwardInfo -= Awardreceive;
        if (Rank_Data.RankAwardInfoList == null || Rank_Data.RankAwardInfoList.Count == 0)
            return;

        awerTableItems.Clear();
        for (int i = 0; i < Rank_Data.RankAwardInfoList.Count; i++)
        {
            RankAwardInfoVo temp = Rank_Data.RankAwardInfoList[i];
            awerTableItems.Add(temp);
        }


        // The list must be filled before Count is set, since OnItemChange1 reads awerTableItems by
        // index.
        _itemTable.Count = awerTableItems.Count;
    }
    /// <summary>
    /// 处理收到的排行榜数据
    /// </summary>
    private void DealRankData(int rankType, int startRank, int pageCount)
    {
        // Copies the received page into a new list, which the cache keeps when the type is new.
        List<RankItemVo> ItemListTemp = new List<RankItemVo>(); 
        foreach (RankItemVo temp in Rank_Data.RankItemList)
        {
            ItemListTemp.Add(temp);
        }
        Dictionary<int, List<RankItemVo>> rankListDic = null;
        // Only 0 and 1 select a cache.
        if (currentTotalOrWeekType == 0)
             rankListDic = _totalRankListDic;
        else if (currentTotalOrWeekType == 1)
             rankListDic = _weekRankListDic;

        // For a known type, page 1 replaces the cached entries and later pages append. Example:
        // with 20 cached and startRank 21, a page of 20 gives 40.
        if (rankListDic.ContainsKey(rankType))
        {
            if (startRank == 1)
            {
                rankListDic[rankType].Clear();
            }

            rankListDic[rankType].AddRange(ItemListTemp);
        }
        else
        {
            rankListDic.Add(rankType, ItemListTemp);
        }
        // From here on, rankTableItems is the same list object as the cache entry.
        rankTableItems = rankListDic[rankType];
    }
    /// <summary>
    /// 初始化界面字段数据
    /// </summary>
    /// <param name="type"></param>
    private void InitRankUI(int type)
    {
        // The header text depends on the board. The total board shows level, achievement, diamonds
        // used or honor, and the weekly board only diamonds used or honor. Other types leave the
        // previous header text.
        if (currentTotalOrWeekType == 0)
        {
            if (currentTotalRankType == RankType.typeLevel)
            {
                labelLevelOrScore.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_Level");
            }
            else if (currentTotalRankType == RankType.typeAchievement)
            {
                labelLevelOrScore.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_Achievement");
            }
            else if (currentTotalRankType == RankType.typeRich)
            {
                labelLevelOrScore.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_UsedDiamonds");
            }
            else if (currentTotalRankType == RankType.typeHonor)
            {
                labelLevelOrScore.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_Honor");
            }
        }
        else
        {
            if (currentWeekRankType == RankType.typeRich)
            {
                labelLevelOrScore.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_UsedDiamonds");
            }
            else if (currentWeekRankType == RankType.typeHonor)
            {
                labelLevelOrScore.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_Honor");
            }
        }

        // The bracketed hex codes are NGUI color tags, each closed by [-]. A playerRank of 0 or
        // below shows the no-rank text.
        lblPlayerRank.text = "[B7E733]" + Singleton<UIText>.Instance.GetTextValue("RankWindow_MyRank") + "[-][FFFFFF]";
        if (Rank_Data.playerRank <= 0)
        {
            lblPlayerRank.text += Singleton<UIText>.Instance.GetTextValue("RankWindow_NoRank") + "[-]";
        }
        else
        {
            lblPlayerRank.text += Rank_Data.playerRank.ToString() + "[-]" + "[B7E733]" + Singleton<UIText>.Instance.GetTextValue("RankWindow_Rank") + "[-]";
        }
    }
    /// <summary>
    /// 处理服务端返回的数据通知
    /// </summary>
	private void receive(int type, int m_startRank, int m_listCount){


        // This is one-shot: both list events are unsubscribed, whichever one fired.
        Rank_Action.Instance.onReceiveRankList -= receive;
        Rank_Action.Instance.onReceiveRankWeekList -= receive;
        D.Log("-------------收到数据-------------条数:" + Rank_Data.RankItemList.Count);
        // When rows arrive, the loading overlay is closed later by OnItemChange instead.
        if (Rank_Data.RankItemList.Count == 0)
        {
			Loading.DismissImmediate(LoadingKey.Global);
		}
		questManager.OpenRankDone();
		// An empty first page empties the table, while an empty later page leaves it as it is.
		if (m_listCount == 0)
		{
			if (m_startRank == 1)
			{
				wrapTable.startIndex = 0;
				wrapTable.ItemCount = 0;
			}
		}
		else
		{
			
			int startIndex = 0;
			
			if(m_startRank > 1)
            {
				// Taken before merging. Example: with 20 rows held and page two arriving, the wrap
				// table gets startIndex 16.
				startIndex = rankTableItems.Count - 4;
            }
            else if (m_startRank == 1)
            {
                InitRankUI(type);
            }
            // Merging happens before ItemCount is read, so the count includes the new page.
            DealRankData(type, m_startRank, m_listCount);
            wrapTable.startIndex = (startIndex);
            wrapTable.ItemCount = rankTableItems.Count;
		}
    }
    #endregion

    /// <summary>
    /// 刷新单条排行奖励信息
    /// </summary>
    private void OnItemChange1(int index, Transform target)
    {
        // The table index is 0-based, so row 0 is shown as rank 1.
        RankAwardInfoVo rankInfo = awerTableItems[index];
        UpdateOneAward(index+1, target, rankInfo);
        Loading.DismissImmediate(LoadingKey.Global);
    }


    //刷新item按照index索引
    private void OnItemChange(int index, Transform gObjRankItem)
    {
        RankItemVo item = rankTableItems[index];
        UILabel lblPlayerName = gObjRankItem.transform.Find("LabelPlayerName").GetComponent<UILabel>();
        lblPlayerName.text = item.rankPlayerName.ToString();

		string lblLevelOrScore = string.Empty;
		
		// Only the total level board shows rankLevel, and every other board shows rankScore.
		if(currentTotalOrWeekType == 0 && currentTotalRankType == RankType.typeLevel)
        {
			lblLevelOrScore = item.rankLevel.ToString();
		}else{
			lblLevelOrScore = item.rankScore.ToString();
		}
		gObjRankItem.transform.Find("LabelLevelOrScore").GetComponent<UILabel>().text = lblLevelOrScore;

        UISprite sprIcon1 = gObjRankItem.transform.Find("SpriteIcon1").GetComponent<UISprite>();
        UISprite sprIcon = gObjRankItem.transform.Find("SpriteIcon").GetComponent<UISprite>();
        UILabel lblRankNum = gObjRankItem.transform.Find("LabelRankNum").GetComponent<UILabel>();
        

        // Rows 0 to 2 show rank sprites, an award badge from awardPicName and a yellowish name.
        // Later rows show the number index + 1 in white.
        if (index < 3)
        {
            string resName = "RankScene_no" + (index + 1) + "_Background_Normal";
            sprIcon.spriteName = resName;
            sprIcon.gameObject.SetActive(true);
            sprIcon1.spriteName = awardPicName[index];
            sprIcon1.gameObject.SetActive(true);
            sprIcon1.MakePixelPerfect();
            lblRankNum.gameObject.SetActive(false);
            lblPlayerName.color = new Color(1, 217.0f / 255, 85.0f / 255);
        }
        else
        {
            sprIcon1.gameObject.SetActive(false);
            sprIcon.gameObject.SetActive(false);
            lblRankNum.gameObject.SetActive(true);
            lblRankNum.text = (index + 1) + "";
            lblPlayerName.color = new Color(1, 1, 1);
        }

        lblPlayerName.text = item.rankPlayerName.ToString();


        UIEventNotify un = gObjRankItem.GetComponent<UIEventNotify>();
        // Clicking a row calls OnTableItemClick by name, with the row's rankPlayerId as its
        // parameter.
        EventDelegate ed = new EventDelegate(this, "OnTableItemClick");
        ed.parameters[0] = new EventDelegate.Parameter(item.rankPlayerId);
        un.onClick = ed;

        int dataCount = rankTableItems.Count;

        // Fetches the next page when the last loaded row is drawn and the count is a full multiple
        // of 20 up to 100. Example: with 40 rows, drawing index 39 requests from 41, while a short
        // page giving 35 rows stops paging. At 100 rows the check still passes once, so ranks
        // 101–120 can be requested.
        if(index+1 == dataCount && index+1 <= rankTotalCount && (index+1) % rankPageCount == 0)
        {
			request();
		}

		Loading.DismissImmediate(LoadingKey.Global);
    }

    /// <summary>
    /// Casts the click parameter to int, so the parameter set in OnItemChange must be an int player
    /// id. It then opens the person info scene for that player.
    /// </summary>
    private void OnTableItemClick(object o)
    {
        int playerID = (int)o;
        UIPersonInfoWindow.PlayerID = playerID;
        Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo, 0);
    }
	
	void OnDisable()
    {
		
	}

    void OnDestroy()
    {
        // Shows the main scene object that SetMainSceneVisible hid.
        if (objMain != null)
        {
           
            objMain.SetActive(true);
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// Widget references for one ranking row, together with that row's data.
    /// </summary>
    private class RankTableItem
    {
      
        public UISprite SpriteIcon;

       
        public UISprite SpriteIcon1;

        public UILabel lblRankNum;
         
        public UILabel lblPlayerName;

        public UILabel lblPlayerLevel;

        public UIEventListener eventListener;

        public RankItemVo data;
    }
}
