/*
 * Turns a semicolon-separated condition string into up to three race goal objects and tracks each
 * one's PROGRESS, FINISH or FAIL state during a race. ParseCondition builds each condition and
 * assigns its integer parameters through Params, whose setter calls OnSetParams. SetupConditions
 * then assigns the player's CarState through SelfCar, whose setter calls OnSetSelfCar, so every
 * condition already knows its targets when it subscribes to car callbacks or race manager events.
 * Handlers bump counters and move State, and those listening to the reach-end callback detach
 * themselves when it reports true. ClearConditions calls Break on each held condition before
 * emptying the list.
 */
using System;
using CarLogic;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace CarRaceLogic
{
    public class PVEConditionManager
    {
        /// <summary>
        /// Capacity 3 matches the limit ParseCondition enforces on the number of condition items.
        /// </summary>
        private readonly List<RaceConditionBase> conditions = new List<RaceConditionBase>(3);

        /// <summary>
        /// Exposes the internal list itself, so changes made through it change the manager's state
        /// directly.
        /// </summary>
        public List<RaceConditionBase> Conditions
        {
            get
            {
                return conditions;
            }
        }

        /// <summary>
        /// Counts only FINISH at the moment of the call; for three conditions in FINISH, FAIL and
        /// PROGRESS the result is 1.
        /// </summary>
        public int FinishConditionsCount
        {
            get
            {
                int count = 0;
                foreach (RaceConditionBase c in conditions)
                    if (c.State == PVEConditionState.FINISH)
                        count++;
                return count;
            }
        }

        /// <summary>
        /// Items are separated by ';' and each reads 'id:p1,p2', where id is a PVEConditionID
        /// integer. For '&lt;id&gt;:3;&lt;id&gt;:2,30' two conditions are built, one given 3 and
        /// one given 2 and 30. More than three items returns null; blank items are skipped with a
        /// warning. A non-numeric id or parameter makes int.Parse throw.
        /// </summary>
        public static RaceConditionBase[] ParseCondition(string condition)
        {
            string[] condStrs = condition.Split(';');
            // A trailing ';' adds an empty item that still counts toward the limit: 'a;b;c;'
            // splits into four and is rejected.
            if (condStrs == null || condStrs.Length > 3)
            {
                D.LogError("比赛达成条件超过3个");
                return null;
            }
            if (condStrs.Length <= 0)
            {
                D.LogError("找不到条件项");
                return null;
            }

            List<RaceConditionBase> list = new List<RaceConditionBase>();
            for (int i = 0; i < condStrs.Length; i++)
            {
                // Trimming first means an item holding only spaces is treated as empty and
                // skipped.
                string condStr = condStrs[i].Trim();
                if (string.IsNullOrEmpty(condStr))
                    D.LogWarning(condition + " 条件项为空");
                else
                {
                    string[] ss = condStr.Split(':');
                    if (ss.Length <= 0)
                        D.LogError(condition + " 没有发现条件ID");
                    else
                    {
                        RaceConditionBase res = null;
                        // The cast does no range check; an integer not named in the switch reaches
                        // the default branch.
                        PVEConditionID id = (PVEConditionID)int.Parse(ss[0].Trim());
                        // Parameters are comma-separated; each case reads only as many as it
                        // needs, so extra values are ignored.
                        string[] pars = ss[1].Split(',');
                        switch (id)
                        {
                            case PVEConditionID.RANK: // 排名 
                                res = new PVEConditionRank();
                                // Params hold boxed ints, and every OnSetParams unboxes them with
                                // an (int) cast, so the values stored here must stay int.
                                res.Params = new object[]{
						int.Parse(pars[0].Trim())
					};
                                break;
                            case PVEConditionID.HITWALL: // 碰撞墙壁  
                                res = new PVEConditionHitWall();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim())
					};
                                break;
                            case PVEConditionID.TIME: // 用时
                                res = new PVEConditionTime();
                                // TIME takes minutes first and seconds second, in the order
                                // PVEConditionTime.OnSetParams reads them.
                                res.Params = new object[]{
						int.Parse(pars[0].Trim()),
						int.Parse(pars[1].Trim())
					};
                                break;
                            case PVEConditionID.USEITEM: // 使用道具
                                res = new PVEConditionUseItem();
                                // Item-based goals take the item id first and the count second,
                                // matching the Params[0] and Params[1] reads in their OnSetParams.
                                res.Params = new object[]{
						int.Parse(pars[0].Trim()),
						int.Parse(pars[1].Trim())
					};
                                break;
                            case PVEConditionID.COLLECTGAS: // 收集燃料
                                res = new PVEConditionCollectGas();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim())
					};
                                break;
                            case PVEConditionID.HITITEM: // 被道具命中
                                res = new PVEConditionHitItem();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim()),
						int.Parse(pars[1].Trim())
					};
                                break;
                            case PVEConditionID.PERFECTDRIFT: // 漂移
                                res = new PVEConditionPerfectDrift();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim())
					};
                                break;
						case PVEConditionID.USECAR: // 使用指定车辆
                                res = new PVEConditionUseCar();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim())
					};
                                break;
						case PVEConditionID.QTE: // 完成指定QTE连击次数
                                res = new RaceConditionQTE();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim())
					};
                                break;
						case PVEConditionID.ABORTITEM: // 中断指定道具配置X次
                                res = new RaceConditionAbortItem();
                                res.Params = new object[]{
						int.Parse(pars[0].Trim()),
						int.Parse(pars[1].Trim())
					};
                                break;
                            default:
                                res = null;
                                D.LogError("解析不到条件ID");
                                break;
                        }
                        // An unknown id is logged and skipped, so no null entry reaches
                        // SetupConditions.
                        if (res != null)
                            list.Add(res);
                    }
                }
            }
            // Blank or unknown items leave no gap; input holding only blank items yields an empty
            // array rather than null.
            return list.ToArray();
        }

        /// <summary>
        /// Replaces any current goals with those parsed from the string. If parsing returns null,
        /// the list stays empty after the clear.
        /// </summary>
        public void SetupConditions(CarView carView, string condition)
        {
            ClearConditions();
            RaceConditionBase[] conds = ParseCondition(condition);
            if (conds != null)
            {
                for (int i = 0; i < conds.Length; i++)
                {
                    // Assigning SelfCar runs OnSetSelfCar, which subscribes handlers or, for the
                    // car goal, settles State at once.
                    conds[i].SelfCar = carView.carState;
                }
                conditions.AddRange(conds);
            }
        }

        /// <summary>
        /// Break runs before Clear so each condition can detach from the callbacks it subscribed to
        /// while its SelfCar is still set.
        /// </summary>
        public void ClearConditions()
        {
            foreach (RaceConditionBase item in conditions)
            {
                item.Break();
            }
            conditions.Clear();
        }
    }

    /// <summary>
    /// One race goal. A subclass sets ID in its constructor, which loads its display data, then
    /// receives Params and later SelfCar, each setter calling the matching hook.
    /// </summary>
    public abstract class RaceConditionBase
    {
        protected PVEConditionID _ID;
        public PVEConditionID ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // INVALID is ignored, leaving both _ID and condData unchanged.
                if (value == PVEConditionID.INVALID)
                    return;

                _ID = value;
                // condData holds the format string that Desc fills in; it is looked up again on
                // every valid ID assignment.
                condData = ThroughDefines.conditionTable.Find((int)_ID);
            }
        }

        protected ConditionDetail condData;

        private object[] _Params;
        public object[] Params
        {
            get
            {
                return _Params;
            }
            // Assigning Params is how a subclass parses its targets, since the setter calls
            // OnSetParams every time.
            set
            {
                _Params = value;
                OnSetParams();
            }
        }

        CarState _SelfCar;
        public CarState SelfCar
        {
            get
            {
                return _SelfCar;
            }
            // Each assignment calls OnSetSelfCar again.
            set
            {
                _SelfCar = value;
                OnSetSelfCar();
            }
        }
        /// <summary>
        /// Starts in PROGRESS; event handlers move it to FINISH or FAIL.
        /// </summary>
        public PVEConditionState State = PVEConditionState.PROGRESS;
        public abstract void Break();
        public abstract string Desc();

        /// <summary>
        /// Empty by default; counting goals override it with 'current/target', such as '1/3'.
        /// </summary>
        public virtual string TimesDesc
        {
            get
            {
                return string.Empty;
            }
        }

        public abstract void OnSetSelfCar();
        public abstract void OnSetParams();
    }

    public class PVEConditionRank : RaceConditionBase
    {
        Int targetRank = 0; // 目标排名

        public PVEConditionRank()
        {
            ID = PVEConditionID.RANK;
        }

        public override string Desc()
        {
            return string.Format(condData.desc, targetRank);
        }

        public override void OnSetSelfCar()
        {
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
        }

        public override void OnSetParams()
        {
            targetRank = (int)Params[0];
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
        }

        private void onReachEnd(bool end)
        {
            // A false reach-end call is ignored; only true settles the result.
            if (end)
            {
                // Detaching inside the handler fixes the outcome at the first true reach-end.
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                // Rank is compared after adding 1, so Rank 0 counts as place 1; with targetRank 3,
                // Rank 2 finishes (3 > 3 is false) and Rank 3 fails.
                State = SelfCar.Rank + 1 > targetRank ? PVEConditionState.FAIL : PVEConditionState.FINISH;
            }
        }

        public int Rank()
        {
            return SelfCar.Rank;
        }
    }

    public class PVEConditionHitWall : RaceConditionBase
    {
        Int curHitTimes = 0;

        // 碰撞次数
        Int hitTimes = 0;
        float lastHitTime = 0;
        public PVEConditionHitWall()
        {
            ID = PVEConditionID.HITWALL;
        }

        public override string TimesDesc
        {
            get
            {
                return string.Concat(curHitTimes, "/", hitTimes);
            }
        }

        public override string Desc()
        {
            return string.Format(condData.desc, hitTimes);
        }

        public override void OnSetSelfCar()
        {
            lastHitTime = 0;
            curHitTimes = 0;
            SelfCar.CallBacks.OnHitWall += onHitWall;
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
        }
        public override void OnSetParams()
        {
            hitTimes = (int)Params[0];
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
        }

        private void onHitWall(CarState car)
        {
            // Hits from non-local cars are not counted, and a hit within 1.5 seconds of the last
            // counted one is ignored, so a single long scrape counts once.
            if (car.CarPlayerType == PlayerType.LOCAL && UnityEngine.Time.time - lastHitTime > 1.5f)
            {
                lastHitTime = UnityEngine.Time.time;
                curHitTimes++;
                // Strictly greater: with hitTimes 2 the third counted hit fails the goal.
                if (curHitTimes > hitTimes)
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }

        private void onReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnHitWall -= onHitWall;
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                // FINISH is set only while the count is within the limit, so an earlier FAIL from
                // onHitWall is kept.
                if (curHitTimes <= hitTimes)
                {
                    State = PVEConditionState.FINISH;
                }
            }
        }
    }

    public class PVEConditionTime : RaceConditionBase
    {
        public Int targetMinute = 0; // 目标分钟
        public Int targetSeconds = 0; // 目标秒

        public PVEConditionTime()
        {
            ID = PVEConditionID.TIME;
        }

        public override string Desc()
        {
            return string.Format(condData.desc, targetMinute, targetSeconds);
        }

        public override void OnSetSelfCar()
        {
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
        }
        public override void OnSetParams()
        {
            targetMinute = (int)Params[0];
            targetSeconds = (int)Params[1];
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
        }

        private void onReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                // Elapsed time uses realtimeSinceStartup against the race's recorded start time,
                // taken when the end is reached.
                float time = UnityEngine.Time.realtimeSinceStartup - RaceManager.CurRaceMgr.GameData.GameStartTime;
                // The limit in seconds is minutes * 60 + seconds; for 2 and 30 it is 150, so 150.0
                // s finishes and 150.1 s fails.
                if (time <= targetMinute * 60 + (int)targetSeconds)
                {
                    State = PVEConditionState.FINISH;
                }
                else
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }
    }

    public class PVEConditionUseItem : RaceConditionBase
    {
        Int curTimes = 0;
        Int targetItem = 0; // 目标道具
        Int targetTimes = 0;

        public PVEConditionUseItem()
        {
            ID = PVEConditionID.USEITEM;
        }

        public override string TimesDesc
        {
            get
            {
                return string.Concat(curTimes, "/", targetTimes);
            }
        }

        public override string Desc()
        {
            string itemname = UIHelper.GetRaceItemName(targetItem);
            return string.Format(condData.desc, itemname, targetTimes);
        }

        public override void OnSetSelfCar()
        {
            curTimes = 0;
            SelfCar.CallBacks.OnUseItem += onUseItem;
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
        }
        public override void OnSetParams()
        {
            targetItem = (int)Params[0];
            targetTimes = (int)Params[1];
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnUseItem -= onUseItem;
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
        }

        /// <summary>
        /// Only uses of the target item are counted, but the threshold is checked on every use;
        /// curTimes never falls, so FINISH stays once reached.
        /// </summary>
        private void onUseItem(RaceItemBase item)
        {
            if ((int)item.ItemId == targetItem)
            {
                curTimes++;
            }
            if (curTimes >= targetTimes)
            {
                State = PVEConditionState.FINISH;
            }
        }

        private void onReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnUseItem -= onUseItem;
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                // Ending short of the count fails; a goal already finished is left as it is.
                if (curTimes < targetTimes)
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }
    }

    public class PVEConditionCollectGas : RaceConditionBase
    {
        Int curTimes = 0;
        Int targetTimes = 0;

        public PVEConditionCollectGas()
        {
            ID = PVEConditionID.COLLECTGAS;
        }
        public override string TimesDesc
        {
            get
            {
                return string.Concat(curTimes, "/", targetTimes);
            }
        }
        public override string Desc()
        {
            return string.Format(condData.desc, targetTimes);
        }

        public override void OnSetSelfCar()
        {
            curTimes = 0;
            // Gas events come from the race manager, not the car, so counting only happens when
            // the current manager is a SpeedRaceManager; otherwise curTimes stays 0.
            SpeedRaceManager mgr = RaceManager.CurRaceMgr as SpeedRaceManager;
            if (mgr != null)
            {
                mgr.OnCollectAGas += onCollectAGas;
            }
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
        }
        public override void OnSetParams()
        {
            targetTimes = (int)Params[0];
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
            if (RaceManager.CurRaceMgr is SpeedRaceManager)
            {
                (RaceManager.CurRaceMgr as SpeedRaceManager).OnCollectAGas -= onCollectAGas;
            }
        }

        /// <summary>
        /// Every collection event raised by the manager counts; the handler takes no car argument
        /// to filter by.
        /// </summary>
        private void onCollectAGas()
        {
            curTimes++;
            if (curTimes >= targetTimes)
            {
                State = PVEConditionState.FINISH;
            }
        }

        private void onReachEnd(bool end)
        {
            if (end)
            {
                if (RaceManager.CurRaceMgr is SpeedRaceManager)
                {
                    (RaceManager.CurRaceMgr as SpeedRaceManager).OnCollectAGas -= onCollectAGas;
                }
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                if (curTimes < targetTimes)
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }
    }

    public class PVEConditionHitItem : RaceConditionBase
    {
        // 目标道具
        Int curTimes = 0;
        Int targetItem = 0;
        Int targetTimes = 0;
        public PVEConditionHitItem()
        {
            ID = PVEConditionID.HITITEM;
        }

        public override string TimesDesc
        {
            get
            {
                return string.Concat(curTimes, "/", targetTimes);
            }
        }

        public override string Desc()
        {
            string itemname = UIHelper.GetRaceItemName(targetItem);
            return string.Format(condData.desc, itemname, targetTimes);
        }

        public override void OnSetSelfCar()
        {
            curTimes = 0;
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
            SelfCar.CallBacks.OnAffectedByItem += onAffectedByItem;
        }
        public override void OnSetParams()
        {
            targetItem = (int)Params[0];
            targetTimes = (int)Params[1];
        }

        /// <summary>
        /// A hit counts only if the item id matches, the affected car is local and the callback
        /// type is ACTION_START; other callback types are ignored.
        /// </summary>
        private void onAffectedByItem(RaceItemId id, CarState carState, ItemCallbackType type, object obj)
        {
            if ((int)id != targetItem) return;
            if (carState.CarPlayerType != PlayerType.LOCAL) return;
            if (type != ItemCallbackType.ACTION_START) return;
            curTimes++;
            // The limit is inclusive: with targetTimes 1 a second hit fails the goal, while
            // reaching the end with 0 or 1 hit finishes it.
            if (curTimes > targetTimes)
            {
                State = PVEConditionState.FAIL;
            }
        }

        private void onReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnAffectedByItem -= onAffectedByItem;
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                if (curTimes <= targetTimes)
                {
                    State = PVEConditionState.FINISH;
                }
            }
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnAffectedByItem -= onAffectedByItem;
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
        }
    }

    public class PVEConditionPerfectDrift : RaceConditionBase
    {
        Int targetTimes;
        Int curTimes;
        public PVEConditionPerfectDrift()
        {
            ID = PVEConditionID.PERFECTDRIFT;
        }

        public override string TimesDesc
        {
            get
            {
                return string.Concat(curTimes, "/", targetTimes);
            }
        }

        public override string Desc()
        {
            return string.Format(condData.desc, targetTimes);
        }

        public override void OnSetSelfCar()
        {
            curTimes = 0;
            SelfCar.CallBacks.OnGoodDrift += onGoodDrift;
            SelfCar.CallBacks.OnReachEnd += onReachEnd;
        }
        public override void OnSetParams()
        {
            targetTimes = (int)Params[0];
        }

        public override void Break()
        {
            SelfCar.CallBacks.OnGoodDrift -= onGoodDrift;
            SelfCar.CallBacks.OnReachEnd -= onReachEnd;
        }

        /// <summary>
        /// Only the local car's good drifts count; with a target of 3 the third drift sets FINISH.
        /// </summary>
        private void onGoodDrift(CarState carState)
        {
            if (carState.CarPlayerType != PlayerType.LOCAL) return;
            curTimes++;
            if (curTimes >= targetTimes)
            {
                State = PVEConditionState.FINISH;
            }
        }

        private void onReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnGoodDrift -= onGoodDrift;
                SelfCar.CallBacks.OnReachEnd -= onReachEnd;
                if (curTimes < targetTimes)
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }
    }

    public class PVEConditionUseCar : RaceConditionBase
    {
        // 目标车辆
        protected Int carID = 0;

        public PVEConditionUseCar()
        {
            ID = PVEConditionID.USECAR;
        }

        public override string Desc()
        {
            // The name is looked up for the exact configured carID.
            ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(carID);
            return string.Format(condData.desc, info.m_itemName);
        }

        /// <summary>
        /// Settled at once when the car is assigned, with no callbacks registered; carID must
        /// already be set, which the Params-before-SelfCar order in SetupConditions provides.
        /// </summary>
        public override void OnSetSelfCar()
        {
            // Car ids match in blocks of ten: for carID 1234 the block is 1230 to 1239, and any
            // car id in it finishes the goal.
            int beginID = carID - carID % 10;
            int endID = carID - carID % 10 + 9;
            if (SelfCar.view.CarId >= beginID && SelfCar.view.CarId <= endID)
            {
                State = PVEConditionState.FINISH;
            }
            else
            {
                State = PVEConditionState.FAIL;
            }
        }
        public override void OnSetParams()
        {
            carID = (int)Params[0];
        }

        public override void Break()
        {
            return;
        }
    }

    public class RaceConditionQTE : RaceConditionBase
    {
        Int curQteTime = 0;
        Int targetTimes = 0;

        public RaceConditionQTE()
        {
            ID = PVEConditionID.QTE;
        }

        public override string TimesDesc
        {
            get
            {
                return string.Concat(curQteTime, "/", targetTimes);
            }
        }

        public override string Desc()
        {
            return string.Format(condData.desc, targetTimes);
        }

        public override void OnSetSelfCar()
        {
            // Removing before adding keeps a repeat assignment from registering the handler twice.
            SelfCar.CallBacks.OnReachEnd -= OnReachEnd;
            SelfCar.CallBacks.OnReachEnd += OnReachEnd;
            if(RaceManager.CurRaceMgr != null)
            {
                RaceManager.CurRaceMgr.UIManager.QTETipPanel.OnQteClick -= OnQteClick;
                RaceManager.CurRaceMgr.UIManager.QTETipPanel.OnQteClick += OnQteClick;
            }
        }

        private void OnQteClick(byte lv)
        {
            // A click counts only when UIManager.IsQtePerfect(1f) returns true; FINISH is set once
            // the count reaches targetTimes.
            if(RaceManager.CurRaceMgr != null && RaceManager.CurRaceMgr.UIManager.IsQtePerfect(1f))
            {
                curQteTime++;
                if (curQteTime >= targetTimes)
                {
                    State = PVEConditionState.FINISH;
                }
            }
        }

        public override void OnSetParams()
        {
            targetTimes = (int)Params[0];
        }

        public override void Break()
        {
            // With no car assigned nothing was subscribed, so there is nothing to detach.
            if (SelfCar != null)
            {
                SelfCar.CallBacks.OnReachEnd -= OnReachEnd;
                RaceManager.CurRaceMgr.UIManager.QTETipPanel.OnQteClick -= OnQteClick;
            }
        }

        private void OnReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnReachEnd -= OnReachEnd;
                if (curQteTime < targetTimes)
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }
    }

    public class RaceConditionAbortItem : RaceConditionBase
    {
        // 目标道具
        Int curTimes = 0;
        Int targetItem = 0;
        Int targetTimes = 0;
        public RaceConditionAbortItem()
        {
            ID = PVEConditionID.ABORTITEM;
        }

        public override string TimesDesc
        {
            get
            {
                return string.Concat(curTimes, "/", targetTimes);
            }
        }

        public override string Desc()
        {
            string itemname = UIHelper.GetRaceItemName(targetItem);
            return string.Format(condData.desc, itemname, targetTimes);
        }

        public override void OnSetSelfCar()
        {
            // Removing before adding keeps a repeat assignment from registering the handler twice.
            SelfCar.CallBacks.ItemPauseChecker -= OnItemPauseChecker;
            SelfCar.CallBacks.ItemPauseChecker += OnItemPauseChecker;
        }

        public override void OnSetParams()
        {
            targetItem = (int)Params[0];
            targetTimes = (int)Params[1];
        }

        public override void Break()
        {
            if(SelfCar != null)
            {
                SelfCar.CallBacks.ItemPauseChecker -= OnItemPauseChecker;
            }
        }

        /// <summary>
        /// ItemPauseChecker passes the pause flag by ref; this handler only reads it and leaves it
        /// unchanged.
        /// </summary>
        private void OnItemPauseChecker(RaceItemId itemId, ref bool isPause)
        {
            // Counts a pause only when the flag already says paused and the item matches; FINISH
            // is set at targetTimes.
            if (isPause && (int)itemId == targetItem)
            {
                curTimes ++;
                if(curTimes >= targetTimes)
                {
                    State = PVEConditionState.FINISH;
                }
            }
        }

        private void OnReachEnd(bool end)
        {
            if (end)
            {
                SelfCar.CallBacks.OnReachEnd -= OnReachEnd;
                if (curTimes < targetTimes)
                {
                    State = PVEConditionState.FAIL;
                }
            }
        }
    }
}
