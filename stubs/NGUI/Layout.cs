// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIWrapContent, UICenterOnChild, springs, drag helpers): orders and places children, moves panels.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition();
	public Arrangement arrangement;
	public Sorting sorting;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;
	bool mReposition;
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
			else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
			else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		}
		return list;
	}
	public Transform GetChild(int index) { List<Transform> list = GetChildList(); return index < list.Count ? list[index] : null; }
	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }
	public void AddChild(Transform trans) { if (trans != null) { trans.parent = transform; ResetPosition(GetChildList()); } }
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}
	public void Start() { Reposition(); }
	public void Update() { if (mReposition) Reposition(); }
	public virtual void Reposition()
	{
		mReposition = false;
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}
	void ResetPosition(List<Transform> list)
	{
		int x = 0, maxX = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, 0f, pos.z) : new Vector3(0f, -cellHeight * x, pos.z);
			t.localPosition = pos;
			maxX = x++;
		}
		if (pivot == UIWidget.Pivot.TopLeft || arrangement == Arrangement.CellSnap) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx, fy;
		if (arrangement == Arrangement.Horizontal) { fx = Mathf.Lerp(0f, maxX * cellWidth, po.x); fy = 0f; }
		else { fx = 0f; fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y); }
		foreach (Transform t in list) t.localPosition -= new Vector3(fx, fy, 0f);
	}
}

public class UITable : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public int columns;
	public Sorting sorting;
	public bool hideInactive = true;
	public Vector2 padding;
	public UIGrid.OnReposition onReposition;
	public Comparison<Transform> onCustomSort;
	bool mReposition;
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}
	public void Start() { Reposition(); }
	public void Update() { if (mReposition) Reposition(); }
	// Rows go down, columns left to right, each cell as big as the widest and tallest widget bounds of its column and row.
	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : list.Count, rows = cols > 0 ? (list.Count + cols - 1) / cols : 0;
		Vector3[] mn = new Vector3[list.Count], mx = new Vector3[list.Count];
		float[] colW = new float[Mathf.Max(cols, 1)], rowH = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < list.Count; ++i)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
			Vector3 s = list[i].localScale;
			mn[i] = new Vector3(b.min.x * s.x, b.min.y * s.y);
			mx[i] = new Vector3(b.max.x * s.x, b.max.y * s.y);
			colW[i % cols] = Mathf.Max(colW[i % cols], mx[i].x - mn[i].x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], mx[i].y - mn[i].y);
		}
		float y = 0f;
		for (int r = 0, i = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && i < list.Count; ++c, ++i)
			{
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - mn[i].x;
				pos.y = y - padding.y - mx[i].y;
				list[i].localPosition = pos;
				x += colW[c] + padding.x * 2f;
			}
			y -= rowH[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();
	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public bool disableDragIfFits, restrictWithinPanel = true;
	public float scrollWheelFactor = 0.25f;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragStarted, onDragFinished, onStoppedMoving;
	bool mDragging;
	public bool isDragging { get { return mDragging; } }
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	Vector3 Axis(Vector3 v)
	{
		if (movement == Movement.Horizontal) v.y = 0f;
		else if (movement == Movement.Vertical) v.x = 0f;
		v.z = 0f;
		return v;
	}
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) { Vector2 co = p.clipOffset; co.x -= relative.x; co.y -= relative.y; p.clipOffset = co; }
	}
	public void ResetPosition()
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		Vector4 clip = p.finalClipRegion;
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		float cx = clip.x - clip.z * 0.5f + clip.z * po.x, cy = clip.y - clip.w * 0.5f + clip.w * po.y;
		MoveRelative(Axis(new Vector3(cx - (b.min.x + b.size.x * po.x), cy - (b.min.y + b.size.y * po.y))));
	}
	public void UpdatePosition() { }
	public void DisableSpring() { SpringPanel sp = GetComponent<SpringPanel>(); if (sp != null) sp.enabled = false; }
	public void Press(bool pressed)
	{
		if (pressed) { currentMomentum = Vector3.zero; DisableSpring(); }
		else if (mDragging) { mDragging = false; if (onDragFinished != null) onDragFinished(); if (onStoppedMoving != null) onStoppedMoving(); }
	}
	public void Drag()
	{
		if (UICamera.currentTouch == null) return;
		if (!mDragging) { mDragging = true; if (onDragStarted != null) onDragStarted(); }
		Vector2 d = UICamera.currentTouch.delta;
		MoveRelative(Axis(new Vector3(d.x, d.y)));
	}
	public void Scroll(float delta)
	{
		delta *= scrollWheelFactor;
		MoveRelative(movement == Movement.Horizontal ? new Vector3(delta, 0f) : new Vector3(0f, delta));
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
	// The game's own edges: the start and the end of [minIndex, maxIndex]; UP and Finish name the end.
	public enum WrapEdge { Top, Bottom, UP = Bottom, Finish = Bottom }
	public delegate void OnWrapEdge(WrapEdge edge);
	public int itemSize = 100;
	public int minIndex, maxIndex;
	public bool isNoLimit = true;
	public OnInitializeItem onInitializeItem;
	public OnWrapEdge onWrapEdge;
	List<Transform> mChildren = new List<Transform>();
	UIPanel mPanel;

	bool Horizontal { get { UIScrollView sv = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null; return sv != null && sv.movement == UIScrollView.Movement.Horizontal; } }
	public void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove += OnMove;
	}
	void OnMove(UIPanel panel) { if (enabled) WrapContent(); }
	public void SortBasedOnScrollMovement()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
		bool h = Horizontal;
		mChildren.Sort((a, b) => h ? a.localPosition.x.CompareTo(b.localPosition.x) : b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			mChildren[i].localPosition = h ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(mChildren[i], i);
		}
	}
	public void WrapValue() { for (int i = 0; i < mChildren.Count; ++i) UpdateItem(mChildren[i], i); }
	public void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0 || itemSize <= 0) return;
		bool h = Horizontal;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector4 clip = mPanel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(clip.x, clip.y)));
		bool atStart = false, atEnd = false;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = h ? pos.x - center.x : pos.y - center.y;
			if (distance >= -extents && distance <= extents) continue;
			float step = distance < 0 ? extents * 2f : -extents * 2f;
			if (h) pos.x += step; else pos.y += step;
			int realIndex = Mathf.RoundToInt((h ? pos.x : pos.y) / itemSize);
			if ((isNoLimit && minIndex == maxIndex) || (minIndex <= realIndex && realIndex <= maxIndex)) { t.localPosition = pos; UpdateItem(t, i); }
			else if ((realIndex < minIndex) == h) atStart = true;
			else atEnd = true;
		}
		if (onWrapEdge != null) { if (atStart) onWrapEdge(WrapEdge.Top); if (atEnd) onWrapEdge(WrapEdge.Bottom); }
	}
	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = Mathf.RoundToInt((Horizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;
	public GameObject centeredObject;
	public void CenterOn(Transform target)
	{
		UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
		if (p == null || target == null) return;
		Vector4 clip = p.finalClipRegion;
		Vector3 offset = p.transform.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y);
		UIScrollView sv = p.GetComponent<UIScrollView>();
		if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (sv != null && sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(p.gameObject, p.transform.localPosition - offset, 8f);
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
	// Centers on the child nearest to the middle of the panel.
	public void Recenter()
	{
		UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
		if (p == null) return;
		Vector4 clip = p.finalClipRegion;
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (p.transform.InverseTransformPoint(t.position) - new Vector3(clip.x, clip.y)).sqrMagnitude;
			if (d < min) { min = d; best = t; }
		}
		CenterOn(best);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	public void OnPress(bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }
	public void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(); }
	public void OnScroll(float delta) { if (scrollView != null && enabled) scrollView.Scroll(delta); }
}

public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public bool restrictWithinPanel;
	public Vector3 scale = Vector3.one;
	public float momentumAmount = 35f;
	public virtual void OnDrag(Vector2 delta)
	{
		if (target == null || !enabled) return;
		Vector3 d = new Vector3(delta.x, delta.y, 0f);
		d.Scale(scale);
		target.localPosition += d;
	}
}

public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;
	public void OnEnable() { root = transform; }
	public void OnDisable() { if (root == transform) root = null; }
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public GameObject container;
	public void Awake() { }
}

public class UIStretch : MonoBehaviour
{
	public Camera uiCamera;
}

// Moves a panel (and its clipping, through its scroll view) toward target on the frame clock.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
	public void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; }
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.MoveRelative(after - before);
		else transform.localPosition = after;
		if (!enabled && onFinished != null) onFinished();
	}
}

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();
	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
	public void Update()
	{
		Vector3 after = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; }
		transform.localPosition = after;
		if (!enabled && onFinished != null) onFinished();
	}
}
