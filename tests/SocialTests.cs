using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests : SocialTest
    {
        static NetPacket FriendList(params int[] ids)
        {
            var n = ids.Length;
            System.Func<int, List<int>> z = v => Enumerable.Repeat(v, n).ToList();
            return Pack(27, 2, "groupId", 1, "friendMax", 50, "friendNum", n, "fereId", 0, "friendCount", n, "friendIds", ids.ToList(),
                "friendNames", ids.Select(i => "F" + i).ToList(), "levels", z(3), "sexs", z(1), "status", ids.Select(i => i % 2).ToList(),
                "guildNames", ids.Select(i => "").ToList(), "rankLogos", z(0), "vips", z(0), "memLevels", z(0), "blacks", z(0),
                "professionRoomPowers", z(0), "driverLevels", z(0), "friendDegree", z(5), "logoutTimes", z(0), "zoneIds", z(1),
                "avatars", ids.Select(i => "").ToList(), "nobleGrades", z(0), "nobleLevels", z(0));
        }

        [Fact]
        public void FriendListAddAndDelete()
        {
            Receive(FriendList(21, 22));
            var fm = FriendManager.GetInstance();
            Assert.Equal(new[] { 21, 22 }, fm.getFriendList().Select(f => f.id).OrderBy(i => i));
            Assert.True(fm.getFriendVO(21).online);
            Assert.False(fm.getFriendVO(22).online);
            Receive(Pack(27, 4, "result", 1, "friendId", 23, "friendName", "F23", "level", 1, "sex", 2, "online", true, "vip", 0, "memLevel", 0, "guildName", ""));
            Assert.True(fm.checkIsFriend(23));
            Receive(Pack(27, 4, "result", -1, "message", "full"));
            Assert.Equal("full", Toast.Recent.Last());
            Receive(Pack(27, 6, "playerId", 21));
            Assert.False(fm.checkIsFriend(21));
        }

        [Fact]
        public void SearchByNameShowsNotFound()
        {
            var view = View<UIFriendSearch>(true, "inputSearch", "tableSearchList", "spriteNotFind", "buttonBack", "labelSearch", "cellFriendHeadTemplate");
            view.inputSearch.value = "Bob\U0001F602";
            view.onSearch();
            Assert.Equal("Bob", Sent(10, 60).GetField<string>("role_name_id"));
            Server.Push(GameServer.Pack(10, 61, "playerCount", 0));
            Assert.True(Until(() => view.spriteNotFind.gameObject.activeSelf));
            Assert.True(view.buttonBack.gameObject.activeSelf);
            view.inputSearch.value = "";
            view.onSearch();
            Assert.False(view.buttonBack.gameObject.activeSelf);
        }

        [Fact]
        public void GuildCreatedAfterNameCheck()
        {
            Server.On(77, Protocol.GUILD_CheckGuildName, req => new[] { GameServer.Pack(77, Protocol.GUILD_CheckGuildName_Result, "result", 0) });
            Server.On(77, Protocol.GUILD_CreateGuild, req => new[] { GameServer.Pack(77, 2, "result", 0, "guild_id", 42, "guild_name", req.GetField<string>("guild_name")) });
            UIGuildScene.Instance = View<UIGuildScene>(false, "GuildBgMsgbox");
            var create = View<UIGuildCreateAndModify>(false, "BtnSetLogo", "GuildLogo", "IptGuildName", "BtnCheckAvail", "BtnModifyName", "BtnModifyMenifesto",
                "IptMenifesto", "BtnClose", "BtnConfirm", "LblCondition", "BtnSetCondition", "LblPriceCreate", "SprPriceCreateCurrency", "RootCreate", "RootModify");
            foreach (var n in new[] { "SpriteBg", "SpriteFg" }) new GameObject(n).AddComponent<UISprite>().transform.parent = create.GuildLogo.transform;
            create.Show(UIGuildCreateAndModify.Type.CREATE);
            create.IptGuildName.value = "Racers";
            EventDelegate.Execute(create.BtnConfirm.onClick);
            Assert.Equal("Racers", Sent(77, Protocol.GUILD_CheckGuildName).GetField<string>("guild_name"));
            Assert.True(Until(() => Boxes() > 0));
            Assert.Equal("Determine_team", Answer(MsgBoxEvent.OK));
            Assert.Equal("Racers", Sent(77, Protocol.GUILD_CreateGuild).GetField<string>("guild_name"));
            Assert.Equal("guild_42", Sent(73, Protocol.CHAT_JoinChannel).GetField<string>("channelId"));
            Assert.Equal(42, Singleton<GlobalData>.Instance.PlayerInfo.GuildID);
        }

        [Fact]
        public void BlacklistPageReplacesBlacklist()
        {
            Receive(Pack(27, 32, "index", 0, "count", 1, "totalCount", 1, "limitCount", 100, "roleIds", new List<int> { 31 }, "roleNames", new List<string> { "X" },
                "levels", new List<int> { 1 }, "sexs", new List<int> { 1 }, "status", new List<int> { 0 }, "vips", new List<int> { 0 },
                "memLevels", new List<int> { 0 }, "datetimes", new List<int> { 9 }, "zoneIds", new List<int> { 1 }, "avatars", new List<string> { "" },
                "nobleGrades", new List<int> { 0 }, "nobleLevels", new List<int> { 0 }));
            Assert.True(FriendManager.GetInstance().IsInBlacklist(31));
            Assert.True(ChatSystem.GetInstance().IsInBlackList(31));
            Assert.Equal(100, SocialityData.Data.BlacklistMax);
        }

        [Fact]
        public void GuildInfoFillsOwnGuild()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            int seen = -1;
            GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive += (count, vo) => seen = vo.guild_id;
            Receive(Pack(77, 8, "guild_count", 1, "guild_id", 42, "guild_name", "Fast", "guild_level", 3, "guild_member_count", 9));
            Assert.Equal(42, seen);
            Assert.Equal("Fast", Singleton<GlobalData>.Instance.PlayerInfo.GuildName);
            Receive(Pack(77, 8, "guild_count", 1, "guild_id", 43, "guild_name", "Other"));
            Assert.Equal("Fast", Singleton<GlobalData>.Instance.PlayerInfo.GuildName);
        }

        [Fact]
        public void LoversSpaceOpensItsScene()
        {
            Server.On(92, 1, req => new[] { GameServer.Pack(92, 2, "rtCode", 3, "msg", "not now") });
            SceneLovers.EnterLoversScene();
            Assert.Equal(7, Sent(92, 1).GetField<int>("masterId"));
            Assert.True(Until(() => Toast.Recent.Contains("not now")));
            Server.On(92, 1, req => new[] { GameServer.Pack(92, 2, "rtCode", 0, "isMaster", 0, "hasLover", 0, "loverDegree", 12, "loverActIds", new List<int> { 4, 5 },
                "defaultActId", 0, "playerIdMaster", 7, "sexMaster", 1, "NameMaster", "Me", "playerIdLover", 8, "sexLover", 2, "NameLover", "You", "isPush", 0) });
            SceneLovers.EnterLoversScene();
            Assert.True(Until(() => Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.Lovers));
            var info = Singleton<LoversViewModel>.Instance.info;
            Assert.True(info.isMaster && info.hasLover);
            Assert.Equal(4, info.loverDefaultActId);
            Assert.Equal(new[] { 8, 7 }, info.loverDatas.Select(d => d.playerId));
            Assert.False(info.IsSameSex());
        }

        [Fact]
        public void HouseEnteredThenItsInfo()
        {
            Server.On(91, 1, req => new[] { GameServer.Pack(91, 2, "rtCode", 0, "houseId", req.GetField<int>("visitId")) });
            Server.On(91, 12, req => new[] { GameServer.Pack(91, 13, "rtCode", 0, "sceneGlamour", 3, "popularity", 4, "playerList",
                new List<NetPacket> { GameServer.Pack(0, 0, "playerId", 7, "playerName", "Me", "posX", 1, "posY", 2) }, "furnitureList", new List<NetPacket>()) });
            var model = HouseViewModel.Instance;
            model.RequestEnterHouse(7, 21);
            Assert.True(Until(() => Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.House));
            Assert.Equal(21, model.HouseIdWillVisit);
            model.RequestEnterHouse(7, 22);
            Assert.Equal(22, Sent(91, 12).GetField<int>("visitId"));
            Assert.True(Until(() => model.houseInfo != null));
            Assert.Equal(4, model.houseInfo.popularity);
            Assert.Equal("Me", model.houseInfo.playersInfo.Single().name);
        }

        [Fact]
        public void ParkingCarportsOfAFriend()
        {
            Server.On(83, 31, req => new[] { GameServer.Pack(83, 32, "friendId", req.GetField<int>("friendId"), "carportList", new List<NetPacket> {
                GameServer.Pack(0, 0, "ownerId", 21, "cpId", 1, "unlocked", true, "carId", 300, "roleName", "Bob"), GameServer.Pack(0, 0, "ownerId", 21, "cpId", 2) }) });
            GrabParkingDataManager.Instance.Enable = true;
            Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(ModuleID.GarbParking, new GrabParkingReceiver());
            int shown = 0;
            GrabParkingAction.Instance.onReceiveCarportList += id => shown = id;
            GrabParkingSender.RequestCarportList(21);
            Assert.True(Until(() => shown == 21));
            var ports = GrabParkingDataManager.Instance.GetCarportList(21);
            Assert.Equal(300, ports[0].carId);
            Assert.Equal(2, ports.Count);
        }

        [Fact]
        public void GuildShopPurchaseAnswered()
        {
            Server.On(77, Protocol.GUILD_BuyGuildShopItem, req => new[] { GameServer.Pack(77, Protocol.GUILD_BuyGuildShopItem_Result, "result", 0, "guildPoint", 80,
                "index", req.GetField<int>("index"), "item_id", 5001, "item_count", req.GetField<int>("num")) });
            GuildShop.Item bought = null;
            int left = 0;
            GuildSendData.BuyGuildShopItem(3, 2, 0, (result, point, item, resolve) => { left = point; bought = item; });
            Assert.True(Until(() => bought != null));
            Assert.Equal(80, left);
            Assert.Equal(new[] { 3, 5001, 2 }, new[] { bought.ItemId, bought.TemplateId, bought.Count });
        }

        [Fact]
        public void MailWrittenToFriendIsSent()
        {
            SceneMailEx.editType = MailExInfoViewCtrl.EditType.Edit_WriteWithReceiver;
            SceneMailEx.friendVO = new FriendVO { id = 21, name = "Ann" };
            var view = View<MailExInfoViewCtrl>(false, "_labelMailType", "_labelPlayerType", "_gObjReceive", "_gObjAddFriend", "_bcTitle", "_bcContent",
                "_tableReceiverList", "_receiveTempalte", "_labelName", "_labelReceiverCount", "_inputTopic", "_inputContent", "_gObjSubmit", "_gObjCancel", "_gObjAttachment");
            view.gameObject.AddComponent<UIPlayTween>();
            view._gObjSubmit.AddComponent<UIPlayTween>();
            foreach (var go in new[] { view._gObjSubmit, view._gObjCancel, view._receiveTempalte })
                new GameObject("Label").AddComponent<UILabel>().transform.parent = go.transform;
            view.gameObject.SetActive(true);
            Assert.Equal("1", view._labelReceiverCount.text);
            view._inputTopic.value = "Hi";
            view._inputContent.value = "race at eight";
            view.OnSubmit();
            var mail = Sent(38, Protocol.MAIL_SendMail);
            Assert.Equal(new List<int> { 21 }, mail.GetField<List<int>>(FieldName.Mail_ReceiverId));
            Assert.Equal("race at eight", mail.GetField<string>(FieldName.Mail_Content));
            Server.Push(GameServer.Pack(38, Protocol.MAIL_SendMailOK));
            Assert.True(Until(() => Toast.Recent.Contains("MailExView_SendSuccess")));
        }

        [Fact]
        public void FacebookAnswersAndLikeCount()
        {
            string id = null;
            FacebookFun.login((ok, fbId) => id = fbId);
            FacebookInstance.Instance.loginCallBack("{\"id\":\"fb1\",\"name\":\"Ann\",\"picture\":{\"data\":{\"url\":\"u\"}}}");
            Assert.Equal("fb1", id);
            Assert.True(FacebookFun.isLogin());
            List<FBFrinedInfo> friends = null;
            FacebookFun.GetFriendList(list => friends = list);
            FacebookInstance.Instance.GetFriendListCallBack("{\"data\":[{\"id\":\"fb2\",\"name\":\"Bo\",\"picture\":{\"data\":{\"url\":\"v\"}}}]}");
            Assert.Equal("Bo", FacebookFun.GetFaceBookIcon("fb2").facebookName);
            FacebookFun.like((ok, n) => { });
            FacebookInstance.Instance.likeCallBack("12");
            Assert.True(FacebookFun.isLike());
            Assert.Equal(12, Sent(101, 3).GetField<int>("fbLikeNum"));
            Server.On(101, 1, req => new[] { GameServer.Pack(101, 2, "fbLikeNum", 13) });
            int total = 0;
            FacebookFun.GetLikeTotalNum(n => total = n);
            Assert.True(Until(() => total == 13));
        }

        [Fact]
        public void CaptureFillsItsPicture()
        {
            var view = View<CaptureViewCtrl>(true, "camBg", "cam3D", "capTex", "gObjCapture", "labelServer", "labelPlayer", "tranAnchorSdk");
            Texture2D shot = null;
            view.FullScreenCapture(t => shot = t);
            Assert.True(Until(() => shot != null));
            Assert.Same(shot, view.capTex.mainTexture);
            Assert.True(view.gObjCapture.activeSelf);
            Assert.Equal(Screen.width, shot.width);
        }

        [Fact]
        public void MailInboxAndAttachment()
        {
            Receive(Pack(38, Protocol.MAIL_GetInboxMailOk, FieldName.Mail_MailList, new List<NetPacket> {
                Pack(0, 0, FieldName.Mail_MailId, 3, FieldName.Mail_SenderName, "SYSTEM", FieldName.Mail_Theme, "Gift", FieldName.Mail_Annex, "1001*2*0") }));
            var mail = MailViewModel.Instance.InboxMails.Single();
            Assert.Equal("Gift", mail.theme);
            List<ObtainItemData> got = null;
            MailViewModel.Instance._delegateGetMailAttachmentByIDOK = (id, items) => got = items;
            Receive(Pack(38, Protocol.MAIL_GetMailAttachmentOK, FieldName.Mail_MailId, 3, FieldName.Mail_Annex, "1001*2*0"));
            Assert.Equal(1001, got.Single().nTemplateId);
            Assert.Equal(2, got.Single().nCount);
        }
    }
}
