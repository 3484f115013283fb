/*
 * Drives the chat and social screens end to end for the base's signed-in player, id 7. Server
 * packets reach the game in two ways: straight into the game's dispatch through Receive, or
 * through the local GameServer, whose On handlers answer requests and whose Push sends replies
 * nobody asked for. Each test acts as a user would, tapping named objects and filling inputs. It
 * then checks what went out with Sent, what the screens show with Shows, or the state left in the
 * game's singletons. Handlers are registered before the action whose request they answer, and
 * every wait goes through Until, so a missing step fails after about two seconds.
 */
using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test runs on a fresh base instance, so the singletons, server and connection are
    /// rebuilt for it and torn down in Dispose.
    /// </summary>
    public class SocialTests : SocialTest
    {
        /// <summary>
        /// Builds the friend-list packet with one entry per id, and every parallel list has the
        /// same length n. Names are "F" plus the id, guild names are "G" plus the id, and status is
        /// the id modulo 2, so odd ids arrive online. For (21, 22): n is 2, status is [1, 0],
        /// levels are [3, 3], and names are F21 and F22.
        /// </summary>
        static NetPacket FriendList(params int[] ids)
        {
            var n = ids.Length;
            // z repeats one value n times, filling the columns no test checks.
            System.Func<int, List<int>> z = v => Enumerable.Repeat(v, n).ToList();
            return Pack(27, 2, "groupId", 1, "friendMax", 50, "friendNum", n, "fereId", 0, "friendCount", n, "friendIds", ids.ToList(),
                "friendNames", ids.Select(i => "F" + i).ToList(), "levels", z(3), "sexs", z(1), "status", ids.Select(i => i % 2).ToList(),
                "guildNames", ids.Select(i => "G" + i).ToList(), "rankLogos", z(0), "vips", z(0), "memLevels", z(0), "blacks", z(0),
                "professionRoomPowers", z(0), "driverLevels", z(0), "friendDegree", z(5), "logoutTimes", z(0), "zoneIds", z(0),
                "avatars", ids.Select(i => "").ToList(), "nobleGrades", z(0), "nobleLevels", z(0));
        }

        // The sociality hub, opened from the bottom bar once the friend list the server sends after login is in.
        void OpenHub()
        {
            Receive(FriendList(21, 22));
            UICamera.Click(UIBottomWidget.Current._toggleSociality.gameObject);
            // Until gives the hub about two seconds to appear before the assert fails.
            Assert.True(Until(() => Object.FindObjectOfType<UISocialityScene>() != null));
        }

        [Fact]
        public void FriendListAddAndDelete()
        {
            // 21 is odd, so its status is 1 and it is online; 22 is even and offline, as the next
            // two asserts expect.
            Receive(FriendList(21, 22));
            var fm = FriendManager.GetInstance();
            Assert.True(fm.getFriendVO(21).online);
            Assert.False(fm.getFriendVO(22).online);
            // A positive result adds the friend carried in the packet. The negative result that
            // follows adds nothing and shows its message as a toast.
            Receive(Pack(27, 4, "result", 1, "friendId", 23, "friendName", "F23", "level", 1, "sex", 2, "online", true, "vip", 0, "memLevel", 0, "guildName", ""));
            Assert.True(fm.checkIsFriend(23));
            Receive(Pack(27, 4, "result", -1, "message", "full"));
            Assert.Equal("full", Toast.Recent.Last());
            // The removal names only the player id; afterwards 21 is no longer a friend.
            Receive(Pack(27, 6, "playerId", 21));
            Assert.False(fm.checkIsFriend(21));
        }

        [Fact]
        public void AFriendListWithoutTheOptionalListsIsKept()
        {
            // No logout times, zone ids, avatars or noble lists: each is optional in the reply.
            Receive(Pack(27, 2, "groupId", 1, "friendMax", 50, "friendNum", 2, "fereId", 0, "friendCount", 2, "friendIds", Ints(21, 22),
                "friendNames", Strs("F21", "F22"), "levels", Ints(3, 3), "sexs", Ints(1, 1), "status", Ints(1, 0),
                "guildNames", Strs("G21", "G22"), "rankLogos", Ints(0, 0), "vips", Ints(0, 0), "memLevels", Ints(0, 0), "blacks", Ints(0, 0),
                "professionRoomPowers", Ints(0, 0), "driverLevels", Ints(0, 0), "friendDegree", Ints(5, 5)));
            // The list is still taken in with the trailing lists absent, and names are matched to
            // ids by position.
            var fm = FriendManager.GetInstance();
            Assert.True(fm.checkIsFriend(21));
            Assert.Equal("F22", fm.getFriendVO(22).name);
        }

        [Fact]
        public void FriendsShowSearchAndApply()
        {
            OpenHub();
            // A loose check: it passes on any active label containing "2", such as a count of the
            // two friends the hub was opened with.
            Assert.True(Shows("2"));
            Tap("SpriteFriends");
            var view = Object.FindObjectOfType<UIFriendScene>();
            // The list is sent again while the friend page is open, and a row for F22 is expected
            // after it.
            Receive(FriendList(21, 22));
            Assert.True(Shows("F22"));
            Tap("toggleSearch");
            // The name ends with a character outside the basic multilingual plane. The search
            // request is expected to carry only "Bob", with that character dropped.
            view.friendSearch.inputSearch.value = "Bob\U0001F602";
            Tap("buttonSearch");
            Assert.Equal("Bob", Sent(10, 60).GetField<string>("role_name_id"));
            // The search result comes as a server push, sent once Sent has seen the request.
            Server.Push(GameServer.Pack(10, 61, "playerCount", 1, "playerId", Ints(31), "playerName", Strs("Cy"), "level", Ints(9),
                "sex", Ints(1), "guildName", Strs(""), "vip", Ints(0), "memLevel", Ints(0), "online", Ints(1),
                "zoneId", Ints(0), "avatar", Strs(""), "nobleGrades", Ints(0), "nobleLevels", Ints(0)));
            Assert.True(Shows("Cy"));
            // ButtonYes on the found player's row sends the friend application for 31.
            Tap("ButtonYes");
            Assert.Equal(31, Sent(27, 15).GetField<int>("applyId"));
        }

        [Fact]
        public void GuildCreatedAfterNameCheck()
        {
            // Both handlers are set before any tap. The name check answers with result 0, and
            // creation echoes back the name it was sent, with guild id 42.
            Server.On(77, Protocol.GUILD_CheckGuildName, req => new[] { GameServer.Pack(77, Protocol.GUILD_CheckGuildName_Result, "result", 0) });
            Server.On(77, Protocol.GUILD_CreateGuild, req => new[] { GameServer.Pack(77, 2, "result", 0, "guild_id", 42, "guild_name", req.GetField<string>("guild_name")) });
            UICamera.Click(UIBottomWidget.Current._toggleGuild.gameObject);
            Assert.True(Until(() => Object.FindObjectOfType<UIGuildRanking>() != null));
            Tap("BtnCreate");
            UIGuildScene.Instance.GuildCreate.IptGuildName.value = "Racers";
            Tap("BtnConfirm");
            Assert.Equal("Racers", Sent(77, Protocol.GUILD_CheckGuildName).GetField<string>("guild_name"));
            // The name check's reply queues a confirmation box. Answer presses OK on it and
            // returns its message, expected to be the key Determine_team; that press sends the
            // creation request.
            Assert.True(Until(() => Boxes() > 0));
            Assert.Equal("Determine_team", Answer(MsgBoxEvent.OK));
            Assert.Equal("Racers", Sent(77, Protocol.GUILD_CreateGuild).GetField<string>("guild_name"));
            // After creation the game joins the guild's chat channel, whose id is "guild_" plus
            // the new guild id: 42 gives "guild_42".
            Assert.Equal("guild_42", Sent(73, Protocol.CHAT_JoinChannel).GetField<string>("channelId"));
            // The player's own guild id is taken from the creation reply.
            Assert.Equal(42, Singleton<GlobalData>.Instance.PlayerInfo.GuildID);
        }

        [Fact]
        public void AGuildSearchThatFindsNothingLeavesNoGuildToJoin()
        {
            // One handler answers both searches: "Fast" finds guild 42 with captain Ann, and any
            // other name gets a count of zero.
            Server.On(77, Protocol.GUILD_GetGuildInfoByNameOrId, req => new[] { req.GetField<string>("guild_name_id") == "Fast"
                ? GameServer.Pack(77, Protocol.GUILD_GetGuildInfoByNameOrId_Result, "guild_count", 1, "guild_id", 42, "guild_name", "Fast", "guild_captain", "Ann")
                : GameServer.Pack(77, Protocol.GUILD_GetGuildInfoByNameOrId_Result, "guild_count", 0) });
            UICamera.Click(UIBottomWidget.Current._toggleGuild.gameObject);
            Assert.True(Until(() => Object.FindObjectOfType<UIGuildRanking>() != null));
            var ranking = Object.FindObjectOfType<UIGuildRanking>();
            ranking.IptSearch.value = "Fast";
            Tap("BtnSearch");
            // The first search fills the ranking's captain label.
            Assert.True(Until(() => ranking.LblCaptainName.text == "Ann"));
            ranking.IptSearch.value = "Slow";
            Tap("BtnSearch");
            // The empty second search gives a toast. The join that follows is expected to find no
            // guild selected, so the earlier find of Fast is not kept.
            Assert.True(Until(() => Toast.Recent.Contains("Guild_Ranking_Search_Not_Such_Guild")));
            Tap("BtnJoinGuild");
            Assert.Contains("Guild_GuildNotSelectGuild", Toast.Recent);
        }

        [Fact]
        public void BlacklistPageReplacesBlacklist()
        {
            // One blacklist page holding a single entry, player 31, with a limit of 100.
            Receive(Pack(27, 32, "index", 0, "count", 1, "totalCount", 1, "limitCount", 100, "roleIds", Ints(31), "roleNames", Strs("X"),
                "levels", Ints(1), "sexs", Ints(1), "status", Ints(0), "vips", Ints(0),
                "memLevels", Ints(0), "datetimes", Ints(9), "zoneIds", Ints(1), "avatars", Strs(""),
                "nobleGrades", Ints(0), "nobleLevels", Ints(0)));
            Assert.True(FriendManager.GetInstance().IsInBlacklist(31));
            // The one page fills both the friend manager's list and the chat system's list, and
            // its limit becomes the blacklist maximum.
            Assert.True(ChatSystem.GetInstance().IsInBlackList(31));
            Assert.Equal(100, SocialityData.Data.BlacklistMax);
        }

        [Fact]
        public void ADonationPastTheLastTierIsToldAtThatTiersPrice()
        {
            UICamera.Click(UIBottomWidget.Current._toggleGuild.gameObject);
            Assert.True(Until(() => UIGuildScene.Instance != null));
            // The donation panel with the parts it looks up, each under RootTween/RootContent.
            var panel = new GameObject("GuildDonation");
            // The panel stays inactive while its parts and the donation component are added, and
            // is switched on only once all of them are in place.
            panel.SetActive(false);
            // Each entry is a path under RootTween/RootContent, then a colon and the component to
            // add at the path's end.
            var parts = new List<string> { "LeftSide/WrapTable:UIWrapTable", "RightSide/LabelRemainTimes:UILabel", "RightSide/GridCosts:UIGrid" };
            // Gold and Diamond each get a root with a button and three labels: eight more parts,
            // eleven in all.
            foreach (var c in new[] { "Gold", "Diamond" })
                foreach (var part in new[] { "Button" + c + ":UIButton", "LabelCoin:UILabel", "LabelGuildCoin:UILabel", "LabelGuildIntegral:UILabel" })
                    parts.Add("RightSide/GridCosts/Root" + c + "/" + part);
            foreach (var part in parts)
            {
                var t = panel.transform;
                // Walks the path one name at a time and makes each missing child, so parts that
                // share a parent, such as RightSide, share one object.
                foreach (var name in ("RootTween/RootContent/" + part.Split(':')[0]).Split('/'))
                {
                    var child = t.Find(name);
                    if (child == null) { child = new GameObject(name).transform; child.parent = t; }
                    t = child;
                }
                // The component named after the colon goes on the last object of the path.
                t.gameObject.AddComponent(part.Split(':')[1]);
            }
            var donation = panel.AddComponent<UIGuildDonation>();
            donation.OnClose = () => { };
            panel.SetActive(true);
            donation.Visable = true;
            // Two gold tiers, of 100 and 200; the player has used four donations and has two left.
            Receive(Pack(77, 66, "counts", Ints(1, 2), "currencyCounts", Ints(1, 1), "currencys", Ints(-1, -1), "costs", Ints(100, 200), "points", Ints(10, 20)));
            // With four donations used, the next one lies past the last tier, so it is expected to
            // be priced as that last tier: 200, not 100.
            Receive(Pack(77, 68, "remainTime", 2, "useTime", 4));
            // 1000 gold covers either price, so the donation is not refused for lack of gold.
            Singleton<GlobalData>.Instance.PlayerInfo.Gold = (Int)1000;
            Tap("ButtonGold");
            // The result reports 20 points, the last tier's amount, and the toast is expected to
            // begin with its price of 200.
            Receive(Pack(77, 72, "result", 0, "point", 20));
            Assert.StartsWith("Donated 200 ", Toast.Recent.Last());
        }

        [Fact]
        public void GuildInfoFillsOwnGuild()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            int seen = -1;
            GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive += (count, vo) => seen = vo.guild_id;
            // Info about the player's own guild, 42, reaches the listener and fills the guild name
            // in the player info.
            Receive(Pack(77, 8, "guild_count", 1, "guild_id", 42, "guild_name", "Fast", "guild_level", 3, "guild_member_count", 9));
            Assert.Equal(42, seen);
            Assert.Equal("Fast", Singleton<GlobalData>.Instance.PlayerInfo.GuildName);
            // Info about another guild, 43, leaves the player's guild name as it was.
            Receive(Pack(77, 8, "guild_count", 1, "guild_id", 43, "guild_name", "Other"));
            Assert.Equal("Fast", Singleton<GlobalData>.Instance.PlayerInfo.GuildName);
        }

        [Fact]
        public void LoversCourtshipWithARing()
        {
            // The reply to the lovers request names the player, id 7, as master and names no
            // lover.
            Server.On(92, 1, req => new[] { GameServer.Pack(92, 2, "rtCode", 0, "isMaster", 0, "hasLover", 1, "loverDegree", 0, "loverActIds", Ints(),
                "defaultActId", 0, "playerIdMaster", 7, "sexMaster", 1, "NameMaster", "Me", "playerIdLover", 0, "sexLover", 2, "NameLover", "", "isPush", 0) });
            // Puts one item into inventory type 4 before the scene opens; the courtship panel is
            // then expected to list it as Silver ring.
            Receive(Pack(66, 18, "inventoryType", 4, "itemList", new List<NetPacket> { Pack(0, 0, "place", 1, "inventoryType", 4, "itemTemplateId", 3003,
                "count", 1, "startTime", 0, "timeLeft", 0, "isUsed", false, "exData", "") }));
            SceneLovers.EnterLoversScene();
            // The scene's request carries the player's own id, 7, as masterId.
            Assert.Equal(7, Sent(92, 1).GetField<int>("masterId"));
            Assert.True(Until(() => Object.FindObjectOfType<LoversViewCtrl>() != null));
            Tap("BtnCourtship");
            Assert.True(Shows("Silver ring"));
            Tap("BtnUse");
            // Using the ring sends a request; its reply, given next, lists one friend, Ann, id 21.
            Assert.NotNull(Sent(92, 13));
            Receive(Pack(92, 14, "loveStatus", 4, "crossLoverOn", 0, "friendCount", 1, "friendNum", 1, "friendMax", 50, "friendIds", Ints(21),
                "levels", Ints(12), "sexs", Ints(2), "rankLogos", Ints(0), "vips", Ints(0), "memLevels", Ints(0),
                "friendDegree", Ints(30), "status", Ints(1), "friendNames", Strs("Ann"), "guildNames", Strs(""),
                "avatars", Strs(""), "zoneIds", Ints(0)));
            Assert.True(Shows("Ann"));
            // Tap also matches by path suffix, so this picks the courtship button inside row item0
            // rather than any other object named BtnCourtship.
            Tap("item0/BtnCourtship");
            Assert.True(Until(() => Object.FindObjectOfType<LoversMsgBoxViewCtrl>() != null));
            Tap("BtnOK");
            // Confirming the box sends the proposal to 21, the id in that row.
            Assert.Equal(21, Sent(92, 3).GetField<int>("loverId"));
        }

        [Fact]
        public void HouseShowsFriendsAndInvites()
        {
            // The visit handler echoes the visitId it was sent as the reply's houseId.
            Server.On(91, 1, req => new[] { GameServer.Pack(91, 2, "rtCode", 0, "houseId", req.GetField<int>("visitId")) });
            // The house info reply holds popularity 4 and one player, the player itself, at
            // position 1, 2.
            Server.On(91, 12, req => new[] { GameServer.Pack(91, 13, "rtCode", 0, "sceneGlamour", 3, "popularity", 4, "playerList",
                new List<NetPacket> { GameServer.Pack(0, 0, "playerId", 7, "playerName", "Me", "posX", 1, "posY", 2) }, "furnitureList", new List<NetPacket>()) });
            OpenHub();
            Tap("SpriteHouse");
            // The house's info has arrived once houseInfo is set.
            Assert.True(Until(() => HouseViewModel.Instance.houseInfo != null));
            Assert.Equal(4, HouseViewModel.Instance.houseInfo.popularity);
            Receive(FriendList(21));
            // The house lists friends by guild name, so G21 marks friend 21's row.
            Assert.True(Shows("G21"));
            Tap("BtnInvite");
            Assert.True(Until(() => Object.FindObjectOfType<UISimpleFriendWindow>() != null));
            // The list is sent again once the invite window is open, so the window has friend 21
            // to choose.
            Receive(FriendList(21));
            Tap("ButtonYes");
            // The invitation goes to friend 21, carried as visitId.
            Assert.Equal(21, Sent(91, 22).GetField<int>("visitId"));
        }

        [Fact]
        public void AHouseRandomVisitOrQuitAnswerTakesDownTheLoadingAndReachesItsListener()
        {
            // Loads the loading overlay first, so IsShowing can be checked around each request.
            Loading.Instance.InitOBjLoading(null);
            Assert.True(Until(() => Loading.Instance.OBjLoading != null));
            // The random-visit reply echoes inviteId as houseId, and the quit reply is a bare code
            // 0.
            Server.On(91, 53, req => new[] { GameServer.Pack(91, 54, "rtCode", 0, "houseId", req.GetField<int>("inviteId")) });
            Server.On(91, 3, req => new[] { GameServer.Pack(91, 4, "rtCode", 0) });
            int visited = -1, quit = -1;
            HouseViewModel.Instance.delegateOfRandomVisitOK = (rtCode, houseId) => visited = houseId;
            HouseViewModel.Instance.delegateOfQuitHouseOK = rtCode => quit = rtCode;
            // The overlay shows as soon as the request goes out and comes down when the reply is
            // handled. 21 coming back shows that inviteId carried the second argument.
            HouseViewModel.Instance.RequestRandomVisit(7, 21);
            Assert.True(Loading.Instance.IsShowing);
            Assert.True(Until(() => visited == 21));
            Assert.False(Loading.Instance.IsShowing);
            // The quit request goes through the same overlay cycle, and its listener receives
            // rtCode 0.
            HouseViewModel.Instance.RequestQuitHouse(7, 21);
            Assert.True(Loading.Instance.IsShowing);
            Assert.True(Until(() => quit == 0));
            Assert.False(Loading.Instance.IsShowing);
            ResetSingleton<Loading>(); // its loaded prefab is not left to the tests after
        }

        [Fact]
        public void ParkingFriendsAndTheirCarports()
        {
            // The carport reply echoes the friend asked about and lists one unlocked carport
            // holding car 300.
            Server.On(83, 31, req => new[] { GameServer.Pack(83, 32, "friendId", req.GetField<int>("friendId"), "carportList", new List<NetPacket> {
                GameServer.Pack(0, 0, "ownerId", 21, "cpId", 1, "unlocked", true, "carId", 300, "roleName", "Bob") }) });
            OpenHub();
            Tap("SpriteGrabPark");
            Assert.True(Until(() => Object.FindObjectOfType<UIGrabParking>() != null));
            Receive(Pack(83, 34, "friendList", new List<NetPacket> { Pack(0, 0, "friendId", 21, "friendName", "Bob", "roleLevel", 12, "roleSex", 1,
                "guildName", "Fast", "rankLogo", 0, "vipLevel", 0, "friendDegree", 5) }));
            Assert.True(Shows("Bob"));
            // Only a cell with Info set stands for a friend, so the first such cell is clicked,
            // which asks for that friend's carports.
            UICamera.Click(Object.FindObjectsOfType<UICellParkingFriend>().First(c => c.Info != null).gameObject);
            // Carports are kept per friend id, and 21's list holds the car 300 from the reply.
            Assert.True(Until(() => GrabParkingDataManager.Instance.GetCarportList(21).Count > 0));
            Assert.Equal(300, GrabParkingDataManager.Instance.GetCarportList(21)[0].carId);
        }

        [Fact]
        public void GuildShopSellsAndMileageRewards()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            // The guild request is answered with guild 42 at level 1, matching the id set just
            // above.
            Server.On(77, 9, req => new[] { GameServer.Pack(77, 10, "result", 0, "guild_id", 42, "guild_level", 1) });
            // One shop item at index 3, priced 20, with a per-person limit of 1.
            Server.On(77, 57, req => new[] { GameServer.Pack(77, 58, "shop_count", 1, "refreshTime", 0, "indexs", Ints(3), "item_ids", Ints(3002),
                "item_counts", Ints(1), "prices", Ints(20), "locks", Ints(0), "buys", Ints(0), "maxlimits", Ints(1),
                "daylimits", Ints(0), "weeklimits", Ints(0), "personlimits", Ints(1), "increments", Ints(1),
                "discounts", Ints(100), "item_days", Ints(0), "currencys", Ints(0), "gDiscount", 100, "guildPoint", 100) });
            Singleton<SceneManager>.Instance.PushScene(SceneId.Guild, (int)GuildSubId.SHOP);
            Assert.True(Shows("Team flag"));
            // With that limit, Answer confirms the box right after BtnBuy, and the purchase names
            // the item by its index, 3.
            Tap("BtnBuy");
            Answer(MsgBoxEvent.OK);
            Assert.Equal(3, Sent(77, Protocol.GUILD_BuyGuildShopItem).GetField<int>("index"));
            // Switches tabs through the navigation bar, as its click would.
            UIGuildScene.Instance.NavigationBar.OnClick(GuildSubId.MILEAGE);
            Assert.True(Until(() => Object.FindObjectOfType<UIGuildMileage>() != null));
            // Mileage status comes as parallel lists over five targets: the first is marked 1 and
            // the rest 0.
            Receive(Pack(77, 96, "result", 0, "curTarget", 150, "status", Ints(1, 0, 0, 0, 0), "targets", Ints(1, 2, 3, 4, 5), "rewardType", 1,
                "rewardValue", 50, "multi", 0, "setPower", 0, "lastLimitSetTypes", Ints(), "lastLimitSets", Ints()));
            Assert.True(Shows("Run 50 km"));
            // Tapping Sprite1 is expected to send the weekly mileage reward request.
            Tap("Sprite1");
            Assert.NotNull(Sent(77, Protocol.GUILD_getWeekMileReward));
        }

        [Fact]
        public void AGuildShopItemWithNoLimitIsBoughtSeveralAtOnce()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            Server.On(77, 9, req => new[] { GameServer.Pack(77, 10, "result", 0, "guild_id", 42, "guild_level", 1) });
            // The same shop as the test above, except that every limit is 0.
            Server.On(77, 57, req => new[] { GameServer.Pack(77, 58, "shop_count", 1, "refreshTime", 0, "indexs", Ints(3), "item_ids", Ints(3002),
                "item_counts", Ints(1), "prices", Ints(20), "locks", Ints(0), "buys", Ints(0), "maxlimits", Ints(0),
                "daylimits", Ints(0), "weeklimits", Ints(0), "personlimits", Ints(0), "increments", Ints(1),
                "discounts", Ints(100), "item_days", Ints(0), "currencys", Ints(0), "gDiscount", 100, "guildPoint", 100) });
            Singleton<SceneManager>.Instance.PushScene(SceneId.Guild, (int)GuildSubId.SHOP);
            Assert.True(Shows("Team flag"));
            Tap("BtnBuy");
            // With no limit, buying opens a count step: BtnAddOne raises the count from 1 to 2
            // before BtnConfirm, so the purchase asks for num 2.
            Tap("BtnAddOne");
            Tap("BtnConfirm");
            Answer(MsgBoxEvent.OK);
            Assert.Equal(2, Sent(77, Protocol.GUILD_BuyGuildShopItem).GetField<int>("num"));
        }

        [Fact]
        public void AGuildsNextPageOfMembersIsAddedToItsList()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            Server.On(77, 9, req => new[] { GameServer.Pack(77, 10, "result", 0, "guild_id", 42, "guild_level", 1) });
            // The guild summary reports 25 members out of 50, for player 7.
            Server.On(77, Protocol.GUILD_77, req => new[] { GameServer.Pack(77, 78, "result", 0, "guild_id", 42, "guild_name", "Fast",
                "guild_member_count", 25, "guild_member_max", 50, "player_id", 7) });
            Server.On(77, Protocol.GUILD_GetMemberList, req =>
            {
                // A page request from index 1 gets 20 members, ids 1 to 20. Any other index gets 5
                // members from that index on, so index 21 gives ids 21 to 25: 25 members in all.
                var ids = Enumerable.Range(req.GetField<int>("index"), req.GetField<int>("index") == 1 ? 20 : 5).ToList();
                return new[] { GameServer.Pack(77, Protocol.GUILD_GetMemberList_Result, "member_count", ids.Count, "recall_status", 0, "type", 1,
                    "player_id", ids, "player_name", ids.Select(i => "M" + i).ToList()) };
            });
            Singleton<SceneManager>.Instance.PushScene(SceneId.Guild, (int)GuildSubId.INFO);
            // The first page fills the member table with 20 rows.
            Assert.True(Until(() => UIGuildScene.Instance != null && UIGuildScene.Instance.GuildInfo.WrapTable.ItemCount == 20));
            var info = UIGuildScene.Instance.GuildInfo;
            Assert.Equal("25/50", info.LblMemCount.text);
            // Scrolled to its last row, the list asks for the next page.
            info.WrapTable.UpdateWrapTable(20, 19);
            Assert.True(Until(() => Server.Last(77, Protocol.GUILD_GetMemberList).GetField<int>("index") == 21));
            // The second page is added to the first rather than replacing it, giving 25 rows,
            // while the count label keeps 25/50.
            Assert.True(Until(() => info.WrapTable.ItemCount == 25));
            Assert.Equal("25/50", info.LblMemCount.text);
        }

        [Fact]
        public void GuildInvitationAgreed()
        {
            // An invitation from Ann to guild 42 opens a box that shows the inviter.
            Receive(Pack(77, 88, "guildId", 42, "relation", 1, "inviterName", "Ann", "guildName", "Fast"));
            Assert.True(Shows("Ann"));
            // Agreeing sends the invitation's guild id back.
            Tap("OkBtn");
            Assert.Equal(42, Sent(77, Protocol.GUILD_agreeGuildInvitation).GetField<int>("guildId"));
        }

        [Fact]
        public void GuildMailWrittenAndSent()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            // Opens the mail window addressed to the whole guild; its label is expected to show
            // the key MailExView_AllGuildMenber.
            SceneMailEx.createWindowForGuild();
            Assert.True(Shows("MailExView_AllGuildMenber"));
            var view = Object.FindObjectOfType<MailExInfoViewCtrl>();
            view._inputTopic.value = "Hi";
            view._inputContent.value = "race at eight";
            // Submitting sends the typed content. The push that follows is the server's success
            // answer, shown as a toast key.
            Tap("_gObjSubmit");
            var mail = Sent(38, Protocol.MAIL_SendMail);
            Assert.Equal("race at eight", mail.GetField<string>(FieldName.Mail_Content));
            Server.Push(GameServer.Pack(38, Protocol.MAIL_SendMailOK));
            Assert.True(Until(() => Toast.Recent.Contains("MailExView_SendSuccess")));
        }

        [Fact]
        public void FacebookAnswersAndLikeCount()
        {
            string id = null;
            // The login callback is registered first. loginCallBack then feeds the game the JSON a
            // login answer would carry, and the callback receives its id.
            FacebookFun.login((ok, fbId) => id = fbId);
            FacebookInstance.Instance.loginCallBack("{\"id\":\"fb1\",\"name\":\"Ann\",\"picture\":{\"data\":{\"url\":\"u\"}}}");
            Assert.Equal("fb1", id);
            Assert.True(FacebookFun.isLogin());
            List<FBFrinedInfo> friends = null;
            FacebookFun.GetFriendList(list => friends = list);
            // A friend-list answer with one friend, fb2; after it, the icon lookup by that id
            // gives the name Bo.
            FacebookInstance.Instance.GetFriendListCallBack("{\"data\":[{\"id\":\"fb2\",\"name\":\"Bo\",\"picture\":{\"data\":{\"url\":\"v\"}}}]}");
            Assert.Equal("Bo", FacebookFun.GetFaceBookIcon("fb2").facebookName);
            FacebookFun.like((ok, n) => { });
            // The like answer "12" marks the player as liking, and the count is reported to the
            // server as 12.
            FacebookInstance.Instance.likeCallBack("12");
            Assert.True(FacebookFun.isLike());
            Assert.Equal(12, Sent(101, 3).GetField<int>("fbLikeNum"));
            // The total is asked of the server, and its reply of 13 reaches the callback.
            Server.On(101, 1, req => new[] { GameServer.Pack(101, 2, "fbLikeNum", 13) });
            int total = 0;
            FacebookFun.GetLikeTotalNum(n => total = n);
            Assert.True(Until(() => total == 13));
        }

        [Fact]
        public void CaptureFillsItsPictureAndTheLicenceShowsItsShareDock()
        {
            // Takes the capture view out of the shipped lovers prefab and activates it before
            // capturing.
            var view = Instance("ResUIPrefabs/Lovers/LoversScene").transform.Find("Camera/LoversView/capViewCtrl").GetComponent<CaptureViewCtrl>();
            view.gameObject.SetActive(true);
            Texture2D shot = null;
            view.FullScreenCapture(t => shot = t);
            // The capture fills its texture and adds a share dock under tranAnchorSdk; the wait
            // needs both.
            Assert.True(Until(() => shot != null && view.tranAnchorSdk.GetComponentInChildren<UIShareSdkDock>() != null));
            Assert.Same(shot, view.capTex.mainTexture);
            // A full-screen shot is as wide as the screen.
            Assert.Equal(Screen.width, shot.width);

            // A grade C licence has a share row, with its share dock.
            DriverLicenseDetailLogic detail = null;
            // Create hands back the detail view through its callback. Show with grade C is then
            // expected to add the share dock.
            DriverLicenseDetailLogic.Create(d => detail = d);
            Assert.True(Until(() => detail != null));
            detail.Show(DriverLevelType.LicenseC, Singleton<GlobalData>.Instance.PlayerInfo);
            Assert.True(Until(() => detail.GetComponentInChildren<UIShareSdkDock>() != null));
        }

        [Fact]
        public void MailInboxAndAttachment()
        {
            // One system mail whose attachment string is "1001*2*0".
            Receive(Pack(38, Protocol.MAIL_GetInboxMailOk, FieldName.Mail_MailList, new List<NetPacket> {
                Pack(0, 0, FieldName.Mail_MailId, 3, FieldName.Mail_SenderName, "SYSTEM", FieldName.Mail_Theme, "Gift", FieldName.Mail_Annex, "1001*2*0") }));
            var mail = MailViewModel.Instance.InboxMails.Single();
            Assert.Equal("Gift", mail.theme);
            List<ObtainItemData> got = null;
            MailViewModel.Instance._delegateGetMailAttachmentByIDOK = (id, items) => got = items;
            // The attachment answer parses the same string: 1001 becomes the template id and 2 the
            // count, one item in all.
            Receive(Pack(38, Protocol.MAIL_GetMailAttachmentOK, FieldName.Mail_MailId, 3, FieldName.Mail_Annex, "1001*2*0"));
            Assert.Equal(1001, got.Single().nTemplateId);
            Assert.Equal(2, got.Single().nCount);
        }

        [Fact]
        public void MailSceneListsTheInboxAndReadsAMail()
        {
            // Pushing the mail scene sends the inbox request at once, and the inbox then arrives
            // as a server push.
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Mail);
            Assert.NotNull(Sent(38, Protocol.MAIL_GetInboxMail));
            Server.Push(GameServer.Pack(38, Protocol.MAIL_GetInboxMailOk, FieldName.Mail_MailList, new List<NetPacket> {
                GameServer.Pack(0, 0, FieldName.Mail_MailId, 3, FieldName.Mail_SenderName, "SYSTEM", FieldName.Mail_Theme, "Gift", FieldName.Mail_Annex, "2101*2*0"),
                GameServer.Pack(0, 0, FieldName.Mail_MailId, 4, FieldName.Mail_SenderId, 21, FieldName.Mail_SenderName, "Bob", FieldName.Mail_Theme, "Race tonight") }));
            Assert.True(Shows("Race tonight"));
            // item 0 is the first row, mail 3, as its topic Gift on the opened mail shows.
            Tap("item 0");
            Assert.True(Until(() => Object.FindObjectOfType<MailExInfoViewCtrl>() != null));
            Assert.Equal("Gift", Object.FindObjectOfType<MailExInfoViewCtrl>()._inputTopic.label.text);
            Tap("_gObjAttachment");
            // Taking the attachment asks for mail 3's attachment by its id.
            Assert.Equal(3, Sent(38, Protocol.MAIL_GetMailAttachment).GetField<int>(FieldName.Mail_MailId));
        }
    }
}
