/*
 * Scrolls a horizontal strip of recycled item views inside a clipped panel, keeping only enough
 * cells to cover the visible width. The owner's view drives it through its update and late-update
 * events. onUpdate notices root movement and has onChange move cells from one end of showList to
 * the other. lateUpdate coasts on drag momentum, plays the bounce and snap animations, and reports
 * edge states. Registered drag items feed press and drag events that move the root and build
 * momentum; on release the strip either snaps to an item or bounces back inside its limits. Cells
 * sit one itemWidth apart by index in the root's space, so scrolling means moving the root.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// check for limits and drag state
/// </summary>
public class DynamicGallery {

    /// <summary>
    /// Squared distance the root must move before onUpdate recycles cells; 9 means a move of more
    /// than 3 units.
    /// </summary>
    protected static float toggleSence = 9f;
    protected DynamicParams dps;
    protected float backDuration = 0.2f;
    /// <summary>
    /// Root local position at the last recycle pass; onChange compares against it to tell the
    /// scroll direction.
    /// </summary>
    protected Vector3 lastPos;
    /// <summary>
    /// Root position captured in init; Reset returns to it, and bounce and snap targets are
    /// measured from it.
    /// </summary>
    protected Vector3 rootOrgPos;
		/// <summary>
		/// Visible cells in ascending index order from First to Last; onChange rotates nodes
		/// between the ends instead of creating new ones.
		/// </summary>
		protected LinkedList<Cell> showList = new LinkedList<Cell>();
    protected bool firstInit = true;
    /// <summary>
    /// 缓动处理
    /// </summary>
    protected Vector3 vt1;
    /// <summary>
    /// 缓动处理
    /// </summary>
    protected Vector3 vt3;
    /// <summary>
    /// Panel clip range as read from the panel: x is the centre and z the visible width used by the
    /// limit checks here.
    /// </summary>
    protected Vector4 range;
    protected float rootOffset;
    public Action<Transform> OnScroll;
    /// <summary>
    /// Edge flag set by onChange when recycling reaches index 0 or the last index; it is cleared on
    /// each onUpdate pass, and lateUpdate reads it to decide on bouncing.
    /// </summary>
    protected DragState dragState;
    /// <summary>
    /// Edge flag recomputed every lateUpdate from the root position alone; it is exposed through
    /// State.
    /// </summary>
    protected DragState exactState;
    /// <summary>
    /// Eased animation that lateUpdate plays from backStartAt to backTarget; None lets momentum
    /// coasting run instead.
    /// </summary>
    protected BackState backState =BackState.None;
    protected float backTimer;
    /// <summary>
    /// Drag velocity accumulated in onItemDrag and spent through spring damping in lateUpdate.
    /// </summary>
    protected Vector3 mMomentum = Vector3.zero;
    protected bool scrollable = true;
    /// <summary>
    /// Set once coasting momentum runs into an edge; it raises the snap threshold so the bounce
    /// ends sooner.
    /// </summary>
    protected bool bouncing =false;
    protected bool cycle;
    /// <summary>
    /// 回弹初始化位置
    /// </summary>
    protected Vector3 backStartAt;
    /// <summary>
    /// 回弹目的位置
    /// </summary>
    protected Vector3 backTarget;

    /// <summary>
    /// Raised from lateUpdate with OnTop or OnEnd on every frame a held non-cycling strip sits past
    /// an edge, and with None on release after such a drag.
    /// </summary>
    public Action<DragState> OnDragEdge;
    protected const float BEYONG_RANGE_BACKTIME =0.2f;
    protected enum BackState
    {
        /// <summary>
        /// 无回弹需求
        /// </summary>
        None,
        ToTop,
        ToEnd,
        ToNearest,
        /// <summary>
        /// 表格主体复位
        /// </summary>
        ToRow
    }

    /// <summary>
    /// init must run before Reset, because Reset relies on the range and rootOrgPos captured there.
    /// </summary>
    public DynamicGallery(DynamicParams ps, bool isCycle = true)
    {
        dps = ps;
        cycle = isCycle;
        init();
        Reset();
    }
    /// <summary>
    /// Left and right edges of the visible area in panel space; centre 0 and width 800 give -400
    /// and 400.
    /// </summary>
    protected float leftLimit
    {
        get
        {
            return range.x - range.z * 0.5f;
        }
    }
    protected float rightLimit
    {
        get
        {
            return range.x + range.z * 0.5f;
        }
    }

    public DragState State
    {
        get
        {
            return exactState;
        }
    }


    public bool Cycle
    {
        get { return cycle; }
    }
    /// <summary>
    /// Index of the leftmost cell, or -1 before any cell exists.
    /// </summary>
    public int FirstIndex
    {
        get
        {
            return showList.First == null ? -1 : showList.First.Value.index;
        }
    }

    /// <summary>
    /// Squared momentum length below which coasting stops and the strip snaps.
    /// </summary>
    protected const float MOMEMTUM_STOP_VALUE = 0.25f;
    protected virtual void init()
    {

        // Removing before adding keeps a second init call from subscribing twice.
        dps.view.OnUpdate -= onUpdate;
        dps.view.OnUpdate += onUpdate;
        dps.view.OnLateUpdate -= lateUpdate;
        dps.view.OnLateUpdate += lateUpdate;

        dps.root.localScale = new Vector3(1, 1, 1);
        lastPos = dps.root.localPosition;
        rootOffset = dps.root.localPosition.x;
        range = dps.panel.clipRange;
        rootOrgPos = lastPos;
    }


   

    public void Release()
    {
        dps.view.OnUpdate -= onUpdate;
        dps.view.OnLateUpdate -= lateUpdate;
        OnScroll = null;
        OnDragEdge = null;
        if (showList != null)
        {
            showList.Clear();
        }
    }

    /// <summary>
    /// Moves the root back to its start and lays cells out from range.x, one itemWidth apart. It
    /// reuses showList nodes and adds new ones until the next position passes range.x + range.z +
    /// itemWidth. With range.x 0, width 800 and itemWidth 200, cells go at 0 to 1000, six in all,
    /// and 1200 stops the loop. Nothing is laid out until the adapter reports InitFinish.
    /// </summary>
    public virtual void Reset()
    {
        dps.root.localPosition = rootOrgPos;
        lastPos = rootOrgPos;
        if (!dps.adapter.InitFinish)
        {
            return;
        }

        D.Log("Gallery Range = " + range);

				// Looping over at least the current cell count means existing cells beyond the
				// data count still go through ShowItem while they fall inside the window.
				int max = Mathf.Max(showList.Count,dps.adapter.TotalCount);

			int tempCount = max;

        //先按index 算出每个正确index对应的坐标
        float curTopY = range.x ;

			LinkedListNode<Cell> cur = showList.First;
        for (int i = 0; i < tempCount; i++)
        {
            if (curTopY >= range.x && curTopY <= range.x + range.z + dps.itemWidth)
            {
                vt3.Set(curTopY, 0, vt3.z);
                Cell c = null;
                if (cur == null)
                {
						showList.AddLast(new Cell());
						cur = showList.Last;
                }
					c = cur.Value;
                c.index = i;
                
                if (c.holders==null)
                {
                    c.holders = new ItemHolder[1];
                   
                }
                ItemHolder ih = c.holders[0];
                if (ih ==null)
                {
                    ih = new ItemHolder();
                    c.holders[0] = ih;
                }
                // The adapter fills the holder or creates its transform; the holder is then
                // reparented under the root and placed.
                dps.adapter.ShowItem(i, ref ih);
                ih.transform.parent = dps.root;
                ih.transform.localScale = Vector3.one;
                ih.transform.localPosition = vt3;
                vt3.x += dps.itemWidth;
                curTopY = vt3.x;
            }
            else
            {
                D.Log("Init break at "+i+" topY = "+curTopY);
                break;
            }
            cur = cur.Next;
        }
    }

    /// <summary>
    /// Renumbers cells consecutively from the first cell's index, refreshes each through setValue,
    /// then checks limits so a shortened list bounces back. It falls back to Reset when there are
    /// no cells yet, or when the cells cannot cover the window width and noReset is false.
    /// </summary>
    public virtual void UpdateValues(bool noReset = false)
    {
        if (dps.root == null)
        {
            return;
        }
        if (showList.First == null)
        {
            Reset();
            return;
        }
        if (showList.First != null && dps.root != null)
        {
            //当显示内容不足窗口时重新Reset
            if (range.z > (showList.Count * dps.itemWidth) && !noReset)
            {
                Reset();
                return;
            }
            LinkedListNode<Cell> cur = showList.First;
            int curIndex = cur.Value.index;
            while (cur != null)
            {
                cur.Value.index = curIndex++;
                setValue(cur.Value);
                cur = cur.Next;
            }
            checkLimit();
        }
    }


    /// <summary>
    /// Starts an eased move that brings the item at index to the root's start position. The move
    /// takes distance/850 seconds, clamped to 0.1–0.6; index 5 at width 200 is 1000 units, so it
    /// takes 0.6 s. lateUpdate plays it only while the strip is not pressed.
    /// </summary>
    public virtual void Show(int index)
    {
        vt1 = dps.root.localPosition;
        vt1.x = (rootOrgPos.x - calculateLeft(index));
        backState = BackState.ToRow;
        backTarget = vt1;
        backStartAt = dps.root.localPosition;
        backTimer = 0;
        backDuration = Mathf.Clamp(Mathf.Abs(backStartAt.x - vt1.x) / 850, 0.1f, 0.6f);
    }
    public virtual void onUpdate()
    {
        // Moves within 3 units are ignored, so recycling and OnScroll do not run every frame for
        // tiny shifts.
        if ((lastPos - dps.root.localPosition).sqrMagnitude > toggleSence)
        {
            if (dps.adapter.InitFinish)
            {
                // Cleared here so that onChange can set OnTop or OnEnd afresh for this move.
                dragState = DragState.None;
                onChange();
                if (OnScroll != null)
                {
                    OnScroll(dps.root);
                }
            }
            // Updated even before InitFinish, so a later pass measures direction from the current
            // position.
            lastPos = dps.root.localPosition;
        }
    }

    /// <summary>
    /// Recycles cells in the direction the root moved since lastPos. Moving right, it moves the
    /// last cell to the front, with the index before the first, while the first cell's left edge
    /// lies right of leftLimit. Moving left, it moves the first cell to the back while the last
    /// cell's right edge lies left of rightLimit. Without cycle it stops at index 0 or TotalCount-1
    /// and records OnTop or OnEnd. Each call makes at most TotalCount moves.
    /// </summary>
    protected virtual void onChange()
    {
        if (showList.Last==null)
        {
            return;
        }
        range = dps.panel.clipRange;
        vt1 = dps.root.localPosition;
        float offect = vt1.x;

		int max = dps.adapter.TotalCount;
		
		int tempCount = max;
        if (vt1.x > lastPos.x)
        {
            //slide to top
            for (int i = 0; i < tempCount; i++)
            {
					LinkedListNode<Cell> first = showList.First;
                if (first == null)
                {
                    break;
                }
					Cell firsetCell = first.Value;
                // Root x plus the cell's offset gives the cell's left edge in panel space.
                float pos = offect + calculateLeft(firsetCell.index);
                if (pos > leftLimit)
                {
						LinkedListNode<Cell> last = showList.Last;

                    // With cycle, indices continue below 0 and are passed to the adapter as they
                    // are.
                    if (first.Value.index > 0 || cycle)
                    {
                        if (last != null)
                        {
							showList.RemoveLast();
                            last.Value.index = first.Value.index - 1;
							showList.AddFirst(last);
                            setValue(last.Value);
                            continue;
                        }
                    }
                    if (first.Value.index == 0)
                    {
                        dragState = DragState.OnTop;
                    }
                    break;
                }
                else
                {
                    break;
                }
            }

        }
        else
        {
            //slide to end
            for (int i = 0; i < tempCount; i++)
            {
					LinkedListNode<Cell> last = showList.Last;
                if (last == null)
                {
                    break;
                }
					Cell lastCell = last.Value;
                // Index + 1 gives the cell's right edge.
                float pos = offect + calculateLeft(lastCell.index + 1);
                if (pos < rightLimit)
                {
						LinkedListNode<Cell> first = showList.First;
                    if (first == null || ((last.Value.index >= tempCount - 1) && !cycle))
                    {
                        if (last.Value.index == tempCount - 1)
                        {
                            dragState = DragState.OnEnd;
                        }
                        break;
                    }
						showList.RemoveFirst();
                    first.Value.index = last.Value.index + 1;
					showList.AddLast(first);
                    setValue(first.Value);
                }
                else
                {
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Places a cell at index times itemWidth, keeping the holder's current y and z when it has a
    /// transform. It asks the adapter to fill the cell for that index before writing the position.
    /// </summary>
    protected virtual Cell setValue(Cell c)
    {
        ItemHolder ih = c.holders[0];
        if (ih.transform)
        {
            vt3 = ih.transform.localPosition;
        }
        vt3.x = calculateLeft(c.index);
        int curIndex = c.index;
        dps.adapter.ShowItem(curIndex, ref ih);
        ih.transform.localPosition = vt3;
        return c;
    }

    /// <summary>
    /// Full strip width; 10 items of 200 give 2000.
    /// </summary>
    protected virtual float totalWidth
    {
        get
        {
            return dps.adapter.TotalCount * dps.itemWidth;
        }
    }
    #region item drag handle


    /// <summary>
    /// Routes the item's drag and press callbacks to this gallery; UnRegisterDragItem undoes the
    /// hookup.
    /// </summary>
    public void RegisterDragItem(UIDragItem di)
    {
        di.DelegateOnly = true;
        di.AcOnDrag += onItemDrag;
        di.AcOnPress += onItemPressed;
    }

    public void UnRegisterDragItem(UIDragItem di)
    {
        di.DelegateOnly = false;
        di.AcOnDrag -= onItemDrag;
        di.AcOnPress -= onItemPressed;
        di.AcLateUpdate -= onItemLateUpdate;
    }

    protected virtual void onItemLateUpdate(UIDragItem di)
    {

    }

    /// <summary>
    /// Projects the touch onto the plane set at press and turns the world delta since the last
    /// point into root-local units. The delta is scaled per axis by the item's scale and divided by
    /// the root's world scale, and x is damped near edges. The handler then moves the root and
    /// recycles at once through onUpdate.
    /// </summary>
    protected virtual void onItemDrag(Vector2 delta, UIDragItem di)
    {
        if (!scrollable)
        {
            mMomentum.Set(0, 0, 0);
            return;
        }
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        float dist = 0f;

     
        Transform t = dps.root;
        if (mPlane.Raycast(ray, out dist))
        {
            Vector3 currentPos = ray.GetPoint(dist);
            Vector3 offset = currentPos - mLastPos;
            mLastPos = currentPos;

            if (offset.x != 0f || offset.y != 0f)
            {
                offset = t.InverseTransformDirection(offset);
                offset.Scale(di.scale);
                vt1 = t.lossyScale;
                vt1.Set(1f/vt1.x, 1f/vt1.y, 1f/vt1.z);
                offset.Scale(vt1);
            
                offset.x = calDragLimit(offset.x);
            }
            // Adds 0.67 × 0.05 × momentumAmount of the offset; with momentumAmount 35, a 10-unit
            // drag adds about 11.7 to momentum.
            mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.05f * di.momentumAmount), 0.67f);
            vt3 = t.localPosition + offset;
            t.localPosition = vt3;
            isDrag = true;
            onUpdate();
        }
    
    }

    /// <summary>
    /// 拖动到边界不响应
    /// </summary>
    /// <param name="xOffset"></param>
    /// <returns></returns>
    protected virtual float calDragLimit(float xOffset)
    {
        if (cycle)
        {
            // In cycle mode there is no edge, only a clamp of one move to the screen height.
            return Mathf.Clamp(xOffset,-Screen.height,Screen.height);
        }
        // Without cycle, a drag toward an edge shrinks as the root nears it. Rightward drags are
        // scaled by -x over half the width, and leftward drags by (totalWidth + x) over half the
        // width, each clamped to 0..1. With width 800, a rightward drag at x -200 keeps half its
        // length; at x 0 or beyond it is dropped.
        vt1 = dps.root.localPosition;
        if (xOffset > 0)
        {
            return Mathf.Lerp(0, xOffset, Mathf.Clamp01(-vt1.x / (range.z*0.5f)));
        }
        else if (xOffset < 0)
        {
            return Mathf.Lerp(0, xOffset, Mathf.Clamp01((totalWidth+vt1.x) / (range.z*0.5f)));
        }
        return 0;
    }
    /// <summary>
    /// A press records the hit point and a camera-facing plane through it for onItemDrag's
    /// raycasts, and clears momentum. A release snaps to the nearest item when momentum is small;
    /// otherwise it checks limits and leaves the rest to lateUpdate's coasting.
    /// </summary>
    protected virtual void onItemPressed(bool pressed, UIDragItem di)
    {
        if (pressed)
        {
            mLastPos = UICamera.lastHit.point;
            var cam = UICamera.currentCamera.transform;
            mPlane = new Plane(cam.rotation * Vector3.back, mLastPos);
            mPressed = true;
            mMomentum.Set(0, 0, 0);
            isDrag = false;

        }
        else
        {
            if (dps.root == null)
            {
                return;
            }
            mPressed = false;
            if (mMomentum.sqrMagnitude <= MOMEMTUM_STOP_VALUE)
            {
                toNearest();
            }
            else
            {
                checkLimit();
            }
            bouncing = false;
            // exactState still holds the edge found by the last lateUpdate, so leaving an edge is
            // reported only after an actual drag.
            if (isDrag && exactState != DragState.None && OnDragEdge != null && !cycle)
            {
                OnDragEdge(DragState.None);
            }
            isDrag = false;
        }
    }


    #endregion
    /// <summary>
    /// Without cycle, this starts a 0.2 s bounce when the root is out of bounds, clearing momentum.
    /// The target is rootOrgPos when the root is right of -range.z/2 or the strip is narrower than
    /// the view. It is the end position when the root is left of range.z/2 - totalWidth. With width
    /// 800 and totalWidth 2000, the bounds are -400 and -1600.
    /// </summary>
    protected virtual void checkLimit()
    {
        //循环滚动无边界
        if (cycle)
        {
            backState = BackState.None;
            backStartAt = dps.root.localPosition;
            return;
        }
        vt3 =dps.root.localPosition;
        if (vt3.x> -range.z / 2|| range.z>totalWidth)
        {
            backState = BackState.ToTop;
            backTarget = rootOrgPos;
            backTimer = 0;
            backDuration = BEYONG_RANGE_BACKTIME;
            mMomentum.Set(0, 0, 0);
        }
        else if (vt3.x<range.z/2 - totalWidth)
        {
            backState = BackState.ToEnd;
            //rootOrgPos 是与range比值的标准位置 totalWidth - range.z是区分滚动距离
            backTarget = rootOrgPos + new Vector3(-totalWidth + range.z, 0, 0);
            backTimer = 0;
            backDuration = BEYONG_RANGE_BACKTIME;
            mMomentum.Set(0, 0, 0);
        }
        else
        {
            backState = BackState.None;
        }
        backStartAt = dps.root.localPosition;
    }

    /// <summary>
    /// Recomputes exactState each frame, then takes one of three paths. While pressed and not
    /// cycling, it clears momentum and reports edges. While a back animation runs, it eases toward
    /// backTarget. Otherwise it coasts on momentum.
    /// </summary>
    protected virtual void lateUpdate()
    {

        exactState = DragState.None;
        if (dps.root != null)
        {
            var offset = dps.root.localPosition.x;
            if (offset > -range.z * 0.5f)
            {
                exactState = DragState.OnTop;
            }
            else if (offset + totalWidth < range.z * 0.5f)
            {
                exactState = DragState.OnEnd;
            }
            if (mPressed)
            {
                //pressed without cycle
                if (!cycle)
                {
                    mMomentum.Set(0, 0, 0);
                    if ((offset) > -range.z * 0.5f)
                    {
                        exactState = DragState.OnTop;
                        if (OnDragEdge != null)
                        {
                            OnDragEdge(DragState.OnTop);
                        }
                    }
                    else if ((offset + totalWidth) < range.z * 0.5f)
                    {
                        exactState = DragState.OnEnd;
                        if (OnDragEdge != null)
                        {
                            OnDragEdge(DragState.OnEnd);
                        }
                    }
                }
                
            }
            else if (backState != BackState.None)
            {
                backTimer += Time.deltaTime;
                float ration = Mathf.Clamp01(backTimer / backDuration);
                // 2r - r² eases out: at half the time, the root has covered 75% of the way.
                vt3 = Vector3.Lerp(backStartAt, backTarget, (-ration * ration + 2f * ration));
                dps.root.localPosition = vt3;
                if (ration >= 1f)
                {
                    // On finish, limits are checked again: a root inside the range ends the
                    // animation, while one still out of range starts a bounce.
                    checkLimit();
                    if (backState == BackState.None)
                    {
                        mMomentum.Set(0, 0, 0);
                    }
                }
            }
            else
            {
                var target = dps.root;
                float delta = Time.deltaTime;
                if (mMomentum.sqrMagnitude > MOMEMTUM_STOP_VALUE)
                {
                    // While bouncing, coasting stops once squared momentum falls below 5 instead
                    // of 1.
                    float momentumDamping = bouncing ? 20 : 4;
                    if (mMomentum.sqrMagnitude < MOMEMTUM_STOP_VALUE * momentumDamping)
                    {
                        toNearest();
                        return;
                    }
                    float springDampingRate = 3f;
                    if (dragState == DragState.OnEnd)
                    {
                        vt3 = target.localPosition;
                        // Comparisons bind tighter than ==, so this tests whether the momentum
                        // points the same way as the overshoot.
                        if (mMomentum.x < 0 == (vt3.x + totalWidth) <= 0)
                        {
                            bouncing = true;
                            mMomentum.x = calDragLimit(mMomentum.x);
                        }
                    }
                    else if (dragState == DragState.OnTop)
                    {
                        vt3 = target.localPosition;
                        if (mMomentum.x > 0 == (vt3.x) >= 0)
                        {
                            bouncing = true;
                            mMomentum.x = calDragLimit(mMomentum.x);
                        }
                    }
                    else if (cycle)
                    {
                        mMomentum.x = calDragLimit(mMomentum.x);
                    }
                    // NGUI's SpringDampen decays the momentum and returns this frame's
                    // displacement.
                    vt3 = target.localPosition + NGUIMath.SpringDampen(ref mMomentum, springDampingRate, delta);
                    target.localPosition = vt3;
                    if (mMomentum.sqrMagnitude <= MOMEMTUM_STOP_VALUE)
                    {
                        toNearest();
                    }
                    onUpdate();
                }
            }
        }
    }
    protected const float TONEAREST_TIME = 0.1f;
    /// <summary>
    /// Runs checkLimit first, and only when no edge bounce is needed does it start a snap to the
    /// nearest item boundary. The snap lasts one second per itemWidth of distance, capped at 0.6 s;
    /// the method returns whether a snap started. A distance of 50 at width 200 gives 0.25 s, and a
    /// distance of 0 gives 0, which lateUpdate finishes at once.
    /// </summary>
    protected virtual bool toNearest()
    {
        checkLimit();
        //已经在回弹
        if (backState == BackState.None)
        {
            vt3 = dps.root.localPosition;
            vt3.x = getCertainPositionX(vt3.x);
            backState = BackState.ToNearest;
            backTimer = 0;
            backTarget = vt3;
            backDuration = TONEAREST_TIME * Mathf.Clamp(Mathf.Abs(dps.root.localPosition.x-vt3.x) /dps.itemWidth*10,0,6);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rounds the root x, shifted by half the view width, to whole itemWidth steps from
    /// rootOrgPos.x. With width 800 and itemWidth 200, x -530 gives -130/200 = -0.65, which rounds
    /// to -1, so the target is rootOrgPos.x - 200.
    /// </summary>
    protected virtual float getCertainPositionX(float rootX)
    {
        return rootOrgPos.x + dps.itemWidth * Mathf.Round((rootX+0.5f*range.z) / dps.itemWidth);
    }

    private float calculateLeft(int index)
    {
        return dps.itemWidth * index;
    }
    #region drag needs
    /// <summary>
    /// Plane through the press point facing the camera; drags are raycast onto it.
    /// </summary>
    protected Plane mPlane;
    /// <summary>
    /// Last projected touch point; each drag delta is measured from it.
    /// </summary>
    protected Vector3 mLastPos;
    protected bool mPressed ;
    protected bool isDrag = false;
    #endregion
}
