/*
 * Abstract base for quests and activities that wraps one QuestData with its parsed reward list,
 * display content and state. A constructor either looks the data up by id in
 * GlobalData.QuestDataTmp or takes it directly. When there is an icon path, it asks
 * ResourcesManager for the icon, whose callback stores it in data.icon, and it fills rewardList
 * from Reward.AnalyzeReward. UpdateContent and ActivityContent build the content string from that
 * data, and subclasses supply QuestContent.
 */
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;

/// <summary>
/// Quest.
/// </summary>
public abstract class Quest
{
    public abstract void QuestContent();
	
	protected QuestData data;
    public QuestData Data
    {
        get { return data; }
    }

    protected string content;

    protected int questId;
    public int QuestId
    {
        get { return questId; }
        set { questId = value; }
    }
    protected bool isSwitch;
    public bool IsSwitch
    {
        get { return isSwitch; }
        set { isSwitch = value; }
    }
    protected List<Reward> rewardList;
    public List<Reward> RewardList
    {
        get { return rewardList; }
    }
    public int itemIndex;

    protected bool isComplete;
    public bool IsComplete
    {
        get { return isComplete; }
        set { isComplete = value; }
    }
    /// <summary>
    /// Stays New until set; ActivitiesLogic writes it alongside Data.status.
    /// </summary>
    protected QuestState state = QuestState.New;
    public QuestState Queststate
    {
        get { return state; }
        set { state = value; }
    }
    public string Content
    {
        get { return content; }
    }

    // complete the Quest
    public void CompleteQuest()
    {
    }

    // update the Quest's reward content
    public void UpdateContent()
    {
        // Builds one " (prog/len)" piece per condition; for condCount 2, progs {1,3} and progLens
        // {5,5} the result is " (1/5) (3/5)". Only the length of condNames is read. An index past
        // the end of condNames, progs or progLens puts a space in that slot and logs a warning.
        content = string.Empty;
        for (int i = 0; i < data.condCount; i++)
        {
            if (i < data.condNames.Length)
            {
                content += " (";
            }
            else {
                content += " ";
				D.LogWarning(data.name + " 's Reward CondNames out array range");
            }
            
            if (i < data.progs.Length)
            {
                content += data.progs[i] + "/";
            }
            else {
                content += " ";
				D.LogWarning(data.name + " 's Reward Props out array range");
            }
            if (i < data.progLens.Length)
            {
                content += data.progLens[i] + ")";
            }
            else {
                content += " ";
				D.LogWarning(data.name + " 's Reard Prolens out array range");
            }
        }
    }

    protected Quest(int id)
    {
        questId = id;

        rewardList = new List<Reward>();
        if (Singleton<GlobalData>.Instance.QuestDataTmp.ContainsKey(questId))
        {
            data = Singleton<GlobalData>.Instance.QuestDataTmp[questId];
        }

        // data stays null when the id does not exist in QuestDataTmp.
        if (data != null && !string.IsNullOrEmpty(data.iconPath))
        {
			Singleton<ResourcesManager>.Instance.CreatBase(data.iconPath, (bg, o) =>
            {
				// data.icon is set only when the loader invokes this callback, not by the
				// constructor itself.
				data.icon = bg.BaseLoadObject as Texture;
            }, null, false, true, false, false, false);
        }

        if (data != null)
            rewardList.AddRange(Reward.AnalyzeReward(data));
        // After the Clear, rewardList holds one AnalyzeReward result, or nothing when data is
        // null.
        rewardList.Clear();
        if (data != null)
            rewardList.AddRange(Reward.AnalyzeReward(data));
    }

    protected Quest(QuestData data)
    {
        // Unlike the id constructor, data has no null check here, so a null argument throws at
        // data.id.
        this.data = data;
        questId = data.id;
        rewardList = new List<Reward>();
        if (!string.IsNullOrEmpty(data.iconPath))
        {
            Singleton<ResourcesManager>.Instance.CreatBase(data.iconPath, (bg, o) =>
            {
                data.icon = bg.BaseLoadObject as Texture;
            }, null, false, true, false, false, false);
        }

        rewardList.AddRange(Reward.AnalyzeReward(data));
        rewardList.Clear();
        if (data != null)
            rewardList.AddRange(Reward.AnalyzeReward(data));
    }

    /// <summary>
    /// 活动/任务描述信息
    /// </summary>
    public void ActivityContent()
    {
        // Content becomes the raw desc, replacing any progress text UpdateContent built.
        content = string.Empty;
        content = data.desc;
    }
}
