/*
 * Keeps quests in TaskList buckets keyed by the int quest type and is reached through the global
 * TaskData. UpdateTask replaces everything, UpdateTaskStatus edits quests already held, and
 * UpdateTaskCompleted removes finished ids before adding new quests. The list reply must therefore
 * arrive first, or status updates find nothing. Every reply spreads its quests over fields "_0" to
 * "_n-1" of reqStucts, with n read from count.
 */
using System.Collections.Generic;
using NetModule;

/// <summary>
/// The player's quests by type: filled from the quest list reply, then updated by the status and
/// finish replies (the finish reply also carries the quests that follow).
/// </summary>
public class TaskListData
{
    private Dictionary<int, TaskList> _lists = new Dictionary<int, TaskList>();

    public static TaskListData Data
    {
        get { return Singleton<CarRaceGlobal.GlobalData>.Instance.TaskData; }
    }

    public List<QuestData> ChampionTaskList { get { return GetList(QuestType.ChampionQuest); } }
    public List<QuestData> FBLikeTaskList { get { return GetList(QuestType.FBLikeQuest); } }

    public List<QuestData> GetList(QuestType type)
    {
        TaskList list;
        // An unknown type gives a new empty list, never null.
        return _lists.TryGetValue((int)type, out list) ? list.ToList() : new List<QuestData>();
    }

    /// <summary>
    /// Daily quests that have a place to jump to.
    /// </summary>
    public int GetDailyTaskJumpCount()
    {
        // jump is -1 when the quest's jump text does not start with a number (see AddTasks).
        return GetList(QuestType.DailyQuest).FindAll(q => q.jump != -1).Count;
    }

    public void RequestTaskList()
    {
        QuestSend.RequestList();
    }

    public void UpdateTask(NetPacket pkg)
    {
        // Clearing first drops any quest type that is absent from this reply.
        _lists.Clear();
        AddTasks(pkg);
    }

    public void UpdateTaskStatus(NetPacket pkg)
    {
        foreach (NetPacket item in Items(pkg))
        {
            QuestData data = Find(item.GetField<int>("id"));
            // A status for an id that is not held is ignored.
            if (data == null)
            {
                continue;
            }
            data.status = item.GetField<int>("status");
            // status is always overwritten; progs is replaced only when the field is sent.
            if (item.HasField("progs"))
            {
                data.progs = item.GetField<List<int>>("progs").ToArray();
            }
        }
    }

    public void UpdateTaskCompleted(NetPacket pkg)
    {
        if (pkg.HasField("reqCmpIds"))
        {
            foreach (int id in pkg.GetField<List<int>>("reqCmpIds"))
            {
                foreach (TaskList list in _lists.Values)
                {
                    list.Remove(id);
                }
            }
        }
        // Removal runs first, so a follow-up quest that reuses a finished id is kept.
        AddTasks(pkg);
    }

    private QuestData Find(int id)
    {
        foreach (TaskList list in _lists.Values)
        {
            if (list.Contain(id))
            {
                // The first bucket holding the id wins, and buckets are searched in dictionary
                // order.
                return list[id];
            }
        }
        return null;
    }

    private static List<NetPacket> Items(NetPacket pkg)
    {
        List<NetPacket> items = new List<NetPacket>();
        // With no count field there are no items, even if reqStucts is present.
        int count = pkg.HasField("count") ? pkg.GetField<int>("count") : 0;
        // Read unconditionally but used only inside the loop, so a missing reqStucts does no harm
        // when count is 0.
        NetPacket structs = pkg.GetField<NetPacket>("reqStucts");
        for (int i = 0; i < count; i++)
        {
            // Count 3 reads _0, _1 and _2; a missing entry is skipped rather than ending the loop.
            NetPacket item = structs.GetField<NetPacket>("_" + i);
            if (item != null)
            {
                items.Add(item);
            }
        }
        return items;
    }

    private void AddTasks(NetPacket pkg)
    {
        foreach (NetPacket item in Items(pkg))
        {
            QuestData data = new QuestData();
            data.id = item.GetField<int>("id");
            data.status = item.GetField<int>("status");
            data.type = item.GetField<int>("r_type");
            data.name = item.GetField<string>("name");
            data.desc = item.GetField<string>("desc");
            data.condCount = item.GetField<int>("condCount");
            data.condIds = item.GetField<List<int>>("condIds").ToArray();
            data.progLens = item.GetField<List<int>>("progLens").ToArray();
            data.progs = item.GetField<List<int>>("progs").ToArray();
            data.rewardCount = item.GetField<int>("rewardCount");
            data.rewardIds = item.GetField<List<int>>("rewardIds").ToArray();
            data.rewardValues = item.GetField<List<int>>("rewardValues").ToArray();
            data.rewardCategory = RewardCategory.Quest;
            // jump is "id" or "id_sub".
            string[] jump = (item.GetField<string>("jump") ?? string.Empty).Split('_');
            // "12_3" gives jump 12 and subId 3; "12" gives 12 and leaves subId as it was; "" or
            // "abc" gives -1.
            if (!int.TryParse(jump[0], out data.jump))
            {
                data.jump = -1;
            }
            // A non-numeric sub such as "12_x" gets subId 0 from TryParse, and three parts such as
            // "1_2_3" leave subId unchanged.
            if (jump.Length == 2)
            {
                int.TryParse(jump[1], out data.subId);
            }
            TaskList list;
            // The first quest of a type creates its bucket and stamps the bucket with that type.
            if (!_lists.TryGetValue(data.type, out list))
            {
                list = _lists[data.type] = new TaskList();
                list.type = (QuestType)data.type;
            }
            list.Add(data);
        }
    }
}
