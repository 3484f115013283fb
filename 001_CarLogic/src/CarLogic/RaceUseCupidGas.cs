/*
 * Player message for using cupid gas, sent over TCP. Its only payload is the sender's team as one
 * byte, the same shape as the love-show message but with its own message code.
 */
using System.IO;
using ClientServerCommon;

namespace CarLogic
{
    public class RaceUseCupidGas : RacePlayerMsg
    {
        public byte SelfTeam;

        public RaceUseCupidGas(uint selfId, byte selfTeam)
          : base((byte)0, (byte)RacePlayerMsgCode.UseCupidGas, (byte)TransferType.TCP)
        {
            PlayerId = selfId;
            SelfTeam = selfTeam;
        }

        public RaceUseCupidGas(byte[] data)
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
