/*
 * Connects a DynamicTable to a pool of item transforms cloned from template. Awake hides the
 * template, passes the panel, container and layout sizes to a new DynamicTable, and forwards its
 * edge-drag events to OnDragTop and OnDragBottom. The table obtains items through ShowItem, which
 * reuses or clones a pooled transform for each index and lets OnItemChange fill it. Setting Count
 * builds the table if needed, toggles pooled items and refreshes the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// UI动态布局
/// </summary>
public class UIDynamicTable : AbstractView, DynamicAdapter
{
	public Transform template;
	public UIPanel panel;
	public Transform container;
	public float leanFactor;
	public int _count;
	public bool reset;
	public Action<int, Transform> OnItemChange;
	public Action OnDragTop;
	public Action OnDragBottom;

	public DynamicTable table;
    private bool inited;

    /// <summary>
    /// 列数
    /// </summary>
    public int colCount = 1;
    /// <summary>
    /// 每行高度
    /// </summary>
    public float rowHeight = 1;
    /// <summary>
    /// 每列宽度
    /// </summary>
    public float rowWidth = 1;

    /// <summary>
    /// 元素list
    /// </summary>
    private List<Transform> itemList = new List<Transform>();

    public int Count
    {
        get { return _count; }
        set
        {
            // A missing OnItemChange only logs a warning, but a missing template aborts before
            // Count changes.
            if (OnItemChange == null)
            {
                D.LogWarning("同学，不注册OnItemChange，具体逻辑什么处理-_-!!");
            }
            if (template == null)
            {
                D.LogWarning("UIDynamicTable.Template 空的喔");
                return;
            }
            _count = value;
            // Count can be set before Awake has run; in that case the table is built here
            // directly.
            if (table == null)
            {
                Awake();
                inited = true;
            }
            Reset();
        }
    }

    public override void Awake()
    {
        template.gameObject.SetActive(false);

        inited = false;
        DynamicParams param;

        param = new DynamicParams();
        param.view = this;
        param.panel = panel;
        param.root = container;
        param.adapter = this;
        // rowWidth is passed as the column width (itemWidth), and colCount as the number of
        // columns.
        param.ColCount = colCount;
        param.itemWidth = rowWidth;
        param.rowHeight = rowHeight;
        param.leanFactor = leanFactor;

        this.table = new DynamicTable(param);
        this.table.OnDragEdge += (s) =>
        {
            // This handler calls OnDragBottom when the edge event and table.State are both
            // DragState.OnEnd. The next handler calls OnDragTop when the event is OnEnd and State
            // is OnTop.
            if (s == DragState.OnEnd && this.table.State == DragState.OnEnd && OnDragBottom != null)
            {
                OnDragBottom();
            }
        };
        this.table.OnDragEdge += (s) =>
        {
            if (s == DragState.OnEnd && table.State == DragState.OnTop && OnDragTop != null)
            {
                OnDragTop();
            }
        };
        Reset();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (table != null)
        {
            // Drag items registered in ShowItem are unregistered before Release.
            for (int i = 0; i < itemList.Count; i++)
            {
                UIDragItem drag = itemList[i].GetComponent<UIDragItem>();
                if (drag != null)
                {
                    table.UnRegisterDragItem(drag);
                }
            }
            table.Release();
        }
        table = null;
        OnItemChange = null;
    }

    public void UpdateValue()
    {
        if (table != null) 
            table.UpdateValues();
    }

    private void Reset()
    {
        // Pool entries are toggled only when the pool holds at least Count items; for example, 10
        // pooled with Count 6 shows items 0-5 and hides 6-9. A smaller pool grows through
        // ShowItem.
        if (itemList.Count >= Count)
        {
            for (int i = 0; i < Count; i++)
            {
                itemList[i].gameObject.SetActive(true);
            }

            for (int i = Count; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
        }

        D.Log("UIDynamicTable.Count = " + _count);

        // With a positive count, TotalCount starts reporting Count and the table recomputes its
        // items.
        if (_count > 0)
        {
            inited = true;
            table.UpdateValues();
        }
    }

    public void ShowItem(int index, ref ItemHolder holder)
    {
        // An index past Count hides the holder's transform instead of showing it.
        if (index >= Count)
        {
            if (holder.transform != null)
            {
                holder.transform.gameObject.SetActive(false);
            }

            return;
        }

        if (holder.transform == null)
        {
            // The pool grows by one clone per call, so this relies on index never exceeding
            // itemList.Count when a holder is empty.
            if (index >= itemList.Count)
            {
                itemList.Add(GameObject.Instantiate(template) as Transform);
            }
            holder.transform = itemList[index];

            UIDragItem drag = holder.transform.GetComponent<UIDragItem>();
            if (drag != null)
            {
                drag.target = container;
                table.RegisterDragItem(drag);
            }

            // An item newly taken from the pool is renamed by index, reparented under container,
            // and reset to zero position and unit scale.
            holder.transform.name = "item " + index;
            holder.transform.parent = container;
            holder.transform.localPosition = Vector3.zero;
            holder.transform.localScale = Vector3.one;
        }

        holder.transform.gameObject.SetActive(true);

        if (OnItemChange != null)
        {
            OnItemChange(index, holder.transform);
        }
    }

    public int TotalCount
    {
        get
        {
            if (!this.InitFinish) return 0;
            return this.Count;
        }
    }

    public bool InitFinish
    {
        get
        {
            return inited;
        }
    }
}
