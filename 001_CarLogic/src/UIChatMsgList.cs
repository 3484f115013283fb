/*
 * Keeps an ordered list of chat message widgets inside a clipped scroll panel and lays them out
 * from top to bottom. Callers Add messages and then call UpdateUI. UpdateUI stacks the widgets
 * with a 10-unit gap, totals their height, scrolls to the bottom unless the view is locked, and
 * activates only the widgets near the visible area. Init hooks the drag and clip-move events and
 * clears the list; Clear hands each widget to ChatMsgGameObjectPool. Starting a drag locks
 * auto-scroll. Finishing a drag at the bottom, or calling JumpToBottom, unlocks it and runs the
 * drag-bottom callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天消息列表处理的类
/// </summary>
public class UIChatMsgList : MonoBehaviour
{
	#region 变量与常量定义

	[SerializeField]
	protected Transform msgListParent;

	[SerializeField]
	protected UIScrollBar msgScrollBar;


	[SerializeField]
	protected UIPanel msgPanel;

	[SerializeField]
	protected UIScrollView msgScrollView;

	protected System.Action _dragBottomCallback;
	public UIPanel MsgPanel
	{
		get { return msgPanel; }
	}
	public bool IsLockScrollView
	{
		get { return _isLockScrollView; }
	}

	public bool WillLockScrollView
	{
		set { _willLockScrollView = value; }
		get { return _willLockScrollView; }
	}
	//存储的聊天消息列表
	protected LinkedList<UIChatMsg> msgList = new LinkedList<UIChatMsg>();
	/// <summary>
	/// Sum of widget heights plus the gaps between them. UpdateUI sets it, and the bottom and
	/// scroll calculations read it.
	/// </summary>
	protected float _allMsgsHeight = 0;//所有消息高度

	protected bool _isLockScrollView = false;//聊天消息列表已被锁住，不能自动滚动
	protected bool _willLockScrollView = false;//即将锁住聊天消息列表，要等滚动到底部时才可锁住
	#endregion
	#region UI内部方法
	public void Init()
	{
		msgScrollView.onDragStarted -= DragStart;
		msgPanel.onClipMove -= dragMove;
        msgScrollView.onDragFinished -= dragFinish;
		msgScrollView.onDragStarted += DragStart;
		msgPanel.onClipMove += dragMove;
        msgScrollView.onDragFinished += dragFinish;
        Clear();		
	}

	#endregion
	#region 接口方法



	public void Add(UIChatMsg msg)
	{
		if (msg == null)
			return;
		lock (msgList)
		{
			addMsg(msg);
		}
	}

	public void DelMsg(UIChatMsg chatMsg)
	{
		if (msgList == null)
			return;
		if (chatMsg == null)
			return;
		lock (msgList)
		{
			// Only removes the entry from the list; the widget is repositioned only by the next
			// UpdateUI.
			if (msgList.Contains(chatMsg))
			{
				msgList.Remove(chatMsg);
			}
		}
	}

	public void Clear()
	{
		if (msgList != null)
		{
			for (LinkedListNode<UIChatMsg> iter = msgList.First; iter != null; iter = iter.Next)
			{
				Singleton<ChatMsgGameObjectPool>.Instance.DespawnMsg(iter.Value);
			}
			msgList.Clear();
		}
		_allMsgsHeight = 0;
		_willLockScrollView = false;
		_isLockScrollView = false;
		// Moves the panel to y 0 and shifts the clip offset to match.
		setPanelPos(0);

		// Stops any running spring so it cannot move the panel away after the reset.
		msgScrollView.DisableSpring();
		SpringPosition sp = msgPanel.GetComponent<SpringPosition>();
		if(sp) sp.enabled = false;
	}

    public void UpdateUI()
    {
        lock (msgList)
        {
            float itemSpace = 10f;
            _allMsgsHeight = 0;
            LinkedList<UIChatMsg>.Enumerator iter = msgList.GetEnumerator();
            while (iter.MoveNext())
            {
                UIChatMsg chatMsg = iter.Current;
                if (chatMsg == null) continue;
                Vector3 pos = Vector3.zero;
                if (chatMsg.AnchorSide == UIChatMsg.MsgAnchorSide.LEFT_SIDE)
                {
                    pos = new Vector3(0, -_allMsgsHeight, 0);
                }
                else if (chatMsg.AnchorSide == UIChatMsg.MsgAnchorSide.RIGHT_SIDE)
                {
                    // Right-anchored widgets get an x equal to the clip region's width, its z
                    // component.
                    pos = new Vector3(msgPanel.finalClipRegion.z, -_allMsgsHeight, 0);
                }
                chatMsg.gameObject.SetActive(false);//铁定是要隐藏任何UI对象，要不然目标的边界框判断会错误
                chatMsg.transform.SetParent(msgListParent, false);
                chatMsg.transform.localPosition = pos;
                // For example, heights of 40 and 60 give y positions of 0 and -50. The running
                // total reaches 120, and the trailing gap is removed below, leaving 110.
                _allMsgsHeight += chatMsg.Size.y + itemSpace;
            }
            _allMsgsHeight = Mathf.Max(0, _allMsgsHeight - itemSpace);
            adjustScrollView();
            // Every widget was just hidden, so dragMove reactivates only the ones in view.
            dragMove(MsgPanel);
        }
    }

	public void JumpToBottom()
	{
        setPanelPosToBottom();
		CancleLockScrollView();
	}

    public void SetDragBottomCallback(System.Action callback) {
        _dragBottomCallback = callback;
    }
	public void UpdateAllName(int playerID, string name)
	{
		LinkedList<UIChatMsg>.Enumerator iter = msgList.GetEnumerator();
		while (iter.MoveNext())
		{
			if (playerID != iter.Current.MsgDefine.m_PlayerId)
				continue;
			iter.Current.RefreshData(UIChatMsg.MsgRefreshType.TYPE_NAME);
		}
	}
	#endregion

	#region 接口内部方法

	#region 调整界面内部方法
    protected void setPanelPosToBottom()
    {
        msgScrollView.DisableSpring();
		float viewHeight = msgPanel.finalClipRegion.w;
        if (_allMsgsHeight > viewHeight)
        {
            // For example, with a view of 300, content of 500 and softness y of 4: y = 300 - 500 -
            // 6 - 1 = -207, so the panel moves to 207.
            float y = viewHeight - _allMsgsHeight - msgPanel.clipSoftness.y * 1.5f - 1;
            setPanelPos(-y);
        }
        else
        {
            // Content shorter than the view sits at the top, shifted by half the softness plus
            // one.
            float y = -msgPanel.clipSoftness.y * 0.5f - 1;
            setPanelPos(y);
        }
    }

	protected void setPanelPos(float y)
	{
		Vector3 pt = msgPanel.transform.localPosition;
		Vector3 pos = new Vector3(pt.x, y, pt.z);
		msgPanel.transform.localPosition = pos;

		// The clip offset moves opposite to the panel, so the clipped window keeps its place while
		// the content shifts.
		Vector3 cpt = pos - pt;
		Vector2 clipOffset = msgPanel.clipOffset;
		clipOffset.y -= cpt.y;
		msgPanel.clipOffset = clipOffset;
	}
	/// <summary>
	/// 从最下面开始、指定消息条数总共占用了面板的高度，
	/// </summary>
	/// <param name="msgNumber">指定的条数</param>
	/// <param name="reverse">顺序排序类别(ture倒叙;false:正序)</param>
	/// <param name="ignoreId">忽略哪个类型</param>
	/// <returns> 消息占用面板高度</returns>
	protected int getMsgsHeight(int msgNumber, bool reverse = true, int ignoreId = -1)
	{
		float height = 0;
		int number = 0;
		LinkedListNode<UIChatMsg> iter = null;
		if (reverse)
			iter = msgList.Last;
		else
			iter = msgList.First;
		float preHeight = 0;
		// In reverse mode, each widget's height is added as soon as it is visited. In forward
		// mode, a height is added only when the next widget is visited, so the last visited height
		// is left out. Widgets from ignoreId still add their height but do not count toward
		// msgNumber. The result is rounded to the nearest int.
		while (number < msgNumber)
		{
			if (iter == null)
				break;
			if (reverse == false)
				height += preHeight;
			preHeight = iter.Value.Size.y;
			if (reverse == true)
				height += preHeight;
			if (iter.Value.MsgDefine.m_PlayerId != ignoreId)
				number++;
			if (reverse)
				iter = iter.Previous;
			else
				iter = iter.Next;
		}
		return (int)(height + 0.5f);
	}

	#endregion
    #region 聊天列表操作
    protected void addMsg(UIChatMsg msg)
    {
        if (msg != null)
        {
            msgList.AddLast(msg);
        }
    }
    /// <summary>
    /// A pending lock becomes a real lock only if the view is off the bottom when the layout
    /// changes. A locked view keeps its position.
    /// </summary>
    protected void adjustScrollView()
    {
        //判定是否需要还没显示的时候 已经搜回到底部
        if (_willLockScrollView && !isListBottom())
        {
            _isLockScrollView = true;
        }
        //如果被锁住了，就不滚动
        if (_isLockScrollView)
            return;
        setPanelPosToBottom();
    }
    //是否到了最底部
    protected bool isListBottom()
    {
		// For example, with content of 500, panel y of 207, a view of 300 and softness of 4: 293 ≤
		// 296, so the list counts as at the bottom.
		float panelPosY = _allMsgsHeight - msgPanel.transform.localPosition.y;
        if (panelPosY <= msgPanel.finalClipRegion.w - msgPanel.clipSoftness.y * 1)
            return true;
        return false;
    }
    //开始拖拽
    protected void DragStart()
    {
        // Any drag locks auto-scroll at once and cancels any pending lock.
        _willLockScrollView = false;
        _isLockScrollView = true;
    }
    protected void dragMove(UIPanel panel)
    {
        for (LinkedListNode<UIChatMsg> iterMsg = msgList.First; iterMsg != null; iterMsg = iterMsg.Next)
        {
            // activeSelf is changed only when it differs from the wanted state.
            if (inView(iterMsg.Value.transform.localPosition))
            {
                if (!iterMsg.Value.gameObject.activeSelf)
                    iterMsg.Value.gameObject.SetActive(true);
            }
            else
            {
                if (iterMsg.Value.gameObject.activeSelf)
                    iterMsg.Value.gameObject.SetActive(false);
            }
        }
    }
    protected void dragFinish()
    {
        // The lock lifts only if the drag ended at the bottom.
        if(isListBottom())
            CancleLockScrollView();
    }
	public void CancleLockScrollView()
	{
		_willLockScrollView = false;
		_isLockScrollView = false;
		// The drag-bottom callback runs on every unlock, including the one from JumpToBottom.
		if (_dragBottomCallback != null)
		{
			_dragBottomCallback();
		}
	}
    protected bool inView(Vector3 msgPos)
    {
		Vector3 p = msgPanel.transform.localPosition;
		float y = msgPanel.finalClipRegion.w;
		// pos is the widget's depth below the panel. The widget counts as visible from half a view
		// above up to one view height plus 100 below. For example, with a view of 300, panel y of
		// 200 and a widget at -250, pos is 50, which lies inside (-150, 400).
		float pos = -(p.y + msgPos.y);
		if (pos > -y * 0.5 && pos < y + 100)
		{
			return true;
		}
		return false;
	}
    #endregion
	#endregion
}
