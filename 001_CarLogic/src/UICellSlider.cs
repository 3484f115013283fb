/*
 * Draws an integer value as a row of cells under a UIGrid. Setting MaxValue clones the template
 * for each missing cell, removes cells beyond the new maximum and relays the grid. Setting Value
 * shows the first Value cells as filled and the rest as empty. Both setters run Init on first use,
 * so the grid is found even before Awake.
 */
using UnityEngine;

/// <summary>
///  满值的控件
/// </summary>
[RequireComponent(typeof(UIGrid))]
public class UICellSlider : MonoBehaviour
{
	/// <summary>
	/// Three-digit zero-padded names, so alphabetic grid sorting keeps cells in index order ("002"
	/// sorts before "010").
	/// </summary>
	private const string FORMAT_CELL_NAME = "{0:D3}";
	public GameObject template;
	public string ForegroundName = "foreground";
	private UIGrid grid;
	private bool inited;

	[HideInInspector]
	[SerializeField]
	private int _Value;
	public int Value
	{
		get { return _Value; }
		set
		{
			if (_Value == value) return;

			if (!inited)
			{
				Init();
				inited = true;
			}

			_Value = value;
			Set(_Value);
		}
	}

	[HideInInspector]
	[SerializeField]
	private int _MaxValue;
	public int MaxValue
	{
		get { return _MaxValue; }
		set
		{
			if (_MaxValue == value) return;

			if (template == null)
			{
				Debug.LogError("未设置Tempelatea模版节点");
				return;
			}

			// Negative maxima clamp to 0, which removes every cell.
			_MaxValue = Mathf.Max(0, value);
			NGUITools.SetActive(template, false);
			template.transform.localPosition = Vector3.zero;

			if (!inited)
			{
				Init();
				inited = true;
			}

			for (int i = 0; i < _MaxValue; i++)
			{
				GameObject child = GetChild(i);
				if (child == null)
				{
					BuildTemplate(i);
				}
			}

			// Reapplies the current value so newly built cells get the right filled state.
			Set(_Value);

			for (int i = _MaxValue, len = grid.transform.childCount; i < len; i++)
			{
				GameObject child = GetChild(i);
				if (child != null)
				{
					DestroyImmediate(child);
				}
			}

			// In play mode the grid repositions on its next update; in the editor it is laid out
			// immediately.
			if (Application.isPlaying)
			{
				grid.repositionNow = true;
			}
			else
			{
				grid.Reposition();
			}
		}
	}

	void Awake()
	{
		if (!inited)
		{
			Init();
		}

		inited = true;
	}

	private void Init()
	{
		NGUITools.SetActive(template, false);
		grid = GetComponent<UIGrid>();
		grid.sorting = UIGrid.Sorting.Alphabetic;
		grid.hideInactive = true;
	}

	private GameObject GetChild(int index)
	{
		string name = string.Format(FORMAT_CELL_NAME, index);
		Transform child = grid.transform.Find(name);

		if (child == null)
		{
			return null;
		}
		else
		{
			return child.gameObject;
		}
	}

	private int GetChildCount()
	{
		if (grid == null) return 0;
		return grid.transform.childCount;
	}

	private GameObject BuildTemplate(int index)
	{
		GameObject go = Instantiate<GameObject>(template);
		go.transform.parent = grid.transform;

		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;

		go.name = string.Format(FORMAT_CELL_NAME, index);
		NGUITools.SetActive(go, true);
		return go;
	}

	private void Set(int value)
	{
		// Clamps to 0..MaxValue; for example, MaxValue 5 with value 3 fills cells 000-002 and
		// empties 003-004.
		int newValue = value;
		if (newValue < 0) newValue = 0;
		if (newValue > MaxValue) newValue = MaxValue;

		int i = 0;
		for (; i < newValue; i++)
		{
			GameObject target = GetChild(i);
			Set(target, true);
		}

		for (; i < MaxValue; i++)
		{
			GameObject target = GetChild(i);
			Set(target, false);
		}
	}

	private void Set(GameObject target, bool visable)
	{
		if (target == null) return;
		Transform tran = target.transform;

		Transform foregroundTran = tran.FindChild(ForegroundName);
		GameObject foreground = foregroundTran != null ? foregroundTran.gameObject : null;
		// If the cell has a child named ForegroundName, only that child toggles and the cell keeps
		// its grid slot. Otherwise the whole cell is hidden, and hideInactive drops it from the
		// layout.
		if (foreground != null)
		{
			foreground.SetActive(visable);
		}
		else
		{
			target.SetActive(visable);
		}
	}
}
