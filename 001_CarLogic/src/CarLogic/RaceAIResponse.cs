/*
 * Decodes the reply to RaceAIRequest: a zero-based index, an item and its instance, and a
 * byte-counted list of target ids. Nothing is written when sending.
 */
namespace CarLogic
{
    using System;
    using System.IO;

    public class RaceAIResponse : RacePlayerMsg
    {
        public uint Index;
        public byte ItemId;
        public ushort InstanceId;
        public uint[] Targets;

        public RaceAIResponse(byte[] data) : base(data)
        {
        }

        public RaceAIResponse() : base(0, 10, 2)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            // Undoes the request's +1, so wire value 3 gives 2. Wire value 0 becomes -1 and, in
            // the default unchecked context, wraps to uint.MaxValue.
            this.Index = (uint) (reader.ReadUInt16() - 1);
            this.ItemId = reader.ReadByte();
            this.InstanceId = reader.ReadUInt16();
            int targetCount = reader.ReadByte();
            this.Targets = new uint[targetCount];
            for (int i = 0; i < targetCount; i++)
            {
                this.Targets[i] = reader.ReadUInt32();
            }
        }

        protected override void writeData(BinaryWriter writer)
        {
        }
    }
}
