/*
 * Carries one TacitNum value as a 32-bit integer, four bytes in total, read and written the same
 * way.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceRoomUpdateTacit : RacePack
    {
        public int TacitNum;

        public RaceRoomUpdateTacit(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.TacitNum = reader.ReadInt32();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.TacitNum);
        }
    }
}
