/*
 * Carries an event type and value as two 32-bit integers, written and read in the same order so
 * that a sent message parses back unchanged.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceCoupleEvent : RacePlayerMsg
    {
        public int EventType;
        public int EventValue;

        /// <summary>
        /// The event pair is stored as given, and the body is exactly 8 bytes.
        /// </summary>
        public RaceCoupleEvent(uint selfId, int eventType, int eventValue) : base(0, 0x17, 2)
        {
            base.PlayerId = selfId;
            this.EventType = eventType;
            this.EventValue = eventValue;
        }

        public RaceCoupleEvent(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.EventType = reader.ReadInt32();
            this.EventValue = reader.ReadInt32();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.EventType);
            writer.Write(this.EventValue);
        }
    }
}
