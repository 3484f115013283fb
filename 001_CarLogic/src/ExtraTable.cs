/*
 * Extends the row table with one animated gap of extraHeight inserted below a shown row, where
 * extra content can be placed. AddExtra picks the row and starts expansion, and RemoveExtra starts
 * collapse. Each hooks a per-frame step onto the view's update event that grows or shrinks
 * curHeight over Duration, re-places rows through fixPosition and slides the root by eOffset.
 * While exIndex is set, later rows shift down by curHeight, totalHeight counts the gap and row
 * snapping treats the gap as its own stop. Scrolling is off during both animations and restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shown row: index is its row number and holders has one slot per column.
/// </summary>
public class Cell{
    public ItemHolder[] holders;
    public int index;
}

/// <summary>
/// Slot the adapter fills for one item; the table positions its transform.
/// </summary>
public class ItemHolder
{
    public Transform transform;
    public UIHandler handler;
    public object userData;
}
public class ExtraTable : DynamicTable
{
    public enum TableState{
        NONE,
        EXPENDING,
        EXPENDED,
        COLLAPSING
    }

    protected float extraHeight;
    /// <summary>
    /// Node of the row the gap follows; it is non-null while a gap exists, and that blocks further
    /// AddExtra calls.
    /// </summary>
    private LinkedListNode<Cell> buf;
    private float curHeight = 0f;
    /// <summary>
    /// Gap height reached by expansion; collapse shrinks from it.
    /// </summary>
    private float expdHeight = 0f;

    private Vector3 vt = Vector3.zero;
    private const float min = 0.5f;
    private float eTime;
    /// <summary>
    /// Root y shift that keeps the row and its gap inside the clip area, or zero when none is
    /// needed.
    /// </summary>
    private float eOffset;
    private bool checkFlag;
    private TableState state;
    private Vector3 exStartPos = Vector3.zero;
    /// <summary>
    /// Row the gap follows, or -1; row layout and total height change only while it is set.
    /// </summary>
    private int exIndex = -1;

    private bool exStartScrollable = true;

    public System.Action OnExpendEnd;
    public System.Action OnCollapseEnd;

    public float Duration = 0.2f;


    public ExtraTable( DynamicParams pars ) : base(pars) {
    }
    private static Vector3 vzero = Vector3.zero;

    private void startExpend( LinkedListNode<Cell> node ){
        // Stops scrolling, momentum and any back animation so only the expansion moves the root.
        buf = node;
        curHeight = 0;
        dps.view.OnUpdate += onExpend;
        eTime = 0;
        eOffset = 0;
        exStartPos.Set( 0, 0,0 );
        state = TableState.EXPENDING;
        exStartScrollable = Scrollable;
        Scrollable = false;
        backState = BackState.None;
        mMomentum.Set( 0, 0,0 );
        checkTargetPosition( buf.Value,extraHeight );
    }

    public override void Uninit () {
        base.Uninit ();
        if( buf != null ){
            buf = null;
        }
        OnExpendEnd = null;
        OnCollapseEnd = null;
    }
    private void checkTargetPosition( Cell target, float exHeight ){
        if( target == null || dps.root == null ) {
            return;
        }
        exStartPos = dps.root.localPosition;
        float topPos = topLimit - calculateTopY( target.index );
        // Root y that puts the gap's bottom at the clip bottom; the root is clamped between this
        // and the one that puts the row at the top. With clip 400 centred on 0, row height 100,
        // row 3 and a gap of 150, the bounds are 350 and 500, so a root at 200 gets an eOffset of
        // 150.
        float btmPos = bottomLimit - calculateTopY( target.index ) + dps.rowHeight + exHeight;
        vt = exStartPos;
        vt.y = Mathf.Clamp( vt.y, btmPos, topPos );
        if( vt.y != exStartPos.y ) {
            eOffset = vt.y - exStartPos.y;
        }
    }

    protected virtual void onExpend( ){
        if( buf == null ){
            endExpend();
            return;
        }
        eTime += Time.deltaTime;
        if( eTime <= Duration ) {

            float progress = Mathf.Clamp01( eTime / Duration );
            // The gap grows linearly and only rows below the gap's row are re-placed.
            expdHeight = curHeight = Mathf.Lerp( 0, extraHeight, progress );
            var node = buf.Next;
            fixPosition( node );
            if( eOffset != 0 ) {
                vt = exStartPos;
                vt.y += Mathf.Lerp( 0, eOffset, progress );
                setLeanPosition( ref vt, rootOffset );
                dps.root.localPosition = vt;
            }
        } else {
            endExpend();
        }
    }
    protected virtual void endExpend(){
        state = TableState.EXPENDED;
        dps.view.OnUpdate -= onExpend;
        if( OnExpendEnd != null ) {
            OnExpendEnd();
        }
        curHeight = extraHeight;
        Scrollable = exStartScrollable;
        if( eOffset != 0 ) {
            vt = exStartPos;
            vt.y += eOffset;
            setLeanPosition( ref vt, rootOffset );
            dps.root.localPosition = vt;
        }
        fixPosition( buf );
    }
    protected virtual void onCollapse( ){
        if( buf == null ){
            endCollapse();
            return;
        }
        eTime += Time.deltaTime;
        if( eTime <= Duration ) {
            // Collapse time scales with the height reached: with Duration 0.2, a gap expanded to
            // 30 of 60 closes in 0.1 s.
            float progress = Mathf.Clamp01( eTime / (Duration * expdHeight/extraHeight) );
            curHeight = Mathf.Lerp( expdHeight, 0, progress );
            fixPosition( showList.First );
            if( eOffset != 0 ) {
                vt = exStartPos;
                vt.y += Mathf.Lerp( eOffset, 0, progress );
                setLeanPosition( ref vt, rootOffset );
                dps.root.localPosition = vt;
            }
        } else{
            endCollapse();
        }
    }
    protected virtual void endCollapse(){
        // Clears the gap, puts the root back at its start when it was shifted, then recycles at
        // both ends and snaps to a row.
        exIndex =-1;
        state = TableState.NONE;
        fixPosition( showList.First );
        mMomentum.Set( 0, 0,0 );
        dps.view.OnUpdate -= onCollapse;
        buf = null;
        if( OnCollapseEnd != null ){
            OnCollapseEnd();
        }
        if( eOffset != 0 ) {
            dps.root.localPosition = exStartPos;
        }
        Scrollable = exStartScrollable;

        float rootY = dps.root.localPosition.y;
        checkTop( rootY  );
        checkBottom( rootY );

        toNearest();
    }

    public bool AddExtra( int afterIndex, float height, out Vector3 position ){
        // Returns false when a gap already exists, there is no root, or the row is not shown.
        // position gets the row's bottom edge in root space with lean x, e.g. -400 for row 3 at
        // height 100.
        position = vzero;
        if( buf != null || dps.root == null ){
            return false;
        }
        extraHeight = height;
        for( LinkedListNode<Cell> node = showList.First; node != null; node = node.Next ){
            if( node.Value.index == afterIndex ){
                exIndex = afterIndex;
                startExpend( node );
                break;
            }
        }
        if( buf == null ) {
            return false;
        }
        position.y = calculateTopY( buf.Value.index ) - dps.rowHeight;
        setLeanPosition( ref position );
        return true;
    }

    public void RemoveExtra( ){
        if( buf == null ){
            return;
        }
        dps.view.OnUpdate += onCollapse;
        eTime = 0;
        // While still expanding, exStartScrollable already holds the value saved by startExpend
        // and is kept.
        if( state != TableState.EXPENDING ) {
            exStartScrollable = Scrollable;
        }
        state = TableState.COLLAPSING;
        Scrollable = false;
    }

    protected override void onUpdate ()
    {
        checkFlag = false;
        if( buf == null ){
            checkFlag = true;
        }
        base.onUpdate ();
    }

    protected override float calculateTopY (int rowIndex, object pams = null)
    {
        // Rows after the gap move down by the current gap height.
        if (exIndex >= 0 && rowIndex > exIndex) {
            return  base.calculateTopY (rowIndex, pams) - curHeight;
        }
        return base.calculateTopY (rowIndex, pams);
    }

    protected override float totalHeight {
        get {
            if ( exIndex >= 0 ) {
                return base.totalHeight + extraHeight;
            }
            return base.totalHeight;
        }
    }

    protected override float getCertainPositionY (float rootY, float sign = 1)
    {
        if( exIndex < 0 ) {
            return base.getCertainPositionY (rootY, sign);
        }
        //以个数足够6为例
        int tmp = Mathf.RoundToInt( (rootY - 0.5f*range.w)/dps.rowHeight + sign*0.5f);
        if( tmp < exIndex ) {
            return base.getCertainPositionY (rootY, sign);
        }
        //如果在expend上
        else if( tmp == exIndex ) {
            return 0.5f * range.w - calculateTopY (exIndex); 
        }
        //展开的小于半行，不对
        float dy = (rootY - range.w * 0.5f - (exIndex+1)*dps.rowHeight)/extraHeight;
        //理想情况 rootTop == -(exIndex+1)*dps.rowHeight;相切时调到exIndex的位置
        if( dy <= 0.5f ) {
            return 0.5f * range.w - calculateTopY (exIndex);
        } else if(dy <= 1){ //时调到exIndex+1的位置
            return 0.5f * range.w - calculateTopY (exIndex + 1);
        }
        // 调到 > -(exIndex+1)*dps.rowHeight
            return 0.5f * range.w +  dps.rowHeight * (Mathf.Round((rootY - 0.5f * range.w - extraHeight)/dps.rowHeight + sign*0.5f)) + extraHeight;

    }

}
