/*
 * Lists the tasks of questType in a wrap table. OnEnable reads the list from TaskListData and
 * sizes the table. OnTaskItemChange fills each row as it comes into view and attaches that row's
 * QuestData to both buttons, so the click handlers can read it back. OnEnable, OnTaskItemChange
 * and OnButtonGoToClick are virtual and can be overridden.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Task list of one quest type in a wrap table; rows can claim the reward or go to the task.
/// </summary>
public class UITaskTable : MonoBehaviour
{
    public QuestType questType;
    public UIWrapTable TaskTableList;

    protected List<QuestData> _TaskList = new List<QuestData>();

    protected virtual void OnEnable()
    {
        TaskTableList.OnItemChange = OnTaskItemChange;
        _TaskList = TaskListData.Data.GetList(questType);
        TaskTableList.UpdateWrapTable(_TaskList.Count);
    }

    protected virtual void OnTaskItemChange(int index, Transform target)
    {
        QuestData data = _TaskList[index];
        bool isCanSubmitTask = data.status == (int)QuestState.Complete;
        target.Find<UILabel>("LableTaskTitle").text = data.name;
        target.Find<UILabel>("LableTaskDesc").text = data.desc;
        // Only the first progress pair is shown: progs[0] 3 and progLens[0] 5 give [3/5]. Without
        // progress entries the label is empty.
        target.Find<UILabel>("LableTaskProgress").text = data.progLens.Length > 0 ? string.Format("[{0}/{1}]", data.progs[0], data.progLens[0]) : string.Empty;
        GameObject btnReward = target.Find<GameObject>("ButtonReward");
        GameObject btnGoto = target.Find<GameObject>("ButtonGoTo");
        btnReward.SetActive(isCanSubmitTask);
        // A completed task shows only the reward button; otherwise the go-to button shows when
        // jump is not -1.
        btnGoto.SetActive(!isCanSubmitTask && data.jump != -1);
        UIEventListener.Get(btnReward).onClick = OnButtonRewardClick;
        UIEventListener.Get(btnReward).parameter = data;
        UIEventListener.Get(btnGoto).onClick = OnButtonGoToClick;
        UIEventListener.Get(btnGoto).parameter = data;
    }

    protected void OnButtonRewardClick(GameObject target)
    {
        QuestData data = (QuestData)UIEventListener.Get(target).parameter;
        QuestSend.RequestAward(PlayerData.Data.PlayerId, data.id);
    }

    protected virtual void OnButtonGoToClick(GameObject target)
    {
        QuestData data = (QuestData)UIEventListener.Get(target).parameter;
        Singleton<SceneManager>.Instance.AutoPush((SceneId)data.jump, data.subId);
    }
}
