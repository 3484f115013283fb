/*
 * Fills a UITable or UIGrid from a single child template. Cells are clones named by index with
 * three digits, "000", "001" and so on. Setting Count reuses cells found by name and builds
 * missing ones. It passes each cell to OnReachCallBack, destroys cells past the count, then
 * repositions the layout. In play mode this is deferred and OnResetFinishCallBack fires once done;
 * in edit mode it is immediate.
 */
using UnityEngine;
using System;

public class UIRepeat : MonoBehaviour {
	private const string FORMAT_CELL_NAME = "{0:D3}";
	///<summary>
	/// UITable /UIGrid 的孩子
	///</summary>
	private GameObject template;

	[HideInInspector]
	[SerializeField]
	private int _Count;
	private UITable table;
	private UIGrid grid;
	private bool inited;

	private Transform parent;

	public Action<GameObject,int> OnReachCallBack;

	public Action OnResetFinishCallBack;

	/// <summary>
	/// Grid cell size or table padding; 1 when neither layout exists.
	/// </summary>
	public float Width{
		get{ 
			if(grid != null)
			{
				return grid.cellWidth;
			}
			if(table != null)
			{
				return table.padding.x;
			}
			return 1;
		}
	}

	public float Height{
		get{ 
			if(grid != null)
			{
				return grid.cellHeight;
			}
			if(table != null)
			{
				return table.padding.y;
			}
			return 1;
		}
	}

	public int Count
	{
		get{ 
			return _Count;
		}
		set{

			// Count can be set before Awake runs, so initialization happens lazily here too.
			if(!inited)
			{
				Init();
				inited = true;
			}
			NGUITools.SetActive(template, false);// template 一开始就设置为false 就可以
			template.transform.localPosition = Vector3.zero;
			_Count = value;
			for (int i = 0; i < _Count; i++)
			{
				GameObject o = GetChild(i);
				if (o == null)
				{
					 o = BuildTemplate(i);//在template的位置实例化template
				}
				if (OnReachCallBack != null)
				{
					OnReachCallBack(o, i);
				}
			}
			// The upper bound counts the template as a child, but cells are found by name, not
			// position. For example, 5 cells plus the template make 6 children, and Count 3
			// destroys "003" and "004". The lookup for "005" finds nothing.
			for (int i = _Count, imax = parent.childCount; i < imax; i++)
			{
				GameObject o = GetChild(i);
				if (o != null)
				{
					GameObject.DestroyImmediate(o);
				}
			}
			if (Application.isPlaying)
			{
				if (table != null)
				{
					table.repositionNow = true;
					table.onReposition = ()=>{
						if(OnResetFinishCallBack != null)
						{
							OnResetFinishCallBack();
						}
					};
				}
				else if (grid != null)
				{
					grid.repositionNow = true;
					grid.onReposition = ()=>{
						if(OnResetFinishCallBack != null)
						{
							OnResetFinishCallBack();
						}
					};
				}
			}
			else
			{
				if (table != null)
				{
					table.Reposition();
				}
				else if (grid != null)
				{
					grid.Reposition();
				}
			}
		}
	}

	void Awake()
	{
		if(!inited)
		{
			Init();
		}
		inited = true;
	}

	void OnDestroy()
	{
		OnReachCallBack = null;
	}

	/// <summary>
	/// Custom sorting and hideInactive keep the inactive template out of the layout. The grid's
	/// transform is used if both layouts exist.
	/// </summary>
	void Init()
	{
		int childcount = transform.childCount;
		if(childcount > 1)
		{
			D.LogError("挂载了UIRepeat的节点 " + this.name + " 存在多个子节点。将会使用节点顺序第一个进行Instantiate");
			return;
		}
		template = transform.GetChild(0).gameObject;
		NGUITools.SetActive(template, false);// template 一开始就设置为false 就可以

		table = GetComponent<UITable>();
		if (table != null)
		{
			table.sorting = UITable.Sorting.Custom;
			table.hideInactive = true;
			parent = table.transform;
		}
		grid = GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.sorting = UIGrid.Sorting.Custom;
			grid.hideInactive = true;
			parent = grid.transform;
		}

		if (table != null && grid != null)
		{
			D.LogError("UIRepeat同时挂载了UIGrid、UITable 确定需要这样做？");
		}
	}

	public GameObject GetChild(int index)
	{
		// Index 7 gives "007". Indexes of 1000 or more give four or more digits.
		string name = string.Format(FORMAT_CELL_NAME, index);
		if(parent == null)
		{
			D.LogError("节点 = " + this.gameObject.NodePathUtilParent() + "是不是漏挂了UIGrid或UITable");
			return null;
		}
		Transform target = parent.Find(name);
		if (target == null)
		{
			return null;
		}
		return target.gameObject;
	}

	/// <summary>
	/// The clone gets a reset local transform under the layout and is activated, unlike the
	/// template.
	/// </summary>
	private GameObject BuildTemplate(int index)
	{
		GameObject o = GameObject.Instantiate(template) as GameObject;
		o.transform.parent = parent;
		o.transform.localPosition = Vector3.zero;
		o.transform.localScale = Vector3.one;
		o.transform.localEulerAngles = Vector3.zero;
		o.name = string.Format(FORMAT_CELL_NAME, index);
		NGUITools.SetActive(o, true);
		return o;
	}
}
