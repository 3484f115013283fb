/*
 * Reports that a player reached the end, with a time cost stored as one 32-bit integer that is
 * read and written the same way.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceReachEnd : RacePlayerMsg
    {
        private int timeCostMs;

        /// <summary>
        /// Omitting timeCost sends 0.
        /// </summary>
        public RaceReachEnd(uint selfId, int timeCost = 0) : base(0, 7, 0)
        {
            base.PlayerId = selfId;
            this.timeCostMs = timeCost;
        }

        public RaceReachEnd(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.timeCostMs = reader.ReadInt32();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.timeCostMs);
        }
    }
}
