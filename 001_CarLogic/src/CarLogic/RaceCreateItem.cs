/*
 * Sends and decodes the creation of an item as a one-byte item id, a 16-bit instance id and a
 * float creation time. That is seven bytes in total, in matching order on both sides.
 */
namespace CarLogic
{
    using System.IO;
    using UnityEngine;

    public class RaceCreateItem : RacePlayerMsg
    {
        public byte itemId;
        public ushort instanceId;
        /// <summary>
        /// Private: the constructor or readData sets it, and only writeData reads it.
        /// </summary>
        private float timeCreate;

        public RaceCreateItem(uint selfId, byte itemid, ushort instanceid, float timecreate) : base(0, 0x65, 0)
        {
            base.PlayerId = selfId;
            this.itemId = itemid;
            this.instanceId = instanceid;
            this.timeCreate = timecreate;
        }

        public RaceCreateItem(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.itemId = reader.ReadByte();
            this.instanceId = reader.ReadUInt16();
            this.timeCreate = reader.ReadSingle();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.itemId);
            writer.Write(this.instanceId);
            writer.Write(this.timeCreate);
        }
    }
}
