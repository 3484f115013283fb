using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;
using NetModule;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ChatTests : SocialTest
    {
        static NetPacket ChannelMsg(int from, string channel, string text, int type = 0, int to = 0)
        {
            return Pack(73, Protocol.CHAT_ChannelMsg, "channelId", channel, "playerName", "P" + from, "playerId", from, "msg", text,
                "msgType", type, "toPlayerId", to, "toPlayerName", "P" + to, "datetime", 5, "sex", 1, "zoneid", 3);
        }

        [Fact]
        public void WorldMessageReachesPool()
        {
            InScene(SceneId.CommonRace);
            Receive(ChannelMsg(9, "1", "hello"));
            Receive(ChannelMsg(7, "1", "mine"));
            var q = Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World);
            Assert.Equal(new[] { "hello", "mine" }, q.Select(m => m.m_Msg));
            Assert.Equal(1, Chat_MsgDataPool.Instance.GetMsgToRead(ChatChannelType.World));
        }

        [Fact]
        public void PrivateMessageOpensConversation()
        {
            InScene(SceneId.CommonRace);
            Receive(ChannelMsg(9, "0", "psst", 1, 7));
            var pool = ChatPrivate_MsgDataPool.GetInstance();
            Assert.Equal("psst", pool.getPlayerMsg(9).Single().m_Msg);
            Assert.True(pool.checkHasNewMsg(9));
            Assert.Equal(9, pool.GetAllShowMsg().Single().playerId);
        }

        [Fact]
        public void StoredPrivateRecordsSplitByCounts()
        {
            InScene(SceneId.CommonRace);
            Receive(Pack(73, Protocol.CHAT_GetFriendRecordsOK, "playerNames", new List<string> { "A", "B" }, "playerIds", new List<int> { 11, 12 },
                "vipLvls", new List<int> { 0, 0 }, "guildLogos", new List<int> { 0, 0 }, "counts", new List<int> { 2, 1 },
                "msgs", new List<string> { "a1", "a2", "b1" }, "tms", new List<int> { 1, 2, 3 }, "sexs", new List<int> { 1, 2 }));
            var pool = ChatPrivate_MsgDataPool.GetInstance();
            Assert.Equal(new[] { "a1", "a2" }, pool.getPlayerMsg(11).Select(m => m.m_Msg));
            Assert.Equal(new[] { "b1" }, pool.getPlayerMsg(12).Select(m => m.m_Msg));
        }

        [Fact]
        public void BlacklistedSenderIsNotShown()
        {
            InScene(SceneId.CommonRace);
            Receive(Pack(27, 34, "result", 0, "toPlayerId", 9));
            Receive(ChannelMsg(9, "1", "spam"));
            Assert.Empty(Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World));
            Receive(Pack(27, 36, "result", 0, "toPlayerId", 9));
            Receive(ChannelMsg(9, "1", "sorry"));
            Assert.Single(Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World));
        }

        [Fact]
        public void RichTextTagsAreFound()
        {
            int len; ChatMsgItemType type;
            Assert.True(Singleton<ChatTreeParser>.Instance.Parsing("hi<Face:12>!", 2, out len, out type));
            Assert.Equal(ChatMsgItemType.Face, type);
            Assert.Equal(9, len);
            Assert.True(Singleton<ChatTreeParser>.Instance.Parsing("<OutlineEnd:1>", 0, out len, out type));
            Assert.Equal(ChatMsgItemType.OutlineEnd, type);
            Assert.False(Singleton<ChatTreeParser>.Instance.Parsing("<Face:12", 0, out len, out type));
        }

        [Fact]
        public void FilterFindsEmojiAndTrims()
        {
            Assert.True(CharacterFilter.IsContainsEmoji("go\U0001F602"));
            Assert.False(CharacterFilter.IsContainsEmoji("go"));
            Assert.Equal("go车", CharacterFilter.TrimNotSupport("g\U0001F602o车ж"));
            Assert.True(CharacterFilter.IsNotSupported("abcж"));
        }

        [Fact]
        public void SystemNoticesQueueByPriority()
        {
            InScene(SceneId.Main);
            foreach (int p in new[] { 5, 7, 3 })
                Receive(Pack(73, Protocol.CHAT_SystemMsgBack, "msg", "n" + p, "priority", p, "extraChannelIds", new List<int>()));
            Assert.Equal(new[] { "n5", "n3", "n7" }, ChatSpeakerPool.Instance.systemMsgDatas.Select(m => m.Msg));
        }

        [Fact]
        public void SpeakerListPutsUsableFirst()
        {
            InScene(SceneId.Main);
            bool answered = false;
            ChatSystem.GetInstance().RequestUpdateSpeakerList(() => answered = true);
            Receive(Pack(73, Protocol.CHAT_HornAuthInfoBack, "itemIds", new List<int> { 1, 2, 3 }, "hornTypes", new List<int> { 1, 2, 1 }, "auths", new List<int> { 0, 1, 0 }));
            Assert.True(answered);
            Assert.Equal(new[] { 2, 1, 3 }, ChatMain.GetInstance().SpeakerList.Select(s => s.ItemId));
        }
    }
}
