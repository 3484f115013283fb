using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ChatTests : SocialTest
    {
        [Fact]
        public void WorldMessageReachesPool()
        {
            InScene(SceneId.CommonRace);
            Receive(Pack(73, Protocol.PROTOCOL_SUB_REPORT_CHANNELMSG,
                "channelId", "1", "playerName", "Ann", "playerId", 9, "msg", "hello", "msgType", 0, "toPlayerId", 0, "datetime", 5));
            var q = Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World);
            Assert.Single(q);
        }
    }
}
