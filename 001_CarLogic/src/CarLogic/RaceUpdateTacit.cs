/*
 * Carries an AddValue and an IsClear flag as a 32-bit integer plus one boolean byte, five bytes in
 * matching order on both sides.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceUpdateTacit : RacePlayerMsg
    {
        public int AddValue;
        public bool IsClear;

        public RaceUpdateTacit(uint selfId, int addValue, bool isClear) : base(0, 0x15, 2)
        {
            base.PlayerId = selfId;
            this.AddValue = addValue;
            this.IsClear = isClear;
        }

        public RaceUpdateTacit(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.AddValue = reader.ReadInt32();
            // BinaryReader treats any nonzero byte as true, and BinaryWriter writes true as 1.
            this.IsClear = reader.ReadBoolean();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.AddValue);
            writer.Write(this.IsClear);
        }
    }
}
