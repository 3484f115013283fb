/*
 * Keeps a scrolling list of rows on an NGUI panel while creating only enough row cells to fill the
 * clip area, and recycles them as the root transform moves. Reset builds the cells from the
 * adapter. Drags from registered UIDragItem objects move the root and build momentum. The view's
 * update and late update events drive row recycling, momentum decay, edge resistance and eased
 * animations back to a bound or onto a whole row. Row positions come from calculateTopY and
 * setLeanPosition, which subclasses may override, and the root's y rises as content scrolls up,
 * with rootOrgPos at half the clip height as its top rest point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DynamicTable
{
	/// <summary>
	/// Picks which eased animation lateUpdate plays; None leaves the root to momentum instead.
	/// </summary>
	protected enum BackState
	{
		None,
		ToTop,
		ToEnd,
		ToNearest,
		ToRow
	}
    /// <summary>
    /// 动态表格参数
    /// </summary>
    protected DynamicParams dps;
    /// <summary>
    /// Root position at the last recycle pass; onUpdate measures movement against it and onChange
    /// uses its y to tell the scroll direction.
    /// </summary>
    protected Vector3 lastPos;
    /// <summary>
    /// Root position after the first init, with y at half the clip height; it is the top rest point
    /// and the target of ToTop.
    /// </summary>
    protected Vector3 rootOrgPos;
    /// <summary>
    /// Compared with a squared distance, so the root must move more than 3 units before a recycle
    /// pass runs.
    /// </summary>
    protected static float toggleSence = 9f;
    /// <summary>
    /// Scratch vectors shared by most methods; each use overwrites them, so a value is only good
    /// until the next call that touches them.
    /// </summary>
    protected Vector3 vt1;
    protected Vector3 vt3;
    protected bool firstInit = true;
    /// <summary>
    /// Copy of the panel's clip range: y is the centre and w the height used by every limit here.
    /// </summary>
    protected Vector4 range;
    /// <summary>
    /// Root x after the first init, passed as the lean offset so the root slants around its
    /// starting x.
    /// </summary>
    protected float rootOffset;
    protected bool scrolling = false;
    protected const float BEYONG_RANGE_BACKTIME = 0.2f;
    /// <summary>
    /// Compared with squared momentum, so momentum shorter than 2 counts as stopped.
    /// </summary>
    protected const float MOMEMTUM_STOP_VALUE = 4f;
    protected const float TONEAREST_TIME = 0.2f;
    protected const float FIXED_ACCEL = 200f;
    /// <summary>
    /// Edge found by recycling: checkTop sets OnEnd when no later row exists and checkBottom sets
    /// OnTop; onUpdate clears it before each recycle pass.
    /// </summary>
    protected DragState dragState = DragState.None;
    /// <summary>
    /// Edge state taken from the root position, recomputed in every late update and exposed through
    /// State.
    /// </summary>
    protected DragState exactState = DragState.None;
    protected BackState backState = BackState.None;
    protected float backTimer = 0;
    protected float backDuration = 0.2f;
    protected float backAccel = 0;
    /// <summary>
    /// Set when momentum carries the root past an end; it raises the threshold at which momentum
    /// hands over to toNearest, and release clears it.
    /// </summary>
    protected bool bouncing = false;
    /// <summary>
    /// Start and end of the running back animation; toNearest also takes its rounding direction
    /// from their latest values.
    /// </summary>
    protected Vector3 backStartAt;
    protected Vector3 backTarget;
    public System.Action<Transform> OnScroll;
    public System.Action<DragState> OnDragEdge;
    /// <summary>
    /// Shown rows in ascending row order; recycling moves cells between the two ends instead of
    /// making new ones.
    /// </summary>
    public LinkedList<Cell> showList = new LinkedList<Cell>();
    protected bool scrollable = true;
    /// <summary>
    /// Camera-facing plane through the pressed point; drags are measured by raycasting the touch
    /// onto it.
    /// </summary>
    protected Plane mPlane;
    protected Vector3 mLastPos;
    protected bool mPressed = false;
    protected Vector3 mMomentum = Vector3.zero;
    protected bool isDrag = false;

    //构造函数
    public DynamicTable( DynamicParams pars ){
        this.dps = pars;
        // A column count of zero or less would divide by zero in rowCount, so it is forced to one.
        if( dps.ColCount <= 0 ){
            dps.ColCount = 1;
        }
        // Reset calls init on its first run, so the view events are hooked here when a root is
        // already set.
        Reset();
    }

    public int FirstIndex{
        get{
            return showList.First == null ? -1 : showList.First.Value.index;
        }
    }
    //获取前顶端的索引
    public int TopIndex{
        get{
            if( dps.root == null ) {
                return 0;
            }
            // Rows scrolled past the top, truncated: with clip height 400 and row height 100, a
            // root y of 450 gives (450 - 200) / 100 = 2.
            return (int)( (dps.root.localPosition.y - range.w * 0.5f ) / dps.rowHeight );
        }
    }
    //是否正在滑动
    public bool Scrolling{
        get{ return scrolling;}
    }

    public bool Scrollable{
        get{ return scrollable;}
        set{ scrollable = value;}
    }
    //获取当前拖动状态
    public DragState State{
        get{ return exactState;}
    }
    public bool Pressed{
        get{ return mPressed;}
    }
    //设置瀑布流位置
    protected virtual void setLeanPosition( ref Vector3 pos,float offsetX = 0){
        // x follows y so rows slant: with leanFactor 0.2, y of -100 and offset 0, x is -20; a
        // leanFactor of 0 gives a straight column shifted by the offset.
        pos.x = dps.leanFactor * pos.y + offsetX;
    }
    protected virtual void init(){
        // Runs once per instance. Removing each handler before adding it keeps a second call from
        // subscribing twice, and the root is moved so its y is half the clip height.
        firstInit = false;
        dps.view.OnUpdate -= onUpdate;
        dps.view.OnUpdate += onUpdate;
        dps.view.OnLateUpdate -= lateUpdate;
        dps.view.OnLateUpdate += lateUpdate;
        dps.root.localScale = new Vector3(1,1,1);
        range = dps.panel.clipRange;
        lastPos = dps.root.localPosition;
        lastPos.y = range.w * 0.5f;
        dps.root.localPosition = lastPos;
        rootOffset = dps.root.localPosition.x;
        rootOrgPos = lastPos;
    }

    public void ClearShowList(){
        // Empties each holder's references and drops the holder arrays before clearing the list,
        // so the next Reset builds fresh cells.
        for( LinkedListNode<Cell> node = showList.First; node != null; node = node.Next ){
        	Cell c = node.Value;
        	for( int i = 0; i < c.holders.Length; i++ ){
        		if( c.holders[i] != null ) {
	        		c.holders[i].handler = null;
	        		c.holders[i].transform = null;
	        		c.holders[i].userData = null;
	        	}
        	}
        	c.holders = null;
        }
        showList.Clear();
    }
    //反初始化内存缓存
    public virtual void Uninit(){
        // With the root null, most public methods return early afterwards; the view events are not
        // unhooked here, which Release does before calling this.
        dps.panel = null;
        dps.root = null;
        dps.view = null;
        OnScroll = null;
        OnDragEdge = null;
        showList.Clear();
    }
    public virtual void Reset(){
        if( dps.root == null) {
            return;
        }
        // Rebuilds rows from the top: the root returns to its rest point, then cells are filled
        // until a row's top falls below the clip area, reusing existing cells before adding new
        // ones.
        if( firstInit ){
            init();
        } else {
            dps.root.localPosition = rootOrgPos;
            lastPos = rootOrgPos;
        }
        SpringPosition sp = dps.root.GetComponent<SpringPosition>();
        if( sp != null ) sp.enabled = false;
        int count = Mathf.Max( showList.Count, dps.adapter.TotalCount );
        // Rows are counted rounding up, so 7 items in 3 columns make 3 rows.
        int rowCount = ( count + dps.ColCount -1 )/ dps.ColCount;

        D.Log( "Range = "+ range +"  row Count: "+ rowCount );
        float topY = range.y;
        var node = showList.First;
        for( int i = 0; i < rowCount; i++ ){
            // topY holds the previous row's top, so rows are added while that top lies inside the
            // clip span; with range.y 0, clip height 400 and row height 100, rows 0 to 5 are built
            // and row 6 stops the loop.
            if( topY <= range.y && topY >= range.y - range.w ){
                vt3.Set( 0, calculateTopY( i ), vt3.z );
                setLeanPosition( ref vt3);
                Cell c = null;
                if( node == null ){
                    showList.AddLast( new Cell() );
                    node = showList.Last;
                }
                c =  node.Value;
                if( c.holders == null ){
                    c.holders = new ItemHolder[dps.ColCount];
                }
                c.index = i;
                for( int j =0; j < dps.ColCount; j++ ){
                    int index = i*dps.ColCount + j;
                    ItemHolder h= c.holders[j];
                    if( h == null ){
                        h = new ItemHolder();
                        c.holders[j] = h;
                    }
                    // The adapter fills the holder for item row * ColCount + column; holders left
                    // without a transform are not positioned.
                    dps.adapter.ShowItem( index, ref h);
                    if( h.transform != null ) {
                        vt1 = h.transform.localPosition;
                        vt1.Set( vt3.x , vt3.y, vt1.z );
                        h.transform.localPosition = vt1;
                    }
                    vt3.x += dps.itemWidth;
                }
                topY = vt3.y;
            } else {
                D.Log( "Init break at "+ i +" topY = " + topY  );
                break;
            }
            node = node.Next;
        }

        // Cells the loop did not reach keep their old index and are refreshed through setValue.
        for( ; node != null; node = node.Next ){
            setValue( node.Value );
        }
        // Slants the root itself around its starting x.
        vt1 = dps.root.localPosition;
        setLeanPosition( ref vt1, rootOffset );
        dps.root.localPosition = vt1;
    }

    public virtual void ShowRow(int row,bool immediately = false){
        if( dps.root == null ) {
            return;
        }
        if( showList.First == null ) {
            return;
        }
        if( !dps.adapter.InitFinish ) {
            return;
        }
        row = Mathf.Clamp( row, 0, rowCount - 1 );
        
        // Immediate mode jumps so the row sits at the top edge when it is at or above the first
        // shown row, or ends at the bottom edge when at or below the last, then renumbers the
        // cells around it; otherwise a ToRow animation is started for lateUpdate to play.
        if( immediately ){
            if( row <= showList.First.Value.index ){
                float y = topLimit - calculateTopY(row );
                vt1 = dps.root.localPosition;
                vt1.y = y;
                setLeanPosition( ref vt1, rootOrgPos.x );
                dps.root.localPosition = vt1;
                lastPos = vt1;
                resetValue( row ); 
            } else if( row >= showList.Last.Value.index ){
                float y = bottomLimit - calculateTopY( row + 1 );
                vt1 = dps.root.localPosition;
                vt1.y = y;
                setLeanPosition( ref vt1, rootOrgPos.x );
                dps.root.localPosition = vt1;
                lastPos = vt1;
                // The first cell gets the row minus the shown span, so the last cell lands on the
                // requested row.
                resetValue( row- (showList.Last.Value.index - showList.First.Value.index ) );
            }
        } else {
            vt1 = dps.root.localPosition;
            vt1.y = topLimit - calculateTopY( row  );
            setLeanPosition( ref vt1, rootOffset );
            backState = BackState.ToRow;
            backTarget = vt1;
            backStartAt = dps.root.localPosition;
            backTimer = 0;
            // Duration grows with distance at 850 units per second, clamped to 0.1 to 0.6 s: 425
            // units take 0.5 s, 85 or fewer take 0.1 s.
            backDuration = Mathf.Clamp( Mathf.Abs( backStartAt.y - vt1.y ) / 850, 0.1f, 0.6f );
        }
    }
    public virtual ItemHolder[] FindRowIndexOf(int index){
        // Returns the holders of the shown cell with that row index, or null when that row is not
        // on screen.
        foreach (Cell  var in showList) {
            if( var.index == index ) {
                return var.holders;
            }
        }
        return null;
    }
    public virtual void UpdateValues(bool noReset = false){
        if( dps.root == null ) {
            return;
        }
        if( showList.First == null ){
            Reset();
            return;
        }
        if( showList.First != null && dps.root != null ) {
		    // When the clip height exceeds the shown rows or all the content, a full Reset
		    // rebuilds the cells unless noReset asks to keep them.
		    if( range.w > (showList.Count * dps.rowHeight) || range.w > totalHeight ) {
                if( !noReset ) {
			        Reset();
                    return;
                }
            }
	        // Refreshes the shown cells in place, numbering them consecutively from the first
	        // cell's index, so the scroll position does not move.
	        LinkedListNode<Cell> node = showList.First;
            int index = node.Value.index;
	        for( ; node != null; node = node.Next ){
                node.Value.index = index++;
                setValue( node.Value );
            }
            // May start a back animation if the new content height leaves the root past an end.
            checkLimit();
        }
    }

    public virtual void SpringToOrigin(){
        if( dps.root == null ) {
            return;
        }
        if( showList.First == null ){
            return;
        }
        if( !dps.adapter.InitFinish ) {
            return;
        }
    }

    protected virtual void resetValue( int startRow ){
        // Relabels cells consecutively from startRow and places them without moving the root;
        // startRow is clamped to 0 through rowCount.
        int rc = rowCount; 
        int row = Mathf.Clamp( startRow, 0, rc );
        for( LinkedListNode<Cell> node = showList.First; node != null; node = node.Next ){
             node.Value.index = row;
            ItemHolder[] hs = node.Value.holders;
            vt3.Set( 0, calculateTopY( row ), 0 );
            setLeanPosition( ref vt3, 0f );
            for( int i = 0; i < hs.Length; i++ ){
                dps.adapter.ShowItem( row*dps.ColCount + i, ref hs[i] );
                if( hs[i] != null && hs[i].transform != null ) {
                    vt1.Set( vt3.x, vt3.y, hs[i].transform.localPosition.z );
                    hs[i].transform.localPosition = vt1;
                }

                vt3.x+= dps.itemWidth;
            }
            row++;
        }
    }

    protected virtual void onUpdate(){
        scrolling = false;
        // lastPos advances even before the adapter is ready, so movement made during loading is
        // not replayed as a recycle pass later.
        if( (lastPos - dps.root.localPosition).sqrMagnitude > toggleSence ){
            if( dps.adapter.InitFinish ) {
                scrolling = true;
                dragState = DragState.None;
                onChange();
                if( OnScroll != null ) OnScroll( dps.root );
            }
            lastPos = dps.root.localPosition;
        }
    }

    protected virtual void lateUpdate(){
        // Each frame the edge state is classified first, then, in order of priority, a held press
        // reports edges, a set back animation plays, or momentum moves the root.
        exactState = DragState.None;
        if( dps.root != null ) {
            float rootTop = dps.root.localPosition.y;
            // A root y below the rest point means the list is pulled down past its top; the next
            // test means the content's bottom is above the clip area's bottom.
            if( rootTop < range.w * 0.5f ) {
                exactState = DragState.OnTop;
            } else if( rootTop - totalHeight  > - range.w * 0.5f ) {
                exactState = DragState.OnEnd;
            }
            if( mPressed ){
                // Momentum is cleared on every late update while held, so only drag motion added
                // after the last one carries into the release.
                mMomentum.Set( 0f, 0f, 0f );
                //检查是否到达边界
                float rootY = dps.root.localPosition.y;
                if( rootY < range.w * 0.5f  ) {
                    exactState = DragState.OnTop;
                    if( OnDragEdge != null ) OnDragEdge( DragState.OnTop );
                }else if( rootY - totalHeight  > - range.w * 0.5f  ) {
                    exactState = DragState.OnEnd;
                    if( OnDragEdge != null ) OnDragEdge( DragState.OnEnd);
                }
            } else if( backState != BackState.None ){
//              跳转
                backTimer += UnityEngine.Time.deltaTime;
                float progress = Mathf.Clamp01( backTimer / backDuration );
                // Ease-out curve 2p - p²: at half the duration the root has covered 75% of the
                // way.
                vt3 = Vector3.Lerp( backStartAt, backTarget, -progress*progress + 2*progress );
                setLeanPosition( ref vt3, rootOffset );
                dps.root.localPosition = vt3;
                if( progress >= 1 ){
                    // Ends the animation when in bounds, or starts a ToTop or ToEnd animation when
                    // the root finished past an end.
                    checkLimit();
                    if( backState == BackState.None ) {
                        mMomentum.Set( 0, 0, 0 );
                    }
                }
            } else {
                Transform trans = dps.root;
                float deltaTime = Time.deltaTime;
                if ( mMomentum.sqrMagnitude > MOMEMTUM_STOP_VALUE ){
                    // Momentum hands over to toNearest below a squared size of 16, or 80 while
                    // bouncing, so a bounce hands over sooner.
                    float stopSence = bouncing ? 20 : MOMEMTUM_STOP_VALUE;
                    if( mMomentum.sqrMagnitude < MOMEMTUM_STOP_VALUE*stopSence ){
                        toNearest();
                        return ;
                    }
                    float dx = 3;
                    ///检查动量是否越界
                    if( dragState == DragState.OnEnd ){
                        vt3 = trans.localPosition;
                        if( mMomentum.y > 0 &&
                            vt3.y - totalHeight >= 0 ){
                            bouncing = true;
                            mMomentum.y = calDragLimit( mMomentum.y );
                        }
                    } else if( dragState == DragState.OnTop ){
                        vt3 = trans.localPosition;
                        if( mMomentum.y < 0 &&
                            vt3.y <= 0 ){
                            bouncing = true;
                            mMomentum.y = calDragLimit( mMomentum.y );
                        }
                    }
                    // NGUI's SpringDampen returns this frame's displacement and decays mMomentum
                    // in place with strength 3.
                    vt3 = trans.localPosition + NGUIMath.SpringDampen(ref mMomentum, dx, deltaTime );
                    setLeanPosition( ref vt3,rootOffset );
                    trans.localPosition = vt3;
                
                    if( mMomentum.sqrMagnitude <= MOMEMTUM_STOP_VALUE ) {
                        toNearest();
                    }
                    // Runs a recycle pass for the movement just applied.
                    onUpdate();
                }
            }
        }
    }
    //动态表格规则是只停止在有意义的行上。该方法需要重写为自己的规则
    protected virtual bool toNearest() {
        // checkLimit runs first; snapping happens only when it finds the root in bounds, and false
        // is returned when a ToTop or ToEnd animation was started instead.
        checkLimit();
        if( backState == BackState.None ) {
            vt3 = dps.root.localPosition;
            // The sign comes from the direction of the previous back animation and biases the
            // rounding; Mathf.Sign gives 1 for zero.
            vt3.y = getCertainPositionY( vt3.y, Mathf.Sign(backStartAt.y - backTarget.y));
            backState = BackState.ToNearest;
            backTimer = 0;
            backTarget = vt3;
            // 0.2 s per 25 units, capped at 1.2 s: a 50 unit snap takes 0.4 s.
            backDuration = TONEAREST_TIME * Mathf.Clamp( Mathf.Abs(dps.root.localPosition.y - vt3.y)/25, 0, 6);
            return true;
        }
        return false;
    }

    protected virtual bool restrictPosition() {
        // Clamps at once instead of animating: above the top y is pinned to 0; past the end it is
        // pinned to the rest point when content is shorter than the clip area, else to
        // totalHeight. Returns true when it clamped, and the root is re-slanted in every case.
        if( dps.root == null || rowCount == 0 ) {
            return false;
        }
        vt3 = dps.root.localPosition;
        //超过头部
        if( vt3.y < 0) {
            vt3.y = 0;
            setLeanPosition( ref vt3, rootOffset );
            dps.root.localPosition = vt3;
            mMomentum.Set(0,0,0);
            D.Log( "Restrict A" );
            return true;
        }
        //超过尾部
        if( vt3.y - totalHeight > 0 && vt3.y > range.w/2 ) {
            if( range.w > totalHeight ) {
                vt3.y = rootOrgPos.y;
            } else {
                vt3.y = totalHeight;
            }
            setLeanPosition( ref vt3, rootOffset );
            dps.root.localPosition = vt3;
            mMomentum.Set(0,0,0);
            D.Log( "Restrict B" );
            return true;
        }
        setLeanPosition( ref vt3,rootOffset );
        dps.root.localPosition = vt3;
        return false;
    }
    protected float topLimit {
        // Top and bottom edges of the clip area in panel space; with centre 0 and height 400 they
        // are 200 and -200.
        get{ return range.y + range.w *0.5f; }
    }
    protected float bottomLimit {
        get{ return range.y - range.w *0.5f; }
    }
    protected virtual float totalHeight{
        get { return dps.rowHeight * rowCount;}
    }
    protected int rowCount{
        // Rows needed for all items, rounded up: 10 items in 3 columns give 4.
        get { return (dps.adapter.TotalCount + dps.ColCount - 1 )/dps.ColCount;}
    }
    protected virtual void checkTop( float rootTop ){
        //checkTop
        for( int i = 0; i < rowCount; i++){
            LinkedListNode<Cell> fn = showList.First;
            if( fn == null ) break;
            Cell first = fn.Value;
            float cellTop = rootTop + calculateTopY( first.index ) - dps.rowHeight;
            if( cellTop > topLimit ){
                showList.RemoveFirst();
                LinkedListNode<Cell> ln = showList.Last;
                // When the last cell is already the final row, the cell is put back and OnEnd is
                // recorded, so the list stays whole.
                if( ln == null || ln.Value.index >= rowCount -1) {
                    showList.AddFirst( first );
                    dragState = DragState.OnEnd; //暂时有一边空了，不能进行checkBottom
                    break;
                }
                Cell last = ln.Value;
                first.index = last.index + 1;
                first = setValue( first );
                showList.AddLast( first );
            }else{ break;}   
        }
    }

    protected virtual void checkBottom( float rootTop ){
        // While the last cell's top is below the clip bottom, it moves to the front as the
        // previous row; once row 0 is shown the cell is put back and OnTop is recorded.
        for( int i = 0; i < rowCount; i++ ){
            LinkedListNode<Cell> ln = showList.Last;
            if( ln == null ) break;
            Cell last = ln.Value;
            float cellTop= rootTop + calculateTopY( last.index );
            if( cellTop < bottomLimit ){
                showList.RemoveLast();
                LinkedListNode<Cell> fn = showList.First;
                if( fn == null || fn.Value.index <= 0 ) {
                    showList.AddLast( last );
                    dragState = DragState.OnTop;
                    break;
                }
                Cell first = fn.Value;
                last.index = first.index - 1;
                last = setValue( last );
                showList.AddFirst( last );
            } else {
                break;
            }
        }
    }
    protected virtual void onChange(){
        if( showList.Last == null ) return ;
        // Reloads the clip range, then compares with lastPos, which onUpdate updates only after
        // this returns, to choose which end to recycle.
        range = dps.panel.clipRange;
        vt1 = dps.root.localPosition;
        float topY = vt1.y;
        if( vt1.y > lastPos.y ){
            checkTop( topY );
        } else {
            checkBottom( topY );
        }
    }

    protected virtual Cell setValue( Cell c ){
        // Each column goes to its row's y with a slanted x offset by the column width, keeps its
        // holder's z, and shows item c.index * ColCount + column.
        for( int i = 0; i < dps.ColCount; i++ ) {
            ItemHolder hd =  c.holders[i];
            bool wasActive = false;
            if( hd != null && hd.transform != null ) {
                vt3 = hd.transform.localPosition;
                wasActive = true;
            }
            // When a holder had no transform, vt3 keeps its last value for z until the new
            // transform's own z is taken after ShowItem.
            vt3.y = calculateTopY( c.index );
            setLeanPosition( ref vt3, i * dps.itemWidth );
            int index = c.index*dps.ColCount+i;
            dps.adapter.ShowItem( index, ref hd );
            if( hd != null && hd.transform != null ) {
                if( !wasActive ) vt3.z = hd.transform.localPosition.z;
                hd.transform.localPosition = vt3;
            }
        }
        return c;
    }

    protected virtual void fixPosition( LinkedListNode<Cell> start ){
        // Re-places every holder from start to the list's end through calculateTopY, so rows
        // follow row offsets that change over time; every holder here must have a transform.
        for( var node = start; node != null; node = node.Next ){
            int i = 0;
            foreach( ItemHolder holder in node.Value.holders ) {
                vt1 = holder.transform.localPosition;
                vt1.y = calculateTopY( node.Value.index );
                setLeanPosition( ref vt1, i * dps.itemWidth );
                holder.transform.localPosition = vt1;
                i++;
            }
        }
    }
    protected virtual float getCertainPositionY( float rootY, float sign = 1 ){
        // Snaps a root y to the rest point plus whole rows, with sign shifting the rounding by
        // half a row: with clip height 400, row height 100 and y 430, sign 1 gives round(2.8) = 3
        // rows, so 500, while sign -1 gives round(1.8) = 2, so 400.
        return 0.5f * range.w + dps.rowHeight * (Mathf.Round((rootY - 0.5f * range.w)/dps.rowHeight + sign*0.5f));
    }

    public virtual void Release(bool clear = false) {
        // Unhooks the view events and callbacks, then Uninit drops the references, after which
        // root-guarded methods return early.
        if( dps.view != null ){
            dps.view.OnUpdate -= onUpdate;
            dps.view.OnLateUpdate -= lateUpdate;
        }

        OnDragEdge = null;
        OnScroll = null;
        if( clear && showList != null ) {
            showList.Clear();
        }
        lastPos.Set( 0, 0,0);

        Uninit();
    }
	protected virtual float calculateTopY(int rowIndex, object pams = null ) {
		// Row tops in root space step down by rowHeight from 0, so row 3 at height 100 sits at
		// -300; every layout and limit method goes through this.
		return -rowIndex * dps.rowHeight;
	}
    #region drag

    public void RegisterDragItem( UIDragItem di ){
        // Sends the item's drag and press events to this table, so touching the item scrolls the
        // list.
        di.DelegateOnly = true;
        di.AcOnDrag += onItemDrag;
        di.AcOnPress += onItemPressed;
    }

    public void UnRegisterDragItem( UIDragItem di ) {
        di.DelegateOnly = false;
        di.AcOnDrag -= onItemDrag;
        di.AcOnPress -= onItemPressed;
        di.AcLateUpdate -= onItemLateUpdate;
    }

    protected virtual void onItemLateUpdate( UIDragItem di ){

    }
    protected virtual void onItemDrag( Vector2 delta, UIDragItem di ) {
        if( !scrollable ) {
            mMomentum.Set( 0, 0, 0 );
            return;
        }
        // The touch is raycast onto the press plane and the move since the last point becomes the
        // offset; with no hit the drag is ignored.
        Ray ray = UICamera.currentCamera.ScreenPointToRay((Vector3) UICamera.currentTouch.pos);
        float dist = 0f;

        Transform trans = dps.root;
        if (mPlane.Raycast(ray, out dist))
        {
            Vector3 currentPos = ray.GetPoint(dist);
            Vector3 offset = currentPos - mLastPos;
            mLastPos = currentPos;

            if (offset.x != 0f || offset.y != 0f)
            {
                // Turns the world offset into root-local units by applying the item's scale and
                // undoing the root's world scale.
                offset = trans.InverseTransformDirection(offset);
                offset.Scale( di.scale );
                vt1 = trans.lossyScale;
                vt1.Set( 1 / vt1.x, 1 / vt1.y, 1 / vt1.z );
                offset.Scale( vt1 );
                // Vertical movement is shrunk near the ends by calDragLimit.
                offset.y = calDragLimit( offset.y );
            }

            // Blends 67% of the way toward the momentum plus 5% of the offset times
            // momentumAmount.
            mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.05f * di.momentumAmount), 0.67f);

            //粘滞拖动
            vt3 = trans.localPosition + offset;
            // x is overwritten by the lean rule, so horizontal drag does not move the list.
            setLeanPosition( ref vt3,rootOffset );
            trans.localPosition = vt3;
            onUpdate();
            isDrag = true;
        }
    }

    protected virtual void onItemPressed( bool pressed, UIDragItem di ) {
        // Press stores the hit point and a camera-facing plane through it for onItemDrag. Release
        // snaps to a row when a drag ended with little momentum, or else runs checkLimit and
        // leaves any remaining momentum to lateUpdate.
        if( pressed ){
            isDrag = false;
            mLastPos = UICamera.lastHit.point;
            Transform trans = UICamera.currentCamera.transform;
            mPlane = new Plane(trans.rotation * Vector3.back, mLastPos);
            mPressed = true;
            mMomentum.Set( 0, 0,0 );
        } else {
            if( dps.root == null ) {
                return;
            }
            mPressed = false;
            if( mMomentum.sqrMagnitude <= MOMEMTUM_STOP_VALUE && isDrag ){
                toNearest();
            } else {
                checkLimit();
            }
            bouncing = false;
            // After a drag released while at an edge, listeners get None.
            if( isDrag && exactState != DragState.None ){
                if( OnDragEdge != null ) OnDragEdge( DragState.None );
            }
            isDrag = false; 
        }
    }
    protected virtual void checkLimit(){
        vt3 = dps.root.localPosition;
        // With clip height 400 and content 1000, the end is passed above y 800 and ToEnd targets
        // 200 + 600 = 800; backStartAt is set in every branch.
        if( vt3.y < range.w*0.5f || range.w > totalHeight ){ //回到顶部
            backState = BackState.ToTop;
			backTarget = rootOrgPos; 
			backTimer = 0;
			backDuration = TONEAREST_TIME;
            mMomentum.Set( 0,0,0 );
        } else if( vt3.y > -range.w *0.5f + totalHeight ){//到达末端
			backState = BackState.ToEnd;
			backTarget = rootOrgPos + new Vector3( 0, totalHeight - range.w, 0);
			backTimer = 0;
			backDuration = TONEAREST_TIME;
            mMomentum.Set( 0,0,0 );
        } else {
            backState = BackState.None;
        }
        backStartAt = dps.root.localPosition;
    }

    protected virtual float calDragLimit( float yOffset ){
        // Scales a drag step by the distance left to the end it moves toward. Upward steps keep
        // ((totalHeight - y) / clip height) * 0.5, so with content 1000, clip 400 and y 900 they
        // keep 12.5%; downward steps keep y / clip height / 2, in full only from y at twice the
        // clip height; zero stays zero.
        vt1 = dps.root.localPosition;
        if( yOffset > 0 ){
            return Mathf.Lerp( 0, yOffset, Mathf.Clamp01(( totalHeight - vt1.y ) / range.w *0.5f  ));
        } else if( yOffset < 0 ){
            return Mathf.Lerp( 0, yOffset, Mathf.Clamp01( vt1.y / range.w / 2 ));
        }
        return 0;
    }
    #endregion
}
