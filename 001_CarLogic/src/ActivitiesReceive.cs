/*
 * Turns server packets of main protocol 86 into activity data and hands each sub code to
 * ActivitySceneViewModel.Instance. Some sub codes pass the raw packet straight on; others are
 * first parsed here into a rank table, an award table or a flag. Process is the single entry
 * point: it reads the main and sub codes, dispatches, and reports whether it took the packet. The
 * private parsers read named fields with GetField, log the ones that are missing and cast the rest
 * to typed lists. They then rebuild per-item objects, walking shared flat reward lists with a
 * running start index. Server times are Unix seconds, which are turned either into display strings
 * or onto the device clock.
 */
using System.Collections.Generic;
using NetModule;
using CarRaceGlobal;

public class ActivitiesReceive : IModuleReceive {

    /// <summary>
    /// Keyed by GiftUnit._type, with one ActivityData per type. AddItemToDictionary reads and
    /// writes it, so it must hold a dictionary before that method runs.
    /// </summary>
    private Dictionary<int,ActivityData> activityDataDic;

    public ActivitiesReceive () {

    }

    /// <summary>
    /// Returns true for every packet whose main protocol is 86, including an unknown sub code, and
    /// false for every other main protocol. All handling happens synchronously inside the switch.
    /// </summary>
    public bool Process(NetPacket pkg) {
        
        int main = pkg.protocolMain;
        int sub = pkg.protocolSub;

        if (main == 86) {
            // The sub codes handled here are each one above a request code sent by ActivitiesSend;
            // for example, request 23 is matched by 24 here and request 25 by 26.
            switch (sub) {
            case 12: 
                {
                    ActivitySceneViewModel.Instance.OnReceiveActivityFromPkg(pkg);
                }
                break;
            case 14:
                {
                    ActivitySceneViewModel.Instance.OnReceiveActivityUpdate(pkg);
                }
                break;
            case 16:
                {
                	ActivitySceneViewModel.Instance.OnReceiveGetAward(pkg);
                }
                break;
            case 18:
            	{
            		ActivitySceneViewModel.Instance.OnReceiveBackgroundSend(pkg);
            	}
            	break;
            case 20:
                {
                    ActivitySceneViewModel.Instance.OnReceiveUpdateTime(pkg);
                }
                break;

            case 24:
                {
                    // The rank parser always returns a fresh object, so this null branch is not
                    // reached by it. Missing fields show up instead as default values inside the
                    // data.
                    ActivityRankData data = GetAcitivtyRankDataFromPkg(pkg);
                    if(data == null)
                    {
                        D.LogError("Activity Rank data is wrong!");
                    }
                    else
                    {
                        ActivitySceneViewModel.Instance.OnReceiveRank(data);
                    }
                }
                break;

            case 26:
                {
                    int activityId = 0;
                    // The activity id must be present, because the award table is passed on
                    // together with it. Without it, only an error is logged and the view model is
                    // not called.
                    object activityIdObj = pkg.GetField("actId");
                    if (activityIdObj == null)
                    {
                        D.LogError("activityIdObj is null");
                    }
                    else
                    {
                        activityId = (int)activityIdObj;

                        // The award parser returns null if any of its required fields is missing.
                        // In that case the view model is skipped and only an error is logged.
                        ActivityRankAwardDec data = GetAcitivtyAwardDecFromPkg(pkg);
                        if (data == null)
                        {
                            D.LogError("Activity Rank Award Dec data is wrong!");
                        }
                        else
                        {
                            ActivitySceneViewModel.Instance.OnReceiveAwardDec(activityId,data);
                        }
                        break;
                    }
                    
                }
                break;

            case 28:
                {
                    // The flag is copied straight onto the view model with no further handling.
                    bool result = pkg.GetField<bool>("result");
                    ActivitySceneViewModel.Instance.hasActivity = result;
                }
                break;
            
            case 36:
                {
                    ActivitySceneViewModel.Instance.OnReceiveGetCumAward(pkg);
                }
                break;
                
            // An unknown sub code is only logged as a warning, and Process still returns true
            // below.
            default:
                D.LogWarning("protocolSub Error");
                break;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Builds the rank table field by field. A missing field logs an error and leaves that member
    /// at its default, while the other fields are still filled in. A field that is present but of a
    /// different type throws InvalidCastException at its cast.
    /// </summary>
    ActivityRankData GetAcitivtyRankDataFromPkg(NetPacket pkg)
    {
        object namesObj = pkg.GetField("playernames");
        object datasObj = pkg.GetField("datas");
        object curRankObj = pkg.GetField("cur_rank");
        object curDataObj = pkg.GetField("cur_data");
        object dataTitleObj = pkg.GetField("data_title");
        object rankTitleObj = pkg.GetField("rank_title");

        ActivityRankData data = new ActivityRankData();
        
        if (namesObj == null)
        {
            D.LogError("namesObj is null");
        }
        else
        {
            // Player names and data values are parallel lists, matched by position.
            data.names = (List<string>)namesObj;
        }

        if (datasObj == null)
        {
            D.LogError("datasObj is null");
        }
        else
        {
            data.data = (List<int>)datasObj;
        }

        if(curRankObj == null)
        {
            D.LogError("curRankObj is null");
        }
        else
        {
            data.curRank = (int)curRankObj;
        }

        if(curDataObj == null)
        {
            D.LogError("curDataObj is null");
        }
        else
        {
            data.curData = (int)curDataObj;
        }

        if (rankTitleObj == null)
        {
            D.LogError("rankTitleObj is null");
        }
        else
        {
            data.rankTitle = (string)rankTitleObj;
        }

        if (dataTitleObj == null)
        {
            D.LogError("dataTitleObj is null");
        }
        else
        {
            data.dataTitle =  (string)dataTitleObj;
        }

        return data;

    }

    /// <summary>
    /// Rebuilds the rank award table from parallel per-band lists and flat reward lists. The bands
    /// come from froms, tos and rewardCounts. The flat lists hold the rewards of every band back to
    /// back.
    /// </summary>
    private ActivityRankAwardDec GetAcitivtyAwardDecFromPkg(NetPacket pkg)
    {   
        object fromsObj = pkg.GetField("froms");
        object tosObj = pkg.GetField("tos");
        object rewardCountsObj = pkg.GetField("rewardCounts");
        object rewardIdsObj = pkg.GetField("rewardIds");
        object rewardValuesObj = pkg.GetField("rewardValues");
        object rewardDaysObj = pkg.GetField("rewardDays");
        object curRankObj = pkg.GetField("cur_rank");
        object curDataObj = pkg.GetField("cur_data");

        // All eight fields are required. The first missing one logs an error and returns null
        // before any object is built.
        if (fromsObj == null)
        {
            D.LogError("fromsObj is null");
            return null;
        }
        if (tosObj == null)
        {
            D.LogError("tosObj is null");
            return null;
        }
        if (rewardCountsObj == null)
        {
            D.LogError("rewardCountsObj is null");
            return null;
        }
        if (rewardIdsObj == null)
        {
            D.LogError("rewardIdsObj is null");
            return null;
        }
        if (rewardValuesObj == null)
        {
            D.LogError("rewardValuesObj is null");
            return null;
        }
        if (rewardDaysObj == null)
        {
            D.LogError("rewardDaysObj is null");
            return null;
        }
        if (curRankObj == null)
        {
            D.LogError("curRankObj is null");
            return null;
        }
        if (curDataObj == null)
        {
            D.LogError("curDataObj is null");
            return null;
        }

        ActivityRankAwardDec data = new ActivityRankAwardDec();
        
        // froms, tos and rewardCounts are indexed by band, so tos and rewardCounts must be at
        // least as long as froms.
        List<int> froms = (List<int>)fromsObj;
        List<int> tos = (List<int>)tosObj;
        List<int> rewardCounts = (List<int>)rewardCountsObj;

        List<int> allRewardIds = (List<int>)rewardIdsObj;
        List<int> allRewardValues = (List<int>)rewardValuesObj;
        List<int> allRewardDays = (List<int>)rewardDaysObj;

        // This is the cursor into the flat reward lists. Example: with rewardCounts [2, 1], band 0
        // reads flat indices 0 and 1, and band 1 reads index 2.
        int rewardStartIndex = 0;
        for(int unitIndex = 0;unitIndex<froms.Count;unitIndex++)
        {
            ActivityRankAwardDecUnit unit = new ActivityRankAwardDecUnit();
            unit.from = froms[unitIndex];
            unit.to = tos[unitIndex];
            unit.rewardCount = rewardCounts[unitIndex];
            // A band whose rewardCount is 0 gets no items and leaves the cursor where it is. If
            // the flat lists hold fewer than the sum of all rewardCounts, the indexer throws
            // ArgumentOutOfRangeException.
            for (int rewardIndex = 0;rewardIndex<unit.rewardCount;rewardIndex++)
            {
                ActivityRankAwardDecItem item = new ActivityRankAwardDecItem();
                item.rewardId = allRewardIds[rewardStartIndex + rewardIndex];
                item.rewardValue = allRewardValues[rewardStartIndex + rewardIndex];
                item.rewardDay = allRewardDays[rewardStartIndex + rewardIndex];
                unit.awardDecItemList.Add(item);
                
            }

            // The cursor moves past this band's rewards, so the next band starts right after them.
            rewardStartIndex += unit.rewardCount;

            data.rankAawrdList.Add(unit);
        }

        data.curRank = (int)curRankObj;
        data.curData = (int)curDataObj;
        return data;

    }

    /// <summary>
    /// Merges one gift into its activity type. If the type already exists, any gift with the same
    /// _id is replaced and the new gift is appended, which moves a replaced gift to the end of the
    /// list. If the type is new, an ActivityData is created whose header fields come from this
    /// first gift.
    /// </summary>
    void AddItemToDictionary(GiftUnit giftUnit)
    {
        if (activityDataDic.ContainsKey(giftUnit._type))
        {
            foreach (var ta in activityDataDic[giftUnit._type]._giftUnitList)
            {
                if (ta._id == giftUnit._id)
                {
                    activityDataDic[giftUnit._type]._giftUnitList.Remove(ta);
                    // Leaving the loop right after Remove is required. Continuing a foreach over a
                    // list that was just changed throws InvalidOperationException.
                    break;
                }
            }
            
            activityDataDic[giftUnit._type]._giftUnitList.Add(giftUnit);

        }
        else
        {
            // Header fields such as title, icon and time text are taken only from the first gift
            // of a type. Later gifts of the same type do not change them.
            var data = new ActivityData();
            data._type = giftUnit._type;
            data._idx = giftUnit._idx;
            data._iconName = giftUnit._iconName;
            data._title = giftUnit._title;
            data._subTitle = giftUnit._subTitle;
            data._timeInfo = giftUnit._timeInfo;
            data._contentInfo = giftUnit._contentInfo;
            data._giftUnitList.Add(giftUnit);
            activityDataDic.Add(giftUnit._type, data);
        }
    }


    /// <summary>
    /// Both inputs are Unix seconds, and the two outputs are returned through ref parameters.
    /// </summary>
    void GetTimeInfos(int beginTime, int endTime, ref string timeInfo, ref string limitTime)
    {
        //UTC时间
        System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Example: beginTime 86400 gives 1970-01-02 00:00 UTC. The time is formatted as UTC, not
        // converted to local time.
        System.DateTime dtStart = startTime.AddSeconds(beginTime);
        System.DateTime dtEnd = startTime.AddSeconds(endTime);

        // Both ends use the same format string, looked up from UIText by key, and are joined with
        // a hyphen.
        timeInfo = dtStart.ToString(Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_TimeFormat")) + "-" + dtEnd.ToString(Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_TimeFormat"));
        // The limit text is the end date as month and day without leading zeros, followed by a
        // localized suffix text.
        limitTime = dtEnd.ToString("M月d日") + Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_OutTime");
    }

   
    

    /// <summary>
    /// Reads per-activity status into UpdateActivityData entries: id, state, progress and show
    /// type. A missing field only logs a warning and parsing goes on.
    /// </summary>
    List<UpdateActivityData> UpdateActivityDataFromPkg(NetPacket pkg)
    {
        object idsObj_Status = pkg.GetField("ids");
        object statesObj_Status = pkg.GetField("states");
        object progsObj_Statues = pkg.GetField("progs");
        object jumpsObj_Status = pkg.GetField("jumps");
        object rechargeObj_Status = pkg.GetField("recharges");
        object typeObj_Status = pkg.GetField("showTypes");
        
        if (idsObj_Status == null)
        {
            D.LogWarning("idsObj_Status is null");
        }
        
        if (statesObj_Status == null)
        {
            D.LogWarning("statesObj_Status is null");
        }
        if (progsObj_Statues == null)
        {
            D.LogWarning("progsObj_Statues is null");
        }
        if (jumpsObj_Status == null)
        {
            D.LogWarning("jumpsObj_Status is null");
        }
        if (rechargeObj_Status == null)
        {
            D.LogWarning("rechargeObj_Status");
        }
        if (typeObj_Status == null)
        {
            D.LogWarning("rechargeObj_Status");
        }

        //------Server------
        List<int> idsArr_ServerData = (List<int>)idsObj_Status;
        List<int> statesArr_ServerData = (List<int>)statesObj_Status;
        List<int> progsArr_ServerData = (List<int>)progsObj_Statues;
        List<string> jumpsArr_ServerData = (List<string>)jumpsObj_Status;//服务器发来的是"005_001"
        List<int> rechargeArr_ServerData = (List<int>)rechargeObj_Status;
        List<int> typeArr_ServerData = (List<int>)typeObj_Status;

        List<UpdateActivityData> serverDataList = new List<UpdateActivityData>();
        // Entries are driven by the ids list. The states, progs and showTypes lists are read at
        // the same index, so they must be at least as long as ids.
        for (int i = 0; i < idsArr_ServerData.Count; i++)
        {
            UpdateActivityData serverData = new UpdateActivityData();
            serverData.id = idsArr_ServerData[i];
            serverData.states = statesArr_ServerData[i];
            serverData.progs = progsArr_ServerData[i];
            serverData.type = typeArr_ServerData[i];

            serverDataList.Add(serverData);
        }
        return serverDataList;
    }

    /// <summary>
    /// Builds full QuestData entries from about twenty parallel per-activity lists, with rewards
    /// sliced out of flat lists by a running cursor. Begin, end and reward-end times are shifted
    /// onto the device clock.
    /// </summary>
    List<QuestData> ConvertServerDataTest(NetPacket pkg)
    {
        object idsObj_ServerData = pkg.GetField("ids");
        object statesObj_ServerData = pkg.GetField("states");
        object rechargeObj_ServerData = pkg.GetField("recharges");
        object namesObj_ServerData = pkg.GetField("names");
        object descsObj_ServerData = pkg.GetField("descs");
        object jumpsObj_ServerData = pkg.GetField("jumps");
        object iconUrlsObj_ServerData = pkg.GetField("iconUrls");
        object progLensObj_ServerData = pkg.GetField("progLens");
        object progsObj_ServerData = pkg.GetField("progs");
        object rewardCountsObj_ServerData = pkg.GetField("rewardCounts");
        object rewardIdsObj_ServerData = pkg.GetField("rewardIds");
        object rewardValuesObj_ServerData = pkg.GetField("rewardValues");
        object rewardDaysObj_ServerData = pkg.GetField("rewardDays");
        object beginTimesObj_ServerData = pkg.GetField("beginTimes");
        object endTimesObj_ServerData = pkg.GetField("endTimes");
        object currentTimeObj_ServerData = pkg.GetField("currentTime");
        object subNamesObj_ServerData = pkg.GetField("subNames");
        object typeObj_ServerData = pkg.GetField("showTypes");
        object idxObj_ServerData = pkg.GetField("idxs");

        object rwdEndTimesObj_ServerData = pkg.GetField("rwdEndTimes");
        

        // Every field is required. The first missing one logs a warning and the method returns
        // null, so no partial result is ever returned.
        if (idsObj_ServerData == null)
        {
            D.LogWarning("idsObj is null");
            return null;
        }
        if (statesObj_ServerData == null)
        {
            D.LogWarning("statesObj is null");
            return null;
        }
        if (namesObj_ServerData == null)
        {
            D.LogWarning("nameObj is null");
            return null;
        }
        if (descsObj_ServerData == null) 
        {
            D.LogWarning("descsObj is null");
            return null;
        }
        if (jumpsObj_ServerData == null)
        {
            D.LogWarning("jumpsObj is null");
            return null;
        }
        if (iconUrlsObj_ServerData == null)
        {
            D.LogWarning("iconUrlObj is null");
            return null;
        }
        if (progLensObj_ServerData == null)
        {
            D.LogWarning("proLensObj is null");
            return null;
        }
        if (progsObj_ServerData == null)
        {
            D.LogWarning("progsObj is null");
            return null;
        }
        if (rewardCountsObj_ServerData == null)
        {
            D.LogWarning("rewardCounts is null");
            return null;
        }
        if (rewardIdsObj_ServerData == null)
        {
            D.LogWarning("rewardIdsObj is null");
            return null;
        }
        if (rewardValuesObj_ServerData == null)
        {
            D.LogWarning("rewardValue is null");
            return null;
        }
        if (rewardDaysObj_ServerData == null)
        {
            D.LogWarning("rewardDays is null");
            return null;
        }
        if (beginTimesObj_ServerData == null)
        {
            D.LogWarning("beginTimes is null");
            return null;
        }
        if (endTimesObj_ServerData == null)
        {
            D.LogWarning("endTimesObj is null");
            return null;
        }
        if (currentTimeObj_ServerData == null)
        {
            D.LogWarning("currentTimes is null");
            return null;
        }
        if (rechargeObj_ServerData == null)
        {
            D.LogWarning("rechargeObj is null");
            return null;
        }
        if (subNamesObj_ServerData == null)
        {
            D.LogWarning("subNames is null");
            return null;
        }
        if (typeObj_ServerData == null)
        {
            D.LogWarning("types is null");
            return null;
        }
        if (idxObj_ServerData == null)
        {
            D.LogWarning("idxs is null");
            return null;
        }
        if (rwdEndTimesObj_ServerData == null)
        {
            D.LogWarning("rwdEndTimes is null");
            return null;
        }
        //------Server------
        List<int> idsArr_ServerData = (List<int>)idsObj_ServerData;
        List<int> statesArr_ServerData = (List<int>) statesObj_ServerData;
        List<string> namesArr_ServerData = (List<string>)namesObj_ServerData;
        List<string> descsArr_ServerData = (List<string>)descsObj_ServerData;
        List<string> jumpsArr_ServerData = (List<string>)jumpsObj_ServerData;//服务器发来的是"005_001"
        List<string> iconUrlsArr_ServerData = (List<string>)iconUrlsObj_ServerData;
        List<int> progLensArr_ServerData = (List<int>)progLensObj_ServerData;
        List<int> progsArr_ServerData = (List<int>)progsObj_ServerData;
        List<int> rewardCountsArr_ServerData = (List<int>)rewardCountsObj_ServerData;
        List<int> rewardIdsArr_ServerData = (List<int>)rewardIdsObj_ServerData;
        List<int> rewardValuesArr_ServerData = (List<int>)rewardValuesObj_ServerData;
        List<int> rewardDaysArr_ServerData = (List<int>)rewardDaysObj_ServerData;
        List<int> beginTimesArr_ServerData = (List<int>)beginTimesObj_ServerData;
        List<int> endTimesArr_ServerData = (List<int>)endTimesObj_ServerData;
        List<int> rechargeArr_ServerData = (List<int>)rechargeObj_ServerData;
        List<string> subNamesArr_ServerData = (List<string>)subNamesObj_ServerData;

        List<int> typesArr_ServerData = (List<int>)typeObj_ServerData;
        List<int> idxsArr_ServerData = (List<int>)idxObj_ServerData;
        List<int> rwdEndTimesArr_ServerData = (List<int>)rwdEndTimesObj_ServerData;

        //-------ServerTime-------
        int serverTime = (int)currentTimeObj_ServerData;
        // This is the cursor into the flat reward id, value and day lists, and it is shared across
        // all activities in order.
        int rewardIdStartIndex = 0;

        List<QuestData> result = new List<QuestData>();

        // The ids list sets the number of entries. The other per-activity lists, apart from jumps,
        // are indexed without a bounds check, so each must be at least as long as ids.
        for (int i = 0; i < idsArr_ServerData.Count; i++)
        {
            var data = new QuestData();
            data.id = idsArr_ServerData[i];
            data.status = statesArr_ServerData[i];
            data.name = namesArr_ServerData[i];
            data.desc = descsArr_ServerData[i];
            data.iconPath = iconUrlsArr_ServerData[i];
            data.subNames = subNamesArr_ServerData[i];
            data.type = typesArr_ServerData[i];
            data.idxs = idxsArr_ServerData[i];
            //解析跳转功能ID
            int jumpInt = -1;
            int jumpSubID = 0;
            // The defaults are -1 for the jump and 0 for the sub id. They remain whenever the jump
            // string is missing, empty, out of range, does not have exactly two parts, or fails to
            // parse.
            if (jumpsArr_ServerData != null)
            {
                if (i < jumpsArr_ServerData.Count && jumpsArr_ServerData.Count != 0)
                {
                    if (!string.IsNullOrEmpty( jumpsArr_ServerData[i]))
                    {
                        // Example: "12_3" gives jump 12 and subId 3. "12_x" gives 12 and 0,
                        // because each half is parsed on its own. "12_3_4" has three parts and
                        // keeps both defaults.
                        string[] arr = jumpsArr_ServerData[i].Split('_');
                        if (arr.Length == 2)
                        {
                            if(!string.IsNullOrEmpty( arr[0]))
                            {
                                int parsedJump;
                                if (int.TryParse(arr[0], out parsedJump))
                                {
                                    jumpInt = parsedJump;
                                }
                            }
                            if(!string.IsNullOrEmpty(arr[1]))
                            {
                                int parsedSubId;
                                if (int.TryParse(arr[1], out parsedSubId))
                                {
                                    jumpSubID = parsedSubId;
                                }
                            }
                        }
                    }
                }
                else
                {
                    D.LogWarning("jumps out range");
                }
            }
            else
            {
                D.LogWarning("jumps is null");
            }
            data.jump = jumpInt;
            data.subId = jumpSubID;
            // Progress is wrapped into single-element arrays, so each entry carries exactly one
            // goal and one current value.
            data.progLens = new int[] { progLensArr_ServerData[i] };
            data.progs = new int[] { progsArr_ServerData[i] };
            data.rewardCount = rewardCountsArr_ServerData[i];

            List<int> rewardIds_Temp = new List<int>();
            List<int> rewardValues_Temp = new List<int>();
            List<int> rewardDays_Temp = new List<int>();
            // Unlike the award parser, this slice checks bounds. If a flat list is short, the
            // resulting array is shorter than rewardCount, while rewardCount keeps the server
            // value.
            for (int k = rewardIdStartIndex; k < rewardIdStartIndex + data.rewardCount; k++)
            {
                if (k < rewardIdsArr_ServerData.Count)
                {
                    rewardIds_Temp.Add(rewardIdsArr_ServerData[k]);
                }
                if (k < rewardValuesArr_ServerData.Count)
                {
                    rewardValues_Temp.Add(rewardValuesArr_ServerData[k]);
                }
                if (k < rewardDaysArr_ServerData.Count)
                {
                    rewardDays_Temp.Add(rewardDaysArr_ServerData[k]);
                }
            }
            // The cursor moves by the full rewardCount even when fewer rewards were taken, so
            // later activities stay aligned with the server's layout.
            rewardIdStartIndex += data.rewardCount;
            data.rewardIds = rewardIds_Temp.ToArray();
            data.rewardValues = rewardValues_Temp.ToArray();
            data.rewardDays = rewardDays_Temp.ToArray();

            data.serverTime = serverTime;
            System.DateTime TimeStamp = new System.DateTime(1970, 1, 1);//得到1970年的时间戳
            // Ticks are 100-nanosecond units, so dividing the tick difference by 10,000,000 gives
            // whole seconds since 1970, truncated. This matches the Unix-second scale of the
            // server times.
            int timeStamp = (int)((System.DateTime.UtcNow.Ticks - TimeStamp.Ticks) / 10000000);
            // The offset between server and device clocks is added to every time. Server times are
            // thus shifted onto the device clock. For example, server 1000 with device 990 gives
            // -10 to begin, end and reward-end times.
            int difference = timeStamp - data.serverTime;
            data.beginTime = beginTimesArr_ServerData[i] + difference;
            data.endTime = endTimesArr_ServerData[i] + difference;
            data.rwdEndTimes = rwdEndTimesArr_ServerData[i] + difference;

            // A recharge flag of 0 marks an ordinary activity; any other value, negative ones
            // included, marks a recharge activity.
            if (rechargeArr_ServerData[i] == 0)
            {
                //普通活动
                data.rewardCategory = RewardCategory.Activity;
            }
            else
            {
                //充值活动
                data.rewardCategory = RewardCategory.RechargeActivity;
            }
            result.Add(data);
        }

        return result;
    }

    public void ClearAllAction() {
        
    }

}
