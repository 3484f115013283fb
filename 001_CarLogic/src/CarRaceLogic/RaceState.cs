/*
 * Mutable state of a running race: flags for end-of-race and UI cues, and the count of players who
 * reached the end. It also holds held and in-use items, passive trigger data keyed by ushort, and
 * two callback hooks.
 */
using System;
using System.Collections.Generic;
using CarLogic;

namespace CarRaceLogic
{
    public class RaceState
    {
        public RaceStatus Status;

        public bool GameOver;
        public bool ReachEnd;
        public bool GotGameResult;
        public bool FirstN2Force;
        public bool AllVictory;
        public bool LastFlagShown;
        public bool SecFlagShown;

        public float SelfRankLastChange;

        public int ReachEndCount;

        public bool NeedShowCar = true;
        public int WaterFloaterFlag;

        public List<RaceItemBase> Items = new List<RaceItemBase>(3);
        public LinkedList<RaceItemBase> ItemsInUse = new LinkedList<RaceItemBase>();

        public Dictionary<ushort, TriggerData> PassiveList = new Dictionary<ushort, TriggerData>(8);
        public Dictionary<ushort, int> PassiveHitPlayerNumList = new Dictionary<ushort, int>(8);

        public Action<List<CarView>> OnRanking;
        public ModifyAction<float, float> OnUpdateGasScrape;

        /// <summary>
        /// True for any nonzero ReachEndCount, including a negative one.
        /// </summary>
        public bool SomeReachedEnd
        {
            get { return ReachEndCount != 0; }
        }

        /// <summary>
        /// Empties the collections and drops both callbacks. Status, the flags, SelfRankLastChange
        /// and ReachEndCount keep their values, so a reused instance must reset those separately.
        /// </summary>
        public void Release()
        {
            Items.Clear();
            ItemsInUse.Clear();
            PassiveList.Clear();
            PassiveHitPlayerNumList.Clear();
            OnRanking = null;
            OnUpdateGasScrape = null;
        }
    }

}
