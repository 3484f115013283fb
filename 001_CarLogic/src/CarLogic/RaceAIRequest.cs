/*
 * Encodes an AI request carrying the AI's id and a one-based index that RaceAIResponse shifts
 * back.
 */
namespace CarLogic
{
    using System;
    using System.IO;

    public class RaceAIRequest : RacePlayerMsg
    {
        public ushort Index;

        public RaceAIRequest(uint AiID, uint index) : base(0, 9, 0)
        {
            base.PlayerId = AiID;
            // Example: index 2 is sent as 3, and the cast to ushort wraps 65535 to 0.
            this.Index = (ushort) (index + 1);
        }

        protected override void readData(BinaryReader reader)
        {
            base.readData(reader);
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.Index);
        }
    }
}
