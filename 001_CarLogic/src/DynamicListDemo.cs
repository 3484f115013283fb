/*
 * A demo component feeds an ExtraTable from a generated list of strings, and a debug GUI drives
 * it. The component is the table's adapter: TotalCount and InitFinish hold back layout until Start
 * has built the table and the item prefab has loaded. ShowItem creates each item view on first
 * use, then relabels it by index. Whichever of Start and the load callback comes last makes the
 * first table.Reset that actually lays items out. Drag input comes from UIDragItems registered
 * with the table on the clip background and on each item.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Demo class for ExtraTable.
 */
[AddComponentMenu("Demo/Dynamic Table Demo")]
public class DynamicListDemo : AbstractView,DynamicAdapter
{

    private ExtraTable table;
    /// <summary>
    /// item root
    /// </summary>
    private Transform container;
    private string[] datas;
    private GameObject extra;
    private bool inited = false;
    private BaseGenerate bg;
    public int ShowRow = 0;
    private string extraRow = "2";
    public int Col = 2;
    public int TCount = 2;
    public bool UseDragItem = true;
    private List<UIHandler> handlers = new List<UIHandler>(8);
    public override void Awake()
    {
        base.Awake();
        buildData();
    }

    void buildData()
    {
        // Builds one label per TCount, each "LB: " followed by its index.
        datas = new string[TCount];
        for (int i = 0; i < datas.Length; i++)
        {
            datas[i] = string.Format("LB: {0}",i);
        }
        // Loads the item prefab asynchronously; the callback keeps it and resets the table if
        // Start has already built it, since no item can be created before the prefab arrives.
        Singleton<ResourcesManager>.Instance.CreatBase("Public/UI/Demo/Item",  (BaseGenerate b, object o) =>
        {
            bg = b;
            if (table != null)
            {
                table.Reset();
            }
            
        });
    }

    public void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Box("Extra Row:");
        extraRow = GUILayout.TextField(extraRow, GUILayout.Width(60));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Add Extra"))
        {
            int row = 2;
            // A failed parse writes 0 into row, so text such as "abc" adds the extra row at 0
            // rather than 2.
            int.TryParse(extraRow,out row);
            addExtra(row);
        }
        else if (GUILayout.Button("Remove"))
        {
            removeExtra(container);
        }
        GUILayout.EndHorizontal();


        GUILayout.BeginHorizontal();
        string str = TCount.ToString();
        str = GUILayout.TextField(str, GUILayout.Width(30));
        if (str != TCount.ToString())
        {
            // A failed parse sets TCount to 0, for example after the field is cleared.
            int.TryParse(str,out TCount);
        }
        if (GUILayout.Button("UpdateValue"))
        {
            // Rebuilding the data also reloads the item prefab; the table then renumbers and
            // refreshes its rows.
            buildData();
            table.UpdateValues();
        }
        if (GUILayout.Button("Reset"))
        {
            table.Reset();
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("ShowRow"))
        {
            table.ShowRow(ShowRow);
        }
        string showRowText = ShowRow.ToString();
        showRowText = GUILayout.TextField(showRowText);
        int indexRow = ShowRow;
        // ShowRow changes only when the text parses.
        if(int.TryParse(showRowText,out indexRow))
        {
            ShowRow = indexRow;
        }
        if (GUILayout.Button("First"))
        {
            Toast.MakeText("Top Index " + table.TopIndex, 2.0f, ToastMark.correct);
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("Release"))
        {
            release();
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the table, the loaded prefab and the item
    /// handlers are still released below.
    /// </summary>
    private void release()
    {
        //先做自身销毁 释放内部引用
        UnityEngine.Object.Destroy(gameObject);

        if (table != null)
        {
            table.Release();
        }
        table = null;
        if (bg!=null)
        {
            bg.OnDestory();
        }
        bg = null;
        foreach (var h in handlers)
        {
            if (h!=null)
            {
                h.RemoveListener(onMsg);
            }
        }
        handlers.Clear();
    }

    private void onMsg(UIMessage msg)
    {
        if (msg.Type == FunctionType.COMMON_CLICK)
        {
			if (extra != null && NGUITools.GetActive(extra)) {
            }
        }
        else if (msg.Type == FunctionType.COMMON_PRESS)
        {
            bool b = (bool)msg.ExtraData;
            if (!b)
            {
                
            }
        }
    }

    private void addExtra(int index = 2)
    {
        if (extra ==null)
        {
            extra = Instantiate(Resources.Load("Public/UI/Demo/Extra")) as GameObject;
            extra.transform.parent = container;
            extra.transform.localScale = Vector3.one;
            
        }
        Vector3 pos;
        // AddExtra reports whether the extra row was placed and where; the extra view is shown
        // only in that case.
        if (table.AddExtra(index,190,out pos))
        {
            extra.transform.localPosition = pos +new Vector3(80,-75,0);
            NGUITools.SetActive(extra,true);
        }

    }

    private void onRemoveEx()
    {
	
        if (extra != null)
        {
            NGUITools.SetActive(extra,false);
        }
    }
    public override void Start()
    {
        container = GameObject.Find("Container").transform;
        DynamicParams ds = new DynamicParams();

        ds.view = this;
        ds.panel = GameObject.Find("ClipPanel").GetComponent<UIPanel>();
        ds.root = container;
        ds.adapter = this;
        ds.ColCount = Col;
        ds.rowHeight = 120;
        ds.itemWidth = 200;
        ds.leanFactor = 0.2f;

        //这里不会刷新UI只设置常量参数
        table = new ExtraTable(ds);
        table.OnDragEdge += (s) =>
        {
            if (s == DragState.None)
            {
                Toast.MakeText("Release from "+table.State,1f,ToastMark.correct);
            }
            else if (s == DragState.OnEnd)
            {
                Toast.MakeText("Drag from end.",.05f, ToastMark.correct);
            }
            else
            {
                Toast.MakeText("Drag from top.", .05f,ToastMark.correct);
            }
        };
        D.Log("Table = "+table);
        // Setting inited opens TotalCount and InitFinish; the Reset below lays rows out only if
        // the prefab has already loaded.
        inited = true;

        // 这里需要重置内部数据
        table.Reset();

        base.Start();

        // The background gets its own drag item and a trigger collider, so dragging empty space
        // also scrolls the container.
        Transform clipBg = ds.panel.transform.FindChild("ClipBG");

        if (clipBg)
        {
            var di = clipBg.gameObject.AddComponent<UIDragItem>();
            di.target = container;
            di.restrictWithinPanel = false;
            di.scale = Vector3.up;
            table.RegisterDragItem(di);

            var bc = di.gameObject.AddComponent<BoxCollider>();
            bc.isTrigger = true;
            bc.center += new Vector3(0, 0, 3);
        }

    }

    private void removeExtra(Transform root)
    {

        table.RemoveExtra();
        if (extra !=null && NGUITools.GetActive(extra))
        {
            onRemoveEx();
        }
    }

    /// <summary>
    /// On the first call for a holder, this builds the view from the loaded prefab with a
    /// UIHandler. It also attaches either a UIDragItem registered with the table or the prefab's
    /// own UIDragObject. Without the prefab it returns and leaves the holder empty. Every call then
    /// tags the handler with the row, sets the label and hides items beyond the data.
    /// </summary>
    public void ShowItem(int index, ref ItemHolder holder)
    {

        if (holder.transform == null)
        {
            //table item init
            if (bg == null)
            {
                return;
            }
            UIHandler ud = new UIHandler(true);
            ud.AddListener(onItemMsg);
            handlers.Add(ud);
            GameObject obj = Instantiate(bg.BaseLoadObject) as GameObject;

            UIDragObject drag = obj.GetComponent<UIDragObject>();
            if (UseDragItem)
            {
                if (drag)
                {
                    // Removing the UIDragObject leaves the table's drag item as the item's drag
                    // handler.
                    Destroy(drag);
                }
                var di = obj.AddComponent<UIDragItem>();
                di.target = container;
                di.restrictWithinPanel = false;
                di.scale = Vector3.up;
                holder.userData = di;
                table.RegisterDragItem(di);
            }
            else
            {
                // This branch expects the prefab to carry a UIDragObject.
                drag.target = container;
                drag.restrictWithinPanel = true;
            }

            holder.transform = obj.transform;
            holder.handler = ud;
            holder.transform.parent = container;
            holder.transform.localScale = Vector3.one;
            holder.handler.AddListener(onMsg);
        }

        // The row is index / Col; with Col 2, index 5 is row 2.
        holder.handler.UserData = index / Col;

        UILabel lb = holder.handler.GetWidgetByName<UILabel>("Label");

        if (lb != null)
        {
            if (index < datas.Length)
            {
                lb.text = datas[index];
            }
            else
            {
                lb.text = string.Empty;
            }
        }

        // The position read here is written back after the label and activation changes, so the
        // table's placement stays.
        Vector3 vt = holder.transform.localPosition;

        if (index >=datas.Length)
        {
            if (NGUITools.GetActive(holder.transform.gameObject))
            {
                NGUITools.SetActive(holder.transform.gameObject,false);
            }
        }

		else {
			if (!NGUITools.GetActive(holder.transform.gameObject))
			{
				NGUITools.SetActive(holder.transform.gameObject,true);
			}
		}


        holder.transform.localPosition = vt;
    }

    private void onItemMsg(UIMessage msg)
    {
        //常规点击
        if (msg.Type == FunctionType.COMMON_CLICK)
        {
            D.Log("On Common Click " + table.Pressed + Time.time);
        }
        else if (msg.Type == FunctionType.BUTTON_CLICK)
        {
            D.LogWarning("On Button Click " + table.Scrolling + Time.time);
        }
    }
    /// <summary>
    /// Reports 0 before Start, so the table treats the list as empty until then.
    /// </summary>
    public int TotalCount
    {
        get
        {
            if (!inited)
            {
                return 0;
            }
            return datas.Length;
        }
    }

    /// <summary>
    /// Requires both that Start has run and that the prefab has loaded.
    /// </summary>
    public bool InitFinish
    {
        get
        {
            return inited && bg != null;
        }
    }
    public override void Update()
    {
        base.Update();

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
