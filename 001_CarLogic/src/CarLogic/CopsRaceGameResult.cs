/*
 * Defines the cops-mode message reporting that the sending player's car was destroyed. Also
 * defines the parser for the cops-mode end-of-race result, with its winning team and per-player
 * reward records.
 */
using System.IO;
using ClientServerCommon;

namespace CarLogic
{
    public class CopsRacePlayerCarDestroyed : RacePlayerMsg
    {
        /// <summary>
        /// The message is sent as the header alone: writeData and readData are empty, so PlayerId
        /// and the message code carry all of its information.
        /// </summary>
        public CopsRacePlayerCarDestroyed(uint selfId) : base(0, (byte)RacePlayerMsgCode.CopsCarDestroyed, (byte)TransferType.TCP)
        {
            PlayerId = selfId;
        }

        public CopsRacePlayerCarDestroyed(byte[] data) : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
        }

        protected override void readData(BinaryReader reader)
        {
        }
    }

    public class CopsRaceGameResult : RaceGameResult
    {
        public CopsRaceGameResult(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Layout is an Int32 winTeam, one count byte, then twelve UInt32 values and two bytes per
        /// player, 50 bytes each. With 6 players the body is 4 + 1 + 300 = 305 bytes.
        /// </summary>
        protected override void readData(BinaryReader reader)
        {
            winTeam = reader.ReadInt32();
            num = reader.ReadByte();
            players = new CopsRacePlayerResult[num];
            for (int i = 0; i < num; i++)
            {
                CopsRacePlayerResult result = new CopsRacePlayerResult();
                result.PlayerId = reader.ReadUInt32();
                result.TimeCost = reader.ReadUInt32();
                result.BaseExp = reader.ReadUInt32();
                result.AddExp = reader.ReadUInt32();
                result.BaseGold = reader.ReadUInt32();
                result.AddGold = reader.ReadUInt32();
                result.BaseIntegral = reader.ReadUInt32();
                result.AddIntegral = reader.ReadUInt32();
                result.BaseHonor = reader.ReadUInt32();
                result.AddHonor = reader.ReadUInt32();
                result.BasePet = reader.ReadUInt32();
                result.AddPet = reader.ReadUInt32();
                result.breakRecord = reader.ReadByte();
                // The level is read as a single byte, so only levels 0 to 255 come through, even
                // though wantedLevel is an int.
                result.wantedLevel = reader.ReadByte();
                // Rank follows stream order, with the first record at 0.
                result.Rank = i;
                players[i] = result;
            }
        }
    }
}
