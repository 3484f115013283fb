/*
 * Tracks whether a set of BaseId conditions has been met at the same time and then turns that set
 * into one number through BaseCondId, which it reports with QuestSend.RequestUpdate.
 * CreateContainer registers each container in CondContainerManager under a CondId, and each
 * container subscribes to the shared ListenerManager.listener delegate. Raising the delegate
 * reaches every subscribed container, but only the container registered under the event's CondId
 * that also holds the event's BaseId updates its flags. A successful send unsubscribes the
 * container and removes its registry entry.
 */
using System.Collections.Generic;
public class ListenerManager : Singleton<ListenerManager>, IInit
{
    /// <summary>
    /// Multicast delegate that every container adds BaseCallBack to. Its initial handler only logs
    /// in the editor. Callers raise it with a CondId, a met-or-not flag, the BaseId and an extra
    /// object.
    /// </summary>
    public System.Action<CondId, bool, BaseId, object> listener = (condId, judgement, id, o) =>
    {
        if (UnityEngine.Application.isEditor)
        {
            D.Log("~~~`Outp`~~~BaseCondld : " + condId + "ID : " + id);
        }
    };

    static System.Action<CondId, bool, BaseId, object> bic;

    public void Init()
    {
    }
}
public class CondContainer
{
    /// <summary>
    /// 1.实例化容器
    /// 2.初始化数据
    /// 3.侦听BaseID
    /// 4.BaseID回调
    /// 5.判断List完成条件
    /// 6.缓存数量
    /// 7.如果数量大于0，计算CondId
    /// 8.将计算结果发送
    /// 9.移除侦听
    /// 10.移除容器
    /// </summary>
    static int condHandler = 0;

    private int num;
    private CondId id;
    private bool isConditions;
    private bool autoSend;
    private int containerId;
    private int condId;
    private List<BaseId> baseList;

    /// <summary>
    /// Holds one flag per BaseId. It stays empty when the constructor gets a null or empty array,
    /// and BaseCallBack then ignores every event.
    /// </summary>
    private Dictionary<BaseId, bool> judgeList = new Dictionary<BaseId, bool>();

    /// <summary>
    /// 初始化CondContainer，创建list BaseID完成情况；
    /// </summary>
    public CondContainer(BaseId[] baseIdList)
    {
        if (baseIdList == null)
        {
            D.LogWarning("baseIdList is null");
            return;
        }
        if (baseIdList.Length <= 0)
        {
            D.LogWarning("baseIdList is zero");
            return;
        }
        baseList = new List<BaseId>(baseIdList);
        for (int i = 0; i < baseIdList.Length; i++)
        {
            // A BaseId listed twice makes Add throw ArgumentException, and the container is then
            // never subscribed.
            judgeList.Add(baseIdList[i], false);
        }
        Singleton<ListenerManager>.Instance.listener += BaseCallBack;
    }

    /// <summary>
    /// 创建 ：添加进 CondContainerManager
    /// </summary>
    public static void CreateContainer(CondId condId, BaseId[] baseIdList,
        bool autoSend = true, bool isConditions = true)
    {
        // When the CondId already exists, the first container wins and this request is dropped
        // without any message.
        if (CondContainerManager.manager.ContainsKey(condId))
        {
            return;
        }
        // The counter rises before construction, so the first container gets HandlerId 1.
        // BaseCallBack compares this id to act only when it is the container currently registered
        // under the event's CondId.
        condHandler++;
        CondContainer instance = new CondContainer(baseIdList);
        instance.containerId = condHandler;
        instance.autoSend = autoSend;
        instance.id = condId;
        instance.isConditions = isConditions;

        CondContainerManager.manager.Add(condId, instance);
    }

    public static void RemoveCondContainer(CondContainer container)
    {
        container = null;
    }

    /// <summary>
    /// 当前容器的ID
    /// </summary>
    public int HandlerId
    {
        get { return containerId; }
    }

    public int SuccessNum 
    {
        get { return num; }
        set { num = value; } 
    }

    /// <summary>
    /// 判断容器当前所有Base是否符合要求
    /// </summary>
    public void GetJudgeListResult()
    {
        // Combines all flags with AND. With BaseIds A and B, an event that sets A to true leaves
        // num unchanged, and a later event that sets B to true raises num from 0 to 1.
        bool result = true;
        foreach (KeyValuePair<BaseId, bool> element in judgeList)
        {
            result = result && element.Value;
        }
        if (result)
        {
            num++;
            if (baseList == null)
            {
                return;
            }
            // When isConditions is set, every flag is cleared after a full match, so the whole set
            // must be met again before num rises once more. When it is not set, the flags stay
            // true and each later true event adds another count.
            if (isConditions)
            {
                for (int i = 0; i < baseList.Count; i++)
                {
                    if (judgeList.ContainsKey(baseList[i]))
                    {
                        judgeList[baseList[i]] = false;
                    }
                }
            } 
        }
    }

    #region Nice Function

    /// <summary>
    /// 发送BaseId的组合
    /// </summary>
    public void SendCondId()
    {
        if (judgeList == null)
        {
            D.LogWarning("List is null");
            return;
        }
        if (judgeList.Count <= 0)
        {
            D.LogWarning("List count is zero");
            return;
        }
        if (num > 0)
        {
            // A result of -1 means the table has no entry for this set; the container then stays
            // subscribed and registered, and num keeps its value.
            int condCount = MatchCondId(judgeList);
            if (condCount == -1)
            {
                return;
            }
            QuestSend.RequestUpdate(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId, condCount, num);

            // Removing the handler while the delegate is being invoked does not change the
            // invocation in progress, because delegates are immutable; the removal applies from
            // the next raise.
            Singleton<ListenerManager>.Instance.listener -= BaseCallBack;

            if (CondContainerManager.manager.ContainsKey(id))
            {
                CondContainerManager.manager[id] = null;
                CondContainerManager.manager.Remove(id);
            }
        }  
        else
        {
            D.LogWarning("num is zero");
        }
    }

    /// <summary>
    /// 将需要匹配的容器BaseId 转换为CondId  同时判断是否包含该CondId
    /// </summary>
    private int MatchCondId(Dictionary<BaseId, bool> list)
    {
        if (list == null)
        {
            D.LogWarning("List is null");
            return -1;
        }
        if (list.Count <= 0)
        {
            D.LogWarning("List count is zero");
            return -1;
        }
        // Uses only the keys, not the flags, and sorts them so the order in which BaseIds were
        // passed does not matter. BaseIds with values 60 and 57 give "57,60,", which the table
        // maps to 104.
        List<int> resultList = new List<int>();
        foreach (KeyValuePair<BaseId, bool> element in list)
        {
            resultList.Add((int)element.Key);
        }

        resultList.Sort();

        string result = string.Empty;
        foreach (var value in resultList)
        {
            result += value.ToString() + ",";
        }

        Dictionary<string, int> condIdList = Singleton<BaseCondId>.Instance.CondIdList;

        if (!condIdList.ContainsKey(result))
        {
            D.LogWarning("BaseCondId dont cotains" + result);

            return -1;
        }

        return condIdList[result];

    }

    /// <summary>
    /// 外部直接将BaseId组转为CondId
    /// </summary>
    public static int MatchCondId(BaseId[] BaseIds)
    {
        if (BaseIds == null)
        {
            D.LogWarning("List is null");
            return -1;
        }
        if (BaseIds.Length <= 0)
        {
            D.LogWarning("List count is zero");
            return -1;
        }
        // Unlike the instance overload, this one does not sort, so callers must pass BaseIds in
        // ascending order. Passing {60, 57} builds "60,57," and returns -1.
        string result = string.Empty;
        int tmpId;
        foreach (BaseId element in BaseIds)
        {
            tmpId = (int)element;
            result += tmpId.ToString() + ",";
        }

        Dictionary<string, int> condIdList = Singleton<BaseCondId>.Instance.CondIdList;

        if (!condIdList.ContainsKey(result))
        {
            D.LogWarning("BaseCondId dont cotains" + result);

            return -1;
        }

        return condIdList[result];
    }
    #endregion

    /// <summary>
    /// 接收回调
    /// </summary>
    private void BaseCallBack(CondId condId, bool judgement, BaseId id, object o)
    {
        if (judgeList == null)
        {
            D.LogWarning("judgeList is null");
            return;
        }
        if (judgeList.Count <= 0)
        {
            D.LogWarning("judgeList count is zero");
            return;
        }
        if (!judgeList.ContainsKey(id))
        {
            return;
        }
        if(CondContainerManager.Manager(condId) == null)
        {
            D.LogWarning("manager is not " + condId);
            return;
        }
        // Another container that holds the same BaseId under a different CondId ignores this
        // event.
        if (containerId == CondContainerManager.Manager(condId).containerId)
        {
            judgeList[id] = judgement;
            GetJudgeListResult();
            // With autoSend set, every matching event tries to send; while num is 0, that only
            // logs a warning.
            if (autoSend)
            {
                if (judgeList.ContainsKey(id))
                {
                    SendCondId();
                }
            }
        }
    }
}
