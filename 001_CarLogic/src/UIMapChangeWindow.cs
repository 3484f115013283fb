/*
 * Shows maps in a wrapping table, filtered by left-side level toggles, and turns a click on an
 * allowed map into a MapChoose message. A BuildTable message stores the preselected id and
 * switches on the random or all toggle. That toggle's handler fetches and sorts the level's maps
 * into list and resizes the table at the selected map. The table then calls OnItemChange for each
 * visible row. OnRegister uses spGoBack and rootTable without null checks, so Init must have found
 * them first.
 */
using UnityEngine;
using System.Collections.Generic;
using com.ootii.Messages;

public class UIMapChangeWindow : BaseView
{
    protected UIWrapTable rootTable;
    protected UIScrollView scrollView;
    protected UIToggle togRandom;
    protected UIToggle togAll;
    protected UIToggle togPri;
    protected UIToggle togMiddle;
    protected UIToggle togHigh;
    protected UISprite spGoBack;

    protected UISprite spNewPointPri;
    protected UISprite spNewPointMiddle;
    protected UISprite spNewPointHigh;

    /// <summary>
    /// Maps currently shown in the table; OnItemChange indexes into it, so it must be replaced
    /// before the table is resized.
    /// </summary>
    protected List<MapInfo> list;
    /// <summary>
    /// -99999 marks no selection yet; GetStartIndex turns it into start index 0.
    /// </summary>
    protected int selectedId = -99999;
    /// <summary>
    /// Tip object fetched once when the window is constructed and shared by Init, OnVisable and the
    /// table's Tip child.
    /// </summary>
    Tip tipPvp = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);

    public override void Init()
    {
        rootTable = gameObject.Find<UIWrapTable>("RootTween/RightAnchor/RootTable");
        scrollView = gameObject.Find<UIScrollView>("RootTween/RightAnchor/RootTable/Content");
        togRandom = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleRandom");
        togAll = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleAll");
        togPri = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/TogglePri");
        togMiddle = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleMiddle");
        togHigh = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleHigh");
        spGoBack = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/SpriteGoBlack");
        spNewPointPri = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/ToggleLeftList/TogglePri/SpriteNewPoint");
        spNewPointPri.gameObject.SetActive(false);
        spNewPointMiddle = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleMiddle/SpriteNewPoint");
        spNewPointMiddle.gameObject.SetActive(false);
        spNewPointHigh = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleHigh/SpriteNewPoint");
        spNewPointHigh.gameObject.SetActive(false);
        tipPvp.Click(7, false);

        // Registration needs a child named Tip under the table; without one, only the Click and
        // Display calls run.
        Transform tip = rootTable.transform.Find("Tip");
        if (tip)
            tipPvp.Register(tip.gameObject, 8);

        tipPvp.Display(8);
    }

    public override void Release()
    {
        base.Release();
    }

    public override void OnRegister()
    {
        MessageDispatcher.AddListener(GameMessageConst.MSG_MapChange_BuildTable.ToString(), OnBuildTableMessage, true);
        MessageDispatcher.AddListener(GameMessageConst.MSG_MapChange_ReflashTable.ToString(), OnReflashTableMessage, true);
        AddClickEvent(spGoBack.gameObject, OnSpriteGoBackClick);
        if (togRandom != null)
        {
            AddToggleEvent(togRandom, OnMapLeftSideToggle);
        }
        if (togAll != null)
        {
            AddToggleEvent(togAll, OnMapLeftSideToggle);
        }
        if (togPri != null)
        {
            AddToggleEvent(togPri, OnMapLeftSideToggle);
        }
        if (togMiddle != null)
        {
            AddToggleEvent(togMiddle, OnMapLeftSideToggle);


        }
        if (togHigh != null)
        {
            AddToggleEvent(togHigh, OnMapLeftSideToggle);
        }
        UpdateNewPoint();

        // Routes the table's per-row callback to the virtual OnItemChange, so subclasses can
        // change or suppress row binding.
        rootTable.OnItemChange = OnItemChange;
    }

    /// <summary>
    /// Only the message listeners are removed; click and toggle handlers stay attached to their
    /// widgets.
    /// </summary>
    public override void UnRegister()
    {
        MessageDispatcher.RemoveListener(GameMessageConst.MSG_MapChange_BuildTable.ToString(), OnBuildTableMessage);
        MessageDispatcher.RemoveListener(GameMessageConst.MSG_MapChange_ReflashTable.ToString(), OnReflashTableMessage);
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        if (val)
        {
        }
        else
        {
            // Pairs with the controller's UpdateConfig(MapChange) call in SendBuildTable; on hide
            // it is called with no scene id.
            SceneManager.Instance.UpdateConfig();
            // Clears every toggle on hide; NGUI toggles report only a change of state, so the next
            // BuildTable's Set(true) fires OnMapLeftSideToggle and rebuilds the table.
            if (togRandom != null)
            {
                togRandom.Set(false);
            }
            if (togPri != null)
            {
                togPri.Set(false);
            }
            if (togMiddle != null)
            {
                togMiddle.Set(false);
            }
            if (togHigh != null)
            {
                togHigh.Set(false);
            }
            if (togAll != null)
            {
                togAll.Set(false);
            }

            tipPvp.Click(8,true);
        }
    }

    /// <summary>
    /// Runs on any toggle change. The first toggle found on, in the order random, all, primary,
    /// middle, high, decides the list; when none is on, nothing changes. Example: selectedId 5 and
    /// maps with ids 3, 5, 9 give start index 1.
    /// </summary>
    private void OnMapLeftSideToggle()
    {
        if (togRandom != null && togRandom.value)
        {
            list = GetMaps(MapLevel.RandomLevel);
            var startIndex = GetStartIndex(selectedId, list);
            rootTable.UpdateWrapTable(list.Count, startIndex);
        }
        else if (togAll != null && togAll.value)
        {
            list = GetMaps(MapLevel.AllLevel);
            var startIndex = GetStartIndex(selectedId, list);
            rootTable.UpdateWrapTable(list.Count, startIndex);
        }
        else if (togPri != null && togPri.value)
        {
            list = GetMaps(MapLevel.PriLevel);
            // Opening a level tier marks its new maps as played and refreshes the dots; the random
            // and all lists do not.
            MapConfig.SetNewMapPlay(MapLevel.PriLevel);
            UpdateNewPoint();
            var startIndex = GetStartIndex(selectedId, list);
            rootTable.UpdateWrapTable(list.Count, startIndex);
        }
        else if (togMiddle != null && togMiddle.value)
        {
            list = GetMaps(MapLevel.MiddleLevel);
            MapConfig.SetNewMapPlay(MapLevel.MiddleLevel);
            UpdateNewPoint();
            var startIndex = GetStartIndex(selectedId, list);
            rootTable.UpdateWrapTable(list.Count, startIndex);
        }
        else if (togHigh != null && togHigh.value)
        {
            list = GetMaps(MapLevel.HighLevel);
            MapConfig.SetNewMapPlay(MapLevel.HighLevel);
            UpdateNewPoint();
            var startIndex = GetStartIndex(selectedId, list);
            rootTable.UpdateWrapTable(list.Count, startIndex);
        }
    }

    /// <summary>
    /// Fetches one level's maps and sorts them with CompareMapEX, so new maps and then recommended
    /// maps come first; subclasses override this to change the order.
    /// </summary>
    protected virtual List<MapInfo> GetMaps(MapLevel mapLevel)
    {
        var result = MapConfig.GetMap(mapLevel, true);//取出指定的等级地图
        result.Sort(CompareMapEX);
        return result;
    }

    /// <summary>
    /// Returns 0 for the no-selection sentinel; otherwise the map's position in list, or -1 from
    /// FindIndex when the id is absent, which goes to UpdateWrapTable unchanged.
    /// </summary>
    private int GetStartIndex(int mapId, List<MapInfo> list)
    {
        if (mapId == -99999) return 0;
        return list.FindIndex(lhs => mapId == lhs.mapId);
    }

    /// <summary>
    /// Binds one table row to list[index]. The row gets a check mark for the selected id, a
    /// membership badge, its map id, and white content with the lock hidden when CanPlayMap allows
    /// the map, grey with the lock otherwise. Child names must match the prefab exactly, and the
    /// click listener carries the MapInfo as its parameter.
    /// </summary>
    protected virtual void OnItemChange(int index, Transform target)
    {
        var map = list[index];
        UIMap uimap = target.GetComponent<UIMap>();
        GameObject go = target.Find("ChekcMark").gameObject;
        UIWidget content = target.Find("Content").GetComponent<UIWidget>();
        UISprite lockSprite = target.Find("SpriteLock").GetComponent<UISprite>();
        UISprite memberShip = target.Find("SpriteMemberShip").GetComponent<UISprite>();


        bool isMemebershipMap = MembershipCardData.IsMemebershipMap(map);

        go.gameObject.SetActive(selectedId == map.mapId);
        memberShip.gameObject.SetActive(isMemebershipMap);
        uimap.MapId = map.mapId;
        if (MapConfig.CanPlayMap(map))
        {
            content.gameObject.SetColor(Color.white);
            lockSprite.gameObject.SetActive(false);
        }
        else
        {
            content.gameObject.SetColor(Color.grey);
            lockSprite.gameObject.SetActive(true);
        }

        var eventListener = UIEventListener.Get(target.gameObject);
        eventListener.parameter = map;
        eventListener.onClick = OnTemplateClick;
    }

    /// <summary>
    /// Validates a clicked map before choosing it. Membership maps are checked only for membership
    /// access. Other maps need license B for MapLv_B and above and license C for MapLv_C and above,
    /// with B checked first. A rejected click shows a toast and leaves the window open; an accepted
    /// one stores the id, hides the window and sends MapChoose, which MapChangeCtrl forwards to its
    /// callback.
    /// </summary>
    protected virtual void OnTemplateClick(GameObject target)
    {
        var _target = UIEventListener.Get(target);
        MapInfo map = _target.parameter as MapInfo;

        if (MembershipCardData.IsMemebershipMap(map))
        {
            if (MembershipCardData.CanPlayMembershipMap(map) == false)
            {
                ID_MEMBERSHIP_CARD membership = MembershipCardData.Instance.MapNeedMemberShip(map.mapId);
                string content = Singleton<UIText>.Instance.GetTextValue("Membership_limitMap");
                string type = MembershipCardData.TypeFromEnumToString(membership); 
                // The localized template receives the required card type name as its only format
                // argument.
                string strMessage = string.Format(content, type);
                Toast.MakeKeyText(strMessage);

                return;
            }
        }
        else
        {
            bool isPassedLicenseB = Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseB();
            bool isPassedLicenseC = Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseC();
            if ( isPassedLicenseB == false )
            {
                if(map.mapDriverLevel >= DriverMapLevel.MapLv_B  )
                {
                    Toast.MakeKeyText("License_Level_Not_B");
                    return;
                }
            }
            if (isPassedLicenseC == false)
            {
                if (map.mapDriverLevel >= DriverMapLevel.MapLv_C)
                {
                    Toast.MakeKeyText("License_Level_Not_C");
                    return;
                }
            }

        }
       


        selectedId = map.mapId;
        SetVisable(false);
        MessageDispatcher.SendMessage(this, GameMessageConst.MSG_MapChange_MapChoose.ToString(), selectedId, 0.0f);
    }

    void OnSpriteGoBackClick(GameObject target)
    {
        SetVisable(false);
    }

    /// <summary>
    /// Each dot mirrors CheakNewMapPlay for its tier; sprites that were not found are skipped by
    /// Unity's object truth test.
    /// </summary>
    protected virtual void UpdateNewPoint()
    {
        if (spNewPointPri)
        {
            spNewPointPri.gameObject.SetActive(MapConfig.CheakNewMapPlay(MapLevel.PriLevel));
        }
        if (spNewPointMiddle)
        {
            spNewPointMiddle.gameObject.SetActive(MapConfig.CheakNewMapPlay(MapLevel.MiddleLevel));
        }
        if (spNewPointHigh)
        {
            spNewPointHigh.gameObject.SetActive(MapConfig.CheakNewMapPlay(MapLevel.HighLevel));
        }
    }

    /// <summary>
    /// An id of 0 or below turns on the random toggle, and an id above 0 turns on the all toggle,
    /// with the tiers cleared; the resulting toggle events build the table. Example: the
    /// controller's default ChooseMapId of 1 opens the all list with map 1 checked.
    /// </summary>
    protected virtual void OnBuildTableMessage(IMessage msg)
    {
        selectedId = (int)msg.Data;
        if (togRandom != null)
        {
            togRandom.Set(selectedId <= 0);
        }
        if (togPri != null)
        {
            togPri.Set(false);
        }
        if (togMiddle != null)
        {
            togMiddle.Set(false);
        }
        if (togHigh != null)
        {
            togHigh.Set(false);
        }
        if (togAll != null)
        {
            togAll.Set(selectedId > 0);
        }
    }

    /// <summary>
    /// Sent by MapChangeCtrl.ReflashTable; calls WrapValue on the existing table without refetching
    /// or resorting list.
    /// </summary>
    protected virtual void OnReflashTableMessage(IMessage msg)
    {
        if (rootTable != null)
        {
            rootTable.WrapValue();
        }
    }

    /// <summary>
    /// Comparison for List.Sort; flagged maps come before unflagged ones. Among unflagged maps of
    /// equal level and star, a membership map goes first; otherwise MapConfig.CompareMap decides.
    /// </summary>
    public static int CompareMap(MapInfo lhs, MapInfo rhs)
    {
        bool isMembershipMapLeft = MembershipCardData.IsMemebershipMap(lhs.mapId);
        bool isMembershipMapRight = MembershipCardData.IsMemebershipMap(rhs.mapId);
        // The flag is true only when both licenses are passed and mapLevel is below 2, since below
        // 2 already implies below 3. Example: with both licenses passed, levels 1 and 2 give true
        // and false, so the level-1 map sorts first.
        bool isLockLeft = Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseB() && lhs.mapLevel < 3 && Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseC() && lhs.mapLevel < 2;
        bool isLockRight = Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseB() && rhs.mapLevel < 3 && Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseC() && rhs.mapLevel < 2;
        if (isLockLeft && !isLockRight)
        {
            return -1;
        }
        if (!isLockLeft && !isLockRight)
        {
            if (lhs.mapLevel == rhs.mapLevel && lhs.mapStar == rhs.mapStar&&isMembershipMapLeft&&!isMembershipMapRight)
            { 
                return -1;
            }
            if (lhs.mapLevel == rhs.mapLevel && lhs.mapStar == rhs.mapStar&&!isMembershipMapLeft&&isMembershipMapRight)
            {
                return 1;
            }
            return MapConfig.CompareMap(lhs, rhs);
        }
        // When both are flagged, a membership map goes first regardless of level. If only rhs is a
        // membership map, none of these returns apply and the final return 1 puts rhs first.
        if (isLockLeft && isLockRight)
        {
            if (isMembershipMapLeft && !isMembershipMapRight)
            {
                return -1;
            }
            if (!isMembershipMapLeft&&!isMembershipMapRight)
                return MapConfig.CompareMap(lhs, rhs);

            if (isMembershipMapLeft&&isMembershipMapRight)
                return MapConfig.CompareMap(lhs, rhs);
        }
        // Reached when only rhs has the flag, so rhs comes first.
        return 1;
    }

    /// <summary>
    /// Same ordering as CompareMap, preceded by two stronger keys: new maps first, then recommended
    /// maps. Example: a new map sorts before a recommended map that is not new.
    /// </summary>
    public static int CompareMapEX(MapInfo lhs, MapInfo rhs)
    {
        bool isNewMapLeft = MapConfig.IsNewMap(lhs);
        bool isNewMapRight = MapConfig.IsNewMap(rhs);
        bool isRecommendMapLeft = MapConfig.IsRecommendMap(lhs);
        bool isRecommendMapRight = MapConfig.IsRecommendMap(rhs);

        bool isMembershipMapLeft = MembershipCardData.IsMemebershipMap(lhs.mapId);
        bool isMembershipMapRight = MembershipCardData.IsMemebershipMap(rhs.mapId);
        bool isLockLeft = Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseB() && lhs.mapLevel < 3 && Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseC() && lhs.mapLevel < 2;
        bool isLockRight = Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseB() && rhs.mapLevel < 3 && Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseC() && rhs.mapLevel < 2;
        if (isNewMapLeft != isNewMapRight)
        {
            if (isNewMapLeft)
            {
                return -1;
            }
            return 1;
        }
        if (isRecommendMapLeft != isRecommendMapRight)
        {
            if (isRecommendMapLeft)
            {
                return -1;
            }
            return 1;
        }
        if (isLockLeft && !isLockRight)
        {
            return -1;
        }
        if (!isLockLeft && !isLockRight)
        {
            if (lhs.mapLevel == rhs.mapLevel && lhs.mapStar == rhs.mapStar && isMembershipMapLeft && !isMembershipMapRight)
            {
                return -1;
            }
            if (lhs.mapLevel == rhs.mapLevel && lhs.mapStar == rhs.mapStar && !isMembershipMapLeft && isMembershipMapRight)
            {
                return 1;
            }
            return MapConfig.CompareMap(lhs, rhs);
        }
        if (isLockLeft && isLockRight)
        {
            if (isMembershipMapLeft && !isMembershipMapRight)
            {
                return -1;
            }
            if (!isMembershipMapLeft && !isMembershipMapRight)
                return MapConfig.CompareMap(lhs, rhs);

            if (isMembershipMapLeft && isMembershipMapRight)
                return MapConfig.CompareMap(lhs, rhs);
        }
        return 1;
    }
}
