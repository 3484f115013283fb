/*
 * Signals that an item instance broke and tags the message with the affected player rather than
 * the sender. The body is a one-byte item id followed by a 16-bit instance id.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceItemBreak : RacePlayerMsg
    {
        public byte ItemId;
        public ushort InstanceId;

        public RaceItemBreak(uint affectedPlayer, int itemId, ushort instanceId) : base(0, 0x11, 2)
        {
            base.PlayerId = affectedPlayer;
            // Truncates to one byte, so item id 300 would go out as 44.
            this.ItemId = (byte) itemId;
            this.InstanceId = instanceId;
        }

        public RaceItemBreak(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.ItemId = reader.ReadByte();
            this.InstanceId = reader.ReadUInt16();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.ItemId);
            writer.Write(this.InstanceId);
        }
    }
}
