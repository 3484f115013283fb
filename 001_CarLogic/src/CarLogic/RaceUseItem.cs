/*
 * Sends and decodes an item use: the item and instance ids, a position as three floats, and a
 * byte-counted list of target ids. Both sides use the same order.
 */
namespace CarLogic
{
    using System.IO;
    using UnityEngine;

    public class RaceUseItem : RacePlayerMsg
    {
        public byte ItemId;
        public ushort InstanceId;
        public Vector3 Position;
        public uint[] TargetIds;

        /// <summary>
        /// op defaults to 2 and is passed straight to the base constructor. The targets array is
        /// stored by reference, not copied.
        /// </summary>
        public RaceUseItem(uint selfId, ushort instanceid, uint[] targets, byte item, Vector3 pos, byte op = 2) : base(0, 8, op)
        {
            base.PlayerId = selfId;
            this.InstanceId = instanceid;
            this.TargetIds = targets;
            this.ItemId = item;
            this.Position = pos;
        }

        public RaceUseItem(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.ItemId = reader.ReadByte();
            this.InstanceId = reader.ReadUInt16();
            // Position is a field, so its components can be assigned in place.
            this.Position.x = reader.ReadSingle();
            this.Position.y = reader.ReadSingle();
            this.Position.z = reader.ReadSingle();
            int targetCount = reader.ReadByte();
            this.TargetIds = new uint[targetCount];
            for (int i = 0; i < targetCount; i++)
            {
                this.TargetIds[i] = reader.ReadUInt32();
            }
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.ItemId);
            writer.Write(this.InstanceId);
            writer.Write(this.Position.x);
            writer.Write(this.Position.y);
            writer.Write(this.Position.z);
            // The count takes one byte, so TargetIds must be non-null and hold at most 255 ids for
            // readData to read back the same list.
            writer.Write((byte) this.TargetIds.Length);
            for (int i = 0; i < this.TargetIds.Length; i++)
            {
                uint targetId = this.TargetIds[i];
                writer.Write(targetId);
            }
        }
    }
}
