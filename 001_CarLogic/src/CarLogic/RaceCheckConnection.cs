/*
 * Works as a round-trip timing probe. The client stamps its clock in milliseconds and sends two
 * zeroed words, and reading fills the server seconds, the nanoseconds and a client time field.
 */
namespace CarLogic
{
    using System;
    using System.IO;

    public class RaceCheckConnection : RacePlayerMsg
    {
        public long client_time;
        public uint server_nsec;
        public uint server_sec;

        public RaceCheckConnection(uint selfId) : base(0, 3, 0)
        {
            base.PlayerId = selfId;
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds: 25000 ticks become 2 ms.
            this.client_time = DateTime.Now.Ticks / 0x2710L;
        }

        public RaceCheckConnection(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.server_sec = reader.ReadUInt32();
            this.server_nsec = reader.ReadUInt32();
            this.client_time = reader.ReadInt64();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write((uint) 0);
            writer.Write((uint) 0);
            writer.Write(this.client_time);
        }
    }
}
