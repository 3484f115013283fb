/*
 * Holds a single lazily created instance whose public delegate fields other code assigns and
 * invokes to pass through-mode data, such as rewards, AI lists, time trials, item counts and
 * gifts. It also carries a model-change event whose arguments are wrapped in ModelEventArg.
 * ClearActions puts no-op lambdas into five callbacks so they can be invoked without null checks,
 * while Clear sets those and most of the other fields to null.
 */
using System.Collections.Generic;
using System;


public class ThroughAction
{
    private static ThroughAction instance;
    public static ThroughAction Instance
    {
        get
        {
            // The first read creates the instance and every later read returns that same object.
            if (instance == null)
            {
                instance = new ThroughAction();
            }

            return instance;
        }
    }

    public Action<int, int, List<ThroughCardInfo.RewardItem>> onReceiveThroughReward;

    public Action<object> onReceiveThroughInfo;

    public Action<List<ThroughAIInfo>> onReceiveThroughAIInfo;

    public Action<int, int, int> onReceiveTimeTrials;

    public Action<int> onReceiveItemNum;

    public Action<object> onReceiveCheckpointInfo;

    public Action<int> onReceiveGift;

    public Action<bool> onReceiveGetGift;

    public Action onReceiveRaceTime;

    public EventHandler<ModelEventArg> ModelEvent;

    /// <summary>
    /// Only the first five delegates get empty bodies here. The checkpoint, gift, get-gift and
    /// race-time callbacks and ModelEvent keep whatever they held before.
    /// </summary>
    void Init()
    {
        onReceiveThroughReward = (o1, o2, o3) => { };
        onReceiveThroughInfo = (o) => { };
        onReceiveThroughAIInfo = (l1) => { };
        onReceiveTimeTrials = (o1, o2, o3) => { };
        onReceiveItemNum = (o1) => { };
    }

    public void ClearActions()
    {
        Init();
    }

    /// <summary>
    /// onReceiveRaceTime is not among the fields reset here, so it keeps its current value.
    /// </summary>
    public void Clear()
    {
        onReceiveThroughReward = null;
        onReceiveThroughInfo = null;
        onReceiveThroughAIInfo = null;
        onReceiveTimeTrials = null;
        onReceiveItemNum = null;
        onReceiveCheckpointInfo = null;
        onReceiveGift = null;
        onReceiveGetGift = null;
        ModelEvent = null;
    }

    /// <summary>
    /// ModelEvent is invoked directly, so a handler must be attached first; after Clear the field
    /// is null until something subscribes again.
    /// </summary>
    public void RaiseModelEvent(object sender, ModelEventArg arg)
    {
        ModelEvent(sender, arg);
    }
}

public class ModelEventArg : EventArgs
{
    string modelName;
    string tableName;
    object user;

    public ModelEventArg(string modelName, string tableName, object user)
    {
        this.modelName = modelName;
        this.tableName = tableName;
        this.user = user;
    }

    public string ModelName { get { return modelName; } }
    public string TableName { get { return tableName; } }
    public object User { get { return user; } }
}
