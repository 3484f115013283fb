/*
 * Builds a virtual NGUI list that shows any number of data items in a scrolling panel by reusing a
 * small pool of unit objects, each holding unitItemCount item copies. Callers set OnItemChange and
 * call UpdateWrapTable or ResetWrapTable. If the child components have not been looked up yet, the
 * rebuild waits until Update has run InitUI. A rebuild resets the counters and configures the
 * grid, wrap content and scroll view. It then fills one page plus one spare unit from the cache or
 * the template, and shifts the wrap content and springs the panel so startIndex is shown. The wrap
 * content then calls OnUpdateItem for each placed unit, which maps slots to data indexes, fills
 * items through OnItemChange and keeps the index-to-transform map that the public queries read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UIWrapTable : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    private enum ScrollViewMovementStyle
    {
        Immediate,
        Spring
    }

    #region 编辑器中自定义的可配置项
    /// <summary>
    /// Scroll direction; it also sets how items inside a unit are laid out, which is across the
    /// scroll direction.
    /// </summary>
    public Movement movStyle = Movement.Vertical;

    public GameObject itemTemplate;

    /// <summary>
    /// Cell size in pixels; itemHeight is the unit step when scrolling vertically, itemWidth when
    /// scrolling horizontally.
    /// </summary>
    public int itemHeight = 100;
    public int itemWidth = 100;
    /// <summary>
    /// Items per unit. A unit is a row when scrolling vertically and a column when scrolling
    /// horizontally, so 13 items with 3 per unit need 5 units.
    /// </summary>
    public int unitItemCount = 1;
    /// <summary>
    /// When every unit fully fits in the panel, the content is centred instead of pinned to the
    /// leading edge.
    /// </summary>
    public bool isInMiddleIfFits;

    [Header("展示在 最前方/最上方 的索引位置")]
    [Obsolete("请使用新接口: UpdateWrapTable(int itemCount, int startIndex)")]
    public int startIndex;

    #endregion

    private UIPanel mPanel;
    private UIScrollView mScrollView;
    private UIWrapContent mWrapContent;
    private UIGrid gridUnit;

    #region Prefab
    private GameObject unitTemplate;
    private Transform tranUnitCache;
    #endregion

    [SerializeField]
    int _itemCount = 0;
    /// <summary>
    /// Setting this rebuilds the table with the current startIndex. If a count was already set and
    /// no callback is present, an empty callback is installed so OnUpdateItem can still invoke it.
    /// </summary>
    [Obsolete("请使用新接口: UpdateWrapTable(int itemCount, int startIndex)")]
    public int ItemCount
    {
        get
        {
            return _itemCount;
        }
        set
        {
            if (_itemCount != 0 && OnItemChange == null)
            {
                D.LogError("============= UIWrapTable's onUpdateItem is null!");
                OnItemChange = (index, transform) =>
                {
                };
            }
            _itemCount = value;
            UpdateWrapTable(_itemCount, startIndex);
        }
    }
    [SerializeField]
    private bool ResetAll = false;
    [SerializeField]
    bool RefleshUI = false;

    /// <summary>
    /// Units needed for the data, ceil(_itemCount / unitItemCount).
    /// </summary>
    private int mUnitCountData = 0;
    private int mUnitCountInPanel = 0;// 一页的Unit数目

    /// <summary>
    /// Number of units the wrap content was shifted to bring startIndex into view; OnUpdateItem
    /// uses it when turning slot and wrap indexes into data indexes.
    /// </summary>
    private int mUnitCountOffset = 0;
    private float mDistanceToMove = 0;

    /// <summary>
    /// Smallest and largest data index currently held in itemIndexToTranDic, that is, items on
    /// shown units; both are 0 when the map is empty.
    /// </summary>
    private int minIndex = 0;
    private int maxIndex = 0;

    private Dictionary<int, int> itemNameToIndexDic = new Dictionary<int, int>();
    /// <summary>
    /// Data index to the item transform currently showing it; entries move as units wrap and are
    /// dropped when a slot lies past the data end.
    /// </summary>
    private Dictionary<int, Transform> itemIndexToTranDic = new Dictionary<int, Transform>();

    #region params for editor
    Vector2 sizeOfPanel;

    /// <summary>
    /// Fills one item; it receives the data index and the item's transform.
    /// </summary>
    public System.Action<int, Transform> OnItemChange = (index, tran) =>
    {

    };

    public UIWrapContent.OnWrapEdge OnWrapTableEdge;
    public Action OnLoadFirstPageFinish;
    #endregion

    #region Update 相关
    /// <summary>
    /// Set when UpdateWrapTable is called before InitUI; Update replays that call once init has
    /// happened.
    /// </summary>
    bool isShowViewDelay = false;

    /// <summary>
    /// Inactive units parked under tranUnitCache, reused first by GetOneUnit.
    /// </summary>
    List<GameObject> unitCacheList = new List<GameObject>();

    Vector2 offsetOfPanel;
    Vector3 localPosOfPanelTran;

    #endregion

    /// <summary>
    /// Also runs in edit mode because of ExecuteInEditMode. The deferred rebuild is checked before
    /// init, so a call made before init is replayed on the frame after InitUI succeeds, and only in
    /// play mode.
    /// </summary>
    void Update()
    {
        if (Application.isPlaying)
        {
            if (isShowViewDelay)
            {
                isShowViewDelay = false;
                UpdateWrapTable(_itemCount, startIndex);
            }
        }

        if (!isHadInitUI)
        {
            //editor模式下，随时可以调用的初始化
            InitUI();
        }

    }

    bool isHadInitUI = false;

    /// <summary>
    /// Needs children named UnitTemplate, Content and Content/WrapContent; if one is missing, the
    /// lookup throws before isHadInitUI is set, so the next Update tries again.
    /// </summary>
    void InitUI()
    {
        if (!isHadInitUI)
        {
            ResetUnitCache();

            unitTemplate = transform.Find("UnitTemplate").gameObject;
            gridUnit = unitTemplate.transform.GetComponent<UIGrid>();

            mPanel = transform.Find("Content").GetComponent<UIPanel>();
            mScrollView = transform.Find("Content").GetComponent<UIScrollView>();
            mWrapContent = transform.Find("Content/WrapContent").GetComponent<UIWrapContent>();
            mWrapContent.isNoLimit = false;

            #region 不同时期处理UI模板
            if (Application.isPlaying)
            {
                if (itemTemplate != null)
                {
                    // The template is only copied, so hiding it keeps the original out of the
                    // visible list at runtime.
                    itemTemplate.SetActive(false);
                }
            }
            #endregion

            // The wrap content reports each repositioned unit to OnUpdateItem. OnWrapTableEdge is
            // read at this moment, so assigning it after init does not reach the wrap content.
            mWrapContent.onInitializeItem = OnUpdateItem;
            mWrapContent.onWrapEdge = OnWrapTableEdge;

            offsetOfPanel = mPanel.clipOffset;
            localPosOfPanelTran = mPanel.transform.localPosition;

            isHadInitUI = true;

            // One-shot: OnPanelClip unsubscribes itself on its first call.
            mPanel.onClipMove += OnPanelClip;
        }
    }
    /// <summary>
    /// Runs on the first clip move after init to re-read the panel size and reposition the content
    /// with it.
    /// </summary>
    void OnPanelClip(UIPanel panel)
    {
        mPanel.onClipMove -= OnPanelClip;
        sizeOfPanel = mPanel.GetViewSize();
        UpdateWrapContentPosition();
    }

    #region Warp拆分
    //// 每种样式 对应一种参数
    void WrapTable()
    {
        D.Log("=== WrapTable():  itemCount = " + _itemCount + "\tstartIndex:" + startIndex);
        //重置参数data
        ResetParamData(_itemCount, startIndex);
        //重置界面
        ResetUIState();
        //// 根据参数 计算mWrapContent的index
        UpdateWrapContent();


        if (OnLoadFirstPageFinish != null)
        {
            OnLoadFirstPageFinish();
        }
    }

    #endregion

    /// <summary>
    /// Applies the direction settings to the scroll view and grid; ResetGrid, ResetWrapContent and
    /// ResetScrollView set the same values during a rebuild.
    /// </summary>
    void UpdateEditorParams()
    {
        D.Log("======= UpdateEditorParams");
        if (movStyle == Movement.Horizontal)
        {
            mScrollView.movement = UIScrollView.Movement.Horizontal;
            gridUnit.arrangement = UIGrid.Arrangement.Vertical;
            mWrapContent.itemSize = itemWidth;
        }

        else if (movStyle == Movement.Vertical)
        {
            mScrollView.movement = UIScrollView.Movement.Vertical;
            gridUnit.arrangement = UIGrid.Arrangement.Horizontal;
            mWrapContent.itemSize = itemHeight;
        }

        gridUnit.cellHeight = itemHeight;
        gridUnit.cellWidth = itemWidth;
    }

    //// 每种样式 对应一种重置方法
    #region function of reset
    //== 对待 Unit的缓存
    void ResetUnitCache()
    {
        // Forgets cached units and reuses, or else creates, the unitCache child as their parent.
        D.Log("======= ResetUnitCache");
        unitCacheList.Clear();

        tranUnitCache = transform.Find("unitCache");
        if (tranUnitCache == null)
        {
            tranUnitCache = NGUITools.AddChild(gameObject, false).transform;
            tranUnitCache.gameObject.name = "unitCache";
        }
        else
        {
            UtilsEx.RemoveAllChildren(tranUnitCache);
        }
    }

    //== 重置三个组件的属性
    void ResetUIState()
    {
        // ResetWrapContent leaves the wrap content disabled with a zero range; UpdateWrapContent
        // sets the real range and enables it again at the end.
        ResetGrid(gridUnit, movStyle);

        ResetWrapContent(mWrapContent, movStyle);

        ResetScrollView(mScrollView, mPanel.clipOffset, movStyle);
    }
    void ResetGrid(UIGrid grid, Movement movStyle)
    {
        grid.cellHeight = itemHeight;
        grid.cellWidth = itemWidth;
        // Items inside a unit run across the scroll direction: a vertical list gets horizontal
        // rows, a horizontal list vertical columns.
        grid.arrangement = movStyle == Movement.Horizontal ? UIGrid.Arrangement.Vertical : UIGrid.Arrangement.Horizontal;
    }
    void ResetWrapContent(UIWrapContent wrapContent, Movement movStyle)
    {
        wrapContent.enabled = false;
        wrapContent.minIndex = wrapContent.maxIndex = 0;
        wrapContent.itemSize = movStyle == Movement.Horizontal ? itemWidth : itemHeight;
    }
    void ResetScrollView(UIScrollView scrollView, Vector2 posOffset, Movement movStyle)
    {
        // Zeroes momentum and stops any spring so motion from the previous layout does not carry
        // into the rebuilt one.
        scrollView.disableDragIfFits = true;
        scrollView.currentMomentum = Vector3.zero;
        scrollView.movement = (movStyle == Movement.Horizontal) ? UIScrollView.Movement.Horizontal : UIScrollView.Movement.Vertical;
        scrollView.DisableSpring();
        // Moves the panel by its current clip offset; NGUI's MoveRelative adds the amount to the
        // position and subtracts it from clipOffset, which leaves clipOffset at zero.
        scrollView.MoveRelative(posOffset);
    }

    //== 根据unitData 初始化参数
    void ResetParamData(int itemCount, int sIndex)
    {
        // All per-rebuild state is cleared before the counts are recalculated from the new item
        // count.
        itemNameToIndexDic.Clear();
        itemIndexToTranDic.Clear();

        minIndex = 0;
        maxIndex = 0;

        _itemCount = itemCount;

        //计算 wrapTable 大小 panel
        sizeOfPanel = mPanel.GetViewSize();

        //计算总数据条数
        mUnitCountData = (int)Math.Ceiling((float)_itemCount / unitItemCount);

        // Clamped against ItemCount, which already returns the new _itemCount assigned above.
        startIndex = SetStartIndex(sIndex);

        //计算 panel 能放几个unit
        mUnitCountInPanel = CalculateUnitUICount();

    }

    #region 实时
    float CalculateScrollViewMoveDistance()
    {
        float extraDistance = 0;

        if (movStyle == Movement.Vertical)
        {
            // Overhang of the last visible unit past the panel edge: 5 units of 100 in a 450 panel
            // give 50. Vertical returns it positive and horizontal negated; it is 0 when the units
            // fit exactly.
            float distance = mUnitCountInPanel * itemHeight - mPanel.GetViewSize().y;
            if (distance > 0)
            {
                extraDistance = distance;
            }

        }
        else if (movStyle == Movement.Horizontal)
        {
            float distance = mUnitCountInPanel * itemWidth - mPanel.GetViewSize().x;
            if (distance > 0)
            {
                extraDistance = -distance;
            }
        }

        return extraDistance;
    }

    /// <summary>
    /// Clamps a start index into 0..ItemCount-1 and logs an error when it changes it; with zero
    /// items only negative values are corrected.
    /// </summary>
    int SetStartIndex(int index)
    {
        //超出放首尾
        if (index < 0)
        {
            string str = string.Format("startIndex is illegal : {0} 。will be set to 0.", startIndex);
            D.LogError(str);
            index = 0;
        }

        else if (index >= ItemCount && ItemCount > 0)
        {
            string str = string.Format("startIndex is illegal : {0} 。will be set to {1}.", index, ItemCount - 1);
            D.LogError(str);
            index = ItemCount - 1;
        }

        return index;
    }
    int CalculateUnitUICount()
    {
        int count = 0;
        if (movStyle == Movement.Vertical)
        {
            // Ceiling, so a partly visible unit counts: a panel of 450 with items of 100 gives 5.
            count = (int)Math.Ceiling(sizeOfPanel.y / itemHeight);
        }

        else if (movStyle == Movement.Horizontal)
        {
            count = (int)Math.Ceiling(sizeOfPanel.x / itemWidth);
        }

        return count;
    }
    #endregion





    //== 利用第一页数据 更新wrapContent
    void UpdateWrapContent()
    {
        //将wrapContent的 矩阵 初始化
        InitWrapContentIndex();
        //按照居中模式 将wrapContent放到panel的位置上
        UpdateWrapContentPosition();
        //对wrapContent的子集 增 添加 或者 缓存化
        UpdateWrapContentChildren(_itemCount, mUnitCountInPanel);
        //移动wrapContent的头（index） 到第一个位置上
        SetWrapContentFirstChild(mUnitCountInPanel);

        //按照当前滚动方向 对children排序（当前没有用）
        mWrapContent.SortBasedOnScrollMovement();
        mWrapContent.enabled = true;
    }

    void InitWrapContentIndex()
    {
        // Vertical ranges run from -(units-1) up to 0, horizontal ones from 0 to units-1; with 5
        // units that is -4..0 or 0..4.
        if (movStyle == Movement.Vertical)
        {
            mWrapContent.minIndex = -mUnitCountData + 1;
            mWrapContent.maxIndex = 0;
        }
        else if (movStyle == Movement.Horizontal)
        {
            mWrapContent.minIndex = 0;
            mWrapContent.maxIndex = mUnitCountData - 1;
        }
    }

    void UpdateWrapContentPosition()
    {
        //获得panel中央在wrapContent中的位置
        Vector3 posOfWrapContent = mWrapContent.transform.localPosition;
        if (movStyle == Movement.Horizontal)
        {
            // Floor here, unlike mUnitCountInPanel: only fully visible units count toward fitting.
            int unitCountCanInPanel = (int)(sizeOfPanel.x / itemWidth);
            if (isInMiddleIfFits && mUnitCountData <= unitCountCanInPanel)
            {
                // Centres the units on x = 0: 3 units of width 100 give -150 + 50 = -100, so their
                // centres sit at -100, 0 and 100. Integer division applies.
                posOfWrapContent.x = -(mUnitCountData) * itemWidth / 2 + (itemWidth / 2);
                if (mUnitCountData == 1 && _itemCount < unitItemCount)
                {
                    // A single partial unit is shifted by half the missing cells: 3 per unit with
                    // 1 item and height 100 gives y = -100.
                    posOfWrapContent.y = -(unitItemCount - _itemCount) * itemHeight / 2;
                }
                else
                {
                    posOfWrapContent.y = 0;
                }

            }
            else
            {
                // Otherwise the first unit's centre sits half an item inside the panel's left
                // edge.
                posOfWrapContent.x = -sizeOfPanel.x / 2 + itemWidth / 2 + 0.1f;
                posOfWrapContent.y = 0;
            }
        }
        else if (movStyle == Movement.Vertical)
        {
            int unitCountCanInPanel = (int)(sizeOfPanel.y / itemHeight);
            if (isInMiddleIfFits && mUnitCountData <= unitCountCanInPanel)
            {
                // Vertical centring: 3 units of height 100 give -50 + 150 = 100, placing centres
                // at 100, 0 and -100.
                posOfWrapContent.y = -itemHeight / 2 + (mUnitCountData) * itemHeight / 2;
                if (mUnitCountData == 1 && _itemCount < unitItemCount)
                {
                    posOfWrapContent.x = (unitItemCount - _itemCount) * itemWidth / 2;
                }
                else
                {
                    posOfWrapContent.x = 0;
                }
            }
            else
            {
                posOfWrapContent.x = 0;
                // Otherwise the first unit's centre sits half an item below the panel's top edge.
                posOfWrapContent.y = -itemHeight / 2 + sizeOfPanel.y / 2 - 0.1f;
            }
        }

        mWrapContent.transform.localPosition = posOfWrapContent;
    }

    private void SetWrapContentFirstChild(int unitUICount)
    {
        float offset = 0f;
        // Unit holding the start item: startIndex 7 with 3 per unit is unit 2.
        int moveUnitCountToFirst = startIndex / unitItemCount;

        //不足一页
        if (mUnitCountData < unitUICount)
        {
            // Everything fits with room to spare, so there is neither a shift nor a scroll.
            moveUnitCountToFirst = 0;
            offset = 0f;
        }
        //刚好一页
        else if (mUnitCountData == unitUICount)
        {
            // Exactly one page: units stay in place, and only a start on the last unit scrolls by
            // the overhang so that unit is fully shown.
            if (moveUnitCountToFirst == mUnitCountData - 1)
            {
                offset = CalculateScrollViewMoveDistance();
            }
            moveUnitCountToFirst = 0;
        }
        //多一页
        else if (mUnitCountData == unitUICount + 1)
        {
            // One unit more than a page: a start past unit 0 scrolls by one item instead of
            // shifting units, plus the overhang when it is the last unit.
            if (moveUnitCountToFirst >= mUnitCountData - unitUICount)
            {
                offset = movStyle == Movement.Vertical ? itemHeight : -itemWidth;
                if (moveUnitCountToFirst == mUnitCountData - 1)
                {
                    offset += CalculateScrollViewMoveDistance();
                }
                moveUnitCountToFirst = 0;
            }
        }
        //多一页以上
        else
        {
            if (moveUnitCountToFirst == mUnitCountData - 1)
            {
                offset = CalculateScrollViewMoveDistance();
            }
            // A start inside the last page clamps the shift to units - page - 1 and adds one item
            // of scroll. With 10 units, a page of 5 and start unit 8, the shift becomes 4 and the
            // scroll one item.
            if (moveUnitCountToFirst >= mUnitCountData - unitUICount)
            {
                moveUnitCountToFirst = mUnitCountData - unitUICount;
                moveUnitCountToFirst--;
                offset += movStyle == Movement.Vertical ? itemHeight : -itemWidth;
            }
        }


        // 将wrapContent的fistChild 移动到addUnitCount的位置
        if (movStyle == Movement.Vertical)
        {
            // Shifting the range by whole units lets the first slot show the target unit. Vertical
            // ranges move up and horizontal ranges move down because OnUpdateItem maps the two
            // directions in opposite ways.
            mWrapContent.minIndex += moveUnitCountToFirst;
            mWrapContent.maxIndex += moveUnitCountToFirst;
        }
        else if (movStyle == Movement.Horizontal)
        {
            mWrapContent.minIndex -= moveUnitCountToFirst;
            mWrapContent.maxIndex -= moveUnitCountToFirst;
        }


        mUnitCountOffset = moveUnitCountToFirst;
        mDistanceToMove = offset;
        //移动背到wrapContent移动相同距离
        MoveScrollView(mScrollView, movStyle, mDistanceToMove, ScrollViewMovementStyle.Spring);
    }

    void UpdateWrapContentChildren(int itemCount, int unitUICount)
    {
        // One slot per unit when everything fits; otherwise a page plus one spare unit that the
        // wrap content recycles while scrolling.
        int numObject = 0;
        //小于panel的可容纳页数
        if (mUnitCountData <= unitUICount)
        {
            numObject = mUnitCountData;
        }
        else
        {
            numObject = unitUICount + 1;
        }

        //子集数量
        int numChildren = mWrapContent.transform.childCount;
        ///// 同类型GameObject 数量增加
        if (numObject > numChildren)
        {
            // New slots come from the cache first, then from the template.
            for (int i = 0; i < numObject - numChildren; i++)
            {
                GameObject unit = GetOneUnit(mWrapContent.transform);
            }
        }
        ///// 重置同类型GameObject 数量
        else if (numObject < numChildren)
        {
            for (int i = 0; i < numChildren - numObject; i++)
            {
                // Always index 0: each reparented child leaves the list, so the next child moves
                // into slot 0.
                Transform child = mWrapContent.transform.GetChild(0);
                if (child == null)
                {
                    D.LogError("remove child from wrapContent has big wrong");
                    continue;
                }
                child.gameObject.SetActive(false);
                // Surplus units are parked inactive under unitCache instead of being destroyed.
                child.parent = tranUnitCache;
                unitCacheList.Add(child.gameObject);
            }
        }
    }

    void MoveScrollView(UIScrollView scrollView, Movement movStyle, float offset, ScrollViewMovementStyle style)
    {
        Vector3 move = new Vector3(0f, 0f, 0f);
        if (movStyle == Movement.Horizontal)
        {
            move.x = offset;
        }

        else if (movStyle == Movement.Vertical)
        {
            move.y = offset;
        }

        // Spring glides the panel to the target with strength 13; Immediate jumps there at once.
        if (style == ScrollViewMovementStyle.Spring)
        {
            SpringPanel.Begin(scrollView.panel.cachedGameObject,
              scrollView.panel.transform.localPosition + move, 13f);
        }
        else if (style == ScrollViewMovementStyle.Immediate)
        {
            scrollView.DisableSpring();
            scrollView.MoveRelative(move);
        }
    }

    /// <summary>
    /// Called by the wrap content for each unit it places: index is the unit's slot and realIndex
    /// the wrap content's index, which is mapped to a data unit before each item is filled.
    /// </summary>
    void OnUpdateItem(GameObject gObjUnit, int index, int realIndex)
    {
        gObjUnit.SetActive(true);

        // 一个unit需要重定位index与realIndex相反
        if (movStyle == UIWrapTable.Movement.Vertical)
        {
            // Vertical indexes count down from maxIndex, so they are flipped: with the range
            // -4..0, realIndex -3 becomes unit 3.
            realIndex = mWrapContent.maxIndex - realIndex;
        }
        else if (movStyle == UIWrapTable.Movement.Horizontal)
        {
            // Horizontal indexes already count upward; the shift made by SetWrapContentFirstChild
            // is added to them.
            realIndex += mUnitCountOffset;
        }

        for (int i = 0; i < unitItemCount; i++)
        {

            Transform child = gObjUnit.transform.GetChild(i);
            GameObject gObjItem = child.gameObject;

            if (gObjItem == null)
            {
                D.LogError("cont not find item in unit's children !");
                continue;
            }

            // With 3 per unit, unit 4 covers data 12, 13 and 14; with 13 items, 12 is filled and
            // 13 and 14 fall in the padded tail and are hidden.
            int dataIndex = realIndex * unitItemCount + i;
            int posIndex = index * unitItemCount + mUnitCountOffset * unitItemCount + i;

            if (dataIndex < ItemCount)
            {
                gObjItem.SetActive(true);

                
                //// 更新index与gObjItem.name的关系（当滑动时）
                UpdateIndexOfItemTran(gObjItem, posIndex, dataIndex);

                //// 更新内容
                OnItemChange(dataIndex, gObjItem.transform);
            }
            else if (dataIndex < unitItemCount * mUnitCountData)
            {
                gObjItem.SetActive(false);

                UpdateIndexOfItemTran(gObjItem, posIndex, dataIndex, true);
            }
            else
            {
                // Past the last unit's padding; this case is only logged.
                D.LogError("========= realIndex: " + realIndex + "\tdataIndex: " + dataIndex);
            }
        }

        //// 更新显示中index最大最小值
        UpdateCurrentShowIndex();

    }
    /// <summary>
    /// Keeps each data index pointing at one transform. When filling, the transform's previous
    /// entry is dropped first so a recycled item never stays under two indexes; when hiding, its
    /// entry is removed.
    /// </summary>
    void UpdateIndexOfItemTran(GameObject gObjItem, int index, int realIndex, bool isRemove = false)
    {
        if (isRemove)
        {
            if (itemIndexToTranDic.ContainsValue(gObjItem.transform))
            {
                int removeIndex = GetIndexOfItem(gObjItem.transform);
                itemIndexToTranDic.Remove(removeIndex);
            }
        }
        else
        {
            int posIndex = GetIndexOfItem(gObjItem.transform);

            itemIndexToTranDic.Remove(posIndex);

            if (itemIndexToTranDic.ContainsKey(realIndex))
            {
                itemIndexToTranDic[realIndex] = gObjItem.transform;
                return;
            }
            itemIndexToTranDic.Add(realIndex, gObjItem.transform);
        }
    }

    void UpdateCurrentShowIndex()
    {
        // Recomputes minIndex and maxIndex from the map keys with a linear scan; with no keys both
        // become 0.
        int keyCount = itemIndexToTranDic.Keys.Count;
        if (keyCount <= 0)
        {
            minIndex = maxIndex = 0;
            return;
        }

        int[] ary = new int[keyCount];
        itemIndexToTranDic.Keys.CopyTo(ary, 0);

        maxIndex = minIndex = ary[0];

        for (int i = 1; i < keyCount; i++)
        {
            int tempIndex = ary[i];
            if (tempIndex < minIndex)
            {
                minIndex = tempIndex;
            }
            if (tempIndex > maxIndex)
            {
                maxIndex = tempIndex;
            }
        }
    }

    /// <summary>
    /// Ceiling division: 13 items with 3 per unit give 5, and 0 items give 0.
    /// </summary>
    int GetUnitCountByItemCount(int itemCount)
    {
        int mUnitCountData = (int)System.Math.Ceiling((float)itemCount / unitItemCount);
        return mUnitCountData;
    }
    #endregion

    #region 功能性函数
    /// <summary>
    /// Takes the oldest cached unit, reparenting it and resetting its transform through
    /// GameObjectTools, or else builds a new one.
    /// </summary>
    GameObject GetOneUnit(Transform tranParent)
    {
        GameObject unit = null;
        if (unitCacheList.Count > 0)
        {
            unit = unitCacheList[0];
            unitCacheList.RemoveAt(0);
            GameObjectTools.SetParentNode(unit, tranParent, true);
            GameObjectTools.Identity(unit);
        }
        else
        {
            unit = CreateOneUnit(tranParent);
        }

        return unit;
    }

    /// <summary>
    /// Copies UnitTemplate and fills it with unitItemCount inactive copies of itemTemplate named
    /// item0, item1 and so on. The unit stays inactive until OnUpdateItem activates it, and its
    /// grid is flagged to reposition the copies.
    /// </summary>
    GameObject CreateOneUnit(Transform tranParent)
    {
        GameObject unit = (GameObject)GameObject.Instantiate(unitTemplate);
        for (int i = 0; i < unitItemCount; i++)
        {
            //单个unit
            GameObject item = (GameObject)GameObject.Instantiate(itemTemplate);
            item.name = "item" + i;
            GameObjectTools.SetParentNode(item, unit.transform, true);
            GameObjectTools.Identity(item);
            item.SetActive(false);
        }
        ////设置一个unit的父节点
        GameObjectTools.SetParentNode(unit, tranParent, true);
        GameObjectTools.Identity(unit);
        unit.SetActive(false);
        UIGrid unitGrid = unit.GetComponent<UIGrid>();
        unitGrid.repositionNow = true;

        return unit;

    }

    /// <summary>
    /// Changes the count without a rebuild: when the unit count changes, the range grows or shrinks
    /// at the data end, lowering minIndex for vertical and raising maxIndex for horizontal. For
    /// example, 13 items at 3 per unit plus 3 go from 5 to 6 units, so a vertical minIndex drops by
    /// 1.
    /// </summary>
    void UpdateItemCount(int changeCount)
    {
        int dataSymbol = (movStyle == Movement.Vertical) ? -1 : 1; //根据方向取得 - 1 

        int oldDataUnitCount = GetUnitCountByItemCount(_itemCount);
        int newDataUnitCount = GetUnitCountByItemCount(_itemCount + changeCount);
        bool unitCountChange = !(oldDataUnitCount == newDataUnitCount);
        int dataOffset = newDataUnitCount - oldDataUnitCount;
        if (unitCountChange)
        {
            if (movStyle == Movement.Vertical)
            {
                mWrapContent.minIndex += dataSymbol * dataOffset;
            }
            else if (movStyle == Movement.Horizontal)
            {
                mWrapContent.maxIndex += dataSymbol * dataOffset;
            }

        }

        this._itemCount += changeCount;
        mUnitCountData = GetUnitCountByItemCount(this._itemCount);
    }
    #endregion

    #region public func
    /// <summary>
    /// 最大显示标识 和最小显示标识
    /// </summary>
    public int MaxIndexInShowPage()
    {
        return maxIndex;
    }
    public int MinIndexInShowPage()
    {
        return minIndex;
    }

    /// <summary>
    /// 获取展示中 对应标识的tran
    /// </summary>
    public Transform GetItemTranByIndex(int index)
    {
        // Null when the data index is not on a shown unit.
        Transform tran = null;
        if (itemIndexToTranDic.ContainsKey(index))
        {
            tran = itemIndexToTranDic[index];
        }
        return tran;
    }
    /// <summary>
    /// 获得某个tran对应的 数据索引 dataIndex
    /// </summary>
    public int GetIndexOfItem(Transform tranItem)
    {
        // Returns -1 unless the item sits four levels below this object (item, unit, wrap content,
        // Content) and is currently mapped; the lookup scans the map linearly.
        int showIndex = -1;
        if (tranItem.parent.parent.parent.parent == transform)
        {
            foreach (var dic in itemIndexToTranDic)
            {
                if (dic.Value == tranItem)
                {
                    showIndex = dic.Key;
                    break;
                }
            }
        }
        return showIndex;
    }

    /// <summary>
    ///  重置WrapTable
    /// </summary>
    public void ResetWrapTable(int itemCount, int _startIndex = 0)
    {
        // Before init there is nothing to clear, and UpdateWrapTable defers itself.
        if (isHadInitUI)
        {
            // Drops cached and live units so the rebuild creates every unit from the template
            // again.
            ResetUnitCache();
            UtilsEx.RemoveAllChildren(this.mWrapContent.transform);
            mWrapContent.SortBasedOnScrollMovement();
        }

        UpdateWrapTable(itemCount, _startIndex);
    }


    /// <summary>
    /// 用数据条数和开始index 更新WrapTable
    /// </summary>
    public void UpdateWrapTable(int itemCount, int _startIndex = 0)
    {
        // Values are stored first so that a deferred call is replayed with them from Update.
        this._itemCount = itemCount;
        this.startIndex = _startIndex;

        if (!isHadInitUI)
        {
            D.Log("=============== UIWrapTable : update UI delay");
            isShowViewDelay = true;
            return;
        }
        isShowViewDelay = false;
		WrapTable();
    }


    /// <summary>
    /// 强制刷新整个WrapTable
    /// </summary>
    public void WrapValue()
    {
        // Has no effect before InitUI has found the wrap content.
        if (mWrapContent != null)
        {
            mWrapContent.WrapValue();
        }
    }

    /// <summary>
    /// 更新展示的tranItem 的内容
    /// </summary>
    public void UpdateItemByIndex(int index)
    {
        // Only shown items can be refreshed; any other index is logged and ignored.
        Transform tranUpdate = GetItemTranByIndex(index);
        if(tranUpdate != null)
        {
            if(OnItemChange != null)
            {
                OnItemChange(index, tranUpdate);
            }
        }
        else
        {
            D.Log("============ the item is invisible, or index is overflow, index = " + index);
            return;
        }
    }

    /// <summary>
    /// 根据item 的上 删除其中的条目
    /// </summary>
    public void RemoveItemTransform(Transform tran)
    {
        // -1 means the transform is not a mapped item of this table; the error is also shown as a
        // toast.
        int removeIndex = GetIndexOfItem(tran);
        if(removeIndex == -1)
        {
            D.LogError("============ something wrong");
            Toast.MakeText("tran 对应的index 有误： index = " + removeIndex, 2f, ToastMark.correct);
            return;
        }
        RemoveItemByIndex(removeIndex);
    }
    /// <summary>
    /// 根据dataIndex 删除其中的条目
    /// </summary>
    public void RemoveItemByIndex(int index)
    {
        if (index < 0 || index >= this._itemCount)
        {
            D.LogError("=== index is illegal! index = " + index);
            return;
        }
        // Compares the last data unit with the unit of the largest shown index; needReset is true
        // when the view is within one unit of the end.
        int topUnitIndex = _itemCount / unitItemCount;
        int visibleIndex = maxIndex / unitItemCount;

        //最后一个播种图的index 比 topUnity少最多一个的时候，滑动得到的behindValue值可能不够
        bool needReset = (topUnitIndex - visibleIndex <= 1);
        // oldUnitCount is the count after the removal and newUnitCount the count before it; they
        // differ when the removal empties the last unit, for example 13 items at 3 per unit give 4
        // and 5.
        int oldUnitCount = GetUnitCountByItemCount(_itemCount - 1);
        int newUnitCount = GetUnitCountByItemCount(_itemCount);

        if (oldUnitCount != newUnitCount && needReset)
        {
            D.Log("need reset");

            int newStartIndex = minIndex;
            // Rebuilds one shorter, starting from minIndex when the removed item lies in the first
            // half of the shown range and from the removed index otherwise.
            if (index < (minIndex + maxIndex)/2)
            {
                newStartIndex = minIndex;
            }
            else
            {
                newStartIndex = index;
            } 

            UpdateWrapTable(_itemCount - 1, newStartIndex);
        }
        else
        {
            D.Log("wrapValue is enough");
            // Otherwise only the count shrinks, and the wrap content refreshes the shown items.
            UpdateItemCount(-1);
            WrapValue();
        }
    }
    public void AddItems(int count, bool scroll = false)
    {
        bool needReset = false;
        // While all units fit in one page, the table is rebuilt; the new start is 0 for an empty
        // table and otherwise minIndex plus one unit's worth of items.
        if (GetUnitCountByItemCount(_itemCount) <= mUnitCountInPanel)
        {
            needReset = true;
        }

        if (needReset)
        {
            int newStartIndex = _itemCount <= 0 ? 0 : minIndex + unitItemCount;
            UpdateWrapTable(_itemCount + count, newStartIndex);
        }
        else
        {
            // Longer lists grow in place and are refreshed.
            UpdateItemCount(count);
            WrapValue();
            if (!scroll)
            {
                return;
            }
            // When scroll is set and a new unit appeared, the panel springs one item further:
            // +itemHeight for vertical, -itemWidth for horizontal.
            if (GetUnitCountByItemCount(_itemCount - count) < mUnitCountData)
            {
                float offset = movStyle == Movement.Vertical ? itemHeight : -itemWidth;
                MoveScrollView(mScrollView, movStyle, offset, ScrollViewMovementStyle.Spring);
            }
        }
    }

    #endregion
}
