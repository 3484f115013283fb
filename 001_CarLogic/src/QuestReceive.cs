/*
 * Reads server replies for the QUEST module and feeds them into the global task state. Process
 * returns false for other modules and true for every QUEST packet, then switches on the
 * sub-protocol. List and status replies go to TaskData; finish replies are checked and then
 * unpacked by DealTaskList into QuestDataTmp; an award failure shows a toast. Per-quest records
 * arrive as a nested packet "reqStucts" whose entries are keyed "_0", "_1" and so on, up to
 * "count".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestReceive : IModuleReceive
{
    public QuestReceive()
    {
    }

    public bool Process(NetModule.NetPacket pkg)
    {
        int protocolMain = pkg.protocolMain;
        int protocolSub = pkg.protocolSub;

        // Packets from other modules return false before anything else is read.
        if (protocolMain != (int)ModuleId.QUEST)
        {
            return false;
        }

        switch (protocolSub)
        {
            case (int)Quest_Protocal.QUEST_GET_LIST_S2C:
                Singleton<CarRaceGlobal.GlobalData>.Instance.TaskData.UpdateTask(pkg);
                break;

            case (int)Quest_Protocal.QUEST_GET_STATUS_INFO_S2C:
                {
                    // TaskData receives the raw packet first. The loop below then parses the same
                    // reqStucts entries again into a list local to this case block.
                    Singleton<CarRaceGlobal.GlobalData>.Instance.TaskData.UpdateTaskStatus(pkg);
                    List<QuestStatus> status = new List<QuestStatus>();
                    int count = pkg.GetField<int>("count");
                    NetModule.NetPacket statusPkg = (NetModule.NetPacket)pkg.GetField("reqStucts");

                    for (int i = 0; i < count; i++)
                    {
                        // Entry keys are an underscore plus the index, e.g. i = 2 gives "_2".
                        string key = "_" + i.ToString();
                        NetModule.NetPacket item = (NetModule.NetPacket)statusPkg.GetField(key);

                        // Missing entries are skipped, so the list can hold fewer than count
                        // items.
                        if (item != null)
                        {
                            QuestStatus singleStatus = new QuestStatus();
                            singleStatus.id = item.GetField<int>("id");
                            singleStatus.statue = item.GetField<int>("status");

                            // Condition ids and progress are read only for quests in
                            // QuestState.Current; other quests keep the QuestStatus defaults for
                            // those fields.
                            if (singleStatus.statue == (int)QuestState.Current)
                            {
                                singleStatus.condCount = item.GetField<int>("condCount");
                                singleStatus.condIds = item.GetField<List<int>>("condIds").ToArray();
                                singleStatus.progs = item.GetField<List<int>>("progs").ToArray();
                            }

                            status.Add(singleStatus);
                        }
                    }
                }
                break;

            case (int)Quest_Protocal.QUEST_FINISH_S2C:
                {
                    // TaskData is updated before the checks below, so it still sees packets that
                    // those checks later reject.
                    Singleton<CarRaceGlobal.GlobalData>.Instance.TaskData.UpdateTaskCompleted(pkg);
                    object reqFinish_Obj = pkg.GetField("reqCmpCount");

                    // Each failed check logs a warning and returns true, which skips DealTaskList
                    // while still reporting the packet as handled.
                    if (reqFinish_Obj == null)
                    {
                        D.LogWarning("reqCount_Obj is null");
                        return true;
                    }

                    // This unboxing cast works only if the stored object is a boxed int exactly.
                    int reqFinish = (int)reqFinish_Obj;
                    List<int> reqId = null;

                    // When reqCmpCount is 0, reqCmpIds is not read at all.
                    if (reqFinish != 0)
                    {
                        object reqId_Obj = pkg.GetField("reqCmpIds");

                        if (reqId_Obj == null)
                        {
                            D.LogWarning("reqCmpIds_Obj is null");
                            return true;
                        }
                        else
                        {
                            reqId = (List<int>)reqId_Obj;
                            // The ids must match the declared count, e.g. reqCmpCount 3 with two
                            // ids logs a warning and stops here.
                            if (reqFinish != reqId.Count)
                            {
                                D.LogWarning("reqCmpIds count is error");
                                return true;
                            }
                        }
                    }

                    object awardId_Obj = pkg.GetField("reqAwardId");
                    
                    if (awardId_Obj == null)
                    {
                        D.LogWarning("reqAwardId_Obj is null");
                        return true;
                    }

                    int award_Id = (int)awardId_Obj;
                    // DealTaskList reads count and reqStucts from this same finish packet.
                    DealTaskList(pkg);
                }
                break;

            case (int)Quest_Protocal.QUEST_GET_STATUS_INFO_COMP_S2C:
                {
                    List<QuestStatus> status = new List<QuestStatus>();
                    int count = (int)pkg.GetField("count");
                    NetModule.NetPacket statusPkg = (NetModule.NetPacket)pkg.GetField("reqStucts");

                    for (int i = 0; i < count; i++)
                    {
                        string key = "_" + i.ToString();
                        NetModule.NetPacket item = (NetModule.NetPacket)statusPkg.GetField(key);

                        if (item != null)
                        {
                            QuestStatus singleStatus = new QuestStatus();
                            singleStatus.id = (int)item.GetField("id");
                            singleStatus.statue = (int)item.GetField("status");
                            // This uses the same nested layout as the status reply, read through
                            // untyped GetField plus casts. It also reads condition data for every
                            // status, not just Current.
                            singleStatus.condCount = (int)item.GetField("condCount");
             
                            List<int> condId = item.GetField("condIds") as List<int>;
                            if (condId != null)
                            {
                                singleStatus.condIds = condId.ToArray();
                                singleStatus.progs = ((List<int>)item.GetField("progs")).ToArray();
                            }
                            else
                            {
                                // With no condIds, all three fields are reset together, so
                                // condCount stays consistent with the empty arrays.
                                singleStatus.condIds = new int[0];
                                singleStatus.condCount = 0;
                                singleStatus.progs= new int[0];
                            }

                            status.Add(singleStatus);
                        }
                    }
                }
                break;

            case (int)Quest_Protocal.QUEST_GET_AWARD_FAILED_S2C:
                {
                    // The message text is looked up in UIText under the key CAR_QUEST_AWARDFAILD.
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_QUEST_AWARDFAILD"), 2, ToastMark.correct);
                }
                break;

            default:
                // Unknown QUEST sub-protocols are logged but still reach the final return true.
                D.LogWarning("Request Error!! protocolMain : " + protocolMain + " protocolSub : " + protocolSub);
                break;
        }

        return true;
    }
	
	/// <summary>
	/// Builds a QuestData from each "_i" entry of reqStucts, parsing the jump string into jump and
	/// subId and filling missing reward values with zeros. Each result is added to
	/// GlobalData.QuestDataTmp, keyed by quest id.
	/// </summary>
	public void DealTaskList(NetModule.NetPacket pkg)
	{
		int count = (int)pkg.GetField("count");
		NetModule.NetPacket taskListPkg = (NetModule.NetPacket)pkg.GetField("reqStucts");
		
		for (int i = 0; i < count; i++)
		{
			string key = "_" + i.ToString();
			NetModule.NetPacket item = (NetModule.NetPacket)taskListPkg.GetField(key);
			
			if (item != null)
			{
				QuestData data = new QuestData();
				data.id = item.GetField<int>("id");
				data.status = item.GetField<int>("status");
				data.type = item.GetField<int>("r_type");
				data.name = item.GetField<string>("name");
				data.desc = item.GetField<string>("desc");
				data.cdType = item.GetField<int>("cdType");
				data.cdTime = item.GetField<int>("cdTime");
				data.finishDiam = item.GetField<int>("finishDiam");
				data.condCount = item.GetField<int>("condCount");
				data.rewardCount = item.GetField<int>("rewardCount");
				
				data.condIds = item.GetField<List<int>>("condIds").ToArray();
				data.condNames = item.GetField<List<string>>("condNames").ToArray();
				data.progLens = item.GetField<List<int>>("progLens").ToArray();
				data.progs = item.GetField<List<int>>("progs").ToArray();
                object tempJump_Obj = item.GetField("jump");
                if (tempJump_Obj == null)
                {
                    D.LogWarning("jump_Obj is null");
                    // break leaves the whole for loop, not just this entry, so any entries after
                    // one with a missing or empty jump are not parsed.
                    break;
                }

                string tempJump = tempJump_Obj as string;
                if (string.IsNullOrEmpty(tempJump))
                {
                    D.LogWarning("tempJump is null or Empty");
                    break;
                }


				// The jump format is main_sub: "5_2" gives jump 5 and subId 2, while "7" gives
				// jump 7 and subId 0.
				string[] tempJumpArray = tempJump.Split('_');

                if (tempJumpArray.Length == 0)
                {
                    D.LogWarning("jump length is zero");
                    break;
                }

				data.jump = -1;
				data.subId = 0;

				if(!string.IsNullOrEmpty(tempJumpArray [0]))
				{
					int jumpId = -1;
                    // TryParse writes 0 when parsing fails, so "x_2" yields jump 0, not -1. The -1
                    // default survives only when the first part is empty, e.g. "_2" gives jump -1
                    // and subId 2.
                    int.TryParse(tempJumpArray [0], out jumpId);
					data.jump = jumpId;
				}

                // Exactly two parts are required, so "1_2_3" leaves subId at 0.
                if (tempJumpArray.Length == 2 && !string.IsNullOrEmpty(tempJumpArray[1]))
				{
					int subId = 0;
					int.TryParse(tempJumpArray [1],out subId);
					data.subId = subId;
				}
						
				data.rewardCategory = RewardCategory.Quest;
				
				data.rewardIds = ((List<int>)item.GetField("rewardIds")).ToArray();
				int[]rewardValues = ((List<int>)item.GetField("rewardValues")).ToArray();
                // An empty rewardValues list becomes one zero per reward id, e.g. rewardIds [101,
                // 102] gives [0, 0]. The array is allocated only when the new QuestData has none.
                if (rewardValues.Length == 0)
                {
                    if (data.rewardValues == null)
                    {
                        data.rewardValues = new int[data.rewardIds.Length];
                    }

                    for (int index = 0; index < data.rewardIds.Length; index++)
                    {
                        data.rewardValues[index] = 0;
                    }
                }
                else
                {
                    data.rewardValues = rewardValues;
                }

                // The first entry for an id wins; later duplicates in this or any later packet are
                // dropped, not merged.
                if (!Singleton<CarRaceGlobal.GlobalData>.Instance.QuestDataTmp.ContainsKey(data.id))
                {
                    Singleton<CarRaceGlobal.GlobalData>.Instance.QuestDataTmp.Add(data.id, data);
                }
			}
		}
	}

    /// <summary>
    /// This receiver holds no callbacks, so there is nothing to clear.
    /// </summary>
    public void ClearAllAction()
    { }
}
