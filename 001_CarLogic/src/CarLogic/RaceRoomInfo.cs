/*
 * Decodes room settings: a lap count, a 16-bit MaxTime and a byte-counted list of 32-bit player
 * ids. Nothing is written when sending.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceRoomInfo : RacePack
    {
        public byte LapCount;
        public ushort MaxTime;
        public byte Number;
        public uint[] PlayerIds;

        public RaceRoomInfo(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.LapCount = reader.ReadByte();
            this.MaxTime = reader.ReadUInt16();
            this.Number = reader.ReadByte();
            // The count is one byte, which allows at most 255 ids. A count of 0 gives an empty
            // array rather than null.
            this.PlayerIds = new uint[this.Number];
            for (int i = 0; i < this.Number; i++)
            {
                this.PlayerIds[i] = reader.ReadUInt32();
            }
        }

        protected override void writeData(BinaryWriter writer)
        {
        }
    }
}
