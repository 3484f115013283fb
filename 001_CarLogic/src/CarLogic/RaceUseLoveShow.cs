/*
 * Player message for using love show, sent over TCP with a one-byte team payload. Only the message
 * code tells it apart from the cupid gas message.
 */
using System.IO;
using ClientServerCommon;

namespace CarLogic
{
    public class RaceUseLoveShow : RacePlayerMsg
    {
        public byte SelfTeam;

        public RaceUseLoveShow(uint selfId, byte selfTeam)
            : base((byte)0, (byte)RacePlayerMsgCode.UseLoveShow, (byte)TransferType.TCP)
        {
            PlayerId = selfId;
            SelfTeam = selfTeam;
        }

        public RaceUseLoveShow(byte[] data)
            : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(SelfTeam);
        }

        protected override void readData(BinaryReader reader)
        {
            SelfTeam = reader.ReadByte();
        }
    }
}
