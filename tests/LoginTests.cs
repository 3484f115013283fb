/*
 * Exercises the login flow from the login screen: server choice, account entry and remembering,
 * reconnection after the server restarts, registration, role creation and the real-name check.
 * Most tests begin with LoginScreen, then script the game server with Server.On handlers keyed by
 * two numbers before tapping. Assertions read back what the client sent through Server.Last and
 * follow the screens reached through Scenes and SceneManager.OnChange. The last two tests skip the
 * screen and instead write SDK config under the streaming assets path, checking what the platform
 * classes read from it.
 */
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
        /// <summary>The shipped data, the login screen, its enter button pressed: the server list and the login window are up.</summary>
        LoginServerVo LoginScreen()
        {
            Serve();
            Shipped.Load(Dir, configs: true);
            // The returned vo is the server entry that the tests compare the picked server and
            // port against.
            var vo = Connect();
            Scenes.SetScene(SceneId.Login);
            Assert.True(Until(() => Find("EnterGame") != null));
            // The screen gets 30 frames after EnterGame appears before the button is tapped.
            Player.RunFrames(30);
            Tap("EnterGame");
            Assert.True(Until(() => Find("BtnEnter") != null));
            return vo;
        }

        /// <summary>
        /// Fills both inputs directly through UIInput.value and presses enter; callers wait for the
        /// outcome themselves.
        /// </summary>
        void LogIn(string name, string password)
        {
            Find("RootLogin/RootTween/InputName").GetComponent<UIInput>().value = name;
            Find("RootLogin/RootTween/InputPasswd").GetComponent<UIInput>().value = password;
            Tap("BtnEnter");
        }

        [Fact]
        public void TheServerListIsShownAndAPickedServerIsWhereTheLoginGoes()
        {
            var vo = LoginScreen();
            // The vo's login port must be the game server's TCP port.
            vo.SetLoginServer(out string url, out int port);
            Assert.Equal(Server.TcpPort, port);

            Tap("ServerSelected");
            // Two frames let the list build before its first item is read.
            Player.RunFrames(2);
            Assert.Equal("1区", Text("UnitTemplate(Clone)/item0/LabelServerNum"));
            Assert.True(Until(() => Text("All/" + vo.ServerName + "/ServerName_label") == vo.ServerName));
            // Picking item0 sets the gateway's name from vo.Key and its id from vo.ServerId,
            // closes the list, and shows the name on the selector.
            Tap("UnitTemplate(Clone)/item0");
            Assert.Equal(vo.Key, NetManager.GateWay.ServerName);
            Assert.Equal(vo.ServerId, NetManager.GateWay.ServerID);
            Assert.Null(Find("ServerList"));
            Assert.Equal(vo.ServerName, Text("ServerSelected/ServerZone_label"));
        }

        [Fact]
        public void TheLoginWindowLogsInRemembersTheAccountAndLogsInAgainWhenTheServerDrops()
        {
            LoginScreen();
            LogIn("player1", "");
            // An empty password is refused on the client with a toast, so there is nothing to wait
            // for.
            Assert.Equal(LoginDefine.ERRMSG_PASSWD_EMPTY, Toast.Recent[Toast.Recent.Count - 1]);

            LogIn("player1", "secret1");
            Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Main && Scenes.CurrentScene.TargetObject != null));
            var login = Server.Last(10, 9);
            // The pw field holds the encryption of name and password joined with no separator.
            Assert.Equal(CryptionUtil.Encrypt("player1secret1"), login.GetField<string>("pw"));
            // The account is remembered per server, keyed by the gateway's server name.
            Assert.Equal("player1", Singleton<LoginUtily>.Instance.AccountName(NetManager.GateWay.ServerName));

            // The server goes and comes back on its ports; the next requests find the connection dropped.
            int http = Server.HttpPort, tcp = Server.TcpPort;
            // A new server on the same two ports drops the client's connection while its address
            // stays valid.
            Server.Stop();
            Server = new GameServer(http, tcp);
            Server.Start();
            // The request is repeated inside the condition until the network error box shows.
            Assert.True(Until(() => { PersonInfoSender.RequestOtherRoleBasicInfo(1); return Text("MsgBox(Clone)/RootTween/Message") == "SYSTEM_NETWORK_ERROR"; }));
            Tap("#MsgOk_UIButton");
            // Pressing OK logs in again: a 10/22 request arrives, the hall is reached, and the new
            // 10/9 request carries the saved account name.
            Assert.True(Until(() => Server.Last(10, 22) != null && Scenes.CurrentScene.Id == SceneId.Main && Scenes.CurrentScene.TargetObject != null));
            Assert.Equal("player1", Server.Last(10, 9).GetField<string>("accName"));
        }

        [Fact]
        public void ASavedLoginKeepsItsBoundFlagApartFromTheAccountSwitchFlag()
        {
            var login = Singleton<LoginUtily>.Instance;
            // The fourth argument is true and then false, while the fifth moves the other way.
            // AccountBound follows only the fourth, so the two flags are stored apart.
            login.SaveLogin("s1", "player1", "pw", true, false);
            Assert.True(login.AccountBound("s1"));
            login.SaveLogin("s1", "player1", "pw", false, true);
            Assert.False(login.AccountBound("s1"));
        }

        [Fact]
        public void ANewAccountIsRegisteredWhenBothPasswordsAgree()
        {
            LoginScreen();
            Tap("BtnShowRegister");
            Find("Register/InputName").GetComponent<UIInput>().value = "newbie1";
            Find("Register/InputPasswd").GetComponent<UIInput>().value = "secret1";
            Find("Register/InputConfirm").GetComponent<UIInput>().value = "secret2";
            Tap("BtnRegister");
            // A mismatched confirmation stops registration on the client, before any request is
            // sent.
            Assert.Equal(LoginDefine.ERRMSG_CONFIRM_UNEQUAL_PASSWD, Toast.Recent[Toast.Recent.Count - 1]);

            // The register request is answered with code 1007 in a 100/100 packet, and the name
            // icon then turns to the illegal-name sprite.
            Server.On(10, 1, req => new[] { GameServer.Pack(100, 100, "rtCode", 1007, "rtMsg", "") });
            Find("Register/InputConfirm").GetComponent<UIInput>().value = "secret1";
            Tap("BtnRegister");
            Assert.True(Until(() => Find("Register/SpriteName").GetComponent<UISprite>().spriteName == LoginDefine.ICON_NAME_ILLEGAL));
            var reg = Server.Last(10, 1);
            Assert.Equal("newbie1", reg.GetField<string>("accName"));
            // The password travels in pwr as typed, and no login request (10/9) follows the failed
            // registration.
            Assert.Equal("secret1", reg.GetField<string>("pwr"));
            Assert.Null(Server.Last(10, 9));
        }

        [Fact]
        public void AnAccountWithoutARoleSeesTheIntroductionThenCreatesOne()
        {
            LoginScreen();
            // The login reply has playerId 0, meaning the account has no role yet.
            Server.On(10, 9, req => new[] { GameServer.Pack(10, 21, "accName", "player2", "pwr", "secret2", "accountId", 9, "playerId", 0, "realAuth", 1) });
            // The random name depends on the sex in the request.
            Server.On(10, 76, req => new[] { GameServer.Pack(10, 77, "name", req.GetField<int>("sex") == (int)RoleCategory.Sex.GIRL ? "小美" : "阿飞") });
            // Every create request fails with the name-taken message, which returns as a toast.
            Server.On(10, 10, req => new[] { GameServer.Pack(10, 13, "rtCode", 1, "rtMsg", "名字已被使用") });
            var screens = new List<SceneId>();
            System.Action<SceneGame, SceneGame> onChange = (a, b) => screens.Add(b.Id);
            SceneManager.OnChange += onChange;
            LogIn("player2", "secret2");
            // The introduction's video ends at once (no player here) and role creation follows.
            Assert.True(Until(() => UICharacterScene.GetInstance() != null && Scenes.CurrentScene.Id == SceneId.CreateCharactor));
            SceneManager.OnChange -= onChange;
            // The screens reached are the introduction and then role creation, in that order.
            Assert.Equal(new[] { SceneId.GameIntroduce, SceneId.CreateCharactor }, screens);

            Tap("SpriteRandName");
            var screen = UICharacterScene.GetInstance();
            // The name matches the GIRL branch of the 10/76 handler, so the screen asks for that
            // sex when nothing was chosen.
            Assert.True(Until(() => screen.InputPlayerName.value == "小美"));
            // An all-digit name is refused on the client with the AccountAllNumError toast.
            screen.InputPlayerName.value = "123456";
            Tap("SpriteBegin");
            Assert.Contains("AccountAllNumError", Toast.Recent);

            Player.RunFrames(10);
            screen.InputPlayerName.value = "小美";
            // PlayGame is called directly to send the create request with the name; the rtCode 1
            // reply comes back as a toast.
            screen.PlayGame();
            Assert.True(Until(() => Toast.Recent.Contains("名字已被使用")));
            var create = Server.Last(10, 10);
            Assert.Equal("小美", create.GetField<string>("playerName"));
        }

        [Fact]
        public void ANewlyRegisteredAccountCreatesItsRoleAndEntersTheHall()
        {
            LoginScreen();
            Tap("BtnShowRegister");
            Find("Register/InputName").GetComponent<UIInput>().value = "newbie3";
            Find("Register/InputPasswd").GetComponent<UIInput>().value = "secret3";
            Find("Register/InputConfirm").GetComponent<UIInput>().value = "secret3";
            Tap("BtnRegister");
            // No handlers are added here, so registration, login and creation run on the server's
            // own replies until the hall opens.
            Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.CreateCharactor && Find("ToggleMale") != null));
            Tap("ToggleMale");
            // After choosing male, the test waits for a model to load under the stage anchor.
            Assert.True(Until(() => Find("Stage/anchorModel").transform.childCount > 0));
            UICharacterScene.GetInstance().InputPlayerName.value = "Racer3";
            Player.RunFrames(10); // the screen takes a create request 0.2 s after it opens
            Tap("SpriteBegin");
            Assert.True(Until(() => Scenes.CurrentScene.Id == SceneId.Main && Scenes.CurrentScene.TargetObject != null));
            Assert.Equal("Racer3", Text("MainScene(Clone)/LblPlayerName/NameWithPrivileges/LabelPlayerName"));
            // The create request carries the BOY sex chosen through ToggleMale.
            Assert.Equal((int)RoleCategory.Sex.BOY, Server.Last(10, 10).GetField<int>("sex"));
        }

        [Fact]
        public void AnAccountWithoutRealNameGivesItsIdCardBeforeTheGame()
        {
            LoginScreen();
            // realAuth 0 leads to the id card window. A 110/2 packet with the local address and
            // TCP port follows the login reply.
            Server.On(10, 9, req => new[] { GameServer.Pack(10, 21, "accName", "player1", "pwr", "secret1", "accountId", 7, "playerId", 8, "realAuth", 0),
                GameServer.Pack(110, 2, "addr", "127.0.0.1", "port", Server.TcpPort) });
            // Only the exact id number typed below gets code 0; anything else gets 1.
            Server.On(10, 15, req => new[] { GameServer.Pack(10, 16, "rtCode", req.GetField<string>("idnum") == "11010519491231002X" ? 0 : 1) });
            LogIn("player1", "secret1");
            Assert.True(Until(() => Find("IdCardSubmit(Clone)/RootTween/InputIdCard") != null));
            Find("InputIdCard").GetComponent<UIInput>().value = "11010519491231002X";
            Tap("BtnConfirm");
            // A 10/22 request after confirming shows that login went on once the id card was
            // accepted.
            Assert.True(Until(() => Server.Last(10, 22) != null));
            Assert.Contains("实名认证成功", Toast.Recent);
        }

        [Fact]
        public void TheSdkConfigTheBuildWritesIsWhatTheBridgesRead()
        {
            // Values set on a default SdkConfig and written by SaveJson are read back by a new
            // BelleRaUtil. The folder is created first so the save has somewhere to write.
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
            // A minimal passport-type config is written, and sSDKConfig is cleared so the shared
            // util reads this file rather than a config from an earlier test.
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "SDK.conf"), "{\"SDKConfig\":[{\"SDKType\":\"passport\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            BelleRaUtil.getInstance().sSDKConfig = null;
            // Login params come as name=value pairs separated by commas; with these, InitPlugin
            // selects the qzone SDK.
            TencentLoginInfo.Instrance.ParsingLoginParam("ID=u1,Key=k1,PID=1001");
            var sdk = WebGlSdk.Instance;
            sdk.InitPlugin();
            Assert.True(sdk.CheakSdkName(WebGlSdkName.qzone));
            // With a verify count of 1, OnRealNameVerify sets the real-name popup flag.
            sdk.RealNameVerifyCount = 1;
            sdk.OnRealNameVerify();
            Assert.True(sdk.RealNameVerifyPop);
        }
    }
}
