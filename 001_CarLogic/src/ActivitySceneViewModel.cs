/*
 * Keeps the client-side model of activity categories, boxes, acts, awards and cumulative rewards,
 * and runs the requests and packet handlers that fill it. A lazily created single instance
 * registers a network receiver in Init and sends all requests through ActivitiesSend.
 * OnReceiveActivityFromPkg rebuilds everything from flattened parallel arrays that may span
 * several packets. Later packets change act and box state in place through activityActDic,
 * actToBoxDic and boxDic, then recompute hasAward flags upward from act to box to category. Red
 * points combine claimable act states with a per-server, per-player click record kept as JSON in
 * PlayerPrefs, and the UI listens through the public Action fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using NetModule;
using UnityEngine;

public class ActivitySceneViewModel
{
    #region ==========  属性
	/// <summary>
	/// Receiver registered under id 86; null means not registered, which lets Init register only
	/// once until Destroy clears it.
	/// </summary>
	private ActivitiesReceive _receive;

	#region ==========  回调方法
    /// <summary>
    /// Starts as an empty lambda because it is invoked without a null check, while the other
    /// callbacks stay null until assigned and are checked before each call.
    /// </summary>
    public Action _callBackOnReceiveActivityDicOk = () => { };
    public Action<int, int> _callBackOnReceiveActivityAwardOk;
	public Action<List<int>> _callBackOnReceiveBackgroundOk;
	public Action<int, int, int, List<ObtainItemData>> _callBackOnReceiveCumAwardOk;
	public Action<int, ActivityRankAwardDec> _callBackOnReceiveActivityAwardDecOk;
	public Action<ActivityRankData> _callBackOnReceiveActivityRankOk;
	#endregion

	#region  读表数据
    /// <summary>
    /// Rank award descriptions cached by activity id; the first one received for an id is kept, and
    /// RequestRankAwardDec answers from here without a network request.
    /// </summary>
    public Dictionary<int, ActivityRankAwardDec> _rankDecDic = new Dictionary<int, ActivityRankAwardDec>();
	#endregion

	#region  公共使用数据
	public List<BoxCategory> boxCategoryList = new List<BoxCategory>();		//活动盒子列表
	/// <summary>
	/// Same categories as boxCategoryList, keyed by category id; both are cleared and rebuilt by
	/// the first packet of a full list.
	/// </summary>
	public Dictionary<int, BoxCategory> boxCategoryDic = new Dictionary<int, BoxCategory>();
    //活动数据 根据 活动Id 找到对应的Act 方便修改act 的状态
    public Dictionary<int, ActivityAct> activityActDic = new Dictionary<int, ActivityAct>();
    /// <summary>
    /// Maps each act id to its owning box so an act state change can raise or clear that box's
    /// hasAward flag.
    /// </summary>
    public Dictionary<int, ActivityBox> actToBoxDic = new Dictionary<int, ActivityBox>();
	public Dictionary<int, ActivityBox> boxDic = new Dictionary<int, ActivityBox>();

    private JsonData boxReadTime;

	/// <summary>
	/// JSON object whose keys are box ids as strings; a key being present means the box was
	/// clicked, and the value is only a marker.
	/// </summary>
	private LitJson.JsonData boxClickRecord;		//活动盒子 点击纪录
	/// <summary>
	/// Empty means the key is rebuilt from server id and player id on the next BoxClickRecordKey
	/// access.
	/// </summary>
	private string boxClickRecordKey = string.Empty;
    public bool hasActivity = false;				// 是否有活动
	/// <summary>
	/// Output of GetSpecifiedBoxById: position of the category in boxCategoryList, 0 when the
	/// lookup fails.
	/// </summary>
	public int cateIndex;
	/// <summary>
	/// Output of GetSpecifiedBoxById: position of the box inside its category's activityBoxList, 0
	/// when the lookup fails.
	/// </summary>
	public int boxIndex;
    /// <summary>
    /// Server "currentTime" from the last full activity list; null until one arrives, and compared
    /// in OnReceiveUpdateTime to choose a full reload or a status refresh.
    /// </summary>
    public int? requestTime = null;
	#endregion
	#endregion   ----属性

	#region  ==========  获取实例
    private static ActivitySceneViewModel _activityModel = null;
    /// <summary>
    /// Created on first access; all callers share the one instance and its dictionaries.
    /// </summary>
    public static ActivitySceneViewModel Instance
    {
        get
        {
            if (_activityModel == null)
            {
                _activityModel = new ActivitySceneViewModel();
            }

            return _activityModel;
        }
    }
	#endregion

	#region  ==========  公开方法
	/// <summary>
	/// Unregisters and drops the receiver so a later Init registers a new one; cached activity data
	/// is kept.
	/// </summary>
	public void Destroy()
	{
		Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(86, _receive);
		_receive = null;
	}

	public void Init()
    {
		if (_receive == null)
		{
			_receive = new ActivitiesReceive();
			Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(86, _receive);

			InitDelegate();
		}
    }

	private void InitDelegate()
	{
	}

    /// <summary>
    /// hasActivity is cleared before the request goes out.
    /// </summary>
    public void RequestActivitiesList()
    {
        hasActivity = false;
        ActivitiesSend.RequestActivitiesList();
    }

    public void RequestActivityStatusInfo()
    { 
        ActivitiesSend.RequestActivityStatusInfo();
    }

    public void RequestActivityAward(int acitivtyId)
    {
        ActivitiesSend.RequestActivityAward(acitivtyId);
    }

    public void RequestActivityUpdateTime()
    {
        ActivitiesSend.RequestActivityUpdateTime();
    }

	public void RequestBoxCumAward(int boxId, int time)
	{
		ActivitiesSend.RequestBoxCumAward(boxId, time);
	}

	private RankAwardInfoVo TestAddOneItem(int id, int from, int to)
	{
		return new RankAwardInfoVo()
		{
			BoxId = id,
			From = from,
			To = to
		};
	}

	private void TestAddData(int activityId)
	{
		List<RankAwardInfoVo> testData = new List<RankAwardInfoVo>();
		testData.Add(TestAddOneItem(27800, 1, 1));
		testData.Add(TestAddOneItem(27801, 2, 2));
		testData.Add(TestAddOneItem(27802, 3, 3));
		testData.Add(TestAddOneItem(27803, 4, 10));
		testData.Add(TestAddOneItem(27804, 11, 20));
		testData.Add(TestAddOneItem(27805, 21, 50));
		testData.Add(TestAddOneItem(27806, 51, 100));
	}

	/// <summary>
	/// On a cache hit the callback fires at once with the stored description; on a miss the reply
	/// comes later through OnReceiveAwardDec, which fires the same callback.
	/// </summary>
	public void RequestRankAwardDec(int activityId)
	{
		if (!_rankDecDic.ContainsKey(activityId))
		{
			ActivitiesSend.RequestActivityRankDec(activityId);
		}
		else
		{
			if (null != _callBackOnReceiveActivityAwardDecOk)
			{
				_callBackOnReceiveActivityAwardDecOk(activityId, _rankDecDic[activityId]);
			}
		}
	}

	/// <summary>
	/// The rank window opens immediately with null; the rank data reaches listeners afterwards
	/// through OnReceiveRank.
	/// </summary>
	public void RequestRank(int activityId)
	{
		ActivitiesSend.RequestActivityRank(activityId);
		SceneActivityRank.createWindow(null);
	}

	/// <summary>
	/// Caches only the first description per id, so the callback always reports the cached value,
	/// even when a later packet for the same id carries a different one.
	/// </summary>
	public void OnReceiveAwardDec(int activityId, ActivityRankAwardDec rankDec)
	{
		if (! _rankDecDic.ContainsKey(activityId))
		{
			_rankDecDic.Add(activityId, rankDec);
		}

		if (null != _callBackOnReceiveActivityAwardDecOk)
		{
			_callBackOnReceiveActivityAwardDecOk(activityId, _rankDecDic[activityId]);
		}
	}

	public void OnReceiveRank(ActivityRankData rankData)
	{
		if (null != _callBackOnReceiveActivityRankOk)
		{
			_callBackOnReceiveActivityRankOk(rankData);
		}
	}

	/// <summary>
	/// Finds the category and box positions for a box id and writes them to cateIndex and boxIndex,
	/// for example a box third in the second category gives 1 and 2 and returns true; any failure
	/// leaves both at 0 and returns false.
	/// </summary>
	public bool GetSpecifiedBoxById(int boxId)
	{
		bool isGetOk = false;
		cateIndex = 0;
		boxIndex = 0;


		// A box id of 0 fails quietly, without the error log below.
		if (boxId == 0)
		{
			return isGetOk;
		}

		if (boxDic.ContainsKey(boxId))
		{
			ActivityBox box = boxDic[boxId];
			int cateId = box.categoryId;
			if (boxCategoryDic.ContainsKey(cateId))
			{
				BoxCategory cate = boxCategoryDic[cateId];
				cateIndex = boxCategoryList.IndexOf(cate);
				boxIndex = cate.activityBoxList.IndexOf(box);

				// IndexOf returns -1 when the category or box is missing from its list, so both
				// indices fall back to 0.
				if (cateIndex != -1 && boxIndex != -1)
				{
					isGetOk = true;					
				}
				else
				{
					cateIndex = 0;
					boxIndex = 0;
				}
			}
		}

		if (!isGetOk)
		{
			D.LogError("==== 指定的 boxId 有误： " + boxId);
		}

		return isGetOk;
	}

    /// <summary>
    /// Builds two boxes with three acts and registers only the acts in activityActDic and
    /// actToBoxDic; the boxes are not added to boxDic or to any category. Dictionary.Add throws if
    /// act ids 10, 11 or 12 already exist.
    /// </summary>
    public void CreateDataTest()
    {
        ActivityBox box1 = new ActivityBox(1, 2, 1, 1, 0, 0, "test1", "test1test1", string.Empty, false, 1481299200, 1481385600, string.Empty, string.Empty, 0, 0, 0, string.Empty);
        ActivityAct act1 = new ActivityAct(10, 1, 5, 3, 0, 0, false, "act1", AwardState.WaitGet);
        ActivityAward award1 = new ActivityAward(-1, 100, 100);
        act1.awardList.Add(award1);
        box1.activityList.Add(act1);



        ActivityBox box2 = new ActivityBox(2, 1, 1, 2, 2, 1, "test2", "test2test2", string.Empty, false, 0, 1481385600, string.Empty, string.Empty, 0, 0, 0, string.Empty);
        ActivityAct act2 = new ActivityAct(11, 2, 5, 3, 0, 0, false, "id 11  index 2", AwardState.WaitGet);
        ActivityAward award2 = new ActivityAward(-1, 100, 100);
        act2.awardList.Add(award2);

        ActivityAct act3 = new ActivityAct(12, 1, 5, 4, 0, 0, true, "id 12  index 1", AwardState.WaitGet);
        ActivityAward award31 = new ActivityAward(-2, 100, 100);
        ActivityAward award32 = new ActivityAward(140, 1, 0);
        act3.awardList.Add(award31);
        act3.awardList.Add(award32);

        box2.activityList.Add(act2);
        box2.activityList.Add(act3);


        activityActDic.Add(10, act1);
        activityActDic.Add(11, act2);
        activityActDic.Add(12, act3);
        actToBoxDic.Add(10, box1);
        actToBoxDic.Add(11, box2);
        actToBoxDic.Add(12, box2);


        //初始化各类数据 实际处理完后调用这个方法
        _callBackOnReceiveActivityDicOk();
    }

    /// <summary>
    /// Appends "name is null; " plus a tab to strErr for each missing field, so a non-empty strErr
    /// afterwards lists every absent field at once.
    /// </summary>
    private void StringTextTest(object obj, string name, ref string strErr)
    {
        if (obj == null)
        {
            strErr = strErr + name + " is null; \t";
        }
    }

	/// <summary>
	/// Number of packets handled in the current full-list batch; reset to 0 when the batch
	/// completes or a packet is rejected.
	/// </summary>
	private int activityDataIndex = 0;
	/// <summary>
	/// Total number of packets the server says the current batch contains.
	/// </summary>
	private int activityDataAllCount = 0;
	/// <summary>
	/// Boxes arrive as parallel arrays, with acts, rewards and cumulate entries flattened across
	/// boxes. For example, actCountsInBox [2,1] gives acts 0–1 to box 0 and act 2 to box 1, and
	/// rewardCountsInAct [1,0,2] gives act 0 reward 0, act 1 no reward and act 2 rewards 1–2.
	/// </summary>
	public void OnReceiveActivityFromPkg(NetPacket pkg)
	{
		// A packet without receivePkgCount is dropped and the batch restarts, so the next packet
		// is treated as the first one.
		var receiveCountObj = pkg.GetField("receivePkgCount");
		if (null != receiveCountObj)
		{
			activityDataAllCount = (int) receiveCountObj;
		}
		else
		{
			activityDataIndex = 0;
			D.LogError("============== receivePkgCount is null");
			return;
		}
		
		activityDataIndex ++;
		// Only the first packet of a batch clears all state and builds categories from the
		// parallel catalogIds and catalogNames lists; later packets append boxes to those
		// categories.
		if (activityDataIndex == 1)
		{
			activityActDic.Clear();
			actToBoxDic.Clear();
			boxDic.Clear();
			boxCategoryList.Clear();
			boxCategoryDic.Clear();

			
			var catalogIdList = pkg.GetField<List<int>>("catalogIds");
			var catalogNameList = pkg.GetField<List<string>>("catalogNames");
			for (int i = 0; i < catalogIdList.Count; i ++)
			{
				var cateGory = new BoxCategory(catalogIdList[i], catalogNameList[i]);
				boxCategoryList.Add(cateGory);
				boxCategoryDic.Add(catalogIdList[i], cateGory);
    		}
		}
		

		// currentTime is stored before validation, so requestTime is updated even when this packet
		// is rejected below.
		var currentTimesObj = pkg.GetField("currentTime");
        if (currentTimesObj != null)
        {
			requestTime = (int)currentTimesObj;
        }


        var boxIdsObj = pkg.GetField("boxIds");
        var boxIdxsObj = pkg.GetField("boxIdxs");
        var flagsObj = pkg.GetField("connorFlags");
        var foreversObj = pkg.GetField("hideTime");
        var categoryIdsObj = pkg.GetField("cataIds");
        var showTypesObj = pkg.GetField("showTypes");
		var namesObj = pkg.GetField("names");
		var descsObj = pkg.GetField("descs");
        var redPointsObj = pkg.GetField("redPoints");
		var beginTimesObj = pkg.GetField("beginTimes");
		var endTimesObj = pkg.GetField("endTimes");
		var showBgsObj = pkg.GetField("showBgs");
		var jumpsObj = pkg.GetField("jumps");
        var jumpTypesObj = pkg.GetField("jumpTypes");
		var ranksObj = pkg.GetField("ranks");
		var toUpgradesObj = pkg.GetField("toUpgrades");
		var upgradeStrsObj = pkg.GetField("upgradeStrs");
        var cumulateReachsObj = pkg.GetField("cumulateReachs");
		var cumulateCountsObj = pkg.GetField("cumulateCounts");
		var cumulateItemsObj = pkg.GetField("cumulateItems");
        var cumItemCountsObj = pkg.GetField("cumulateItemCounts");
		var cumItemTimesObj = pkg.GetField("cumulateItemTimes");
		var cumulateTaskTimesObj = pkg.GetField("cumulateTimes");
		var cumulateMultisObj = pkg.GetField("cumulateMultis");
		var cumulateGetsObj = pkg.GetField("cumulateGets");
		var actCountsInBoxObj = pkg.GetField("boxCounts");
		var actIdsObj = pkg.GetField("actIds");
		var actIdxsObj = pkg.GetField("actIdxs");
		var actTitlesObj = pkg.GetField("actTitles");
		var actStateObj = pkg.GetField("states");
		var actProgLensObj = pkg.GetField("progLens");
		var actProgsObj = pkg.GetField("progs");
		var actShowProgsObj = pkg.GetField("showProgs");
		var actTypesObj = pkg.GetField("actTypes");
		var actConditionCountsObj = pkg.GetField("conditionCounts");
		var rewardCountsInActObj = pkg.GetField("rewardCounts");
		var rewardIdsObj = pkg.GetField("rewardIds");
		var rewardValuesObj = pkg.GetField("rewardValues");
		var rewardDaysObj = pkg.GetField("rewardDays");

		// Collects the names of every missing field; redPoints and jumpTypes are absent from the
		// list because missing values get defaults further down.
		string strErr = "";
		StringTextTest(currentTimesObj, "currentTimesObj", ref strErr);
		StringTextTest(boxIdsObj, "boxIds", ref strErr);
        StringTextTest(boxIdxsObj, "boxIdxs", ref strErr);
        StringTextTest(showTypesObj, "showTypesObj", ref strErr);
		StringTextTest(namesObj, "namesObj", ref strErr);
        StringTextTest(flagsObj, "flagsObj", ref strErr);
        StringTextTest(foreversObj, "foreversObj", ref strErr);
		StringTextTest(descsObj, "descsObj", ref strErr);
        StringTextTest(beginTimesObj, "beginTimesObj", ref strErr);
		StringTextTest(endTimesObj, "endTimesObj", ref strErr);
		StringTextTest(showBgsObj, "showBgsObj", ref strErr);
		StringTextTest(jumpsObj, "jumpsObj", ref strErr);
		StringTextTest(ranksObj, "ranksObj", ref strErr);
		StringTextTest(toUpgradesObj, "toUpgradesObj", ref strErr);
		StringTextTest(upgradeStrsObj, "upgradeStrsObj", ref strErr);
		StringTextTest(actCountsInBoxObj, "actCountsInBoxObj", ref strErr);
		StringTextTest(actIdsObj, "actIdsObj", ref strErr);
		StringTextTest(actIdxsObj, "actIdxsObj", ref strErr);
		StringTextTest(actTitlesObj, "actTitlesObj", ref strErr);
		StringTextTest(actStateObj, "actStateObj", ref strErr);
		StringTextTest(actProgLensObj, "actProgLensObj", ref strErr);
		StringTextTest(actProgsObj, "actProgsObj", ref strErr);
		StringTextTest(actShowProgsObj, "actShowProgsObj", ref strErr);
		StringTextTest(actTypesObj, "actTypesObj", ref strErr);
		StringTextTest(actConditionCountsObj, "actConditionCountsObj", ref strErr);
		StringTextTest(rewardCountsInActObj, "rewardCountsInActObj", ref strErr);
		StringTextTest(rewardIdsObj, "rewardIdsObj", ref strErr);
		StringTextTest(rewardValuesObj, "rewardValuesObj", ref strErr);
		StringTextTest(rewardDaysObj, "rewardDaysObj", ref strErr);

		StringTextTest(cumulateReachsObj, "cumulateReachs", ref strErr);
		StringTextTest(cumulateCountsObj, "cumulateCounts", ref strErr);
        StringTextTest(cumulateItemsObj, "cumulateItems", ref strErr);
		StringTextTest(cumulateTaskTimesObj, "cumulateTaskTimes", ref strErr);
        StringTextTest(cumItemCountsObj, "cumItemCountsObj", ref strErr);
		StringTextTest(cumItemTimesObj, "cumItemTimesObj", ref strErr);
		StringTextTest(cumulateMultisObj, "cumulateMultis", ref strErr);
		StringTextTest(cumulateGetsObj, "cumulateGets", ref strErr);

		// A rejected packet resets the counter, so the batch has to start again from a first
		// packet.
		if (!string.IsNullOrEmpty(strErr))
		{
			activityDataIndex = 0;
			D.LogError(strErr);
			return;
		}

		var boxIds = (List<int>)boxIdsObj;
		var boxIdxs = (List<int>)boxIdxsObj;
        var showTypes = (List<int>)showTypesObj;
		var flags = (List<int>)flagsObj;
		var foreverTimes = (List<int>)foreversObj;
		var names = (List<string>)namesObj;
		var descs = (List<string>)descsObj;
        var categoryIds = (List<int>)categoryIdsObj;
        // With no redPoints field every box gets 1, which turns its manual red point on.
        var redPoints = new List<int>();
        if (null != redPointsObj)
        {
            redPoints = (List<int>)redPointsObj;
        }
        else
        {
            for (int index = 0; index < boxIds.Count; index ++)
            {
                redPoints.Add(1);
            }
        }
		var beginTimes = (List<int>)beginTimesObj;
		var endTimes = (List<int>)endTimesObj;
		var showBgs = (List<string>)showBgsObj;
		var jumps = (List<string>)jumpsObj;
        // With no jumpTypes field each jump gets type 0.
        var jumpTypes = new List<int>();
        if (null != jumpTypesObj)
        {
            jumpTypes = (List<int>)jumpTypesObj;
        }
        else
        {
			for (int ii = 0; ii < jumps.Count; ii ++)
            {
                jumpTypes.Add(0);
            }
        }

		var ranks = (List<int>)ranksObj;
		var toUpgrades = (List<int>)toUpgradesObj;
		var upgradeStrs = (List<string>)upgradeStrsObj;
		var actCountsInBox = (List<int>)actCountsInBoxObj;
		var actIds = (List<int>)actIdsObj;
		var actIdxs = (List<int>)actIdxsObj;
		var actTitles = (List<string>)actTitlesObj;
		var actState = (List<int>)actStateObj;
		var actProgLens = (List<int>)actProgLensObj;
		var actProgs = (List<int>)actProgsObj;
		var actShowProgs = (List<int>)actShowProgsObj;
		var actTypes = (List<int>)actTypesObj;
		var actConditionCounts = (List<int>)actConditionCountsObj;
		var rewardCountsInAct = (List<int>)rewardCountsInActObj;
		var rewardIds = (List<int>)rewardIdsObj;
		var rewardValues = (List<int>)rewardValuesObj;
		var rewardDays = (List<int>)rewardDaysObj; 


		var cumulateReachs = (List<int>)cumulateReachsObj;
		var cumulateCounts = (List<int>)cumulateCountsObj;
		var cumulateItems = (List<int>)cumulateItemsObj;
		var cumulateTaskTimes = (List<int>)cumulateTaskTimesObj;
		var cumItemCounts = (List<int>)cumItemCountsObj;
		var cumItemTimes = (List<int>)cumItemTimesObj;
		var cumulateMultis = (List<int>)cumulateMultisObj;
		var cumulateGets = (List<int>)cumulateGetsObj;



		// Cursors into the flattened act, reward and cumulate arrays; they carry over from box to
		// box and restart at 0 in each packet.
		int actIndex = 0;
		int rewardIndex = 0;
		int cumIndex = 0;
		for (int i = 0; i < boxIds.Count; i ++)
		{
            ActivityBox actBox = new ActivityBox(boxIds[i], boxIdxs[i], categoryIds[i], showTypes[i], flags[i], 
				foreverTimes[i], names[i], descs[i], string.Empty, (redPoints[i] == 1), 
				beginTimes[i], endTimes[i], showBgs[i], jumps[i], jumpTypes[i], ranks[i], toUpgrades[i], upgradeStrs[i]);
			for (int j = 0; j < actCountsInBox[i]; j++)
			{
				ActivityAct actAct = new ActivityAct(actIds[actIndex], actIdxs[actIndex], actProgLens[actIndex], actProgs[actIndex], 
					actTypes[actIndex], actConditionCounts[actIndex], (actShowProgs[actIndex] == 1), actTitles[actIndex], (AwardState)actState[actIndex]);
                // One claimable act is enough to mark the whole box as having an award.
                if (actAct.awardState == AwardState.CanGet)
                {
                    actBox.hasAward = true;
                }
				for (int k = 0; k < rewardCountsInAct[actIndex]; k++)
				{
					ActivityAward award = new ActivityAward(rewardIds[rewardIndex], rewardValues[rewardIndex], rewardDays[rewardIndex]);
					actAct.awardList.Add(award);
					rewardIndex ++;
				}

				// A Type_FixedBottom box keeps only its first act. Extra acts are logged and
				// dropped, but their rewards were already consumed and actIndex still advances, so
				// later boxes stay aligned with the arrays.
				if (actBox.type == ActivityType.Type_FixedBottom && actBox.activityList.Count >= 1 )
				{
					D.LogError("======== box数据错误： actBoxId = " + actBox.id + "\ttype = " + actBox.type + "\tact 数量超过1跳");
				}
				else
				{
					// Dictionary.Add throws if the same act id appears twice in one batch.
					actToBoxDic.Add(actAct.id, actBox);
					activityActDic.Add(actAct.id, actAct);
					actBox.activityList.Add(actAct);
				}
				actIndex ++;
			}

            // When no act is claimable, the box may still show the server's manual red point until
            // the box is clicked.
            if (!actBox.hasAward)
            {
                actBox.hasAward = HasManMadeRedPoint(actBox);
            }

			// cumulateCounts[i] entries are read from the flattened cumulate arrays; a count of 0
			// leaves cumulateList as the constructor set it.
			actBox.cumulateFinishCount = cumulateReachs[i];
			if (cumulateCounts[i] > 0)
			{
				actBox.cumulateList = new List<ActivityCumulate>();
				for (int m = 0; m < cumulateCounts[i]; m ++)
				{
					ActivityCumulate cum = new ActivityCumulate(cumulateItems[cumIndex], cumulateTaskTimes[cumIndex], cumItemCounts[cumIndex], cumItemTimes[cumIndex], cumulateMultis[cumIndex], cumulateGets[cumIndex] );
					actBox.cumulateList.Add(cum);
					cumIndex ++;
				}
			}
			// Acts are ordered ascending by their server index.
			actBox.activityList.Sort(
				(ActivityAct act1, ActivityAct act2) => 
				{
					return act1.index - act2.index;
				});

			// Dictionary.Add throws on a duplicate box id within one batch.
			boxDic.Add(actBox.id, actBox);
			// A box with an unknown category stays in boxDic but is never listed under a category;
			// otherwise its hasAward is ORed into the category flag.
			if (boxCategoryDic.Keys.Contains(categoryIds[i]))
			{
				boxCategoryDic[categoryIds[i]].activityBoxList.Add(actBox);
                if (actBox.hasAward)
                {
                    boxCategoryDic[categoryIds[i]].hasAward = true;
                }
			}
			else
			{
				D.LogError("==== activity wrong boxCategoryId = " + actBox.categoryId + "\tboxId = " + actBox.id);
			}
		}

		// Every category is re-sorted after each packet, so boxes spread over several packets
		// still end up in index order.
		for (int i = 0; i < boxCategoryList.Count; i ++)
		{
			boxCategoryList[i].activityBoxList.Sort(
				(ActivityBox box1, ActivityBox box2) => 
				{
					return box1.index - box2.index;
				});
		}

		//服务器活动数据接收完毕
		if (activityDataIndex >= activityDataAllCount)
		{
			activityDataIndex = 0;
			UpdateActivityRedPoint();
			_callBackOnReceiveActivityDicOk();
		}
	}

    /// <summary>
    /// Reads each box's stored hasAward flag rather than recomputing it from act states.
    /// </summary>
    public bool ShowCategoryShowRedPoint(BoxCategory cate)
    {
        bool hasRedPoint = false;
        for (int i = 0; i < cate.activityBoxList.Count; i ++)
        {
            if (cate.activityBoxList[i].hasAward)
            {
                hasRedPoint = true;
                break;
            }
        }
        return hasRedPoint;
    }

	/// <summary>
	/// Recomputes the flag from act states plus the manual red point, instead of reading the box's
	/// stored hasAward.
	/// </summary>
	public bool ShouldBoxShowRedPoint(ActivityBox box)
    {
		bool shouldShowRedPoint = false;
		for (int j = 0; j < box.activityList.Count; j ++)
		{
			var actAct = box.activityList[j];
			if (actAct.awardState == AwardState.CanGet)
			{
				shouldShowRedPoint = true;
				break;
			}
		}

		if (!shouldShowRedPoint)
		{
            shouldShowRedPoint = HasManMadeRedPoint(box);
		}
        return shouldShowRedPoint;
    }

    /// <summary>
    /// True only when the server flagged the box and its id is not yet in the click record.
    /// </summary>
    private bool HasManMadeRedPoint(ActivityBox box)
    {
        bool hasRedPoint = box.redPoint;
        if (hasRedPoint)
        {
            hasRedPoint = !ActBoxHadClick(box.id);
        }
        return hasRedPoint;
    }

	#region  ==========  活动盒子 点击cd
	/// <summary>
	/// Clears both the in-memory and the persisted record; the next BoxClickRecord access finds no
	/// stored key and starts a new seeded record.
	/// </summary>
	public void ResetClickRecord()
	{
		BoxClickRecord.Clear();
		PlayerPrefs.DeleteKey(BoxClickRecordKey);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Records each box once and writes the whole record back to PlayerPrefs; the getter check
	/// loads the record before the field is written.
	/// </summary>
	public void SaveBoxClickRecord(int boxId)
	{
		if (null != BoxClickRecord && !BoxClickRecord.ContainsKey(boxId.ToString()))
		{
			boxClickRecord[boxId.ToString()] = 1;
			string boxClickString = boxClickRecord.ToJson();
			PlayerPrefs.SetString(BoxClickRecordKey, boxClickString);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Combines server id, a literal and player id, so each player on each server keeps a separate
	/// click record; the value is cached after the first build.
	/// </summary>
	private string BoxClickRecordKey
	{
		get
		{
			if (string.IsNullOrEmpty(boxClickRecordKey))
			{
				boxClickRecordKey = NetManager.GateWay.ServerID + "boxClickRecordKey" + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
			}
			return boxClickRecordKey;
		}
	}

	/// <summary>
	/// Clears only memory and the cached key, leaving PlayerPrefs alone, so the next access reloads
	/// the record stored under the then-current player's key.
	/// </summary>
	public void ResetActivityRecord()
	{
		if (null != boxClickRecord)
		{
			boxClickRecord.Clear();
		}

		boxClickRecordKey = string.Empty;
	}

	/// <summary>
	/// Loads whenever the record is null or empty; the "test" entry keeps a new record non-empty so
	/// it is not rebuilt on every access.
	/// </summary>
	private JsonData BoxClickRecord
	{
		get
		{
			if (null == boxClickRecord || boxClickRecord.Count ==0)
			{
				if (PlayerPrefs.HasKey(BoxClickRecordKey))
				{
					var content = PlayerPrefs.GetString(BoxClickRecordKey);
					boxClickRecord = JsonMapper.ToObject(content);
				}
				else
				{
					boxClickRecord = new JsonData();
					boxClickRecord["test"] = 1;
				}
			}
			return boxClickRecord;
		}
	}

	/// <summary>
	/// Called with box ids from HasManMadeRedPoint; the key only has to be present for the box to
	/// count as clicked.
	/// </summary>
	private bool ActBoxHadClick(int actId)
	{
		bool hasClicked = false;
        if (null != BoxClickRecord && BoxClickRecord.ContainsKey(actId.ToString()))
        {
            hasClicked = true;
        }
		return hasClicked;
	}
	#endregion

    /// <summary>
    /// Sets the main-scene activity unread mark if any category's stored hasAward is true; category
    /// flags are read as they are, not recomputed.
    /// </summary>
    public void UpdateActivityRedPoint()
    {
        bool hasAct = false;
        for (int cateIndex = 0; cateIndex < boxCategoryList.Count; cateIndex ++)
        {
            var cate = boxCategoryList[cateIndex];
            if (cate.hasAward)
            {
                hasAct = cate.hasAward;
                break;
            }
        }

        UIMainScene.SetExistUnreadType(MainUnreadType.Acivity, hasAct);
    }

    /// <summary>
    /// Rebuilds each category's hasAward from its boxes' stored flags; boxes outside
    /// boxCategoryList are not considered.
    /// </summary>
    private void UpdateBoxCategoryAwardFlag()
    {
        for (int cateIndex = 0; cateIndex < boxCategoryList.Count; cateIndex ++)
        {
            var cate = boxCategoryList[cateIndex];
            cate.hasAward = false;
            for (int actIndex = 0; actIndex < cate.activityBoxList.Count; actIndex++)
            {
                var box = cate.activityBoxList[actIndex];
                if (box.hasAward)
                {
                    cate.hasAward = true;
                    break;
                }
            }
        }
    }

    #region   ==================== 接收消息

	/// <summary>
	/// ids, states and progs are parallel. A CanGet state raises the box's hasAward, while other
	/// states leave it unchanged. Cumulate states are flattened, each box taking as many entries as
	/// its cumulateList holds: boxes with 2 and 3 entries read getCounts 0–1 and 2–4.
	/// </summary>
	public void OnReceiveActivityUpdate(NetPacket pkg)
	{
        var actIds = pkg.GetField("ids");
		var states = pkg.GetField("states");
		var progs = pkg.GetField("progs");

        var actIdList = (List<int>)actIds;
		var stateList = (List<int>)states;
		var progList = (List<int>)progs;
		for (int ii = 0; ii < actIdList.Count; ii ++)
		{
			if (activityActDic.ContainsKey(actIdList[ii]))
			{
				activityActDic[actIdList[ii]].awardState = (AwardState) stateList[ii];
				activityActDic[actIdList[ii]].progNow = progList[ii];
                if (stateList[ii] == (int)(AwardState.CanGet))
                {
                    actToBoxDic[actIdList[ii]].hasAward = true;
                }
			}
			else
			{
				D.LogError("============ 没有该活动， activityId = " + actIdList[ii]);
			}
		}

		var boxIds = pkg.GetField<List<int>>("boxIds");
		var finishCounts = pkg.GetField<List<int>>("cumulateReachs");
		var getCounts = pkg.GetField<List<int>>("cumulateGets");
		int cumIndex = 0;
		for (int ii = 0; ii < boxIds.Count; ii ++)
		{
			var box = boxDic[boxIds[ii]];
			if (null == box)
			{
				D.LogError("== activity wrong boxId = " + boxIds[ii]);
				break;
			}
			box.cumulateFinishCount = finishCounts[ii];

			for (int jj = 0; jj < box.cumulateList.Count; jj ++)
			{
				box.cumulateList[jj].getState = (CumulateState) getCounts[cumIndex];
				cumIndex ++;
			}
		}

        // Category flags are refreshed before the list callback so listeners see consistent red
        // points.
        UpdateBoxCategoryAwardFlag();

        _callBackOnReceiveActivityDicOk();
	}

    //获得奖励后，服务器返回整个 act 的所有状态
	public void OnReceiveGetAward(NetPacket pkg)
	{
		int activityId = (int)pkg.GetField("actId");
		activityActDic[activityId].awardState = AwardState.HadGet;
		var actBox = actToBoxDic[activityId];
        actBox.hasAward = false;
        
        if (pkg.GetField("updateIds") != null)
        {
            var updateIds = pkg.GetField("updateIds");
            var updateStates = pkg.GetField("updateStates");
            var updateProgs = pkg.GetField("updateProgs");

            var updateIdList = (List<int>)updateIds;
            var updateStateList = (List<int>)updateStates;
            var updateProgList = (List<int>)updateProgs;
            
            // Extra updates are applied only when both the state list and the progress list are
            // present.
            if (null != updateStateList && null != updateProgList)
            {
                for (int ii = 0; ii < updateIdList.Count; ii ++)
                {
					if (activityActDic.ContainsKey(updateIdList[ii]))
					{
						activityActDic[updateIdList[ii]].awardState = (AwardState) updateStateList[ii];
						activityActDic[updateIdList[ii]].progNow = updateProgList[ii];
						// An update that is not CanGet clears its box's flag; the rescan below
						// restores the flag only for the claimed act's box.
						if (updateStateList[ii] != (int)(AwardState.CanGet))
						{
							actToBoxDic[updateIdList[ii]].hasAward = false;
						}
					}
                }
            }
        }

		for (int actIndex = 0; actIndex < actBox.activityList.Count; actIndex++)
		{
            var act = actBox.activityList[actIndex];
            if (act.awardState == AwardState.CanGet)
            {
                actBox.hasAward = true;
                break;
            }
		}

        UpdateBoxCategoryAwardFlag();

		if (null != _callBackOnReceiveActivityAwardOk)
		{
			_callBackOnReceiveActivityAwardOk(actBox.id, activityId);
		}
	}

    /// <summary>
    /// Completed acts become claimable with progress set to the total; box hasAward flags are not
    /// changed here, so categories are recomputed from the previous box flags.
    /// </summary>
    public void OnReceiveBackgroundSend(NetPacket pkg)
    {
        var finishActIds = (List<int>)pkg.GetField("actCmpIds");
		var arrayNeedRefreshCumulate = new List<int>();
        for (int index = 0; index < finishActIds.Count; index ++)
        {
			if (activityActDic.ContainsKey(finishActIds[index]))
			{
				var act = activityActDic[finishActIds[index]];
				act.awardState = AwardState.CanGet;
				act.progNow = act.progTotal;
			}
        }

		var cmpCumulateBoxIds = pkg.GetField<List<int>>("cumulateCmpBoxs");
		var cumulateReachs = pkg.GetField<List<int>>("cumulateReachs");
        for (int index = 0; index < cmpCumulateBoxIds.Count; index ++)
        {
            var actBox = boxDic[cmpCumulateBoxIds[index]];
            if (null != actBox)
            {
                actBox.cumulateFinishCount = cumulateReachs[index];
            }
            else
            {
                D.LogError("== activity wrong boxId = " + cmpCumulateBoxIds[index]);
            }
        }
        
		// Cumulate entries still in Cannot whose taskCount is at most the new finish count become
		// claimable: with a finish count of 5, entries needing 3 and 5 become CanGet and one
		// needing 10 stays Cannot.
		for (int index = 0; index < cmpCumulateBoxIds.Count; index ++)
		{
			var actBox = boxDic[cmpCumulateBoxIds[index]];
			for (int cumIndex = 0; cumIndex < actBox.cumulateList.Count; cumIndex ++)
			{
				var cum = actBox.cumulateList[cumIndex];
				if (cum.getState == CumulateState.Cannot && cum.taskCount <= actBox.cumulateFinishCount)
				{
					cum.getState = CumulateState.CanGet;
				}
			}
		}

        UpdateBoxCategoryAwardFlag();

        if (null != _callBackOnReceiveBackgroundOk)
        {
			_callBackOnReceiveBackgroundOk(arrayNeedRefreshCumulate);
        }
    }

    /// <summary>
    /// A missing or changed server time triggers a full list reload, and an unchanged one only a
    /// status refresh: requestTime 100 with currentTime 100 refreshes status, while 120 reloads
    /// everything.
    /// </summary>
    public void OnReceiveUpdateTime(NetPacket pkg)
    {
		var currentTime = (int) pkg.GetField("currentTime");
        D.Log("================ oldUpdateTime = " + requestTime+ "\tnewUpdateTime = " + currentTime);
        if (!requestTime.HasValue || currentTime != requestTime.Value)
        {
            D.Log("================ update all activity data");
            this.RequestActivitiesList();
        }
        else
        {
            D.Log("================= update activity state info");
            this.RequestActivityStatusInfo();
        }
    }

	/// <summary>
	/// result 0 means success: the cumulate entry whose taskCount equals times is marked HadGet,
	/// and the granted items are read from itemList. Any other result passes a null item list to
	/// the callback.
	/// </summary>
	public void OnReceiveGetCumAward(NetPacket pkg)
	{
		int result = (int) pkg.GetField("result");
		int boxId = (int) pkg.GetField("boxId");
		int times = (int) pkg.GetField("times");
		List<ObtainItemData> awardItemList = null;
		ActivityBox actBox = null;
		if (result == 0)
		{
			actBox = boxDic[boxId];
			if (null == actBox)
			{
				D.LogError("=== activity : wrong boxId = " + boxId  );
			}

			// Stops at the first matching entry and logs an error only if the last entry also
			// fails to match.
			for (int ii = 0; ii < actBox.cumulateList.Count; ii++)
			{
				if (actBox.cumulateList[ii].taskCount == times)
				{
					actBox.cumulateList[ii].getState = CumulateState.HadGet;
					break;
				}
				else if (ii == actBox.cumulateList.Count - 1)
				{
					D.LogError("=== activity : wrong cum times = " + times );
				}
			}

			awardItemList = new List<ObtainItemData>();
			var itemList = pkg.GetField<List<NetPacket>>("itemList");
			for (int ii = 0; ii < itemList.Count; ii ++)
			{
				ObtainItemData item = new ObtainItemData();
				item.nTemplateId = (int)itemList[ii].GetField("templateId");
				item.nCount = (int)itemList[ii].GetField("count");
				item.nDays =  (int)itemList[ii].GetField("timeLeft");

				awardItemList.Add(item);
			}
		}


		if (null != _callBackOnReceiveCumAwardOk)
		{
			_callBackOnReceiveCumAwardOk(result, boxId, times, awardItemList);
		}

	}
    #endregion

	#region  ========== 兑换商店排序
	/// <summary>
	/// Returns CanGet acts first, then WaitGet, then HadGet, each group keeping the box's index
	/// order; acts in any other state are left out.
	/// </summary>
	public List<ActivityAct> ExchangeSort(ActivityBox actBox)
	{
		List<ActivityAct> arrayActAct = new List<ActivityAct>();
		for (int ii = 0; ii < actBox.activityList.Count; ii ++)
		{
			var act = actBox.activityList[ii];
			if (act.awardState == AwardState.CanGet)
			{
				arrayActAct.Add(act);
			}
		}
		for (int ii = 0; ii < actBox.activityList.Count; ii ++)
		{
			var act = actBox.activityList[ii];
			if (act.awardState == AwardState.WaitGet)
			{
				arrayActAct.Add(act);
			}
		}
		for (int ii = 0; ii < actBox.activityList.Count; ii ++)
		{
			var act = actBox.activityList[ii];
			if (act.awardState == AwardState.HadGet)
			{
				arrayActAct.Add(act);
			}
		}
		return arrayActAct;
	}
	#endregion
	#endregion
}
