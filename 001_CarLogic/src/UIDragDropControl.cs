/*
 * Drags a target transform by mouse or touch in one restricted direction and then snaps it to one
 * of two resting points. OnPress records the touch and, for PressAndHold, a start deadline that
 * Update checks; in the other modes OnDragStart checks the gesture direction. Both paths end in
 * StartDragging, which lifts the item out of its parent. OnDrag moves it by scaled deltas that
 * OnDragDropMove clamps. Release, from OnPress(false) or OnDragEnd, runs OnDragDropRelease once:
 * the parent is restored and the target tweens to dragPosition or dropPosition, depending on which
 * side of the midpoint it lies, with the result kept in dropFinish.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

/// <summary>
/// Allows dragging of objects via a mouse or touch.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag and Drop Control")]
public class UIDragDropControl : MonoBehaviour
{
	/// <summary>
	/// Horizontal and Vertical allow both ways along one axis, while Left, Right, Up and Down allow
	/// one way only. PressAndHold starts a drag only after pressAndHoldDelay and then lets the
	/// target move freely.
	/// </summary>
	public enum Restriction
	{
		None,
		Horizontal,
		Vertical,
		Left,
		Right,
		Up,
		Down,
		PressAndHold,
	}
	/// <summary>
	/// Target object that will be dragged. Assumed is not null.
	/// </summary>

	public GameObject target;
    /// <summary>
    /// Allowed overshoot in local units past dropPosition when a Left, Right, Up or Down clamp
    /// applies.
    /// </summary>
    [HideInInspector]
	private uint overDistance = 20;
	/// <summary>
	/// Direction in which the target may be dragged.
	/// </summary>
    public Restriction restriction;
    /// <summary>
    /// Resting point before a drop. Vector2.zero means unset, which skips its clamp in
    /// OnDragDropMove and its snap in Enable and MoveToDragPosition.
    /// </summary>
    public Vector2 dragPosition = Vector2.zero;
    /// <summary>
    /// Resting point after a completed drop. Vector2.zero likewise means unset for clamping,
    /// ResetPositionImmediate and MoveToDropPosition.
    /// </summary>
    public Vector2 dropPosition = Vector2.zero;
    [HideInInspector]
    public float pressAndHoldDelay = 1.0f;          // 按下超过该时长后开始拖动（仅PressAndHold模式）

    [HideInInspector]
    public System.Action onTouch;

	[NonSerialized] protected Transform mTrans;
	[NonSerialized] protected Transform mParent;
	[NonSerialized] protected Collider mCollider;
	[NonSerialized] protected Collider2D mCollider2D;
	[NonSerialized] protected UIButton mButton;
	[NonSerialized] protected UIRoot mRoot;
	[NonSerialized] protected UIGrid mGrid;
    [NonSerialized] protected UITable mTable;
    /// <summary>
    /// Holds the press time plus pressAndHoldDelay, which is the earliest real time at which Update
    /// may start a PressAndHold drag.
    /// </summary>
    [NonSerialized] protected float mDragStartTime;
	[NonSerialized] protected UIDragScrollView mDragScrollView;

	[NonSerialized] protected bool mPressed;
	[NonSerialized] protected bool mDragging;
	/// <summary>
	/// The touch that began the press; drag callbacks coming from any other touch are ignored.
	/// </summary>
	[NonSerialized] protected UICamera.MouseOrTouch mTouch;
    /// <summary>
    /// Set once a release has sent the target to dropPosition; a later click then sends it back.
    /// </summary>
    [NonSerialized] protected bool dropFinish = false;

    public bool interactable = true;

	#region public methods
    /// <summary>
    /// The moved transform belongs to target, but the colliders, button and scroll view are looked
    /// up on this object, so input and movement can sit on different objects.
    /// </summary>
    protected virtual void Start()
    {
        mTrans = target.transform;
        mCollider = gameObject.GetComponent<Collider>();
        mCollider2D = gameObject.GetComponent<Collider2D>();
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    /// <summary>
    /// Re-allows input and, when dragPosition is set, places the target there at once while keeping
    /// its z.
    /// </summary>
    public void Enable()
    {
        interactable = true;
        dropFinish = false;
        if (dragPosition != Vector2.zero)
        {
            Vector3 pos = dragPosition;
            pos.z = target.transform.localPosition.z;
            target.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Blocks input and places the target at dropPosition at once, without a tween.
    /// </summary>
    public void Disable()
    {
        interactable = false;
        ResetPositionImmediate();
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!interactable)
        {
            return;
        }

        if (isPressed)
        {
            // The stored touch lets the drag handlers reject events from other fingers.
            mTouch = UICamera.currentTouch;
            // Example: with the default delay of 1.0 and a press at real time 5, Update starts
            // dragging once the time passes 6.
            mDragStartTime = RealTime.time + pressAndHoldDelay;
            mPressed = true;
            if (onTouch != null)
                onTouch();
        }
        else
        {
            mPressed = false;
            // Releasing ends any drag here. StopDragging acts only while mDragging is set, so a
            // later OnDragEnd for the same gesture does nothing.
            StopDragging(target);
            mTouch = null;
        }
    }

	/// <summary>
	/// Check to see if the user is attempting to initiate a drag operation.
	/// </summary>

	protected virtual void Update()
	{
        if (restriction == Restriction.PressAndHold)// press and hold
        {
		    // Only PressAndHold starts drags from here; the other modes wait for OnDragStart.
		    if (mPressed && !mDragging && mDragStartTime < RealTime.time)
                StartDragging();
        }
	}

	/// <summary>
	/// Start dragging if the touch moves in an allowed direction.
	/// </summary>

	protected virtual void OnDragStart ()
	{
        if (!interactable)
        {
            return;
        }

        if (!enabled || mTouch != UICamera.currentTouch)
            return;

        if (restriction != Restriction.None)
		{
			// The gesture must be at least as horizontal as it is vertical, and Left or Right also
			// reject the wrong sign. Example: a totalDelta of (-30, 10) passes for Horizontal and
			// Left but is rejected for Right.
			if (restriction == Restriction.Horizontal || restriction == Restriction.Left || restriction == Restriction.Right)
			{
				Vector2 totalDelta = mTouch.totalDelta;
				float x = Mathf.Abs(totalDelta.x);
                float y = Mathf.Abs(totalDelta.y);
                if (x < y)// 认为用户不是要横向拖动，而是要纵向拖动
                    return;
                else
			    {
				    if (restriction == Restriction.Left)
                    {
					    if (totalDelta.x > 0f)
						    return;
				    }
				    else if (restriction == Restriction.Right)
                    {
					    if (totalDelta.x < 0f)
						    return;
				    }
			    }
            }
            else if (restriction == Restriction.Vertical || restriction == Restriction.Up || restriction == Restriction.Down)
            {
                Vector2 totalDelta = mTouch.totalDelta;
                float x = Mathf.Abs(totalDelta.x);
                float y = Mathf.Abs(totalDelta.y);
                // Mirrors the horizontal test: the vertical part must dominate, Up rejects
                // downward motion and Down rejects upward motion.
                if (y < x)
                    return;
                else
                {
                    if (restriction == Restriction.Up)
                    {
                        if (totalDelta.y < 0f)
                            return;
                    }
                    else if (restriction == Restriction.Down)
                    {
                        if (totalDelta.y > 0f)
                            return;
                    }
                }
            }
            else if (restriction == Restriction.PressAndHold)
                return;
        }

		// Reached for None, or after a directional check has passed.
		StartDragging();
	}

	protected virtual void StartDragging()
	{
        if (!interactable)
        {
            return;
        }

        // This guard makes OnDragDropStart run once per drag, even if both Update and OnDragStart
        // try to start it.
        if (!mDragging)
        {
            mDragging = true;
            OnDragDropStart();
        }
	}

	protected virtual void OnDrag (Vector2 delta)
	{
        if (!interactable)
        {
            return;
        }

        if (!mDragging || !enabled || mTouch != UICamera.currentTouch)
            return;

        // pixelSizeAdjustment converts the screen-pixel delta into UI local units. mRoot is set in
        // OnDragDropStart, which has always run by the time mDragging is true.
        OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
	}

    protected virtual void OnClick() 
    {
        if (!interactable)
        {
            return;
        }

        // After a completed drop, a plain click sends the target back to dragPosition.
        if (!mDragging)
        {
            if (dropFinish)
            {
                ResetDragState();
            }
        }
    }

    protected virtual void OnDragEnd()
    {
        if (!interactable)
        {
            return;
        }
        if (!enabled || mTouch != UICamera.currentTouch)
            return;

        // Passes target as the release surface, so the UIDragDropContainer search starts at the
        // dragged object and goes upward.
        StopDragging(target.gameObject);
    }

    public void StopDragging(GameObject go)
    {
        if (mDragging)
        {
            mDragging = false;
            OnDragDropRelease(go);
        }
    }
	#endregion

	#region Private
	/// <summary>
	/// Prepares the item for free movement. It stops scroll-view dragging, disables one input
	/// blocker, moves the item under UIDragDropRoot.root if there is one, flattens z, halts
	/// TweenPosition and SpringPosition on this object, and asks the surrounding grid or table to
	/// re-layout.
	/// </summary>
	protected virtual void OnDragDropStart ()
	{
        //拖动过程中禁止掉划动
        if (mDragScrollView != null)
            mDragScrollView.enabled = false;
        
		// Disable the collider so that it doesn't intercept events
		if (mButton != null)
        {
            // Only the first one found among button, 3D collider and 2D collider is disabled;
            // OnDragDropRelease re-enables them in the same order.
            mButton.isEnabled = false;
        }
		else if (mCollider != null)
        {
            mCollider.enabled = false;
        }
		else if (mCollider2D != null)
        {
            mCollider2D.enabled = false;
        }

		// Re-parent the item
		mParent = mTrans.parent;
		// The original parent and its root, grid and table are captured before reparenting, so
		// release can put the item back.
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (UIDragDropRoot.root != null)
        {
            mTrans.parent = UIDragDropRoot.root;
        }

		// Don't skew the item's z position
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

        TweenPosition tween = GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.enabled = false;
        }

        SpringPosition spring = GetComponent<SpringPosition>();
        if (spring != null)
        {
            spring.enabled = false;
        }

		// Notify the widgets that the parent has changed
		NGUITools.MarkParentAsChanged(gameObject);

		// Reposition the table and grid
		if (mTable != null)
        {
            // The re-layout lets the grid or table close the gap the lifted item left.
            mTable.repositionNow = true;
        }
		if (mGrid != null)
        {
            mGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Each mode zeroes the off-axis component before moving. The one-way modes then clamp the
    /// target between dragPosition and dropPosition, with dropPosition pushed outward by
    /// overDistance. Example for Left, with dragPosition (200, 0) and dropPosition (-100, 0): x
    /// stays between -120 and 200.
    /// </summary>
    protected virtual void OnDragDropMove(Vector2 delta)
    {
        if (restriction == Restriction.Horizontal)
        {
            delta.y = 0f;
            mTrans.localPosition += (Vector3)delta;
        }
        else if (restriction == Restriction.Vertical)
        {
            delta.x = 0f;
            mTrans.localPosition += (Vector3)delta;
        }
        else if (restriction == Restriction.Left)
        {
            delta.y = 0f;
            mTrans.localPosition += (Vector3)delta;

            // The test is on the whole vector, so a position with zero x but nonzero y still
            // clamps x.
            if (dragPosition != Vector2.zero)
            {
                if (mTrans.localPosition.x > dragPosition.x)
                {
                    Vector3 position = mTrans.localPosition;
                    position.x = dragPosition.x;
                    mTrans.localPosition = position;
                }
            }

            if (dropPosition != Vector2.zero)
            {
                if (mTrans.localPosition.x < dropPosition.x - overDistance)
                {
                    Vector3 position = mTrans.localPosition;
                    position.x = dropPosition.x - overDistance;
                    mTrans.localPosition = position;
                }
            }
        }
        else if (restriction == Restriction.Right)
        {
            delta.y = 0f;
            mTrans.localPosition += (Vector3)delta;

            if (dragPosition != Vector2.zero)
            {
                if (mTrans.localPosition.x < dragPosition.x)
                {
                    Vector3 position = mTrans.localPosition;
                    position.x = dragPosition.x;
                    mTrans.localPosition = position;
                }
            }

            if (dropPosition != Vector2.zero)
            {
                if (mTrans.localPosition.x > dropPosition.x + overDistance)
                {
                    Vector3 position = mTrans.localPosition;
                    position.x = dropPosition.x + overDistance;
                    mTrans.localPosition = position;
                }
            }
        }
        else if (restriction == Restriction.Up)
        {
            delta.x = 0f;
            mTrans.localPosition += (Vector3)delta;

            if (dragPosition != Vector2.zero)
            {
                if (mTrans.localPosition.y < dragPosition.y)
                {
                    Vector3 position = mTrans.localPosition;
                    position.y = dragPosition.y;
                    mTrans.localPosition = position;
                }
            }

            if (dropPosition != Vector2.zero)
            {
                if (mTrans.localPosition.y > dropPosition.y + overDistance)
                {
                    Vector3 position = mTrans.localPosition;
                    position.y = dropPosition.y + overDistance;
                    mTrans.localPosition = position;
                }
            }
        }
        else if (restriction == Restriction.Down)
        {
            delta.x = 0f;
            mTrans.localPosition += (Vector3)delta;

            if (dragPosition != Vector2.zero)
            {
                if (mTrans.localPosition.y > dragPosition.y)
                {
                    Vector3 position = mTrans.localPosition;
                    position.y = dragPosition.y;
                    mTrans.localPosition = position;
                }
            }

            if (dropPosition != Vector2.zero)
            {
                if (mTrans.localPosition.y < dropPosition.y - overDistance)
                {
                    Vector3 position = mTrans.localPosition;
                    position.y = dropPosition.y - overDistance;
                    mTrans.localPosition = position;
                }
            }
        }
        else
        {
            // None and PressAndHold move freely on both axes.
            mTrans.localPosition += (Vector3)delta;
        }
    }

	/// <summary>
	/// Place the target at the drop position immediately.
	/// </summary>
    public void ResetPositionImmediate()
    {
        // Cleared even when the method returns early without moving anything.
        dropFinish = false;

        if (target == null)
        {
            return;
        }

        if (dropPosition == Vector2.zero)
        {
            return;
        }

        Vector3 pos = dropPosition;
        pos.z = target.transform.localPosition.z;
        target.transform.localPosition = pos;
    }

    protected virtual void MoveToDragPosition()
    {
        if (mTrans == null)
        {
            return;
        }

        if (dragPosition == Vector2.zero)
        {
            return;
        }

        Vector3 pos = dragPosition;
        pos.z = mTrans.localPosition.z;
        // Tweens over 0.2 seconds and keeps the current z.
        mTrans.DOLocalMove(pos, 0.2f);
    }

    protected virtual void MoveToDropPosition()
    {
        if (mTrans == null)
        {
            return;
        }

        if (dropPosition == Vector2.zero)
        {
            return;
        }

        Vector3 pos = dropPosition;
        pos.z = mTrans.localPosition.z;
        mTrans.DOLocalMove(pos, 0.2f);
    }

	/// <summary>
	/// Undoes the steps of OnDragDropStart, then chooses the resting point.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
        // Re-enable the collider
        if (mButton != null)
        {
            mButton.isEnabled = true;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = true;
        }
        else if (mCollider2D != null)
        {
            mCollider2D.enabled = true;
        }

        // Is there a droppable container?
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

        // With a container, the item joins its reparentTarget or the container itself; without
        // one, it returns to the parent saved when the drag started.
        if (container != null)
		{
            // Figure out the new parent
            mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
            
            // Don't skew the item's z position
            Vector3 pos = mTrans.localPosition;
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
		else
		{
			mTrans.parent = mParent;
        }

        // Grid and table are looked up again because the parent may now be a container.
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);

        // Enable drag scroll view
        if (mDragScrollView != null)
            StartCoroutine(EnableDragScrollView());

        // Notify the widgets that the parent has changed
        NGUITools.MarkParentAsChanged(gameObject);

        // Re-enable the table
        if (mTable != null) 
        {
            mTable.repositionNow = true;
        }

        // Re-enable the grid
        if (mGrid != null) 
        {
            mGrid.repositionNow = true;
        }

        // Snap rule: anything past half the drag-to-drop distance counts as dropped. Example: with
        // dragPosition (200, 0) and dropPosition (-100, 0), a release at x 40 is 160 from
        // dragPosition, more than 150, so the target goes to dropPosition and dropFinish becomes
        // true.
        float dis = Vector3.Distance(mTrans.localPosition, dragPosition);
        float widphDis = Vector3.Distance(dragPosition, dropPosition);
        if (dis > widphDis / 2f)
        {
            MoveToDropPosition();
            dropFinish = true;
        }
        else 
        {
            MoveToDragPosition();
            dropFinish = false;
        }

        OnDragDropEnd();
    }

    public void ResetDragState()
    {
        dropFinish = false;
        MoveToDragPosition();
    }

    /// <summary>
    /// Empty hook for subclasses, called at the end of every release.
    /// </summary>
    protected virtual void OnDragDropEnd()
    {
    }

    protected IEnumerator EnableDragScrollView()
    {
        // Keeps the scroll view off until the end of the frame in which the release happened.
        yield return new WaitForEndOfFrame();
        if (mDragScrollView != null) mDragScrollView.enabled = true;
    }
	#endregion
}
