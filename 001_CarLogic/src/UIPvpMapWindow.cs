/*
 * Builds and manages the PVP map picker window. Map entries are cloned from a template into up to
 * four grids, one per level tab, and each grid is filled only once. Entries on the all-maps grid
 * share one toggle group, and entries on the three level grids share another. Each group keeps a
 * dictionary from map id to toggle, so a pick in one group can be mirrored in the other.
 * ChooseMapId carries the selection: OnEnable re-checks its entries, a click sets it, and
 * OnDisable reports it to the room model and then fires OnDisableCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CarRaceGlobal;
using System;
public class UIPvpMapWindow : UIBase
{
    public GameObject _mapTemplate;
    public UIToggle _toggleAllMap;
    public UIToggle _togglePriMap;
    public UIToggle _toggleMiddleMap;
    public UIToggle _toggleHighMap;
    //MapView
    public UIGrid _gridAllMap;
    public UIGrid _gridPriMap;
    public UIGrid _gridMindleMap;
    public UIGrid _gridHighMap;

    //选择的地图ID
    public int ChooseMapId = -3;
    public const int ALL_ToggleGroup = 10;  //所属分组
    public const int ELSE_ToggleGroup = 11;  //所属分组

    //处理所有当前创建的地图的点击
    private Dictionary<int, UIToggle> dictAllToggle = new Dictionary<int, UIToggle>();
    private Dictionary<int, UIToggle> dictElseToggle = new Dictionary<int, UIToggle>();
    private Tip tipPvp;

    //界面关闭触发时间
    public Action OnDisableCallback = () => { };

    public override void OnInit()
    {
        // Step 7 of the PVP tip sequence is clicked, then step 8 is tied to the all-maps grid's
        // container and shown; OnDisable clicks step 8 later.
        tipPvp = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);
        tipPvp.Click(7, false, 1);
        tipPvp.Register(_gridAllMap.transform.parent.gameObject, 8);
        tipPvp.Display(8);
    }

    protected override void OnEnable()
    {
        CreateMap(MapLevel.AllLevel, _gridAllMap, ALL_ToggleGroup);
        CreateMap(MapLevel.PriLevel, _gridPriMap, ELSE_ToggleGroup);

        // The middle and high grids are built here only from driver level 8 and 9; below that they
        // stay empty until their tab is toggled on.
        if ((int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 8)
        {
            CreateMap(MapLevel.MiddleLevel, _gridMindleMap, ELSE_ToggleGroup);
        }

        if ((int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 9)
        {
            CreateMap(MapLevel.HighLevel, _gridHighMap, ELSE_ToggleGroup);
        }

        // All entries and tabs are reset first, then only the entries for ChooseMapId are
        // re-checked, so reopening shows the last pick on the all-maps tab.
        foreach (UIToggle allTggle in dictAllToggle.Values)
        {
            allTggle.Set(false);
        }

        foreach (UIToggle elseTgl in dictElseToggle.Values)
        {
            elseTgl.Set(false);
        }
        _togglePriMap.Set(false);
        _toggleMiddleMap.Set(false);
        _toggleHighMap.Set(false);
        _toggleAllMap.Set(true);
        if (dictAllToggle.ContainsKey(ChooseMapId))
            dictAllToggle[ChooseMapId].Set(true);
        if (dictElseToggle.ContainsKey(ChooseMapId))
            dictElseToggle[ChooseMapId].Set(true);

        // The back button only hides the window, which leads to OnDisable.
        UITopWidget.Current.SetGoBackDelegate("Pvp-4", () => { Visable = false; }, true);
    }

    protected override void OnDisable()
    {
        tipPvp.Click(8, true, 1);
        // This runs on every hide, so an id is reported even when nothing was clicked; it is then
        // the previous or initial value.
        PvpRoomGameModel.Instance.MapChangeReponse(ChooseMapId);
        OnDisableCallback();
    }

    /// <summary>
    /// 创建地图
    /// </summary>
    private void CreateMap(MapLevel mapType, UIGrid grid, int toggleGroup)
    {
        // A grid that already has children counts as built, so repeated OnEnable calls or tab
        // toggles add no duplicates.
        if (grid.transform.childCount > 0) return;
        // The list is sorted ascending by star and then by id, and ids of 0 or below are then
        // moved to the front.
        List<MapInfo> mapInfoList = MapConfig.GetMap(mapType, true);
        //进行的排序处理，降低星级排序高
        mapInfoList.Sort(new CmpMapInfo());
        //把随机地图挑到起头，首先对随机地图进行筛选
        MoveRandomMapHead(ref mapInfoList);

        for (int i = 0; i < mapInfoList.Count; i++)
        {
            MapInfo mapInfo = mapInfoList[i];
            if (mapInfo.mapId == 999 || mapInfo.mapId <= -4)
                continue;
            GameObject gameObj = UnityEngine.Object.Instantiate<GameObject>(_mapTemplate);
            // Assigning parent keeps world values, so scale and rotation are reset to identity
            // afterwards; the position is left to the grid's reposition.
            gameObj.transform.parent = grid.transform;
            gameObj.transform.localScale = Vector3.one;
            gameObj.transform.localEulerAngles = Vector3.zero;
            gameObj.SetActive(true);
            gameObj.name = "mapId" + mapInfo.mapId;
            UIEventCollections eventcolloection = gameObj.AddComponent<UIEventCollections>();
            UIEventListener eventItem = gameObj.GetComponent<UIEventListener>();
            UIDragScrollView scrollViewItem = gameObj.GetComponent<UIDragScrollView>();
            UIToggle toggleItem = gameObj.GetComponent<UIToggle>();
            UIMap mapItem = gameObj.GetComponent<UIMap>();
            // The MapInfo rides on the listener, so OnItemMapClick can read the clicked map's id.
            eventItem.parameter = mapInfo;
            eventItem.onClick = OnItemMapClick;
            scrollViewItem.scrollView = grid.GetComponentInParent<UIScrollView>();
            toggleItem.group = toggleGroup;
            mapItem.MapId = mapInfo.mapId;
            // Dictionary.Add throws on a repeated key, so a map id may appear only once across all
            // grids sharing a group.
            switch (toggleGroup)
            {
                case ALL_ToggleGroup:
                    dictAllToggle.Add(mapInfo.mapId, toggleItem);
                    break;
                case ELSE_ToggleGroup:
                    dictElseToggle.Add(mapInfo.mapId, toggleItem);
                    break;
            }
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// Example: sorted ids [3, 5, -1] split into [-1] and [3, 5], giving [-1, 3, 5]; the positive
    /// ids keep their incoming order.
    /// </summary>
    private void MoveRandomMapHead(ref List<MapInfo> list)
    {
        List<MapInfo> timeList = new List<MapInfo>();
        List<MapInfo> normList = new List<MapInfo>();
        foreach (var info in list)
        {
            D.Log("info.mapId=" + info.mapId);
            if (info.mapId <= 0)
            {
                timeList.Add(info);
            } else {
                normList.Add(info);
            }
        }
        timeList.Sort(new CmpMapInfo());
        normList.InsertRange(0, timeList);
        list = normList;
    }

    public void OnItemMapClick(GameObject target)
    {
        UIToggle toggle = target.GetComponent<UIToggle>();
        UIEventListener eventItem = target.GetComponent<UIEventListener>();
        MapInfo info = eventItem.parameter as MapInfo;
        ChooseMapId = info.mapId;
        // The toggle group keeps a single check within its own group; this loop mirrors the pick
        // into the other group's entries.
        switch (toggle.group)
        {
            case ALL_ToggleGroup:
                foreach (int mapId in dictElseToggle.Keys)
                {
                    if (mapId == ChooseMapId)
                        dictElseToggle[mapId].Set(true);
                    else
                        dictElseToggle[mapId].Set(false);
                }
                break;
            case ELSE_ToggleGroup:
                foreach (int mapId in dictAllToggle.Keys)
                {
                    if (mapId == ChooseMapId)
                        dictAllToggle[mapId].Set(true);
                    else
                        dictAllToggle[mapId].Set(false);
                }
                break;
        }
        // The scene is popped only after ChooseMapId is set, so whatever runs on closing sees the
        // new id.
        Singleton<SceneManager>.Instance.PopScene();
    }

    public void OnToggleMapClick(string name)
    {
        // NGUI calls this for both checking and unchecking, so only the tab being turned on builds
        // its grid.
        if (!UIToggle.current.value) return;
        switch (name)
        {
            case "ToggleAll":
                CreateMap(MapLevel.AllLevel, _gridAllMap, ALL_ToggleGroup);
                break;
            case "TogglePri":
                CreateMap(MapLevel.PriLevel, _gridPriMap, ELSE_ToggleGroup);
                break;
            case "ToggleMiddle":
                CreateMap(MapLevel.MiddleLevel, _gridMindleMap, ELSE_ToggleGroup);
                break;
            case "ToggleHigh":
                CreateMap(MapLevel.HighLevel, _gridHighMap, ELSE_ToggleGroup);
                break;
        }
    }
}

/// <summary>
/// Orders maps ascending by mapStar, then by mapId; equal star and id compare as 0.
/// </summary>
class CmpMapInfo : IComparer<MapInfo>
{
    public int Compare(MapInfo mapInfoA, MapInfo mapInfoB)
    {
        if (mapInfoA.mapStar.CompareTo(mapInfoB.mapStar) != 0)
            return mapInfoA.mapStar.CompareTo(mapInfoB.mapStar);
        if (mapInfoA.mapId.CompareTo(mapInfoB.mapId) != 0)
            return mapInfoA.mapId.CompareTo(mapInfoB.mapId);
        return 0;
    }
}
