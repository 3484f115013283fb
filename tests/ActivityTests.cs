/*
 * Checks how the activity, task, achievement, sign-in, announcement, expiry, rank and vote models
 * and screens take server packets. Most tests log in with Connect, register replies with Answer or
 * Server.On before the action that sends the request, push unasked packets with Recv, then wait
 * with Until while frames run, reading the screen's texts, the model's fields or what Sent
 * captured. The activity model is a shared instance, so its tests Destroy and Init it first and
 * Destroy it again at the end.
 */
using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ActivityTests : ReceiveTest
    {
        /// <summary>
        /// Builds one 86/12 activity-list packet with a single catalog and a single box of id
        /// boxId, holding one act per given state. Act ids are boxId*10+i, so box 7 with two states
        /// yields acts 70 and 71. pkgCount goes out as receivePkgCount, the number of such packets
        /// that make up the whole list.
        /// </summary>
        static NetPacket ActivityList(int pkgCount, int boxId, params int[] actStates)
        {
            var n = actStates.Length;
            // n zeros, shared by every per-act count, progress and type list, so each act has no
            // conditions, rewards or progress.
            var ints = new List<int>(); for (int i = 0; i < n; i++) ints.Add(0);
            var acts = new List<int>(); for (int i = 0; i < n; i++) acts.Add(boxId * 10 + i);
            // One-element lists fill the per-box fields, since the packet carries exactly one box;
            // boxCounts of n puts every act in it.
            var one = L(0); var str = L(""); var ones = L(1);
            return Pack(86, 12, "receivePkgCount", pkgCount, "catalogIds", L(1), "catalogNames", L("Hot"), "currentTime", 50,
                "boxIds", L(boxId), "boxIdxs", one, "connorFlags", one, "hideTime", one, "cataIds", ones, "showTypes", L(2), "names", L("Box"),
                "descs", str, "beginTimes", one, "endTimes", one, "showBgs", str, "jumps", str, "ranks", one, "toUpgrades", one, "upgradeStrs", str,
                "cumulateReachs", one, "cumulateCounts", one, "cumulateItems", new List<int>(), "cumulateItemCounts", new List<int>(),
                "cumulateItemTimes", new List<int>(), "cumulateTimes", new List<int>(), "cumulateMultis", new List<int>(), "cumulateGets", new List<int>(),
                "boxCounts", L(n), "actIds", acts, "actIdxs", ints, "actTitles", new List<string>(new string[n]).ConvertAll(s => "t"),
                "states", new List<int>(actStates), "progLens", ints, "progs", ints, "showProgs", ints, "actTypes", ints, "conditionCounts", ints,
                "rewardCounts", ints, "rewardIds", new List<int>(), "rewardValues", new List<int>(), "rewardDays", new List<int>(), "redPoints", L(0));
        }

        [Fact]
        public void ActivityListComesInPacketsAndAwardsClearTheDot()
        {
            Connect();
            var model = ActivitySceneViewModel.Instance;
            model.Destroy(); // a receiver registered by an earlier login went with that login's manager
            model.Init();
            Answer(86, 19, Pack(86, 20, "currentTime", 50));
            // The list comes as two packets, each saying two make the list: box 7 with act 70
            // CanGet and 71 WaitGet, then box 8 with act 80 HadGet.
            Server.On(86, 11, req => new[] { ActivityList(2, 7, (int)AwardState.CanGet, (int)AwardState.WaitGet), ActivityList(2, 8, (int)AwardState.HadGet) });
            var screen = Open(SceneId.Activity);
            // The list request carries the logged-in player's id, 42.
            Assert.Equal(42, Sent(86, 11).GetField<int>("playerId"));
            Until(() => Texts(screen).Contains("Box"));
            // Both packets end up in the one catalog in arrival order. Box 7 has its dot because
            // act 70 can be claimed; box 8 has none because its only act is already claimed.
            Assert.Equal(new[] { 7, 8 }, model.boxCategoryList[0].activityBoxList.ConvertAll(b => b.id));
            Assert.True(model.boxDic[7].hasAward);
            Assert.False(model.boxDic[8].hasAward);

            // The claim reply names act 70, the CanGet act behind the tapped button. After it the
            // act is HadGet and box 7, left with only the WaitGet act 71, loses its dot.
            Answer(86, 15, Pack(86, 16, "actId", 70));
            Tap(screen, "_gObjAwardCanGet");
            Until(() => model.activityActDic[70].awardState == AwardState.HadGet);
            Until(() => UnityEngine.Object.FindObjectOfType<MsgBoxObtainCommon>() != null); // the award's items are shown
            Assert.Equal(AwardState.HadGet, model.activityActDic[70].awardState);
            Assert.False(model.boxDic[7].hasAward);

            // An 86/28 with result true marks that activities exist.
            Recv(86, 28, "result", true);
            Assert.True(model.hasActivity);
            model.Destroy();
        }

        [Fact]
        public void ABoxDescriptionGoesOnPastAPictureOutOfItsTime()
        {
            Connect();
            var model = ActivitySceneViewModel.Instance;
            model.Destroy();
            model.Init();
            Answer(86, 19, Pack(86, 20, "currentTime", 51));
            var list = ActivityList(1, 7, (int)AwardState.CanGet);
            // The list's own time matches the 86/20 time, 51.
            list.SetField("currentTime", 51);
            // A picture shown from second 1 to 2, long past, then a line of text.
            list.SetField("descs", L("[TP:]pic[:]12[:]1[:]a[:]b[:]1[:]2[~][T:]Ends on Sunday"));
            Server.On(86, 11, req => new[] { list });
            var screen = Open(SceneId.Activity);
            Until(() => Texts(screen).Contains("Box"));
            // The text after the [~] separator still shows although the picture before it is out
            // of its time.
            Until(() => Texts(screen).Contains("Ends on Sunday"));
            model.Destroy();
        }

        [Fact]
        public void RechargeActivitiesWithoutAwardsAreEachListed()
        {
            Connect();
            var model = ActivitySceneViewModel.Instance;
            model.Destroy();
            model.Init();
            Answer(86, 19, Pack(86, 20, "currentTime", 52));
            var list = ActivityList(1, 7, (int)AwardState.CanGet, (int)AwardState.WaitGet);
            list.SetField("currentTime", 52);
            // Both acts become Recharge, and with zero reward counts each still gets its own
            // ActivityActViewCtrl row, hence two.
            list.SetField("actTypes", L((int)TypeOfActAward.Recharge, (int)TypeOfActAward.Recharge));
            Server.On(86, 11, req => new[] { list });
            var screen = Open(SceneId.Activity);
            Until(() => Texts(screen).Contains("Box"));
            Until(() => screen.GetComponentsInChildren<ActivityActViewCtrl>().Length == 2);
            model.Destroy();
        }

        [Fact]
        public void TaskListIsKeptByTypeAndFinishedTasksLeave()
        {
            // Builds one task packet: status 1, one condition (id 5) at 1 of 3, one reward of id
            // -1 worth 100, with the given type and jump string.
            NetPacket Task(int id, int type, string jump) => Pack(0, 0, "id", id, "status", 1, "r_type", type, "name", "n" + id, "desc", "",
                "condCount", 1, "condIds", L(5), "condNames", L("c"), "progLens", L(3), "progs", L(1), "rewardCount", 1, "rewardIds", L(-1), "rewardValues", L(100), "jump", jump);
            // Nests packets as fields _0, _1 and so on, the form reqStucts carries its list in.
            NetPacket Structs(params NetPacket[] t) { var p = new NetPacket(); for (int i = 0; i < t.Length; i++) p.SetField("_" + i, t[i]); return p; }

            Connect();
            var data = TaskListData.Data;
            // Task 1 is type 3 with jump "12_3", task 2 type 1. Only task 1 lands in the daily
            // list, its jump string split into jump 12 and subId 3.
            Answer(75, 1, Pack(75, 2, "count", 2, "reqStucts", Structs(Task(1, 3, "12_3"), Task(2, 1, ""))));
            data.RequestTaskList();
            Assert.Equal(42, Sent(75, 1).GetField<int>("playerId"));
            Until(() => data.GetList(QuestType.DailyQuest).Count == 1);
            var daily = data.GetList(QuestType.DailyQuest);
            Assert.Equal(12, daily[0].jump);
            Assert.Equal(3, daily[0].subId);
            Assert.Equal(1, data.GetDailyTaskJumpCount());

            // A 75/4 update for task 1 carries only status and progress; condition 5's progress
            // becomes 3.
            Recv(75, 4, "count", 1, "reqStucts", Structs(Pack(0, 0, "id", 1, "status", 2, "condCount", 1, "condIds", L(5), "progs", L(3))));
            Assert.Equal(3, data.GetList(QuestType.DailyQuest)[0].progs[0]);

            // One 75/18 completes task 1 and brings task 3: task 1 leaves the daily list, task 3
            // takes its place and is also put in QuestDataTmp.
            Recv(75, 18, "reqCmpCount", 1, "reqCmpIds", L(1), "reqAwardId", 0, "count", 1, "reqStucts", Structs(Task(3, 3, "4")));
            Assert.Equal(new[] { 3 }, data.GetList(QuestType.DailyQuest).ConvertAll(q => q.id));
            Assert.True(Singleton<GlobalData>.Instance.QuestDataTmp.ContainsKey(3));

            // A client-side condition: opening the rank window counts once and reports its condition id.
            var rank = new Rank_QuestManager();
            rank.Init();
            rank.OpenRankDone();
            var update = Sent(75, 19);
            Assert.Equal(4, update.GetField<int>("condId"));
            Assert.Equal(1, update.GetField<int>("value"));
            // After its one report no manager remains for the open-rank condition.
            Assert.Null(CondContainerManager.Manager(CondId.OpenRank));
        }

        [Fact]
        public void LookingAtAShadowReportsItsOwnConditionNotTheGuildFriendListOne()
        {
            Connect();
            // The two bases must match different condition ids, so the shadow report, 304, is its
            // own.
            Assert.NotEqual(CondContainer.MatchCondId(new[] { BaseId.MapRankShadow }), CondContainer.MatchCondId(new[] { BaseId.GuildFriendList }));
            new MapRankData().SendLookShadowTask();
            Assert.Equal(304, Sent(75, 19).GetField<int>("condId"));
        }

        [Fact]
        public void TaskWindowListsTheTasksOfItsTypeAndClaimsAReward()
        {
            Connect();
            NetPacket Structs(params NetPacket[] t) { var p = new NetPacket(); for (int i = 0; i < t.Length; i++) p.SetField("_" + i, t[i]); return p; }
            // This Task takes a status; both tasks are daily, at progress 1 of 3, with no rewards.
            NetPacket Task(int id, int status) => Pack(0, 0, "id", id, "status", status, "r_type", (int)QuestType.DailyQuest, "name", "n" + id, "desc", "d",
                "condCount", 1, "condIds", L(5), "progLens", L(3), "progs", L(1), "rewardCount", 0, "rewardIds", L<int>(), "rewardValues", L<int>(), "jump", "");
            // Pushed as a 75/2 before the window opens, so the window shows the list already held.
            Recv(75, 2, "count", 2, "reqStucts", Structs(Task(1, (int)QuestState.Complete), Task(2, (int)QuestState.Current)));
            var screen = Open(SceneId.Task);
            Until(() => Texts(screen).Contains("n2"));
            // Progress is shown as [prog/progLen], here [1/3].
            Assert.Contains("[1/3]", Texts(screen));
            // Only the finished task's row offers its reward.
            var buttons = System.Array.FindAll(screen.GetComponentsInChildren<Transform>(), t => t.name == "ButtonReward");
            Assert.Single(buttons);
            UICamera.Click(buttons[0].gameObject);
            // The claim names task 1, the Complete one.
            Assert.Equal(1, Sent(75, 15).GetField<int>("reqId"));
        }

        [Fact]
        public void ActivenessInfoReachesTheBoxes()
        {
            Dictionary<int, int> today = null;
            // The callback gets the claimed ids as dictionary keys, in the order sent.
            ActivenessView.theTodayActivenessInfoCallback = d => today = d;
            Recv(86, 30, "type", 1, "liveness", 40, "hasTakeIds", L(2, 5));
            Assert.Equal(new[] { 2, 5 }, today.Keys);
            // A rejected claim with rtCode 2 shows this text as the newest toast.
            Recv(86, 32, "rtCode", 2);
            Assert.Equal("活跃度未达到要求", Toast.Recent[0]);
            ActivenessView.theTodayActivenessInfoCallback = null;
        }

        [Fact]
        public void AchievementTabListsTheAchievementsThatMayComeInPieces()
        {
            // Builds one achievement item: achiType follows the id's parity, each item is worth
            // one star, progress 1 of 5.
            NetPacket Item(int id, int status) => Pack(0, 0, "id", id, "status", status, "name", "n" + id, "desc", "", "achiType", id % 2, "star", 1,
                "progLen", 5, "prog", 1, "title", "");
            Connect();
            int lists = 0;
            Achive_Action.Instance.onReceiveAchiveList = () => lists++;
            Achive_Data.CleanData();
            // The answer to 75/41 is two 75/42 packets, each saying two make the list: item 1 in
            // the first, items 2 and 3 in the second.
            Server.On(75, 41, req => new[] { Pack(75, 42, "count", 1, "reqStucts", Pack(0, 0, "_0", Item(1, 4)), "titleId", 3, "receivePkgCount", 2),
                Pack(75, 42, "count", 2, "reqStucts", Pack(0, 0, "_0", Item(2, 4), "_1", Item(3, (int)AChieveItemStatus.ACTIVE)), "titleId", 3, "receivePkgCount", 2) });
            // The task window's achievement tab (the bottom widget's achievement button) asks for the list.
            var screen = Open(SceneId.Task);
            // One frame lets the task window finish starting before its tab is tapped.
            Player.RunFrame();
            Tap(screen, "TabAchievement");
            // The list callback fires once, after both packets, not once per packet.
            Until(() => lists == 1);
            Assert.Equal(3, Achive_Data.TotalAchiveNumber);
            // Three one-star items give 2 stars: the two with status 4 count, item 3, still
            // ACTIVE, does not.
            Assert.Equal(2, Achive_Data.StarNumber);
            Until(() => Texts(screen).Contains("n3"));

            // A 75/44 status packet updates item 3 in place, to status 4 and progress 5.
            Recv(75, 44, "count", 1, "reqStatusStucts", Pack(0, 0, "_0", Pack(0, 0, "id", 3, "status", 4, "prog", 5)));
            Assert.Equal(5, Achive_Data.AchiveItemList.Find(a => a.achiveItem_Id == 3).achiveItem_Prog);
        }

        [Fact]
        public void GrowthGuideOpensOnTheSignInPageWhichSignsToday()
        {
            Connect();
            var m = Singleton<NewSignViewModel>.Instance;
            // Three days of the month, then two milestone awards.
            Answer(89, 11, Pack(89, 12, "shouldOpenOldSign", 0, "signs", L(1, 0, 0), "ids", L(4001, 4003, 4002, 4004, 4004), "values", L(1, 1, 1, 5, 9),
                "days", L(0, 0, 0, 0, 0), "vips", L(0, 0, 2), "signRewardDays", L(2, 3), "signGets", L(0, 0), "date", 20240302,
                "resign_type", 1, "resign_cost", 50, "resign_vip", 3));
            // The registered answer to the sign request: result 0 for day 2.
            Answer(89, 13, Pack(89, 14, "result", 0, "day", 2, "isResign", 0, "resign_type", 1, "resign_cost", 60));
            // The guide's first category is the sign-in one: it opens the sign-in window, which signs today in.
            var guide = Open(SceneId.GrowUpSys);
            Until(() => Texts(guide).Contains("Earn Gold"));
            // Day 1 is already signed (signs 1, 0, 0), so today's sign goes out for day 2.
            Assert.Equal(2, Sent(89, 13).GetField<int>("day"));
            Until(() => m.HadSignToday);
            Assert.Equal(3, m.totalDaysOfMonth);
            // After the sign SignProBar reads 0.5, compared to three decimals.
            Assert.Equal(2f / 2, m.SignProBar() * 2, 3);

            int signed = -1;
            m.callbackOfSign = (result, day, re) => signed = result;
            // A nonzero result, 3, reaches the sign callback unchanged and leaves day 3 unsigned.
            Recv(89, 14, "result", 3, "day", 3, "isResign", 1, "resign_type", 1, "resign_cost", 60);
            Assert.Equal(3, signed);
            Assert.False(m.signDataList[2].hadSign);

            int index = -2;
            m.callbackOfTotalSignAward = (r, day, i) => index = i;
            // The milestone claim answer with day 303 reaches the callback as index 1 and marks
            // that second award as got.
            Recv(89, 16, "result", 0, "day", 303);
            Assert.Equal(1, index);
            Assert.True(m.totalSignAwardList[1].HadGet);
            GarageViewModel.Instance.IsReceiveNewCarEvent = false; // the sign-in window holds new-car notices while it is open
        }

        [Fact]
        public void DailySignListsItsDaysInDaysAndSignsIn()
        {
            Connect();
            // With the held data cleared the window must ask for it, so the registered 89/2 answer
            // is used.
            DailySignBuff.Instance.DataDailySign = null;
            Answer(89, 1, Pack(89, 2, "day", 1, "state", 0, "specials", L(0, 1), "ids", L(4001, 4002), "values", L(1, 2), "days", L(30, 0), "vips", L(0, 3)));
            var screen = Open(SceneId.DailySign);
            Until(() => Texts(screen).Contains("Racing Suit"));
            var info = DailySignBuff.Instance.DataDailySign;
            // The first reward's 30 days comes out as timeLimit 1; specials 0, 1 mark only the
            // second reward as special.
            Assert.Equal(1, info.list[0].timeLimit);
            Assert.True(info.list[1].isSpecialEffect);
            Tap(screen, "_btnSignIn");
            // Tapping sign-in sends an 89/3 request.
            Assert.NotNull(Sent(89, 3));
        }

        [Fact]
        public void AnnouncementsAreSortedAndBroadcastsChangeThem()
        {
            // Builds one notice; only its id, idx and type vary.
            NetPacket N(int id, int idx, int type) => Pack(0, 0, "noticeId", id, "idx", idx, "type", type, "title", "T" + id, "msg", "m", "beginTime", 0, "endTime", 0);
            Connect();
            int lists = 0;
            Announce_Action.Instance.onReceiveAnnounceList = () => lists++;
            // Six notices: ids 1 to 4 are type 1, id 5 is type 2, id 6 is type 9.
            Answer(11, 1, Pack(11, 2, "NoticeList", L(N(1, 1, 1), N(2, 0, 1), N(3, 5, 1), N(4, 3, 1), N(5, 1, 2), N(6, 9, 9))));
            Announce_Sender.RequestAnnounceList();
            Until(() => lists == 1);
            // The type 1 notices, with idx 1, 0, 5, 3, come out as 2, 3, 4, 1: idx 0 first, then
            // the rest from the highest idx down. The type 2 notice alone goes to the activity
            // list and the type 9 one to neither.
            Assert.Equal(new[] { 2, 3, 4, 1 }, Announce_Data.AnnounceSystemList.ConvertAll(a => a.noticeId));
            Assert.Single(Announce_Data.AnnounceHuoDongList);

            // An 11/5 for an id already held replaces that notice's fields.
            Recv(11, 5, "noticeId", 4, "idx", 3, "type", 1, "title", "New", "msg", "x", "beginTime", 0, "endTime", 0);
            Assert.Equal("New", Announce_Data.AnnounceSystemList.Find(a => a.noticeId == 4).title);
            // An 11/7 removes the named ids, leaving three.
            Recv(11, 7, "noticeIds", L(4));
            Assert.Equal(3, Announce_Data.AnnounceSystemList.Count);
        }

        [Fact]
        public void AnnouncementWindowListsNoticesAndBroadcastsGoOnAfterItCloses()
        {
            Connect();
            Answer(11, 1, Pack(11, 2, "NoticeList", L(Pack(0, 0, "noticeId", 1, "idx", 0, "type", 1, "title", "Maintenance tonight", "msg",
                "The servers stop at ten tonight for two hours of upkeep work", "beginTime", 0, "endTime", 0))));
            var screen = Open(SceneId.Announcement);
            Until(() => Texts(screen).Contains("Maintenance tonight"));
            // The row previews the message as its first 50 characters followed by "...".
            Assert.Contains("The servers stop at ten tonight for two hours of u...", Texts(screen));

            // The window is destroyed and a frame run to take it away; the 11/3 broadcast must
            // still add notice 2 to the data.
            Object.Destroy(screen);
            Player.RunFrame();
            Recv(11, 3, "noticeId", 2, "idx", 1, "type", 1, "title", "Later", "msg", "m", "beginTime", 0, "endTime", 0);
            Assert.Equal(2, Announce_Data.AnnounceSystemList.Count);
        }

        [Fact]
        public void ExpireListIsSortedByStateThenTypeAndShownInItsWindow()
        {
            GameSetting.Clean();
            // The shipped configs give the item names and types that the sort and the window use.
            Shipped.Load(Dir, configs: true);
            int called = 0;
            ExpireViewData.Instance.RequestCallBack = b => called++;
            // The shipped Nitro Pack (type 4) has run out; the Rook (type 1) and the Racing Suit (type 2) are running out.
            Recv(93, 2, "itemIds", L(4001, 4002, 2001), "states", L(1, 0, 0), "leftTimes", L(5, 9, 4), "sendTime", 10);
            // One 93/2 calls the callback once.
            Assert.Equal(1, called);
            // State 0 sorts before state 1 and, within state 0, type 1 comes before type 2.
            Assert.Equal(new[] { 2001, 4002, 4001 }, ExpireViewData.Instance.ids);
            // The hall opens the window once its start is done (ShowExpireView).
            ExpireViewData.Instance.SetExpireViewPlaneScripts();
            Until(() => ExpireView.Instance != null && Texts(ExpireView.Instance.gameObject).Contains("Rook"));
            ExpireView.Instance.OnCloseButton();
        }

        [Fact]
        public void RankListNumbersFromTheStartRank()
        {
            Connect();
            Answer(72, 1, Pack(72, 2, "rank_type", 14, "start_rank", 1, "count", 2, "best", 300, "role_rank", 2, "rank_up", 1, "new_up", 0,
                "ids", L(5, 6), "names", L("a", "b"), "scores", L(9, 8), "vips", L(0, 0), "fereNobleGrades", L(0, 0), "fereNobleLevels", L(0, 0)));
            var screen = Open(SceneId.Rank);
            // Tapping the total tab asks for the list from rank 1; its answer was registered
            // beforehand.
            Tap(screen, "SpriteTotal");
            Assert.Equal(1, Sent(72, 1).GetField<int>("start_rank"));
            Until(() => Texts(screen).Contains("b"));
            // Rows are numbered on from start_rank, giving 1 and 2, and role_rank 2 becomes the
            // player's rank.
            Assert.Equal(new[] { 1, 2 }, Rank_Data.RankItemList.ConvertAll(r => r.rankIndex));
            Assert.Equal(2, Rank_Data.playerRank);
        }

        [Fact]
        public void CrossRegionRankAndVote()
        {
            var m = Singleton<GlobalServerViewModel>.Instance;
            bool? voted = null;
            // The vote callback is set on the shared model before Connect.
            m.callBackVoteSuccess = ok => voted = ok;
            Connect();
            // The vote screen (the competition screen's entry) asks for the ranking and lists the regions.
            var screen = Open(SceneId.GlobalServer);
            Assert.NotNull(Sent(72, 85));
            // The 72/86 ranking says the player has already voted for region 2.
            Recv(72, 86, "regions", L(1, 2), "icons", L("", ""), "names", L("A", "B"), "votes", L(10, 3), "rankChanges", L(0, 1), "voteRegion", 2, "voteNum", 1);
            Assert.True(m.isVote);
            Assert.Equal(2, m.voteRegion);
            Until(() => Texts(screen).Exists(t => t.Contains("B")));
            // Voting for region 1 is answered with rtCode 5, which reaches the callback as false.
            Answer(72, 87, Pack(72, 88, "rtCode", 5));
            GlobalServerSender.RequestGlobalRankVote(1);
            Assert.Equal(1, Sent(72, 87).GetField<int>("region"));
            Until(() => voted != null);
            Assert.False(voted);
        }
    }
}
