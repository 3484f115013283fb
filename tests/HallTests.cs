/*
 * Drives the hall screen through UI taps and pushed server packets, then checks the screens,
 * windows, tables and requests that result. Most tests start from Hall(), act through Tap,
 * Server.Push or Server.On handlers, and wait on a condition with Until before asserting. Several
 * tests read or set process-wide singletons such as GlobalData and WindowPriorityMessageQueue, so
 * state left by one test can reach another. Scene changes are watched through the static
 * SceneManager.OnChange event.
 */
using System.Collections.Generic;
using System.IO;
using CarRaceGlobal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Facts share static fields such as UIPersonInfoWindow.PlayerID and the SceneManager
    /// event, so each hook added here has to be removed again.
    /// </summary>
    public class HallTests : UiTest
    {
        [Fact]
        public void TheHallButtonsOpenScreensAndBackReturnsThroughThem()
        {
            Hall();
            // Each change is recorded as old id, '>', new id. When there is no previous scene,
            // a?.Id is null and concatenates as empty, which gives the ">Main" entry checked
            // below.
            var changes = new List<string>();
            System.Action<SceneGame, SceneGame> onChange = (a, b) => changes.Add(a?.Id + ">" + b.Id);
            // The event is static, so the handler is removed in finally; otherwise later tests
            // would keep appending to this list.
            SceneManager.OnChange += onChange;
            try
            {
                Tap("PlayerHead");
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.PersonInfo));
                // Opening your own head sets the profile window's static PlayerID to the logged-in
                // player's id.
                Assert.Equal(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId, UIPersonInfoWindow.PlayerID);
                // The profile opens over the hall, so its parent scene is Main.
                Assert.Equal(SceneId.Main, Scenes.CurrentScene.ParentSceneId);

                // A full screen closes the window over the screen below it first.
                Tap("EnRank");
                // Waiting for TargetObject as well ensures the rank screen's object exists, not
                // just the scene entry.
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Rank && Scenes.CurrentScene.TargetObject != null));
                // Two entries remain, the hall and the rank screen, because the profile window was
                // closed first.
                Assert.Equal(2, Scenes.Count);
                Scenes.PopScene();
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Main && Scenes.CurrentScene.TargetObject != null));
                Assert.Equal(1, Scenes.Count);
                // Back in the hall, it is set again as the only screen.
                Assert.Equal(new[] { "Main>PersonInfo", "PersonInfo>Main", "Main>Rank", "Rank>Main", ">Main" }, changes);

                // No profile is open without a player to show.
                UIPersonInfoWindow.PlayerID = 0;
                // With PlayerID 0 the push is refused: the current scene stays Main and the error
                // text is toasted.
                Scenes.PushScene(SceneId.PersonInfo);
                Assert.Equal(SceneId.Main, Scenes.CurrentScene.Id);
                Assert.Contains("UIPersonInfoWindow.PlayerID Error !!!", Toast.Recent);
            }
            finally
            {
                // Unhooked even when an assertion fails, so the static event keeps no reference to
                // this test's list.
                SceneManager.OnChange -= onChange;
            }
        }

        [Fact]
        public void ALicenceRaceSeatsItsRobotsThatHaveNoDresses()
        {
            Hall();
            // One robot, so the seat list is expected to hold two entries. The robot's id, name
            // and car come from index 0 of the three parallel arrays.
            var vo = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseB, tutorialId = 6, raceCondition = "1:1",
                robotIds = new[] { 7 }, robotNames = new[] { "Rook" }, robotCarIds = new[] { 2002 } };
            Singleton<GlobalData>.Instance.CurrentDriverLicense = vo;
            DriverLicenseData.GoToRace(vo);
            // GoToRace leaves the room it builds in RoomDataTmp, so the seats are read from there.
            var seats = Singleton<GlobalData>.Instance.RoomDataTmp.seatDatas;
            Assert.Equal(2, seats.Count);
            // seats[1] must carry the robot's name, id 7 and car 2002 from the arrays above.
            Assert.Equal(("Rook", 7, 2002), (seats[1].Player.PlayerName, seats[1].Player.RobotId, seats[1].Player.currentCar.car_id));
        }

        [Fact]
        public void TheHallsMusicAndAdButtonsDoWhatTheirHandlersDo()
        {
            Hall();
            Tap("EnChangeBGM");
            // Passes once any AudioSource holds a clip whose name starts with scene_bgm. The
            // tapped button also gains a feedback effect clone as a child.
            Assert.True(Until(() => System.Array.Exists(Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name.StartsWith("scene_bgm"))));
            Assert.NotNull(Find("EnChangeBGM/dianji0008_fankui(Clone)"));
            // The day's rewarded videos are used up.
            Server.Push(GameServer.Pack(44, 4, "leftCount", 0));
            // The tap sits inside the condition, so it is repeated on each check until the pushed
            // count has taken effect and the limit toast shows.
            Assert.True(Until(() => { Tap("EnAdmobAd"); return Toast.Recent.Contains("ADMOB_LIMIT_MSG"); }));
        }

        [Fact]
        public void TheFlashSaleEntryShowsAndHidesWithTheServersFlag()
        {
            Hall();
            // State 2 with time left makes the entry appear; pushing state 0 afterwards removes
            // it.
            Server.Push(GameServer.Pack(102, 2, "state", 2, "leftTime", 3600));
            Assert.True(Until(() => Find("FlashSaleButton/EnFlashSale") != null));
            Server.Push(GameServer.Pack(102, 2, "state", 0));
            Assert.True(Until(() => Find("FlashSaleButton/EnFlashSale") == null));
        }

        [Fact]
        public void ALevelUpShowsItsWindowThenWhatItUnlocks()
        {
            Hall();
            Singleton<WindowPriorityMessageQueue>.Instance.Clear(); // left locked by an earlier test
            // Two level-ups arrive back to back. The window must end on the last level, 5, and the
            // hall's level label must follow it.
            Server.Push(GameServer.Pack(10, 45, "level", 4));
            Server.Push(GameServer.Pack(10, 45, "level", 5));
            Assert.True(Until(() => Text("PlayerLevelUpWindow(Clone)/_lblNewLevel") == "5"));
            Assert.Equal("5", Text("MainScene(Clone)/LblPlayerLevel"));
            // The unlock tips come after the level-up window. The ?? turns a missing label into an
            // empty string so Contains does not throw while waiting.
            Assert.True(Until(() => (Text("[UnlockTips]/Container/Content/Title") ?? "").Contains("赠送")));
            Assert.Equal("交友广场", Text("[UnlockTips]/Container/NextTips/Tips/Title"));
        }

        [Fact]
        public void AStoryTriggeredAsAnotherEndsWaitsForItsTurnLikeTheRest()
        {
            // This test skips Hall(). It loads the shipped configs, then replaces two tables with
            // tab-separated text: a header row, then one row per record.
            Shipped.Load(Dir, configs: true);
            // Level 5 maps to story 7 and level 6 to story 8, through the last column.
            Singleton<GlobalData>.Instance.XmlDatas["story_trigger.bytes"] = "TriggerEvent\tTriggerArgs\tLv\tHonor\tFriendCount\tLevelRecord\tItemCount\tUnlockSystem\tStoryId\n" +
                "LevelUp\t5\t0\t0\t0\t\t\t\t7\nLevelUp\t6\t0\t0\t0\t\t\t\t8";
            Singleton<GlobalData>.Instance.XmlDatas["story.bytes"] = "StoryId\tFace\tPlace\tDialogue\tSoundName\tAvatar\n7\tnormal\t0\tfirst\t\t\n8\tnormal\t0\tsecond\t\t";
            // The two readers are released so that the trigger and story tables are read again
            // from the text just stored.
            TableReader.Release<StoryTriggerInfo>();
            TableReader.Release<StoryInfo>();

            // The level has no story of its own; as it ends, a level-up story is triggered, and another after it.
            StoryTrigger.TriggerOpenPve(1, 1, () => StoryTrigger.TriggerLevelUp(5));
            // Triggered right away, while the first story may still be pending, so it has to queue
            // behind it.
            StoryTrigger.TriggerLevelUp(6);
            var shown = new List<string>();
            // Two rounds, one per story: wait for the dialog, give it 30 frames, collect the
            // left-side lines, tap to close, and wait until it is gone before the next round.
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Until(() => Find("NewbeeDialog(Clone)/BlackScreen") != null));
                Player.RunFrames(30);
                foreach (var label in Object.FindObjectsOfType<UILabel>())
                    if (label.name == "LabelLeftWords") shown.Add(label.text);
                Tap("NewbeeDialog(Clone)/BlackScreen");
                Assert.True(Until(() => Find("NewbeeDialog(Clone)/BlackScreen") == null));
            }
            // The order shows that story 7, triggered as the level ended, came before story 8.
            Assert.Equal(new[] { "first", "second" }, shown);
        }

        [Fact]
        public void TheUnlockPreviewShowsTheSameTitleWhenOpenedAgain()
        {
            Hall();
            // The preview is opened, closed through its mask, and opened again, and both openings
            // must show the same title.
            Tap("EnUnlock");
            Assert.True(Until(() => Text("[UnlockTips]/Container/Content/Title") != null));
            string first = Text("[UnlockTips]/Container/Content/Title");
            Tap("[UnlockTips]/Mask");
            Assert.True(Until(() => Find("[UnlockTips]") == null));
            Tap("EnUnlock");
            Assert.True(Until(() => Text("[UnlockTips]/Container/Content/Title") != null));
            Assert.Equal(first, Text("[UnlockTips]/Container/Content/Title"));
        }

        [Fact]
        public void TheProfileShowsWhatTheServerSendsAndAnotherPlayerCanBeReported()
        {
            Hall();
            // AnswerProfiles sets up the profile replies and returns the player's own id, which is
            // compared with the id label.
            int me = AnswerProfiles();
            Tap("PlayerHead");
            Assert.True(Until(() => Text("PersonInfoWindow(Clone)/inputSignature/Label") == "hello"));
            Assert.Equal(me.ToString(), Text("PersonInfoWindow(Clone)/lblPlayerID"));
            // The popularity label joins the number with a suffix text.
            Assert.Equal("7(新人)", Text("PersonInfoWindow(Clone)/LabelPopularity"));

            // The own profile is closed before another player's profile is opened by id.
            Scenes.PopScene();
            ScenePersonInfo.CheckAndOpenOtherRoleInfo(77);
            Assert.True(Until(() => Text("PersonInfoWindow(Clone)/inputPlayerName/Label") == "Rival"));
            Assert.Equal("77", Text("PersonInfoWindow(Clone)/lblPlayerID"));
            Tap("GoBtnOpenAvatar");
            // On another player's profile the avatar button shows the report text instead of the
            // upload text seen in the avatar test.
            Assert.Equal("举报", Text("LblBtnAvatarChange"));
            // The handler echoes toPlayerId back with result 0, so the reply matches the request
            // being reported.
            Server.On(27, 37, req => new[] { GameServer.Pack(27, 38, "result", 0, "toPlayerId", req.GetField<int>("toPlayerId")) });
            Tap("GoBtnUpload");
            Assert.True(Until(() => Text("ReportWindow(Clone)/labelPlayerName") == "Rival"));
            Tap("BtnReport");
            Assert.True(Until(() => Toast.Recent.Contains("Report_information_has_been_uploaded")));
            // The last 27/37 request must carry exactly "2|" as its reason.
            Assert.Equal("2|", Server.Last(27, 37).GetField<string>("reason"));
        }

        [Fact]
        public void ARankRowShowsItsPlayerWhoseProfileOpensFromThere()
        {
            Hall();
            AnswerProfiles();
            // Two rows, ids 5 and 6 with scores 9 and 8; every list holds one entry per row.
            Server.On(72, 1, req => new[] { GameServer.Pack(72, 2, "rank_type", 14, "start_rank", 1, "count", 2, "best", 300, "role_rank", 2,
                "rank_up", 1, "new_up", 0, "ids", new List<int> { 5, 6 }, "names", new List<string> { "a", "b" }, "scores", new List<int> { 9, 8 },
                "vips", new List<int> { 0, 0 }, "fereNobleGrades", new List<int> { 0, 0 }, "fereNobleLevels", new List<int> { 0, 0 }) });
            Tap("EnRank");
            Assert.True(Until(() => Find("SpriteTotal") != null));
            Tap("SpriteTotal");
            // The list shows its first row's player at once; a tap on the second shows his.
            Assert.True(Until(() => Server.Last(10, 82) != null));
            // The second row is found by its score label "8" and clicked through the label's
            // parent object.
            UICamera.Click(System.Array.FindAll(Object.FindObjectsOfType<UILabel>(), l => l.name == "LabelScore" && l.text == "8")[0].transform.parent.gameObject);
            // A profile request naming player 6 shows the click switched rows, and the glamour
            // label then shows the reply's value.
            Assert.True(Until(() => Server.Last(10, 82).GetField<int>("otherPlayerId") == 6 && Text("rankExViewCtrl/RootLeft/labelGlamour") == "40"));
            Tap("rankExViewCtrl/RootLeft/SpriteCheck");
            Assert.True(Until(() => Text("PersonInfoWindow(Clone)/inputPlayerName/Label") == "Rival"));
            // The profile opens from the rank view for the second row's player, id 6.
            Assert.Equal("6", Text("PersonInfoWindow(Clone)/lblPlayerID"));
        }

        [Fact]
        public void TheCouplesRankShowsItsCoupleActingTogether()
        {
            Hall();
            // The 72/9 check is answered with all counts at zero.
            Server.On(72, 9, req => new[] { GameServer.Pack(72, 10, "week", 0, "total", 0, "loverWeek", 0, "loverTotal", 0) });
            // Only the couples list (19) is answered, so no other list's reply comes after it.
            Server.On(72, 1, req => req.GetField<int>("rank_type") != 19 ? new NetModule.NetPacket[0] : new[] { GameServer.Pack(72, 2, "rank_type", 19, "start_rank", 1, "count", 1, "best", 0,
                "role_rank", 0, "rank_up", 0, "new_up", 0, "ids", new List<int> { 5 }, "names", new List<string> { "Ann" }, "scores", new List<int> { 99 },
                "vips", new List<int> { 0 }, "fereNobleGrades", new List<int> { 0 }, "fereNobleLevels", new List<int> { 0 }, "sexs", new List<int> { 2 },
                "fereNames", new List<string> { "Bob" }, "fereSexs", new List<int> { 1 }, "fereIds", new List<int> { 6 }) });
            // The profile reply for player 5 carries fereId 6, loverSex and fereCarId, which are
            // the partner's details for drawing the couple.
            Server.On(10, 82, req => new[] { GameServer.Pack(10, 83, "playerName", "Ann", "role_id", 5, "level", 12, "title", "", "driverLevel", 3,
                "vipLevel", 2, "glamour", 40, "guildName", "", "guildOfficeLevel", 0, "guildLogo", 0, "currCarId", 2001, "driverUpTime", 0, "honor", 5,
                "memLevel", 0, "integral", 0, "achievement", 3, "reach", 10, "sex", 2, "avatar", "", "appear", "", "isRobot", 0, "qualifyRank", 1000,
                "fereId", 6, "loverSex", 1, "loverClothes", "", "fereCarId", 2001) });
            // The couples list is offered once the check (72/9) is answered.
            bool checkedRanks = false;
            // The flag is set when the check reply arrives, so the test does not tap before the
            // couples list is offered.
            Rank_Action.Instance.onReceiveCheckGuildRank += (a, b, c, d) => checkedRanks = true;
            Tap("EnRank");
            Assert.True(Until(() => Find("SpriteTotal") != null && checkedRanks));
            Tap("SpriteTotal");
            // The couples tab is found by its localized text rather than by path.
            string lovers = Singleton<UIText>.Instance.GetTextValue("Rank_LoversRank");
            Assert.True(Until(() => System.Array.Exists(Object.FindObjectsOfType<UILabel>(), l => l.text == lovers)));
            UICamera.Click(System.Array.Find(Object.FindObjectsOfType<UILabel>(), l => l.text == lovers).transform.parent.gameObject);
            // Both drivers play the couple's act, which the act table names for each of them.
            Assert.True(Until(() => Text("item0/LabelName2/LabelPlayerName") == "Bob" && System.Array.FindAll(
                Find("tranRotate/anchorPlayerCenter").GetComponentsInChildren<Animation>(), a => a["stand"].enabled).Length == 2));
        }

        [Fact]
        public void AnUploadedAvatarGoesToStorageAndIsShown()
        {
            Hall();
            // Upload settings point at the test's StorageServer under bucket "avatars", so
            // uploaded objects can be read back from Storage.Objects.
            Storage = new StorageServer();
            GameSetting.Instance.AliyunEndPoint = Storage.EndPoint;
            GameSetting.Instance.AliyunBucket = "avatars";
            int me = AnswerProfiles();
            // The 10/141 reply supplies "a1", which becomes the uploaded object's name and the
            // saved avatar.
            Server.On(10, 141, req => new[] { GameServer.Pack(10, 142, "rtCode", 0, "avatar", "a1") });
            Server.On(10, 143, req => new[] { GameServer.Pack(10, 144, "rtCode", 0, "avatar", req.GetField<string>("avatar")) });
            Server.On(10, 165, req => new[] { GameServer.Pack(10, 166, "names", new List<string> { "a1" }) });
            Tap("PlayerHead");
            Assert.True(Until(() => Text("lblPlayerID") == me.ToString()));
            Tap("GoBtnOpenAvatar");
            Assert.Equal("上传头像", Text("LblBtnAvatarChange"));
            Tap("GoBtnUpload");
            Assert.True(Until(() => Find("AvatarSetting/RootButtons") != null));

            // The phone's crop hands back the picture and its small copy.
            var photo = Path.Combine(Dir, "crop.jpg");
            // The picture and a "_mini" copy sit side by side with the same base name. Their bytes
            // differ, so each storage key can be matched to its file.
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(Dir, "crop_mini.jpg"), new byte[] { 4 });
            // TakePhotoFinish is sent to the receiver object with a file URL to the picture.
            GameObject.Find("UnityPlayerMessgeReceiver").SendMessage("TakePhotoFinish", "file://" + photo);
            Assert.True(Until(() => Find("AvatarSetting") == null));
            // Keys take the form bucket/Avatars/<player id>/<name>.jpg, and the small copy adds
            // _mini before the extension.
            Assert.Equal(new byte[] { 1, 2, 3 }, Storage.Objects["avatars/Avatars/" + me + "/a1.jpg"]);
            Assert.Equal(new byte[] { 4 }, Storage.Objects["avatars/Avatars/" + me + "/a1_mini.jpg"]);
            Assert.Equal("a1", Singleton<GlobalData>.Instance.PlayerInfo.Avatar);
            Assert.NotNull(Object.FindObjectOfType<UIPersonInfoWindow>().PlayerHead.mainTexture);
        }

        [Fact]
        public void APhotoOnTheWallIsLiked()
        {
            Hall();
            int me = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
            // The reply is 1 when the photo's owner is the player and 0 otherwise.
            Server.On(39, 7, req => new[] { GameServer.Pack(39, 8, "result", req.GetField<int>("ownerId") == me ? 1 : 0) });
            int liked = 0;
            // Liking player 77's photo runs the callback once. Liking one's own photo only toasts,
            // leaving the count at 1.
            PhotoLibrarySend.Like("p1", 77, 1, () => liked++);
            Assert.True(Until(() => liked == 1));
            PhotoLibrarySend.Like("p2", me, 1, () => liked++);
            Assert.True(Until(() => Toast.Recent.Contains("不能赞自己的图片")));
            Assert.Equal(1, liked);
        }
    }
}
