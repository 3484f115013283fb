using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Quest Action.
/// </summary>
public class QuestAction : Singleton<QuestAction>, IInit
{
    public void Init()
    {
        RewardList = (index) => { };
        ActivitiesList = (list) => { };
        UpdateActivities = (list) => { };
        UpdateAwardActivity = (index) => { };
        BackgroundActivities = (completeList, newList) => { };
        QuestTip = () => { };
        UpdateQuestLable = () => { };
        CloseQuestUI = () => { };
        ActivitieUpdateState = () => { };
    }
    /// <summary>
    /// Init sets every delegate to an empty lambda. Callers rely on this, so invocation never hits
    /// null until a delegate is assigned null directly.
    /// </summary>
    public Action<int> RewardList;

    /// <summary>
    /// Quest complete. Callback: the complete quest list event
    /// </summary>
    public Action<List<int>> QuestComplete = (cmpIdList) => { };

    /// <summary>
    /// Adds the reward list listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void AddRewardListListener(Action<int> callback)
    {
        // The callback is removed before it is added, so it is registered at most once. Calling
        // this twice leaves one copy.
        RewardList -= callback;
        RewardList += callback;
    }

    /// <summary>
    /// Removes the reward list listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveRewardListListener(Action<int> callback)
    {
        RewardList -= callback;
    }

    public Action UpdateQuestLable;
    public void AddUpdateQuestLable(Action callback)
    {
        UpdateQuestLable -= callback;
        UpdateQuestLable += callback;
    }
    /// <summary>
    /// Adds the activitie update state.
    /// </summary>
    /// <param name="callback">Callback function.</param>
    public Action ActivitieUpdateState;
    public void AddActivitieUpdateState(Action callback)
    {
        ActivitieUpdateState -= callback;
        ActivitieUpdateState += callback;
    }

    /// <summary>
    /// Removes the add activitie update state.
    /// </summary>
    /// <param name="callback">Callback function.</param>
    public void RemoveAddActivitieUpdateState(Action callback)
    {
        ActivitieUpdateState -= callback;
    }

    /// <summary>
    /// OnTaskListUpdateReceive and OnUpdateUnreadTask are not reset by Init, so they may be null
    /// when invoked.
    /// </summary>
    public Action OnTaskListUpdateReceive;

    public void RemoveUpdateQuestLable(Action callback)
    {
        UpdateQuestLable -= callback;
    }

    /// <summary>
    /// Adds the quest complete listner.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void AddQuestCompleteListner(Action<List<int>> callback)
    {
        QuestComplete -= callback;
        QuestComplete += callback;
    }

    /// <summary>
    /// Removes the quest complete listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveQuestCompleteListener(Action<List<int>> callback)
    {
        QuestComplete -= callback;
    }

    /// <summary>
    /// Activitieses the list listener.
    /// </summary>
    public Action<List<QuestData>> ActivitiesList;

    /// <summary>
    /// Updates the activities.
    /// </summary>
    public Action<List<UpdateActivityData>> UpdateActivities;

    /// <summary>
    /// Updates the award activity.
    /// </summary>
    public Action<int> UpdateAwardActivity;

    /// <summary>
    /// Backgrounds the activities.
    /// </summary>
    public Action<List<int>, List<QuestData>> BackgroundActivities;

    public Action OnUpdateUnreadTask;
    /// <summary>
    /// Adds the activities list listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void AddActivitiesListListener(Action<List<QuestData>> callback)
    {
        ActivitiesList -= callback;
        ActivitiesList += callback;
    }

    /// <summary>
    /// Removes the activities list listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveActivitiesListListener(Action<List<QuestData>> callback)
    {
        ActivitiesList -= callback;
    }

    /// <summary>
    /// Adds the update activities listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void AddUpdateActivitiesListener(Action<List<UpdateActivityData>> callback)
    {
        UpdateActivities -= callback;
        UpdateActivities += callback;
    }

    /// <summary>
    /// Removes the update activities listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveUpdateActivitiesListener(Action<List<UpdateActivityData>> callback)
    {
        UpdateActivities -= callback;
    }

    /// <summary>
    /// Adds the update award activity listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void AddUpdateAwardActivityListener(Action<int> callback)
    {
        UpdateAwardActivity -= callback;
        UpdateAwardActivity += callback;
    }

    /// <summary>
    /// Removes the update award activity listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveUpdateAwardActivityListener(Action<int> callback)
    {
        UpdateAwardActivity -= callback;
    }

    /// <summary>
    /// Adds the background activities listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void AddBackgroundActivitiesListener(Action<List<int>, List<QuestData>> callback)
    {
        BackgroundActivities -= callback;
        BackgroundActivities += callback;
    }

    /// <summary>
    /// Removes the background activities listener.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RemoveBackgroundActivitiesListener(Action<List<int>, List<QuestData>> callback)
    {
        BackgroundActivities -= callback;
    }

    public Action QuestTip;
    public void QuestTipAddListener(Action callback)
    {
        QuestTip -= callback;
        QuestTip += callback;
    }
    public void QuestTipRemoveListener(Action callback)
    {
        QuestTip -= callback;
    }

    public Action CloseQuestUI;

    /// <summary>
    /// Clears the actions.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }

}
