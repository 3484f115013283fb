// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIWrapContent, UICenterOnChild, springs, drag helpers): orders and places children, moves panels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The children a grid or table lays out, in hierarchy order: all of them, or the active ones only.
static class LayoutCells
{
	public static List<Transform> Of(Transform parent, bool activeOnly)
	{
		List<Transform> cells = new List<Transform>();
		foreach (Transform child in parent)
			if (!activeOnly || child.gameObject.activeSelf) cells.Add(child);
		return cells;
	}
}

// One row (Horizontal) or one column (Vertical) of cells, a cell width or height apart, the first on the grid's origin and the others right of it or below it.
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	// Custom, as None, keeps the hierarchy order: the game makes its cells in the order it wants them.
	public enum Sorting { None, Alphabetic, Custom }
	public delegate void OnReposition();
	public Arrangement arrangement;
	public Sorting sorting;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive;
	public OnReposition onReposition;
	bool dirty;
	public bool repositionNow { set { if (value) { dirty = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		List<Transform> cells = LayoutCells.Of(transform, hideInactive);
		return sorting == Sorting.Alphabetic ? cells.OrderBy(c => c.name, StringComparer.Ordinal).ToList() : cells;
	}
	public Transform GetChild(int index)
	{
		List<Transform> cells = GetChildList();
		return index < cells.Count ? cells[index] : null;
	}
	public int GetIndex(Transform cell) { return GetChildList().IndexOf(cell); }
	public void AddChild(Transform cell)
	{
		if (cell == null) return;
		cell.parent = transform;
		Place(GetChildList());
	}
	// The others close up; the cell itself stays where and whose it is.
	public void RemoveChild(Transform cell)
	{
		List<Transform> cells = GetChildList();
		if (cells.Remove(cell)) Place(cells);
	}
	void Start() { Reposition(); }
	void Update() { if (dirty) Reposition(); }
	public void Reposition()
	{
		dirty = false;
		Place(GetChildList());
		if (onReposition != null) onReposition();
	}
	void Place(List<Transform> cells)
	{
		Vector2 step = arrangement == Arrangement.Horizontal ? new Vector2(cellWidth, 0f) : new Vector2(0f, -cellHeight);
		for (int i = 0; i < cells.Count; ++i)
			cells[i].localPosition = new Vector3(step.x * i, step.y * i, cells[i].localPosition.z);
	}
}

public class UITable : UIWidgetContainer
{
	// Custom orders the rows by onCustomSort when the game hands one in.
	public enum Sorting { None, Custom }
	public int columns;
	public Sorting sorting;
	public bool hideInactive = true;
	public Vector2 padding;
	public UIGrid.OnReposition onReposition;
	public Comparison<Transform> onCustomSort;
	bool dirty;
	public bool repositionNow { set { if (value) { dirty = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		List<Transform> rows = LayoutCells.Of(transform, hideInactive);
		if (sorting == Sorting.Custom && onCustomSort != null) rows.Sort(onCustomSort);
		return rows;
	}
	void Start() { Reposition(); }
	void Update() { if (dirty) Reposition(); }
	// Rows go down, columns left to right, each cell as big as the widest and tallest widget bounds of its column and row.
	public void Reposition()
	{
		dirty = false;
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
	bool dragging;
	public bool isDragging { get { return dragging; } }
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
		else if (dragging) { dragging = false; if (onDragFinished != null) onDragFinished(); if (onStoppedMoving != null) onStoppedMoving(); }
	}
	public void Drag()
	{
		if (UICamera.currentTouch == null) return;
		if (!dragging) { dragging = true; if (onDragStarted != null) onDragStarted(); }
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
	// Set, with minIndex equal to maxIndex, the rows wrap without bound.
	public bool isNoLimit = true;
	public OnInitializeItem onInitializeItem;
	public OnWrapEdge onWrapEdge;

	// The rows, first to last along the scroll, and the slot each stands on: slot n is n item sizes
	// from this object's origin, rightward when the list scrolls sideways, else upward (so rows going
	// down have 0, -1, -2...). The slot is the realIndex the game is told.
	readonly List<Transform> rows = new List<Transform>();
	readonly List<int> slots = new List<int>();
	UIPanel view;
	bool sideways;

	void Start()
	{
		SortBasedOnScrollMovement();
		Recycle();
		if (view != null) view.onClipMove += moved => { if (enabled) Recycle(); };
	}
	// Takes the rows anew, in their order along the scroll, and stands them on slots 0, 1, 2... (or 0, -1, -2... going down).
	public void SortBasedOnScrollMovement()
	{
		view = NGUITools.FindInParents<UIPanel>(gameObject);
		UIScrollView scroll = view != null ? view.GetComponent<UIScrollView>() : null;
		sideways = scroll != null && scroll.movement == UIScrollView.Movement.Horizontal;
		List<Transform> found = LayoutCells.Of(transform, false);
		rows.Clear();
		rows.AddRange(found.OrderBy(r => sideways ? r.localPosition.x : -r.localPosition.y));
		slots.Clear();
		for (int i = 0; i < rows.Count; ++i)
		{
			slots.Add(sideways ? i : -i);
			Stand(i);
			Fill(i);
		}
	}
	public void WrapValue() { for (int i = 0; i < rows.Count; ++i) Fill(i); }
	void Stand(int i)
	{
		float along = slots[i] * itemSize;
		rows[i].localPosition = sideways ? new Vector3(along, 0f, 0f) : new Vector3(0f, along, 0f);
	}
	void Fill(int i) { if (onInitializeItem != null) onInitializeItem(rows[i].gameObject, i, slots[i]); }
	// A row that the view has left by more than half the rows' span moves that whole span over to its
	// other side, when the slot it lands on is in range; else the game hears which end it reached.
	void Recycle()
	{
		if (view == null || rows.Count == 0 || itemSize <= 0) return;
		Vector4 clip = view.finalClipRegion;
		Vector3 middle = transform.InverseTransformPoint(view.transform.TransformPoint(new Vector3(clip.x, clip.y)));
		float centre = sideways ? middle.x : middle.y, reach = itemSize * rows.Count * 0.5f;
		bool atStart = false, atEnd = false;
		for (int i = 0; i < rows.Count; ++i)
		{
			float off = slots[i] * itemSize - centre;
			if (Mathf.Abs(off) <= reach) continue;
			int slot = off > 0f ? slots[i] - rows.Count : slots[i] + rows.Count;
			if ((isNoLimit && minIndex == maxIndex) || (slot >= minIndex && slot <= maxIndex))
			{
				slots[i] = slot;
				Stand(i);
				Fill(i);
			}
			else if (sideways ? slot > maxIndex : slot < minIndex) atEnd = true;
			else atStart = true;
		}
		if (onWrapEdge == null) return;
		if (atStart) onWrapEdge(WrapEdge.Top);
		if (atEnd) onWrapEdge(WrapEdge.Bottom);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;
	public GameObject centeredObject;
	// Springs the panel until target is in the middle of its view, along the scroll view's axis.
	public void CenterOn(Transform target)
	{
		UIPanel view = NGUITools.FindInParents<UIPanel>(gameObject);
		if (view == null || target == null) return;
		Vector3 shift = -FromMiddle(view, target);
		UIScrollView scroll = view.GetComponent<UIScrollView>();
		if (scroll != null && scroll.movement == UIScrollView.Movement.Horizontal) shift.y = 0f;
		else if (scroll != null && scroll.movement == UIScrollView.Movement.Vertical) shift.x = 0f;
		SpringPanel.Begin(view.gameObject, view.transform.localPosition + shift, 10f);
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
	// Centers on the active child nearest to the middle of the view.
	public void Recenter()
	{
		UIPanel view = NGUITools.FindInParents<UIPanel>(gameObject);
		if (view == null) return;
		Transform nearest = null;
		foreach (Transform child in transform)
			if (child.gameObject.activeInHierarchy && (nearest == null || FromMiddle(view, child).sqrMagnitude < FromMiddle(view, nearest).sqrMagnitude))
				nearest = child;
		CenterOn(nearest);
	}
	// Where t is from the middle of the panel's view, in the panel's space, on the screen's plane.
	static Vector3 FromMiddle(UIPanel view, Transform t)
	{
		Vector4 clip = view.finalClipRegion;
		Vector3 at = view.transform.InverseTransformPoint(t.position);
		return new Vector3(at.x - clip.x, at.y - clip.y, 0f);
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

// A goal and the pull toward it on the frame clock: each frame closes strength × deltaTime of the gap (all of it from 1 up), and lands on the goal once less than half a unit is left.
class SpringStep
{
	readonly Vector3 goal;
	readonly float strength;
	public SpringStep(Vector3 goal, float strength) { this.goal = goal; this.strength = strength; }
	public Vector3 From(Vector3 at, out bool landed)
	{
		Vector3 next = at + (goal - at) * Mathf.Clamp01(strength * Time.deltaTime);
		landed = (goal - next).magnitude < 0.5f;
		return landed ? goal : next;
	}
}

// Moves a panel (and its clipping, through its scroll view) to a goal, then turns itself off and runs onFinished.
public class SpringPanel : MonoBehaviour
{
	public Action onFinished;
	SpringStep step;
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = NGUITools.AddMissingComponent<SpringPanel>(go);
		spring.step = new SpringStep(pos, strength);
		spring.onFinished = null;
		spring.enabled = true;
		return spring;
	}
	void Update()
	{
		Vector3 at = transform.localPosition;
		bool landed;
		Vector3 next = step.From(at, out landed);
		UIScrollView scroll = GetComponent<UIScrollView>();
		if (scroll != null) scroll.MoveRelative(next - at);
		if (scroll == null || landed) transform.localPosition = next;
		if (!landed) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

// Moves an object to a goal, then turns itself off.
public class SpringPosition : MonoBehaviour
{
	SpringStep step;
	public static void Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition spring = NGUITools.AddMissingComponent<SpringPosition>(go);
		spring.step = new SpringStep(pos, strength);
		spring.enabled = true;
	}
	void Update()
	{
		bool landed;
		transform.localPosition = step.From(transform.localPosition, out landed);
		if (landed) enabled = false;
	}
}
