/*
 * Decodes a position correction sent as two 32-bit integers in hundredths. Nothing is written when
 * sending.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceCorrectPosition : RacePlayerMsg
    {
        public float x;
        public float y;

        public RaceCorrectPosition(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            // Example: 1234 becomes 12.34.
            this.x = ((float) reader.ReadInt32()) / 100f;
            this.y = ((float) reader.ReadInt32()) / 100f;
        }

        protected override void writeData(BinaryWriter writer)
        {
        }
    }
}
