using System.Collections.Generic;
using System.IO;
using CarRaceGlobal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class HallTests : UiTest
    {
        static readonly (string, string)[] Screens =
        {
            ("ResUIPrefabs/ScenePrefabs/UIScenePrefab", "{}"), ("UI/Setting", "{}"), ("UI/Rank", "{}"), ("UI/Task", "{}"), ("UI/PersonInfo", "{}"),
            ("ResUIPrefabs/ChatWindow/ReportWindow", "{ \"components\": [ { \"type\": \"ReportViewCtrl\", \"fields\": { \"toggles\": [ \"A\", \"B\" ], \"labelPlayerName\": \"Name\", \"gObjMask\": \"Mask\" } } ], " +
                "\"children\": [ { \"name\": \"A\", \"components\": [ { \"type\": \"UIToggle\" } ] }, { \"name\": \"B\", \"components\": [ { \"type\": \"UIToggle\" } ] }, " +
                "{ \"name\": \"Name\", \"components\": [ { \"type\": \"UILabel\" } ] }, { \"name\": \"Mask\" } ] }"),
        };

        SceneManager Scenes { get { return Singleton<SceneManager>.Instance; } }

        /// <summary>Logged in as player 5, on the settings screen (the hall's own screen needs the hall's widgets).</summary>
        void EnterHall()
        {
            Boot(Scene("Setting") + Scene("Rank") + Scene("Task") + Scene("PersonInfo", "Pop"), Screens);
            Server.On(10, 9, req => new[] { GameServer.Pack(10, 21, "accName", "p5", "pwr", "pw", "accountId", 5, "playerId", 5, "realAuth", 1) });
            Singleton<LoginUtily>.Instance.Login("p5", "pw");
            Assert.True(Until(() => Singleton<GlobalData>.Instance.PlayerInfo.PlayerId == 5));
            Scenes.SetScene(SceneId.Setting);
            Assert.True(Until(() => Scenes.CurrentScene != null && Scenes.CurrentScene.TargetObject != null));
        }

        [Fact]
        public void TheHallButtonsOpenScreensAndBackReturnsThroughThem()
        {
            EnterHall();
            var changes = new List<string>();
            System.Action<SceneGame, SceneGame> onChange = (a, b) => changes.Add(a.Id + ">" + b.Id);
            SceneManager.OnChange += onChange;
            try
            {
                var hallObject = new GameObject("UIMainScene");
                hallObject.SetActive(false);
                var hall = hallObject.AddComponent<UIMainScene>();
                var first = Scenes.CurrentScene.TargetObject;

                hall.OnButtonRankClick();
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Rank && Scenes.CurrentScene.TargetObject != null));
                Assert.True(first == null);
                hall.OnSpritePlayerHeadClick();
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.PersonInfo));
                Assert.Equal(5, UIPersonInfoWindow.PlayerID);
                Assert.Equal(SceneId.Rank, Scenes.CurrentScene.ParentSceneId);

                // A full screen closes the window over the screen below it first.
                Scenes.AutoPush(SceneId.Task);
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Task));
                Assert.Equal(3, Scenes.Count);
                Scenes.PopScene();
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Rank && Scenes.CurrentScene.TargetObject != null));
                Scenes.PopScene();
                Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Setting && Scenes.CurrentScene.TargetObject != null));
                Assert.Equal(1, Scenes.Count);
                Assert.Equal(new[] { "Setting>Rank", "Rank>PersonInfo", "PersonInfo>Rank", "Rank>Task", "Task>Rank", "Rank>Setting" }, changes);

                // No profile is open without a player to show.
                UIPersonInfoWindow.PlayerID = 0;
                Scenes.PushScene(SceneId.PersonInfo);
                Assert.Equal(SceneId.Setting, Scenes.CurrentScene.Id);
                Assert.Contains("UIPersonInfoWindow.PlayerID Error !!!", Toast.Recent);
            }
            finally
            {
                SceneManager.OnChange -= onChange;
            }
        }

        [Fact]
        public void AnotherPlayersProfileIsFetchedAndHeCanBeReported()
        {
            EnterHall();
            Server.On(10, 82, req => new[] { GameServer.Pack(10, 83, "playerName", "Rival", "role_id", req.GetField<int>("otherPlayerId"), "level", 12, "title", "",
                "driverLevel", 3, "vipLevel", 2, "glamour", 40, "guildName", "", "guildOfficeLevel", 0, "guildLogo", 0, "currCarId", 1, "driverUpTime", 0,
                "honor", 0, "memLevel", 0, "integral", 0, "achievement", 0, "reach", 0, "sex", 1, "avatar", "", "appear", "", "isRobot", 0) });
            Server.On(10, 86, req => new[] { GameServer.Pack(10, 87, "sex", 1, "age", 20, "city", "Riyadh", "birthday", "", "signature", "hello") });
            bool shown = false;
            PersonInfo_Util.RequestPersonInfo(77, () => shown = true);
            Assert.True(Until(() => shown));
            Assert.Equal("Rival", PersonInfoData.m_otherName);
            Assert.Equal(77, PersonInfoData.m_otherId);
            Assert.Equal("hello", PersonInfoData.m_otherSignature);
            ScenePersonInfo.CheckAndOpenOtherRoleInfo(77);
            Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.PersonInfo));

            Server.On(27, 37, req => new[] { GameServer.Pack(27, 38, "result", 0, "toPlayerId", req.GetField<int>("toPlayerId")) });
            ReportWindow.ReportHead("Rival", 77, 1);
            Assert.True(Until(() => ReportWindow.gObjReportView != null));
            var report = ReportWindow.gObjReportView;
            Assert.Equal("Rival", report.transform.Find("Name").GetComponent<UILabel>().text);
            Assert.True(report.transform.Find("B").GetComponent<UIToggle>().value);
            report.GetComponent<ReportViewCtrl>().OnReport();
            Assert.True(Until(() => !report.activeSelf));
            Assert.Equal("1|", Server.Last(27, 37).GetField<string>("reason"));
            Assert.Contains("Report_information_has_been_uploaded", Toast.Recent);
        }

        [Fact]
        public void AnUploadedAvatarGoesToStorageAndIsShown()
        {
            EnterHall();
            GlobalConfig.IsOpenUploadAvatar = true;
            Server.On(10, 141, req => new[] { GameServer.Pack(10, 142, "rtCode", 0, "avatar", "a1") });
            Server.On(10, 143, req => new[] { GameServer.Pack(10, 144, "rtCode", 0, "avatar", req.GetField<string>("avatar")) });
            Server.On(10, 165, req => new[] { GameServer.Pack(10, 166, "names", new List<string> { "a1" }) });
            var go = new GameObject("UIAvatarSetting");
            go.SetActive(false);
            var panel = go.AddComponent<UIAvatarSetting>();
            panel.RootButtons = Node(go, "Buttons");
            panel.RootBigPicture = Node(go, "Big");
            panel.TextureAvatar = Add<UITexture>(go, "Avatar");
            panel.TextureBigPicture = Add<UITexture>(go, "BigPicture");
            panel.LblBtnAvatarChange = Add<UILabel>(go, "Change");
            panel.GoBtnUpload = Node(go, "Upload");
            try
            {
                panel.Show(Singleton<GlobalData>.Instance.PlayerInfo);
                Assert.Equal("上传头像", panel.LblBtnAvatarChange.text);
                panel.OnChangeClick();
                Assert.True(Until(() => panel.RootButtons.activeSelf));

                // The phone's crop hands back the picture and its small copy.
                var photo = Path.Combine(Dir, "crop.jpg");
                File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
                File.WriteAllBytes(Path.Combine(Dir, "crop_mini.jpg"), new byte[] { 4 });
                GameObject.Find("UnityPlayerMessgeReceiver").SendMessage("TakePhotoFinish", "file://" + photo);
                Assert.True(Until(() => !go.activeSelf));
                Assert.Equal(new byte[] { 1, 2, 3 }, Storage.Objects["avatars/Avatars/5/a1.jpg"]);
                Assert.Equal(new byte[] { 4 }, Storage.Objects["avatars/Avatars/5/a1_mini.jpg"]);
                Assert.Equal("a1", Singleton<GlobalData>.Instance.PlayerInfo.Avatar);
                Assert.NotNull(panel.TextureAvatar.mainTexture);
            }
            finally
            {
                GlobalConfig.IsOpenUploadAvatar = false;
            }
        }

        [Fact]
        public void APhotoOnTheWallIsLiked()
        {
            EnterHall();
            Server.On(39, 7, req => new[] { GameServer.Pack(39, 8, "result", req.GetField<int>("ownerId") == 5 ? 1 : 0) });
            int liked = 0;
            PhotoLibrarySend.Like("p1", 77, 1, () => liked++);
            Assert.True(Until(() => liked == 1));
            PhotoLibrarySend.Like("p2", 5, 1, () => liked++);
            Assert.True(Until(() => Toast.Recent.Contains("不能赞自己的图片")));
            Assert.Equal(1, liked);
        }
    }
}
