/*
 * Shows a panel where a signed-in user can send a like and claim rewards for tasks tied to the
 * total like count. The count arrives as a server packet, which FacebookReceive forwards through
 * FacebookFun.LikeTotalNumCell. The panel's handler writes the count into the progress of every
 * like task and redraws the task table. A fresh count is requested on start, after login, after a
 * like and on every quest list update, and the quest subscription is dropped in OnRelease.
 */
using System;
using System.Collections.Generic;
using Glow11;

using UnityEngine;
using CarRaceGlobal;

public class FacebookReceive : IModuleReceive
{

    public FacebookReceive()
    {
        
    }
    /// <summary>
    /// Only main protocol 101 with sub 2 is handled, reading the fbLikeNum field as the count. The
    /// method returns true for every packet.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int protocolMain = pack.protocolMain;
        int protocolSub = pack.protocolSub;
        if (protocolMain == 101 && protocolSub == 2)
        {
            int likeCount = (int)pack.GetField("fbLikeNum");
            FacebookFun.LikeTotalNumCell(likeCount);
        }
        return true;
    }
    public void ClearAllAction()
    {
        
    }
}


public class UIFBLikeWindow : UIBase
{
    public static string ScreenshotImageName = "ShareScreenshot.jpg";
     
    bool isIosOrIphoneLike = false;   //IOS 操作系统


    #region FaceBook点赞
    /*定义成员*/

    public UIWrapTable TaskTableList;  //WrapTable进行绘制
    public GameObject NotLanded;      //未登录
    public GameObject LikeOperation;  //操作层
    public GameObject LikeButton;     //点赞按钮
    public GameObject Liked;          //已赞按钮
    public UILabel NumberPrompt;      //未赞描述


    protected List<QuestData> _FBLikeTaskList;  //任务列表
    public List<QuestData> FBLikeTaskList
    {
        get
        {
            return _FBLikeTaskList;
        }
        set
        {
            _FBLikeTaskList = value;
            // Assigning the list rebinds the row callback and redraws the table for its count, so
            // reassigning the same list refreshes every row.
            TaskTableList.OnItemChange = OnTaskItemChange;
            TaskTableList.UpdateWrapTable(_FBLikeTaskList.Count);
        }

    }

    /// <summary>
    /// 初始化WindowInfoPanel
    /// </summary>
    private void Start()
    {
        if (!FacebookFun.isLogin())
        {
            NotLanded.SetActive(true);
            LikeOperation.SetActive(false);
        }
        else
        {
            NotLanded.SetActive(false);
            LikeOperation.SetActive(true);
            UpdateButton();
        }
        // Requests the count before subscribing, so the first fill happens even if no quest update
        // arrives.
        OnTaskListUpdateReceive();
        Singleton<QuestAction>.Instance.OnTaskListUpdateReceive += OnTaskListUpdateReceive;
    }
    private void GetLikeTotalNumCell(int Num)
    {
        // Removes this handler from LikeTotalNumCell before doing anything else, so it runs once
        // per attachment.
        FacebookFun.LikeTotalNumCell -= GetLikeTotalNumCell;
  
        if (isIosOrIphoneLike)
        {
            FacebookFun.SetLikeTotalNum((Num + 1));
            Num = (Num + 1);
        }

        // The prompt text differs by whether the user has already liked. Both versions fill in the
        // count.
        if (FacebookFun.isLike())
        {
            NumberPrompt.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_YOUAND_How_many_already"), Num);
        }
        else
        {
            NumberPrompt.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_How_many_already"), Num);
        }

        for (int i = 0; i < GlobalData.Instance.TaskData.FBLikeTaskList.Count; i++)
        {
            // Overwrites the first progress value of every like task in the shared task data. For
            // example, a count of 120 against a target of 100 makes that task claimable.
            GlobalData.Instance.TaskData.FBLikeTaskList[i].progs[0]=Num;
        }
        FBLikeTaskList = GlobalData.Instance.TaskData.FBLikeTaskList;
    }

    private void UpdateButton()
    {
        if (FacebookFun.isLike())
        {
            LikeButton.SetActive(false);
            Liked.SetActive(true);
        }
        else
        {
            LikeButton.SetActive(true);
            Liked.SetActive(false);
        }
    }

    public void OnTaskItemChange(int index, Transform target)
    {
        UILabel lableTaskTitle = target.Find<UILabel>("LableTaskTitle");
        UIItemList rewardList = target.Find<UIItemList>("RewardList/ItemList");
        UILabel lableTaskProgress = target.Find<UILabel>("LableTaskProgress");
        GameObject buttonReward = target.Find<GameObject>("ButtonReward");
        GameObject buttonReceive = target.Find<GameObject>("ButtonReceive");
        GameObject invalidButtonReward = target.Find<GameObject>("invalidButtonReward");

        // Rows are reused by the wrap table. The reward button carries this task as its click
        // parameter for OnButtonRewardClick.
        QuestData taskData = _FBLikeTaskList[index];
        UIEventListener buttonEvent = UIEventListener.Get(buttonReward);
        buttonEvent.onClick = OnButtonRewardClick;
        buttonEvent.parameter = taskData;

        lableTaskTitle.text = taskData.name;
        if (taskData.progLens.Length > 0)
        {
            // Shows progress as (current/target) using the first progress slot.
            lableTaskProgress.text = string.Format("({0}/{1})", taskData.progs[0], taskData.progLens[0]);
        }
        // When the user is not signed in, the three buttons are left as the reused row had them.
        if (FacebookFun.isLogin())
        {
            // Claimed tasks show the received state, tasks at or past the target show the claim
            // button, and the rest show the disabled button.
            if (taskData.status == (int)QuestState.Receive)
            { //已领取 
                buttonReward.SetActive(false);
                invalidButtonReward.SetActive(false);
                buttonReceive.SetActive(true);
            }
            else if (taskData.progs[0] >= taskData.progLens[0])
            {//已完成
                buttonReward.SetActive(true);
                invalidButtonReward.SetActive(false);
                buttonReceive.SetActive(false);
            }
            else
            {//未完成
                buttonReward.SetActive(false);
                invalidButtonReward.SetActive(true);
                buttonReceive.SetActive(false);
            }


        }
        rewardList.Set(taskData.rewardIds, taskData.rewardValues, null, taskData.rewardDays);
    }

    protected virtual void OnButtonRewardClick(GameObject target)
    {
        // Claiming needs a like. Progress is checked again, and a loading overlay is shown before
        // the finish request is sent.
        if (FacebookFun.isLike())
        {
            UIEventListener buttonEvent = target.GetComponent<UIEventListener>();
            QuestData taskData = buttonEvent.parameter as QuestData;
            if (taskData.progs[0] >= taskData.progLens[0])
            {
                Loading.ShowSimple(-1, true, null);
                QuestSend.RequestFinish(GlobalData.Instance.PlayerInfo.PlayerId, taskData.id);
            }

        }
        else
        {
            string desc = Singleton<UIText>.Instance.GetTextValue("FBLikeReceivetips");
            // Without a like, the user only gets a message box whose callback does nothing.
            MsgBox.Show(desc, MsgBoxType.OK_ONLY, (MsgBoxEvent obj) =>
            {
            });
        }
    }

    /*-------登录、点赞------------*/
    public void OnFBLogin()
    {
        FacebookFun.login(FBLoginCall);
     
    }
    private void FBLoginCall(bool ret, string FBid)
    {
        // A failed login leaves the not-signed-in panel up and shows a toast. A successful one
        // swaps the panels and refreshes the count.
        if (!ret)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FaceBook_LoginFail"), 2, ToastMark.correct);
        }
        else
        {
            NotLanded.SetActive(false);
            LikeOperation.SetActive(true);
            UpdateButton();
            OnTaskListUpdateReceive();
        }
    }

    public void OnFBLikeHelp()
    {
        string title = Singleton<UIText>.Instance.GetTextValue("FBLikeHlepTitle");
        string content = Singleton<UIText>.Instance.GetTextValue("FBLikeHlepText");
        UIRuleWindow.CreatCommonHelpWindow(title, content, null);
    }

    public void OnFBLike()
    {
        FacebookFun.like(FBLikeCall);
    }
    private void FBLikeCall(bool ret, string likeCount)
    {
        if (ret)
        {
            UpdateButton();
            // int.Parse throws FormatException if the callback's count text is not an integer. The
            // parsed value is stored before the count refresh.
            FacebookFun.SetLikeTotalNum(int.Parse(likeCount));
            OnTaskListUpdateReceive();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Point_to_success"), 2, ToastMark.correct);
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Point_like_failure"), 2, ToastMark.correct);
        }
    }
    public override void OnRelease()
    {
        Singleton<QuestAction>.Instance.OnTaskListUpdateReceive -= OnTaskListUpdateReceive;
    }


    private void OnTaskListUpdateReceive()
    {
        
        // Every quest list update leads to a fresh count request, with GetLikeTotalNumCell passed
        // as the callback that rewrites task progress.
        FacebookFun.GetLikeTotalNum(GetLikeTotalNumCell);
    }


    #endregion

  

}
