/*
 * Message carrying a player's new cops-mode wanted level over TCP. The payload is one byte, so
 * levels above 255 can't be sent, and writeData and readData must stay in step.
 */
using System.IO;
using ClientServerCommon;

namespace CarLogic
{
    public class RacePlayerCopsUpdateWantedLevel : RacePlayerMsg
    {
        public byte Level;

        public RacePlayerCopsUpdateWantedLevel(uint selfId, byte level) : base(0, (byte)RacePlayerMsgCode.UpdateWantedLevel, (byte)TransferType.TCP)
        {
            PlayerId = selfId;
            Level = level;
        }

        public RacePlayerCopsUpdateWantedLevel(byte[] data) : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(Level);
        }

        protected override void readData(BinaryReader reader)
        {
            Level = reader.ReadByte();
        }
    }
}
