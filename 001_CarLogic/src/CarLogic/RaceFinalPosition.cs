/*
 * Sends and decodes a final position and a distance as 32-bit integers in hundredths.
 */
namespace CarLogic
{
    using System.IO;
    using UnityEngine;

    public class RaceFinalPosition : RacePlayerMsg
    {
        public byte data;
        public float distance;
        public float x;
        public float y;
        public float z;

        /// <summary>
        /// Takes only the vector components and the distance, so data keeps its default.
        /// </summary>
        public RaceFinalPosition(uint selfId, Vector3 pos, float distance) : base(0, 5, 0)
        {
            base.PlayerId = selfId;
            this.x = pos.x;
            this.y = pos.y;
            this.z = pos.z;
            this.distance = distance;
        }

        public RaceFinalPosition(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.x = ((float) reader.ReadInt32()) / 100f;
            // The wire order is x, z, y, and writeData matches it. Changing either side alone
            // would swap y and z.
            this.z = ((float) reader.ReadInt32()) / 100f;
            this.y = ((float) reader.ReadInt32()) / 100f;
            this.distance = ((float) reader.ReadInt32()) / 100f;
        }

        protected override void writeData(BinaryWriter writer)
        {
            // The cast truncates toward zero: 1.239 becomes 123 and reads back as 1.23.
            writer.Write((int) (this.x * 100f));
            writer.Write((int) (this.z * 100f));
            writer.Write((int) (this.y * 100f));
            writer.Write((int) (this.distance * 100f));
        }
    }
}
