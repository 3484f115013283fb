/*
 * Shows a relay race leaderboard panel for one map, filled from a server rank list that arrives
 * asynchronously. CreateHandler loads the panel prefab, fills the map name, picture and stars, and
 * then SetVisable subscribes to the rank response and sends the request. Each response rebuilds
 * rankList; the first one creates a one-column DynamicTable, which calls back into ShowItem for
 * every visible row, and later ones only redraw it. Rows hold their record in RelayRankVo, and
 * clicking a row highlights it. OnDestory releases every loaded object and clears the fields, so
 * the next CreateHandler call loads everything again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChampionRelayRank : DynamicAdapter
{
    #region 私有自定义

    /// <summary>
    /// Pairs one server rank record with the row handler and highlight sprite that ShowItem and
    /// ShowInfo attach to it; handler and SpriteChoosed stay null until the record's row has been
    /// drawn.
    /// </summary>
    private class RelayRankVo
    {
        public UIHandler handler;
        public UISprite SpriteChoosed;
        public RelayRankItem Data;
    }

    #endregion

    #region 私有成员

    private int m_loadedCount = 0; // 当前加载的个数。
    private const int m_MaxloadCount = 5; // 最大的加载个数。
    private int mapId = -1;
    /// <summary>
    /// Created once in InitTable with this object as its adapter; null also makes InitFinish false
    /// and TotalCount 0.
    /// </summary>
    private DynamicTable table;
    private List<RelayRankVo> rankList;
    private CarVO carVo;
    private GameObject uiRoot;
    private UICamera uiCamera;
    private AbstractView view;
    private UIPanel panel;
    private UITexture map;
    private Texture mapBuffer;
    private UILabel lbMapName;
    private GameObject container;
    private GameObject nodeCheck;
    private GameObject nodeSelf;
    private GameObject nodeTitle;
    private GameObject nodeTitleBg;
    private GameObject starNode1;
    private GameObject starNode2;
    private UISprite m_spStar1;//推荐完成星1
    private UISprite m_spStar2;//推荐完成星2
    private UISprite m_spStar3;//推荐完成星3
    private UISprite m_spStar4;//推荐完成星4
    private UISprite m_spStar5;//推荐完成星5

    private UISprite m_spStar2_1;//推荐完成星1
    private UISprite m_spStar2_2;//推荐完成星2
    private UISprite m_spStar2_3;//推荐完成星3
    private UISprite m_spStar2_4;//推荐完成星4
    private UISprite title;
    private UIButton btnToday;
    /// <summary>
    /// Every rank effect now in the scene, kept so OnDestory can release them all.
    /// </summary>
    private List<BaseGenerate> effectList;
    /// <summary>
    /// Key is the parent transform of a row's rank sprite, value is the effect shown on that row,
    /// so a recycled row can find and destroy its old effect.
    /// </summary>
    private Dictionary<Transform, BaseGenerate> rowEffects;

    /// <summary>
    /// The row prefab, loaded synchronously; ShowItem instantiates a copy of its BaseLoadObject for
    /// each new row.
    /// </summary>
    private BaseGenerate itemBg;
    /// <summary>
    /// Outer panel; CreateHandler and SetVisable use its presence to tell whether the panel is
    /// already loaded.
    /// </summary>
    private BaseGenerate paneBg;
    /// <summary>
    /// List prefab under the panel; while it is null, the next rank response calls InitTable.
    /// </summary>
    private BaseGenerate listBg;
    /// <summary>
    /// Created before the panel loads and then queried by name for the panel's children, so
    /// GetChildObjects must run after the load callback.
    /// </summary>
    private UIHandler handler;

    #endregion


    public ChampionRelayRank()
    {
    }

    /// <summary>
    /// When the panel already exists, it is only shown again and the rank list is requested again;
    /// mapId and buffer are ignored in that case.
    /// </summary>
    public void CreateHandler(int relayId, int mapId, Texture buffer)
    {
        if (paneBg != null && paneBg.BaseObjectInstance != null)
        {
            SetVisable(true, relayId);
            return;
        }

        // The row template is loaded before the panel request, so it is ready by the time table
        // rows need copies of it.
        itemBg = ResourcesManager.Instance.CreateBaseSyn("Custom/RankRace/Prefabs/RankRaceItemPrefab", true, true, false);
        mapBuffer = buffer;
        effectList = new List<BaseGenerate>();
        rowEffects = new Dictionary<Transform, BaseGenerate>();

        this.mapId = mapId;
        handler = new UIHandler();
        ResourcesManager.Instance.CreatBase("Custom/RankRace/Prefabs/RankRacePanel", (bg, obj) =>
        {
            paneBg = bg;
            // Parented under the UI camera named "UIRoot", with z at -100 so it draws in front of
            // the default depth.
            this.paneBg.BaseObjectInstance.transform.parent = Utils.GetUICamera("UIRoot").transform;
            this.paneBg.BaseObjectInstance.transform.localPosition = new Vector3(0f, 0f, -100f);
            this.paneBg.BaseObjectInstance.transform.localScale = Vector3.one;
            GetChildObjects();
            handler.AddListener(OnMessage);
            SetVisable(true, relayId);

        }, null, true, true);


    }

    /// <summary>
    /// Reads the map header widgets by name, hides the check box and self nodes, shows the picture
    /// passed to CreateHandler, and moves the title and list header into this panel's layout.
    /// </summary>
    private void GetChildObjects()
    {
        lbMapName = this.handler.GetScriptByName<UIMessageSender>("LabelMapName").GetComponent<UILabel>();
        starNode1 = handler.GetScriptByName<UIMessageSender>("NodeMapStarsType1").gameObject;
        m_spStar1 = handler.GetScriptByName<UIMessageSender>("SpriteStar_1").GetComponent<UISprite>();
        m_spStar2 = handler.GetScriptByName<UIMessageSender>("SpriteStar_2").GetComponent<UISprite>();
        m_spStar3 = handler.GetScriptByName<UIMessageSender>("SpriteStar_3").GetComponent<UISprite>();
        m_spStar4 = handler.GetScriptByName<UIMessageSender>("SpriteStar_4").GetComponent<UISprite>();
        m_spStar5 = handler.GetScriptByName<UIMessageSender>("SpriteStar_5").GetComponent<UISprite>();
        starNode2 = handler.GetScriptByName<UIMessageSender>("NodeMapStarsType2").gameObject;
        m_spStar2_1 = handler.GetScriptByName<UIMessageSender>("SpriteStar2_1").GetComponent<UISprite>();
        m_spStar2_2 = handler.GetScriptByName<UIMessageSender>("SpriteStar2_2").GetComponent<UISprite>();
        m_spStar2_3 = handler.GetScriptByName<UIMessageSender>("SpriteStar2_3").GetComponent<UISprite>();
        m_spStar2_4 = handler.GetScriptByName<UIMessageSender>("SpriteStar2_4").GetComponent<UISprite>();

        GameObject nodeCheck = handler.GetScriptByName<UIMessageSender>("NodeCheckBox").gameObject;
        GameObject nodeSelf = handler.GetScriptByName<UIMessageSender>("NodeSelf").gameObject;
        UITexture map = handler.GetScriptByName<UIMessageSender>("TextureTodayMap").GetComponent<UITexture>();
        // These are locals; the fields with the same names are not set here.
        nodeCheck.gameObject.SetActive(false);
        nodeSelf.gameObject.SetActive(false);
        map.mainTexture = mapBuffer;

        //非5大传奇地图 需要修改奖励显示 没有排行 换一张图片
        GameObject titleRW = handler.GetScriptByName<UIMessageSender>("LabelReward").gameObject;
        GameObject NodeListTitle = handler.GetScriptByName<UIMessageSender>("NodeListTitle").gameObject;


        GameObject backgroundSprite = handler.GetScriptByName<UIMessageSender>("BackgroundSprite").gameObject;
        UISprite sprite = handler.GetScriptByName<UIMessageSender>("Sprite (Title)").GetComponent<UISprite>();
        // The reward label is hidden, and the background and header are moved to fixed positions
        // for the relay layout.
        titleRW.SetActive(false);
        backgroundSprite.transform.localPosition = new Vector3(228, 250, 0);
        NodeListTitle.transform.localPosition = new Vector3(100, 60, -3);
        sprite.spriteName = "jielisai";


        // Needs lbMapName and the star sprites set above, so it must run last.
        changeMapInfo();
    }

    /// <summary>
    /// Hiding never touches the request; showing with a real relayId adds the response listener and
    /// sends a new rank request, and the default -1 skips both.
    /// </summary>
    private void SetVisable(bool visable, int relayId = -1)
    {
        if (paneBg == null || paneBg.BaseObjectInstance == null)
        {
            return;
        }

        paneBg.BaseObjectInstance.SetActive(visable);
        if (visable && relayId != -1)
        {
            ChampionRaceAction.Instance.AddRelayRankListListener(OnResponseRelayRankList);
            ChampionRaceSend.RequestRelayRankList(relayId);
        }
    }

    /// <summary>
    /// Also runs from the close button. paneBg, listBg, itemBg and table are nulled, so a later
    /// CreateHandler or rank response loads them again.
    /// </summary>
    public void OnDestory()
    {
        if (paneBg != null && paneBg.BaseObjectInstance != null)
        {
            paneBg.OnDestory();
        }

        if (listBg != null && listBg.BaseObjectInstance != null)
        {
            listBg.OnDestory();
        }

        if (itemBg != null && itemBg.BaseObjectInstance != null)
        {
            itemBg.OnDestory();
        }


        if (rankList != null)
        {
            rankList.Clear();
        }

        // Releases the table's rows and views before the reference is dropped at the end.
        if (table != null)
        {
            table.Release();
        }

        if (uiRoot != null)
        {
            GameObject.Destroy(uiRoot);
        }

        if (uiCamera != null)
        {
            GameObject.Destroy(uiCamera);
        }

        if (handler != null)
        {
            handler.RemoveListener(OnMessage);
        }
        // Detaches OnMessage from every row handler that ShowItem attached.
        if (rankList != null)
        {
            for (int i = 0, len = rankList.Count; i < len; i++)
            {
                RelayRankVo vo = rankList[i];

                if (vo.handler != null)
                {
                    vo.handler.RemoveListener(OnMessage);
                }

                vo.handler = null;
            }
        }

        // Each effect is destroyed and its slot nulled, then the list itself is dropped.
        if (effectList != null)
        {
            for (int index = 0; index < effectList.Count; index++)
            {
                if (effectList[index] != null)
                {
                    effectList[index].OnDestory();
                }
                effectList[index] = null;
            }
            effectList = null;
        }
        // Stops later rank responses from reaching this closed panel.
        ChampionRaceAction.Instance.RemoveRelayRankListListener(OnResponseRelayRankList);

        paneBg = null;
        listBg = null;
        itemBg = null;
        carVo = null;
        rankList = null;
        table = null;
        uiRoot = null;
        uiCamera = null;
        handler = null;
    }

    /// <summary>
    /// Builds one RelayRankVo per received record in server order, so table index i shows
    /// receiveData[i].
    /// </summary>
    private void OnResponseRelayRankList(List<RelayRankItem> receiveData)
    {
        // A null response leaves the current list and table untouched, while an empty list clears
        // the rows.
        if (receiveData == null)
        {
            return;
        }
        // 响应。
        if (rankList == null)
        {
            rankList = new List<RelayRankVo>();
        }
        else
        {
            rankList.Clear();
        }

        // New wrapper objects drop the old handler and highlight links; ShowItem sets them again
        // when the rows are redrawn.
        for (int index = 0, len = receiveData.Count; index < len; index++)
        {
            RelayRankVo vo = new RelayRankVo();
            vo.Data = receiveData[index];
            rankList.Add(vo);
        }

        // The table is only built once; later responses refill rankList and redraw the existing
        // table.
        if (listBg == null || table == null)
        {
            InitTable();
        }
        else
        {
            table.UpdateValues();
        }
    }

    /// <summary>
    /// Loads the list prefab asynchronously; until the callback runs, table stays null and later
    /// responses call InitTable again.
    /// </summary>
    private void InitTable()
    {
        UIHandler h = new UIHandler();
        ResourcesManager.Instance.CreatBase("Custom/ChampionRace/Prefabs/RelayRankList", (bg, obj) =>
        {

            listBg = bg;
            // Placed under the panel's "TweenObject" child, so paneBg must already be loaded; the
            // first response only follows the panel callback.
            listBg.BaseObjectInstance.transform.parent = paneBg.BaseObjectInstance.transform.FindChild("TweenObject");
            listBg.BaseObjectInstance.transform.localPosition = new Vector3(80f, -50f, 0f);
            listBg.BaseObjectInstance.transform.localScale = Vector3.one;

            panel = h.GetScriptByName<UIMessageSender>("RelayRankList(Clone)").GetComponent<UIPanel>();
            container = h.GetScriptByName<UIMessageSender>("RelayRankList-Container").gameObject;
            view = h.GetScriptByName<UIMessageSender>("RelayRankList-Container").GetComponent<AbstractView>();
            if (view == null)
            {
                view = h.GetScriptByName<UIMessageSender>("RelayRankList-Container").gameObject.AddComponent<AbstractView>();
            }

            // The table lays the rows out in one column, 59 units each, under container, and asks
            // this adapter for TotalCount and ShowItem.
            DynamicParams paramData = new DynamicParams();
            paramData.view = view;
            paramData.panel = panel;
            paramData.root = container.transform;
            paramData.adapter = this;
            paramData.ColCount = 1;
            paramData.rowHeight = (float)59.0;
            paramData.leanFactor = 0;
            table = new DynamicTable(paramData);
            table.UpdateValues();
            // UpdateValues above has already run ShowInfo for the visible rows, so the first
            // record has its SpriteChoosed and can be highlighted.
            if (rankList != null && rankList.Count > 0)
            {
                SetSelectRank(rankList[0]);
            }
        }, null, true, true, true, false, false);
    }

    /// <summary>
    /// Does nothing for a record whose row has not been drawn yet, because SpriteChoosed is still
    /// null.
    /// </summary>
    private void SetSelectRank(RelayRankVo vo)
    {
        if (vo == null || vo.SpriteChoosed == null)
        {
            return;
        }

        // Hides every highlight before showing the chosen one, so only one row is lit.
        for (int index = 0, len = rankList.Count; index < len; index++)
        {
            UISprite choosed = rankList[index].SpriteChoosed;
            if (choosed != null)
            {
                choosed.gameObject.SetActive(false);
            }
        }
        // 设置。
        vo.SpriteChoosed.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs for the panel and for every row handler; the close button destroys the whole panel, and
    /// a click on a row selects the RelayRankVo stored on its drag item.
    /// </summary>
    private void OnMessage(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.BUTTON_CLICK: // 按钮点击事件，Script为GameObject
                switch (msg.Script.name)
                {
                    case "ButtonClose":
                        OnDestory();
                        break;
                }
                break;
            case FunctionType.COMMON_CLICK: // 通用点击事件，Script为Component
                UIDragItem dragItem = msg.Script.GetComponent<UIDragItem>();
                // Clicks on objects with no drag item or no record are ignored.
                RelayRankVo vo = dragItem != null ? dragItem.UserData as RelayRankVo : null;
                if (dragItem != null && vo != null)
                {
                    SetSelectRank(vo);
                }
                break;
        }
    }

    /// <summary>
    /// 更新表格。
    /// </summary>
    /// <param name="index"></param>
    public void ShowItem(int index, ref ItemHolder holder)
    {
        // The table reuses holders; a holder without a transform gets a new row copied from the
        // row template, and a reused holder only has its record switched.
        if (holder.transform == null)
        {
            UIHandler handler = new UIHandler();
            GameObject prefab = GameObject.Instantiate(itemBg.BaseLoadObject) as GameObject;
            prefab.name = "item " + index;
            UIDragItem drag = prefab.GetComponent<UIDragItem>();
            drag.target = container.transform;
            drag.restrictWithinPanel = false;
            table.RegisterDragItem(drag);
            drag.scale = Vector3.up;
            // The drag item's record is set only when the row is created, and OnMessage reads it
            // on click.
            drag.UserData = rankList[index];
            holder.transform = prefab.transform;
            holder.handler = handler;
            holder.transform.parent = container.transform;
            holder.transform.localPosition = new Vector3(0f, 0f, 0f);
            holder.transform.localScale = Vector3.one;
            holder.handler.AddListener(OnMessage);
        }
        RelayRankVo vo = rankList[index];
        // The record is stored on both the holder and its handler; ShowInfo reads it from the
        // handler, and the effect callback compares against it.
        holder.handler.UserData = holder.userData = vo;
        vo.handler = holder.handler;
        UIDragItem dragItem = holder.transform.GetComponent<UIDragItem>();
        dragItem.enabled = true;
        ShowInfo(holder.handler);
    }

    /// <summary>
    /// Fills one row: medal sprites and an effect for ranks 1 to 3, a number label otherwise, plus
    /// name, formatted time and a hidden highlight.
    /// </summary>
    private void ShowInfo(UIHandler h)
    {
        RelayRankVo vo = h.UserData as RelayRankVo;
        if (vo == null)
        {
            return;
        }

        GameObject selfNo = h.GetScriptByName<UIMessageSender>("No").gameObject;
        UISprite spRank = h.GetScriptByName<UIMessageSender>("SpriteNo").GetComponent<UISprite>();
        UILabel lbRank = h.GetScriptByName<UIMessageSender>("Label1").GetComponent<UILabel>();
        UILabel lbName = h.GetScriptByName<UIMessageSender>("Label2").GetComponent<UILabel>();
        UILabel lbScore = h.GetScriptByName<UIMessageSender>("Label3").GetComponent<UILabel>();
        UISprite bg = h.GetScriptByName<UIMessageSender>("SpriteChoosed").GetComponent<UISprite>();
        UISprite spMedol = h.GetScriptByName<UIMessageSender>("SpriteMedol").GetComponent<UISprite>();
        selfNo.transform.localPosition = new Vector3(87, 0, -5);
        lbName.transform.localPosition = new Vector3(5, -25, -10);
        spMedol.transform.localPosition = new Vector3(-124, -26, -3.8f);
        lbScore.transform.localPosition = new Vector3(170, -27, -10);
        GameObject reward1 = h.GetScriptByName<UIMessageSender>("NodeReward1").gameObject;
        GameObject reward2 = h.GetScriptByName<UIMessageSender>("NodeReward2").gameObject;
        reward1.SetActive(false);
        reward2.SetActive(false);

        string[] ranks = {
                             "list-bar-gold medal-1st",
                             "list-bar-silver medal-2nd",
                             "list-bar-bronze medal-3rd"
                          };

        string[] bgs = {
                            "list-bar-gold medal",
                            "list-bar-silver medal",
                            "list-bar-bronze medal"
                       };

        string[] effs = {
                            "Custom/Effect/prefab/UI/paihangbang0001(rank)",
                            "Custom/Effect/prefab/UI/paihangbang0002(rank)",
                            "Custom/Effect/prefab/UI/paihangbang0003(rank)"
                        };

        // Ranks 1 to 3 use the lists above at index rank - 1. For example, rank 2 gives
        // "list-bar-silver medal-2nd" and the second effect prefab; rank 4 shows the label "4th"
        // instead.
        bool isTop = vo.Data.rank <= 3;
        spRank.gameObject.SetActive(isTop);
        spMedol.gameObject.SetActive(isTop);
        spRank.MakePixelPerfect();
        lbRank.gameObject.SetActive(!isTop);
        // A reused row is redrawn under the same parent, so an effect left by its previous record
        // is removed even if the new record has no medal.
        Transform effParent = spRank.transform.parent;
        BaseGenerate oldEff;
        if (rowEffects.TryGetValue(effParent, out oldEff))
        {
            if (oldEff != null)
            {
                effectList.Remove(oldEff);
                oldEff.OnDestory();
            }
            rowEffects.Remove(effParent);
        }
        if (isTop)
        {
            spRank.spriteName = ranks[vo.Data.rank - 1];
            spMedol.spriteName = bgs[vo.Data.rank - 1];
            // Each row keeps at most one effect; the previous one on the row is destroyed when the
            // row is redrawn.
            ResourcesManager.Instance.CreatBase(effs[vo.Data.rank - 1], (bg, exta) =>
            {
                // The row was given another record before the effect finished loading, so this
                // effect is thrown away.
                if (h.UserData != vo)
                {
                    bg.OnDestory();
                    return;
                }
                BaseGenerate prevEff;
                if (rowEffects.TryGetValue(effParent, out prevEff) && prevEff != null)
                {
                    effectList.Remove(prevEff);
                    prevEff.OnDestory();
                }
                rowEffects[effParent] = bg;
                bg.BaseObjectInstance.transform.parent = spRank.transform.parent;
                // The effect is placed 165 units left of the rank sprite's parent origin.
                bg.BaseObjectInstance.transform.localPosition = new Vector3(-165f, -2f, 0f);
                bg.BaseObjectInstance.transform.localScale = Vector3.one;
                effectList.Add(bg);
            }, null, true, true, true, false, false);
        }
        // The highlight starts hidden on every redraw, so SetSelectRank has to be called again to
        // show it.
        bg.gameObject.SetActive(false);
        lbRank.text = vo.Data.rank.ToString() + "th";
        lbRank.transform.localPosition = new Vector3(-200, -25, -10);
        lbName.text = vo.Data.playerName;
        int minute = -1, second = -1, msecond = -1;
        // The score is split by ref into minutes, seconds and milliseconds, which then become the
        // shown time text.
        Singleton<ChampionRaceUtily>.Instance.ConvertMsToMinSecMs(vo.Data.score, ref minute, ref second, ref msecond);
        lbScore.text = Singleton<ChampionRaceUtily>.Instance.GetRaceScoreString(minute, second, msecond);

        vo.SpriteChoosed = bg; // 便于操作，联动。
    }

    /// <summary>
    /// Looks up mapId in MapConfig.Config. Odd star counts use the five-star row and even ones the
    /// four-star row; for example, 3 shows stars 1 to 3 and hides 4 and 5. Other counts leave both
    /// rows as they are.
    /// </summary>
    private void changeMapInfo()
    {
        MapInfo map = MapConfig.Config[mapId];

        lbMapName.text = map.mapName;
        int starNum = map.mapStar;
        if (starNum == 1 || starNum == 3 || starNum == 5)
        {
            starNode1.SetActive(true);
            starNode2.SetActive(false);
            if (starNum == 1)
            {
                m_spStar1.gameObject.SetActive(true);
                m_spStar2.gameObject.SetActive(false);
                m_spStar3.gameObject.SetActive(false);
                m_spStar4.gameObject.SetActive(false);
                m_spStar5.gameObject.SetActive(false);
            }
            else if (starNum == 3)
            {
                m_spStar1.gameObject.SetActive(true);
                m_spStar2.gameObject.SetActive(true);
                m_spStar3.gameObject.SetActive(true);
                m_spStar4.gameObject.SetActive(false);
                m_spStar5.gameObject.SetActive(false);
            }
            else if (starNum == 5)
            {
                m_spStar1.gameObject.SetActive(true);
                m_spStar2.gameObject.SetActive(true);
                m_spStar3.gameObject.SetActive(true);
                m_spStar4.gameObject.SetActive(true);
                m_spStar5.gameObject.SetActive(true);

            }
        }
        else if (starNum == 2 || starNum == 4)
        {
            // Only the second star row is shown, and its first two or all four sprites are turned
            // on.
            starNode1.SetActive(false);
            starNode2.SetActive(true);
            if (starNum == 2)
            {
                m_spStar2_1.gameObject.SetActive(true);
                m_spStar2_2.gameObject.SetActive(true);
                m_spStar2_3.gameObject.SetActive(false);
                m_spStar2_4.gameObject.SetActive(false);
            }
            else if (starNum == 4)
            {
                m_spStar2_1.gameObject.SetActive(true);
                m_spStar2_2.gameObject.SetActive(true);
                m_spStar2_3.gameObject.SetActive(true);
                m_spStar2_4.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>  
    /// 检查是否是套装  
    /// </summary>  
    /// <param name="_suitId"></param>  
    /// <returns></returns>  
    private bool checkItemIsSuit(int _suitId)
    {
        bool isOwnedSuit = false;

        // True only when SuitConfig reports the id as a suit.
        if (Singleton<SuitConfig>.Instance.IsSuit(_suitId))
        {
            isOwnedSuit = true;
        }
        return isOwnedSuit;
    }

    private bool checkItemIsLbody(int _templateId)
    {
        bool isLbody = false;
        // True only when the id is a key in LbodyConfig's definitions.
        if (LbodyConfig.GetInstance().m_Defines.ContainsKey(_templateId))
        {
            isLbody = true;
        }
        return isLbody;
    }

    /// <summary>
    /// Row count given to the table; it stays 0 until both the table and a received list exist.
    /// </summary>
    public int TotalCount
    {
        get
        {
            if (!InitFinish)
            {
                return 0;
            }

            return rankList.Count;
        }
    }

    /// <summary>
    /// Both table and rankList are needed, because ShowItem indexes rankList and registers drag
    /// items with the table.
    /// </summary>
    public bool InitFinish
    {
        get
        {
            return (table != null && rankList != null);
        }
    }

}
