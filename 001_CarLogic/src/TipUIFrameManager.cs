/*
 * Routes friend, friend-request and hut invitations to pop-ups. PVP invites go to
 * PvpInvitationAlert or the Cupid invite panel. Friend requests and hut invites become TipUIFrame
 * objects that wait in a queue and are shown in one of four screen slots tracked by UImark. Each
 * shown frame slides in, stays a fixed time, slides out, is released and frees its slot, and the
 * next queued frame takes the lowest free slot. Init must run first because it creates the slots.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弹出框界面管理者
/// </summary>
public class TipUIFrameManager : Singleton<TipUIFrameManager>, IInit
{
    /// <summary>
    /// 最大弹框数目，不得超过4
    /// </summary>
    private const int MaxNum = 4;

    /// <summary>
    /// 设置时间
    /// </summary>
    private const float holdTime = 7.0f;
    /// <summary>
    /// 运动时间
    /// </summary>
    private const float horizontalTime = 0.5f;
    
    /// <summary>
    /// 显示的Y起始位置
    /// </summary>
    private float Y_START = -0.325f;
    /// <summary>
    /// X轴偏移量
    /// </summary>
    private float X_OFFECT = 0.98f;
    /// <summary>
    /// Y轴偏移量
    /// </summary>
    private float Y_OFFECT = 0.3f;
    /// <summary>
    /// Z轴偏移量
    /// </summary>
    private float Z_OFFECT = -300.0f;
    
    /// <summary>
    /// 处于显示队列
    /// </summary>
    Queue<TipUIFrame> UIQueue = new Queue<TipUIFrame>();
    /// <summary>
    /// 标记占用状态
    /// </summary>
    List<bool> UImark = new List<bool>();

    /// <summary>
    /// Replaces the field defaults: slots start at y 0, slide 521 units sideways and stack 12% of
    /// the screen height apart. Each call appends another MaxNum entries to UImark.
    /// </summary>
    public void Init()
    {
        Y_START = 0.0f;
        X_OFFECT = 521;
        Y_OFFECT = Screen.height * 0.12f;
        
        for (int i = 0; i < MaxNum; i++)
        {
            UImark.Add(false);
        }

    }
    /// <summary>
    /// 标记占用状态
    /// </summary>
    public List<bool> UIMark{
        get{
            return UImark;
        }
    }
    public void RegisterFriendAction()
    {
        // Removing before adding keeps the handler subscribed once, however often this is called.
        FriendAction.Instance.onReceiveInvite -= receiveInvite;
        FriendAction.Instance.onReceiveInvite += receiveInvite;
    }
    
    public void RegisterFriendApplyAction()
    {
        FriendAction.Instance.onReceiveQuestApplyAddFriend -= receiveFriendApply;
        FriendAction.Instance.onReceiveQuestApplyAddFriend += receiveFriendApply;
    }
	//小屋邀请
	public void RegisterHouseInvite()
    {
        HouseReceive.Instance.delegateOfResponseGetInvitedOK -= receiveHouseInvited;
        HouseReceive.Instance.delegateOfResponseGetInvitedOK += receiveHouseInvited;
    }
    #region FriendAction的接口
    public void receiveInvite(int playerId, string playerName, string password, string roomInfo, FriendListType source,int noblelevel, int nobleGrade, 
		int vipLevel, string avatar, int vipRank, int glamourRank, int hotRank, int playerSex)
    {
        // Cupid invites go to the Cupid panel with the parsed room data instead of the pop-up. The
        // same four-part roomInfo rule applies, and a short string drops the invite.
        if (TheLoveOfCupidControl.Instance != null && source == FriendListType.CupidNewInvite)
        {
            PvpInvitationAlert alert = new PvpInvitationAlert();
            string[] infos = roomInfo.Split('_');
            if (infos.Length < 4) return;
            int roomId = int.Parse(infos[0]);
            RoomMode roomMode = (RoomMode)int.Parse(infos[1]);
            GameMode gameMode = (GameMode)int.Parse(infos[2]);
            RoomChannel _roomRoomChannel = (RoomChannel)int.Parse(infos[3]);
            alert.SetDataForNewCupid(playerId, playerName, password, roomId, roomMode, gameMode, _roomRoomChannel, source,noblelevel, nobleGrade,vipLevel, avatar,vipRank,glamourRank,hotRank,playerSex);
            TheLoveOfCupidControl.Instance.inviteCtrl.Show(alert);
        }
        else
            PvpInvitationAlert.PopUp(playerId, playerName, password, roomInfo, source,noblelevel, nobleGrade);
    }

    public void receiveFriendApply(FriendApplyInfo info)
    {
        AddTipUIList(TipFrameCategory.FriendApplyUI,info.id, info.name);
    }
    #endregion
	
	public void receiveHouseInvited(int playerId, int visitId,string playerName)
	{
        
        // The empty password and room info only fill positions so that visitId reaches its
        // parameter.
        AddTipUIList(TipFrameCategory.FriendHouseUI,playerId,playerName,string.Empty,string.Empty,visitId);
	}
	
	/// <summary>
	/// 增加提示框
	/// </summary>
	private void AddTipUIList(TipFrameCategory category,int playerId = -1 ,string playerName ="",string password = "",string roomInfo = "",int visitId = -1)
	{
		 // Invitations missing a name or the relevant id are dropped. Categories without a case
		 // leave uiFrame null, which QueueManager ignores.
		 TipUIFrame uiFrame = null;
        switch (category)
        {
            case TipFrameCategory.FriendApplyUI:
                if (playerId == -1 || string.IsNullOrEmpty(playerName))
                    return;
                uiFrame = new FriendApplyTipUIFrame(playerId, playerName);
                break;
			case TipFrameCategory.FriendHouseUI:
                if (visitId == -1 || string.IsNullOrEmpty(playerName))
                    return;
                uiFrame = new FriendHouseTipUIFrame(playerId, playerName,visitId);
                break;
        }
		//添加队列的规则
		QueueManager(uiFrame);
		
	}
	/// <summary>
	/// 队列管理
	/// </summary>
	private void QueueManager(TipUIFrame uiFrame)
	{
		if (uiFrame == null)
            return;

        // Friend requests that arrive during a race are deferred through FriendManager's flag and
        // not queued.
        TipFrameCategory category = uiFrame.Category;
        switch (category)
        {
            case TipFrameCategory.FriendApplyUI:
                if (friendApplyCheck() == false)
                    return;
                break;
           
        }
        
		// The frame is always enqueued first and shown only if a slot is free; otherwise it waits
		// until a shown frame frees one.
		UIQueue.Enqueue(uiFrame);
        
        int index = UpdateIndex();

        if (index != -1)
        {
            DisplayUI(index);
        }
	}
    /// <summary>
    /// 更新位置索引
    /// </summary>
    /// <returns></returns>
    private int UpdateIndex()
    {
        // Returns the lowest free slot, for example 1 for marks [true, false, true, false], or -1
        // when all are taken.
        for (int i = 0; i < UImark.Count; i++)
        {
            if (!UImark[i])
                return i;
        }
        return -1;
    }
	/// <summary>
	/// 显示UI
	/// </summary>
	private void DisplayUI(int index)
	{
        // The slot is marked before the asynchronous load, so a frame queued meanwhile picks
        // another slot. The delay of horizontalTime plus holdTime, 0.5 + 7 = 7.5 seconds, covers
        // the slide-in and the hold before the slide-out.
        UImark[index] = true;

        TipUIFrame temp = UIQueue.Dequeue();
        temp.index = index;
        temp.DisplayUI(true, () =>
        {
            // The bg checks skip the animation if the frame was already released, for example by
            // its button. Its release frees the slot; the next queued frame is then shown.
            if (temp.bg != null) //Lose Target
            {
                FrameMove(temp.moveNode, index, null);
                Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
                {
                    if (temp.bg != null) //Lose Target
                    {
                        FrameMove(temp.moveNode, index, () =>
                        {
                            temp.OnRelease();
                            temp = null;
                            // Freed only after OnRelease. The next queued frame then takes the
                            // lowest free slot, which may not be this one.
                            UImark[index] = false;
                            int temp_index = UpdateIndex();
                            if (UIQueue.Count != 0 && temp_index != -1)
                            {
                                DisplayUI(temp_index);
                            }
                        }, false);
                    }
                    else
                    {
                        ShowNextQueued();
                    }
                }, horizontalTime + holdTime);
            }
            else
            {
                ShowNextQueued();
            }

        });
	}

    /// <summary>
    /// Leaves UImark untouched; a released frame's slot is free only if its own OnRelease cleared
    /// it, as FriendHouseTipUIFrame does.
    /// </summary>
    private void ShowNextQueued()
    {
        int temp_index = UpdateIndex();
        if (UIQueue.Count != 0 && temp_index != -1)
        {
            DisplayUI(temp_index);
        }
    }

    /// <summary>
    /// Also returns false when there is no parent scene, which drops the request without setting
    /// the flag.
    /// </summary>
    private bool friendApplyCheck()
    { 
        SceneGame scene = SceneManager.Instance.CurrentScene.ParentScene;
        if (scene == null) return false;

        SceneId id = scene.Id;
          //在比赛场景中稍后出现好友请求提示
        if(id == SceneId.CommonRace)
        {
            FriendManager.GetInstance().setHasApplyAddFriend(true);
            return false;
        }
        return true;
    }

	/// <summary>
	/// 帧移动
	/// </summary>
	private void FrameMove(GameObject go, int index, System.Action callback,bool isDisplay = true)
	{
		Vector3 HIDE_POS = Vector3.zero;
        // Slots stack upward by Y_OFFECT; on a 1080-pixel screen, slot 2 sits at y 2 × 129.6 =
        // 259.2.
        float offsetY = Y_START + index * Y_OFFECT;
        int move = 0;
        int move2 = -1;
        // Sliding in goes from x -X_OFFECT to 0; sliding out goes from 0 to -X_OFFECT, so the
        // frame leaves on the side it came from.
        if (!isDisplay)
        {
            move2 = 0;
            move = -1;
        }

        if (go != null)//停留关闭后null改为否定操作
        {
            go.transform.localPosition = HIDE_POS + new Vector3(move2 * X_OFFECT, offsetY, Z_OFFECT);

            PlayAnimation(go, HIDE_POS + new Vector3(move * X_OFFECT, offsetY, Z_OFFECT), horizontalTime, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
        

      
	}
    /// <summary>
    /// 播放帧动画
    /// </summary>
    private void PlayAnimation(GameObject go,Vector3 pos,float time,System.Action callback)
    {
        TweenPosition tw = null;
        // Reuses an existing TweenPosition. Clearing onFinished drops callbacks from an earlier
        // tween, and ResetToBeginning restarts it from the current position.
        if (go.GetComponent<TweenPosition>()==null)
        {
            go.AddComponent<TweenPosition>();
            
        }
        tw = go.GetComponent<TweenPosition>();
        if (tw != null)
        {
            tw.duration = time;
            tw.from = go.transform.localPosition;
            tw.to = pos;
        }
       
		tw.onFinished.Clear();
		tw.onFinished.Add(new EventDelegate(()=>{
			if(callback != null)
            {
                callback();
            }
		}));
        tw.ResetToBeginning();
		tw.PlayForward();
    }
	/// <summary>
	/// 等待释放
	/// </summary>
	private void NextRelease()
	{
		// Recursively dequeues and releases every frame still waiting; frames already on screen
		// are no longer in the queue.
		TipUIFrame temp = null;
        if (UIQueue != null)
        {
            if (UIQueue.Count == 0)
            {
                UIQueue.Clear();
                return;
            }

            temp = UIQueue.Dequeue();
            if (temp != null)
            {
                temp.OnRelease();
            }
            temp = null;
            NextRelease();
        }
	}
	
	public void OnDestory()
	{
        // All slots are marked free before the waiting frames are released.
        for (int i = 0; i < UImark.Count; i++)
        {
            UImark[i] = false;
        }
		NextRelease();
	}
}
