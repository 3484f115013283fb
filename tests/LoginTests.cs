using System.Collections.Generic;
using System.IO;
using bellera;
using CarRaceGlobal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class LoginTests : UiTest
    {
        const string Label = "{ \"components\": [ { \"type\": \"UILabel\" } ] }";
        const string ServerItem = "{ \"components\": [ { \"type\": \"UIDragItem\" }, { \"type\": \"UIToggle\" }, { \"type\": \"UIButton\" } ], \"children\": [ " +
            "{ \"name\": \"ServerZoneState_label\", \"components\": [ { \"type\": \"UILabel\" } ] }, { \"name\": \"ServerName_label\", \"components\": [ { \"type\": \"UILabel\" } ] }, " +
            "{ \"name\": \"ServerZone_label\", \"components\": [ { \"type\": \"UILabel\" } ] } ] }";
        const string CharacterScreen = "{ \"components\": [ { \"type\": \"UICharacterScene\" } ], \"children\": [ " +
            "{ \"name\": \"InputPlayerName\", \"components\": [ { \"type\": \"UIInput\" } ] }, { \"name\": \"LabelPlayerName\", \"components\": [ { \"type\": \"UILabel\" } ] }, " +
            "{ \"name\": \"SpriteBegin\", \"components\": [ { \"type\": \"UIButton\" } ] }, " +
            "{ \"name\": \"ToggleMale\", \"components\": [ { \"type\": \"UIToggle\" }, { \"type\": \"BoxCollider\" } ] }, " +
            "{ \"name\": \"ToggleFemale\", \"components\": [ { \"type\": \"UIToggle\" }, { \"type\": \"BoxCollider\" } ] } ] }";

        static UILogin LoginWindow(string name = "", string password = "")
        {
            var go = new GameObject("UILogin");
            go.SetActive(false);
            var w = go.AddComponent<UILogin>();
            w.InputName = Add<UIInput>(go, "InputName");
            w.InputPasswd = Add<UIInput>(go, "InputPasswd");
            w.SpriteNameLegal = Add<UISprite>(go, "SpriteNameLegal");
            w.SpritePasswdLegal = Add<UISprite>(go, "SpritePasswdLegal");
            go.SetActive(true);
            Player.RunFrame();
            if (name != "")
            {
                w.InputName.value = name;
                w.InputPasswd.value = password;
            }
            return w;
        }

        [Fact]
        public void TheServerListIsShownAndAPickedServerIsWhereTheLoginGoes()
        {
            var vo = Boot("", ("Assets/RawResources/Custom/Login/ServerListItem", ServerItem));
            Assert.Equal(ServerState.RECOMMEND, vo.State);
            Assert.Equal(ServerLoad.FREE, vo.Load);
            vo.SetLoginServer(out string url, out int port);
            Assert.Equal(Server.TcpPort, port);

            // The login screen's own setup needs the whole screen: it stays asleep, its server panels are there.
            var screen = new GameObject("LoginScene");
            screen.SetActive(false);
            var scene = screen.AddComponent<LoginSceneCtrl>();
            scene._gObjServerSelected = Node(screen, "Selected");
            Add<UILabel>(scene._gObjServerSelected, "ServerZoneState_label");
            var chosen = Add<UILabel>(scene._gObjServerSelected, "ServerZone_label");
            Add<UISprite>(scene._gObjServerSelected, "SpriteServerState");
            scene.enterGameSprites = Node(screen, "EnterGame");
            scene._gObjServerList = Node(screen, "ServerList");
            scene._gObjServerList.AddComponent<ServerChooseMenu>().toggleLeftList = Add<UIGrid>(screen, "ServerList/Left");
            var chooser = new GameObject("ServerChoose").AddComponent<ServerChooseCtrl>();
            chooser._sceneCtrl = scene;
            chooser._gObjServerList = scene._gObjServerList;
            chooser._gridAllServerContainer = Add<UIGrid>(chooser.gameObject, "All");
            chooser._gridRecentServerContainer = Add<UIGrid>(chooser.gameObject, "Recent");

            NetManager.GateWay.ServerName = "";
            chooser.LoadServer();
            Assert.True(Until(() => chooser._gridAllServerContainer.transform.childCount == 1));
            var item = chooser._gridAllServerContainer.transform.GetChild(0);
            Assert.Equal(vo.ServerName, item.Find("ServerName_label").GetComponent<UILabel>().text);
            Assert.Equal("LoginView_ServerZoneState_RECOMMEND", item.Find("ServerZoneState_label").GetComponent<UILabel>().text);

            UICamera.Click(item.gameObject);
            Assert.Equal(vo.Key, NetManager.GateWay.ServerName);
            Assert.Equal(vo.ServerId, NetManager.GateWay.ServerID);
            Assert.Same(vo.ServerName, chooser.GetSelectedServerVo().ServerName);
            Assert.Equal(vo.ServerName, chosen.text);
        }

        [Fact]
        public void ANewAccountIsRegisteredWhenBothPasswordsAgree()
        {
            Boot();
            var go = new GameObject("UIRegiester");
            go.SetActive(false);
            var r = go.AddComponent<UIRegiester>();
            r.InputName = Add<UIInput>(go, "Name");
            r.InputPasswd = Add<UIInput>(go, "Passwd");
            r.InputConfirm = Add<UIInput>(go, "Confirm");
            r.SpriteName = Add<UISprite>(go, "NameSprite");
            r.SpritePasswd = Add<UISprite>(go, "PasswdSprite");
            r.SpriteConfirm = Add<UISprite>(go, "ConfirmSprite");
            go.SetActive(true);
            r.InputName.value = "newbie1";
            r.InputPasswd.value = "secret1";
            r.InputConfirm.value = "secret2";
            r.RegisterClick();
            Assert.Equal(LoginDefine.ERRMSG_CONFIRM_UNEQUAL_PASSWD, Toast.Recent[Toast.Recent.Count - 1]);

            Server.On(10, 1, req => new[] { GameServer.Pack(100, 100, "rtCode", 1007, "rtMsg", "") });
            r.InputConfirm.value = "secret1";
            r.RegisterClick();
            Assert.True(Until(() => r.SpriteName.spriteName == LoginDefine.ICON_NAME_ILLEGAL));
            var reg = Server.Last(10, 1);
            Assert.Equal("newbie1", reg.GetField<string>("accName"));
            Assert.Equal("secret1", reg.GetField<string>("pwr"));
            Assert.Null(Server.Last(10, 9));
        }

        [Fact]
        public void AnAccountWithoutARoleCreatesOne()
        {
            Boot(Scene("CreateCharactor", path: "CreateRole"), ("ResUIPrefabs/ScenePrefabs/CreateRolePrefab", CharacterScreen));
            // The Unity scene of the screen: its loader puts the screen's prefab in.
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Scenes"));
            File.WriteAllText(Path.Combine(Application.dataPath, "Scenes", "CreateRole.scene"), "[ { \"name\": \"Loader\", \"components\": [ { \"type\": \"LoadScenePrefab\" } ] } ]");
            Server.On(10, 9, req => new[] { GameServer.Pack(10, 21, "accName", "player2", "pwr", "secret2", "accountId", 9, "playerId", 0, "realAuth", 1) });
            Server.On(10, 76, req => new[] { GameServer.Pack(10, 77, "name", req.GetField<int>("sex") == (int)RoleCategory.Sex.GIRL ? "小美" : "阿飞") });
            Server.On(10, 10, req => new[] { GameServer.Pack(10, 13, "rtCode", 1, "rtMsg", "名字已被使用") });
            LoginWindow("player2", "secret2").EnterGameClick();
            Assert.True(Until(() => Singleton<GlobalData>.Instance.PlayerInfo.AccountId == 9));
            // What the login reply does for an account without a role (here it stops before, at saving the login).
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.CreateCharactor, 0, true);
            Assert.True(Until(() => UICharacterScene.GetInstance() != null));
            Assert.Equal(SceneId.CreateCharactor, Singleton<SceneManager>.Instance.CurrentScene.Id);

            var screen = UICharacterScene.GetInstance();
            screen.OnSpriteRandNameClick();
            Assert.True(Until(() => screen.InputPlayerName.value == "小美"));
            screen.InputPlayerName.value = "123456";
            screen.OnBeginButtonClick();
            Assert.Contains("AccountAllNumError", Toast.Recent);

            Player.RunFrames(10);
            screen.InputPlayerName.value = "小美";
            screen.PlayGame();
            Assert.True(Until(() => Toast.Recent.Contains("名字已被使用")));
            var create = Server.Last(10, 10);
            Assert.Equal("小美", create.GetField<string>("playerName"));
            Assert.Equal((int)RoleCategory.Sex.GIRL, create.GetField<int>("sex"));
        }

        [Fact]
        public void TheSdkConfigTheBuildWritesIsWhatTheBridgesRead()
        {
            var conf = SdkConfig.CreateDefault();
            conf.SetSDKConfig("SDKchannelId", "77");
            conf.SetSDKInitConfig("AppKey", "key-1");
            conf.SetSDKOtherConfig("NeedSaveAccount", "true");
            Directory.CreateDirectory(Application.streamingAssetsPath);
            conf.SaveJson();
            var util = new BelleRaUtil();
            Assert.Equal("key-1", util.getPassportSDKAppkey());
            Assert.True(util.NeedSaveAccount);
            Assert.False(util.IsQuickSdk());
            Assert.Equal("4001", util.getChannelID());
        }

        [Fact]
        public void PlatformLoginParamsPickTheQzoneSdkThatAsksForRealName()
        {
            Directory.CreateDirectory(Application.streamingAssetsPath);
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "SDK.conf"), "{\"SDKConfig\":[{\"SDKType\":\"passport\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            BelleRaUtil.getInstance().sSDKConfig = null;
            TencentLoginInfo.Instrance.ParsingLoginParam("ID=u1,Key=k1,PID=1001");
            var sdk = WebGlSdk.Instance;
            sdk.InitPlugin();
            Assert.True(sdk.CheakSdkName(WebGlSdkName.qzone));
            sdk.RealNameVerifyCount = 1;
            sdk.OnRealNameVerify();
            Assert.True(sdk.RealNameVerifyPop);
        }
    }
}
