/*
 * Drives the chat UI end to end through the SocialTest helpers. Packets come in through Receive or
 * Server.Push, and screens open by taps or direct calls. Outgoing traffic is read back with Sent
 * and Server.Last. Most checks poll with Until because the client reacts over later frames, and
 * Player.RunFrames counts a second as 30 frames. Shared singletons such as GlobalData.PlayerInfo
 * are set before the chat opens so the view reads the new values. The helpers build chat, horn and
 * ring packets with every field filled, so each test only names what it varies.
 */
using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ChatTests : SocialTest
    {
        /// <summary>
        /// Builds an incoming channel message. The sender's name is always "P" plus its id so tests
        /// can look for it on screen, and the recipient's name is built the same way. type and to
        /// default to 0; private-message tests pass type 1, a recipient id and channel "0".
        /// </summary>
        static NetPacket ChannelMsg(int from, string channel, string text, int type = 0, int to = 0)
        {
            return Pack(73, Protocol.CHAT_ChannelMsg, "channelId", channel, "playerName", "P" + from, "playerId", from, "msg", text,
                "msgType", type, "toPlayerId", to, "toPlayerName", "P" + to, "datetime", 5, "sex", 1, "zoneid", 0);
        }

        // The chat window opened from the bottom bar's chat line, as a tap on it does.
        UIChatMain OpenChat()
        {
            // Goes through the mini bar's click handler rather than opening ChatMain directly, so
            // the route a player takes is the one exercised.
            UIBottomWidget.Current._uiChatMini.OnClick();
            Assert.True(Until(() => ChatMain.GetInstance().IsUIEnable()));
            var view = Object.FindObjectOfType<UIChatMain>();
            // Waits until the view has settled on the World channel; the channelId 1 expected in
            // sent packets follows from it.
            Assert.True(Until(() => (ChatChannelType)Get(view, "_channelType") == ChatChannelType.World));
            return view;
        }

        [Fact]
        public void WorldChatShowsAndSends()
        {
            var view = OpenChat();
            Receive(ChannelMsg(9, "1", "hello"));
            Assert.True(Shows("P9"));
            Assert.True(Shows("hello"));
            // The input holds a filtered word and an NGUI colour tag. The expected packet shows
            // the word masked as *** and the square brackets swapped for full-width ones, so the
            // colour code reaches others as plain text.
            view.normalInput.value = "a bad [ff0000]red";
            Tap("sendBtn");
            // Incoming channel ids are strings, but the sent packet's channelId is read as the int
            // 1.
            var p = Sent(73, Protocol.CHAT_SendChannelMsg);
            Assert.Equal("a *** 【ff0000】red", p.GetField<string>("msg"));
            Assert.Equal(1, p.GetField<int>("channelId"));
        }

        [Fact]
        public void MiniBarShowsWorldSpeakerAndNotice()
        {
            // In the main scene the bottom bar's mini chat, speaker strip and broadcast banner
            // exist without the chat window being open.
            InScene(SceneId.Main);
            Receive(ChannelMsg(9, "1", "hello"));
            Assert.True(Shows("hello"));
            // The horn text is expected in the UIChatSpeakerMsg strip and the system text in
            // Chat_Broadcast; both are found by searching the child labels.
            Receive(Pack(73, Protocol.CHAT_HornMsgBack, "hornId", 3001, "hornType", 1, "hornFunction", 1, "msg", "race me", "playerId", 9, "playerName", "Bob"));
            Assert.True(Until(() => Object.FindObjectOfType<UIChatSpeakerMsg>().GetComponentsInChildren<UILabel>().Any(l => l.text == "race me")));
            // Ints() with no arguments gives an empty extraChannelIds list.
            Receive(Pack(73, Protocol.CHAT_SystemMsgBack, "msg", "restart at five", "priority", 1, "extraChannelIds", Ints()));
            Assert.True(Until(() => Object.FindObjectOfType<Chat_Broadcast>().GetComponentsInChildren<UILabel>().Any(l => l.text == "restart at five")));
        }

        [Fact]
        public void HornMessageInTheChatShowsItsHornIcon()
        {
            OpenChat();
            Receive(Pack(73, Protocol.CHAT_HornMsgBack, "hornId", 3001, "hornType", 1, "hornFunction", 1, "msg", "race me", "playerId", 9, "playerName", "Bob"));
            // Horn 3001 is a word horn (horn table), so its icon in the message is the big one.
            Assert.True(Until(() => Icons().Any()));
            // Assert.All also passes on an empty set, which is why the line above waits until at
            // least one icon exists.
            Assert.All(Icons(), s => Assert.Equal("ChatWindow_liaotiandaicon_Background_Normal", s.spriteName));
        }

        static IEnumerable<UISprite> Icons()
        {
            // Matching both the sprite name and the speaker part's clone as parent leaves out
            // other sprites named Icon in the scene.
            return Object.FindObjectsOfType<UISprite>().Where(s => s.name == "Icon" && s.transform.parent != null && s.transform.parent.name == "Chat_msgItem_Part_Speaker(Clone)");
        }

        static NetPacket Ring(int from, int to, string text)
        {
            // A ring is a horn packet with hornType 2 and a target player; msg and customMsg carry
            // the same text, so the check works whichever field the strip shows.
            return Pack(73, Protocol.CHAT_HornMsgBack, "hornId", 3001, "hornType", 2, "hornFunction", 1, "msg", text, "playerId", from, "playerName", "P" + from,
                "toPlayerId", to, "toPlayerName", "P" + to, "ringId", 1, "customMsg", text);
        }

        [Fact]
        public void OwnRingQueuedBehindOwnRingGoesBeforeOthers()
        {
            InScene(SceneId.Main);
            // Player 7's first ring is showing when player 9's ring and then player 7's second
            // ring arrive; the second own ring is expected ahead of player 9's.
            Receive(Ring(7, 8, "first of mine"));
            Assert.True(Until(() => RingShows("first of mine")));
            Receive(Ring(9, 8, "one of theirs"));
            Receive(Ring(7, 8, "second of mine"));
            // An own ring may take over from an own ring after the horn's minimum of 3 s.
            Player.RunFrames(4 * 30);
            // Polls rather than asserting at once, since the swap lands on a later frame.
            Assert.True(Until(() => RingShows("second of mine")));
        }

        static bool RingShows(string text)
        {
            // Returns false when no strip exists, so it can be polled before the strip is created;
            // Contains allows extra text around the message.
            var ring = Object.FindObjectOfType<UIChatSpeakerMsg>();
            return ring != null && ring.GetComponentsInChildren<UILabel>().Any(l => l.text.Contains(text));
        }

        [Fact]
        public void QuickMessagesAreHeldBack()
        {
            // A non-zero guild id is needed for the Guild channel, and the sent channelId is built
            // from it as guild_42.
            Singleton<GlobalData>.Instance.PlayerInfo.GuildID = 42;
            var view = OpenChat();
            view.chooseChannelType(ChatChannelType.Guild);
            // Four sends in one go: only three packets reach the server, and the frequency toast
            // shows the fourth was held back.
            for (int i = 0; i < 4; i++) view.send("m" + i);
            Assert.Equal("Chat_SendMsgFrequencyHigh", Toast.Recent.Last());
            Assert.True(Until(() => Server.Received.Count(p => p.protocolMain == 73 && p.protocolSub == Protocol.CHAT_SendChannelMsg) == 3));
            Assert.Equal("guild_42", Server.Last(73, Protocol.CHAT_SendChannelMsg).GetField<string>("channelId"));
            // Toast.Recent is not cleared first, so this only checks that no other toast came
            // after the frequency one.
            view.send("");
            Assert.Equal("Chat_SendMsgFrequencyHigh", Toast.Recent.Last());
        }

        [Fact]
        public void QuickPhraseFromTheBarIsSent()
        {
            // The bar's quick-phrase button opens a list; clicking a phrase label sends it at once
            // as a channel message, without the chat window.
            Tap("_btnQuick");
            Assert.True(Shows("Good race!"));
            UICamera.Click(Object.FindObjectsOfType<UILabel>().First(l => l.text == "Good race!").gameObject);
            Assert.Equal("Good race!", Sent(73, Protocol.CHAT_SendChannelMsg).GetField<string>("msg"));
        }

        [Fact]
        public void GmCommandsRunHereOrOnServer()
        {
            var view = OpenChat();
            // A #gm command the client knows is answered locally in a message box. Answer presses
            // OK and returns the box's text.
            view.send("#gm帮助");
            Assert.StartsWith("支持命令", Answer(MsgBoxEvent.OK));
            // Any other #gm command goes to the server whole on the command protocol, and no chat
            // packet is sent for it.
            view.send("#gm addgold 100");
            Assert.Equal("#gm addgold 100", Sent(Protocol.PROTOCOL_MAIN_COMMAND, Protocol.PROTOCOL_SUB_COMMAND_SEND).GetField<string>("command"));
            Assert.Null(Server.Last(73, Protocol.CHAT_SendChannelMsg));
        }

        [Fact]
        public void SpeakerWindowSendsTheHorn()
        {
            // Scripts the server to answer every UseHorn with rtCode 2, which the client turns
            // into the Chat_NO_Money box.
            Server.On(73, Protocol.CHAT_UseHorn, req => new[] { GameServer.Pack(73, Protocol.CHAT_UseHornBack, "rtCode", 2) });
            UISpeakerWindow.Show();
            Assert.NotNull(Sent(73, Protocol.CHAT_RequestHornAuthInfo));
            // One horn, item 3001 of type 1, usable with auth 1, which the window lists as Small
            // horn.
            Receive(Pack(73, Protocol.CHAT_HornAuthInfoBack, "itemIds", Ints(3001), "hornTypes", Ints(1), "auths", Ints(1)));
            Assert.True(Shows("Small horn"));
            ((UIInput)Get(Object.FindObjectOfType<UISpeakerWindow>(), "_msgInput")).value = "hey";
            Tap("_sendBtnEvent");
            // Sending asks for confirmation first; only after OK does UseHorn go out.
            Answer(MsgBoxEvent.OK);
            Assert.Equal(3001, Sent(73, Protocol.CHAT_UseHorn).GetField<int>("hornId"));
            // Waits for the message box that the scripted reply opens.
            Assert.True(Until(() => Boxes() > 0));
            Assert.Equal("Chat_NO_Money", Answer(MsgBoxEvent.OK));
        }

        [Fact]
        public void VoiceWithoutMicrophoneIsNeitherSentNorPlayed()
        {
            // Level 10 is set before the chat opens so the voice press is accepted.
            Singleton<GlobalData>.Instance.PlayerInfo.Level = (Int)10;
            var view = OpenChat();
            var voice = view.voiceViewCtrl;
            view.OnBtnVoicePress();
            Assert.True(voice.gObjSpeakingView.activeSelf);
            // Five seconds of holding is long enough, but with nothing recorded the release ends
            // in the send-timeout toast.
            Player.RunFrames(5 * 30);
            view.OnBtnVoiceRelease();
            Assert.False(voice.gObjSpeakingView.activeSelf);
            Assert.Equal("网络不稳定，发送语音超时", Toast.Recent.Last());
            // A press released at once is too short and gets the length toast instead.
            view.OnBtnVoicePress();
            view.OnBtnVoiceRelease();
            Assert.Equal("Length_greater_than_2", Toast.Recent.Last());
            view.OnBtnVoicePress();
            // Dragging out of the button switches to the cancel view, and the release that follows
            // drops the clip.
            view.OnBtnVoiceDragOut();
            Assert.True(voice.gObjCancelView.activeSelf);
            view.OnBtnVoiceRelease();
            Assert.False(voice.gObjCancelView.activeSelf);
            // None of the three attempts sends a channel message.
            Assert.Null(Sent(73, Protocol.CHAT_SendChannelMsg));

            // A voice message heard is fetched from the voice service, which has none.
            Receive(ChannelMsg(9, "1", "<*Speech*:length:3,key:f1*Speech*/>"));
            // The speech tag is shown as its length, 3, followed by a double quote.
            Assert.True(Shows("3\""));
            // Taps the click child of the voice item clone used for other players' messages.
            Tap("Chat_msgItem_Part_Voice_other(Clone)/click");
            Assert.Equal("网络不稳定，下载语音消息超时", Toast.Recent.Last());
        }

        [Fact]
        public void RecordingLeftWhenFocusIsLostIsNotSentLater()
        {
            Singleton<GlobalData>.Instance.PlayerInfo.Level = (Int)10;
            var view = OpenChat();
            var voice = view.voiceViewCtrl;
            view.OnBtnVoicePress();
            Assert.True(voice.gObjSpeakingView.activeSelf);
            // Losing focus while holding hides the speaking view, as a release would.
            Player.Focus(false);
            Player.Focus(true);
            Assert.False(voice.gObjSpeakingView.activeSelf);
            // Cleared so the check below sees only toasts from the next 15 seconds.
            Toast.Recent.Clear();
            // The hold's countdown runs out after 12 s; the recording left behind is not sent then.
            Player.RunFrames(15 * 30);
            // No toast at all means neither a send attempt nor its timeout happened.
            Assert.Empty(Toast.Recent);
        }

        [Fact]
        public void PrivateMessageOpensConversation()
        {
            // type 1, recipient 7 and channel "0" make this a private message from player 9.
            Receive(ChannelMsg(9, "0", "psst", 1, 7));
            // The pool marks player 9 as having an unread message before any window opens.
            Assert.True(ChatPrivate_MsgDataPool.GetInstance().checkHasNewMsg(9));
            Tap("_tweenChatPrivate");
            // Opening the conversation first asks the server whether private chat is allowed;
            // rtCode 0 in the reply lets it open.
            Assert.NotNull(Sent(73, Protocol.CHAT_CheckCanPrivateChat));
            Server.Push(GameServer.Pack(73, Protocol.CHAT_CheckCanPrivateChatBack, "rtCode", 0));
            Assert.True(Shows("psst"));
            Assert.True(Shows("P9"));
            // Player 12 goes on the blacklist; asking to chat with them then sends a packet on
            // main 27, sub 35 carrying toPlayerId 12.
            ChatSystem.GetInstance().AddBlackList(12);
            ChatMain.GetInstance().showPrivateChat(12, 3, "Cy");
            Assert.Equal(12, Sent(27, 35).GetField<int>("toPlayerId"));
        }

        [Fact]
        public void QuickPrivateMessagesAreHeldBack()
        {
            Receive(ChannelMsg(9, "0", "psst", 1, 7));
            Tap("_tweenChatPrivate");
            Assert.NotNull(Sent(73, Protocol.CHAT_CheckCanPrivateChat));
            // Each private-chat check is answered at once: the first opens the conversation, the others let a message go.
            Receive(Pack(73, Protocol.CHAT_CheckCanPrivateChatBack, "rtCode", 0), 0);
            var view = Object.FindObjectOfType<UIChatPrivateMain>();
            // Seven sends with a reply after each: six packets go out and the seventh raises the
            // frequency toast.
            for (int i = 0; i < 7; i++)
            {
                view.send("m" + i);
                Receive(Pack(73, Protocol.CHAT_CheckCanPrivateChatBack, "rtCode", 0), 0);
            }
            // LastOrDefault gives null rather than throwing if no toast came.
            Assert.Equal("Chat_SendMsgFrequencyHigh", Toast.Recent.LastOrDefault());
            Assert.True(Until(() => Server.Received.Count(p => p.protocolMain == 73 && p.protocolSub == Protocol.CHAT_SendChannelMsg) == 6));
        }

        [Fact]
        public void StoredPrivateRecordsSplitByCounts()
        {
            InScene(SceneId.CommonRace);
            // msgs and tms are flat arrays split per player by counts: the 2 for player 11 takes
            // a1 and a2, and the 1 for player 12 takes b1.
            Receive(Pack(73, Protocol.CHAT_GetFriendRecordsOK, "playerNames", Strs("A", "B"), "playerIds", Ints(11, 12),
                "vipLvls", Ints(0, 0), "guildLogos", Ints(0, 0), "counts", Ints(2, 1),
                "msgs", Strs("a1", "a2", "b1"), "tms", Ints(1, 2, 3), "sexs", Ints(1, 2)));
            var pool = ChatPrivate_MsgDataPool.GetInstance();
            Assert.Equal(new[] { "a1", "a2" }, pool.getPlayerMsg(11).Select(m => m.m_Msg));
            Assert.Equal(new[] { "b1" }, pool.getPlayerMsg(12).Select(m => m.m_Msg));
        }

        [Fact]
        public void BlacklistedSenderIsNotShown()
        {
            InScene(SceneId.CommonRace);
            // Main 27, sub 34 with result 0 blacklists player 9, and sub 36 below lifts it; the
            // World pool shows the effect.
            Receive(Pack(27, 34, "result", 0, "toPlayerId", 9));
            Receive(ChannelMsg(9, "1", "spam"));
            Assert.Empty(Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World));
            Receive(Pack(27, 36, "result", 0, "toPlayerId", 9));
            Receive(ChannelMsg(9, "1", "sorry"));
            // Only the message sent after the lift is stored; spam stays out.
            Assert.Single(Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World));
        }

        [Fact]
        public void RichTextTagsAreFound()
        {
            int len; ChatMsgItemType type;
            // Parsing starts at index 2, where the tag begins; len 9 covers the whole "<Face:12>",
            // and the "!" after it is not counted.
            Assert.True(Singleton<ChatTreeParser>.Instance.Parsing("hi<Face:12>!", 2, out len, out type));
            Assert.Equal(ChatMsgItemType.Face, type);
            Assert.Equal(9, len);
            Assert.True(Singleton<ChatTreeParser>.Instance.Parsing("<OutlineEnd:1>", 0, out len, out type));
            Assert.Equal(ChatMsgItemType.OutlineEnd, type);
            // A tag with no closing bracket is not matched.
            Assert.False(Singleton<ChatTreeParser>.Instance.Parsing("<Face:12", 0, out len, out type));
        }

        [Fact]
        public void FilterFindsEmojiAndTrims()
        {
            // U+1F602 lies outside the Basic Multilingual Plane, so the C# string stores it as a
            // surrogate pair.
            Assert.True(CharacterFilter.IsContainsEmoji("go\U0001F602"));
            Assert.False(CharacterFilter.IsContainsEmoji("go"));
            // The emoji and the Cyrillic letter are dropped while the Latin and CJK characters
            // stay, giving go车.
            Assert.Equal("go车", CharacterFilter.TrimNotSupport("g\U0001F602o车ж"));
            // One unsupported character is enough for the whole string to count.
            Assert.True(CharacterFilter.IsNotSupported("abcж"));
        }

        [Fact]
        public void SystemNoticesQueueByPriority()
        {
            foreach (int p in new[] { 5, 7, 3 })
                Receive(Pack(73, Protocol.CHAT_SystemMsgBack, "msg", "n" + p, "priority", p, "extraChannelIds", Ints()));
            Assert.Equal(new[] { "n5", "n3", "n7" }, ChatSpeakerPool.Instance.systemMsgDatas.Select(m => m.Msg));
        }

        [Fact]
        public void ServerNoticeRollsIntoChat()
        {
            // The chat reported itself ready as it started (ChatSystem's init); the server answers that flag once with its notices.
            Assert.NotNull(Sent(11, (int)CSNoticeSubId.ReadyRecvFlag));
            // One notice with extraChannelIds 1 is expected in the speaker queue and in both the
            // System and World chat lists.
            Server.Push(GameServer.Pack(11, (int)CSNoticeSubId.GetGameNoticeList_R, "NoticeList", new List<NetPacket> {
                GameServer.Pack(0, 0, "msg", "restart at 5", "noticeId", 4, "rate", 10, "startCount", 0, "endCount", 600, "index", 1, "priority", 0, "extraChannelIds", Ints(1)) }));
            Assert.True(Until(() => ChatSpeakerPool.Instance.systemMsgDatas.Count == 1));
            Assert.Equal("restart at 5", Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.System).Single().m_Msg);
            Assert.Equal("restart at 5", Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World).Single().m_Msg);
            Player.RunFrames(30);
            // After another second the queue still holds exactly one entry, so the notice was not
            // queued again.
            Assert.Single(ChatSpeakerPool.Instance.systemMsgDatas);
        }

        [Fact]
        public void SpeakerListPutsUsableFirst()
        {
            bool answered = false;
            // The callback fires when the HornAuthInfoBack reply is handled.
            ChatSystem.GetInstance().RequestUpdateSpeakerList(() => answered = true);
            Receive(Pack(73, Protocol.CHAT_HornAuthInfoBack, "itemIds", Ints(1, 2, 3), "hornTypes", Ints(1, 2, 1), "auths", Ints(0, 1, 0)));
            Assert.True(answered);
            // Item 2, the only one with auth 1, moves to the front, and items 1 and 3 keep their
            // order behind it.
            Assert.Equal(new[] { 2, 1, 3 }, ChatMain.GetInstance().SpeakerList.Select(s => s.ItemId));
        }
    }
}
