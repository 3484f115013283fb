/*
 * Sends and decodes an item id, an instance id and a float DirY for a player. That is seven bytes
 * in total, in matching order on both sides.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceTogglePassivetem : RacePlayerMsg
    {
        public float DirY;
        public byte ItemId;
        public ushort InstanceId;

        /// <summary>
        /// The constructor takes instanceId before item, unlike the wire order, where ItemId comes
        /// first.
        /// </summary>
        public RaceTogglePassivetem(uint selfId, ushort instanceId, byte item, float dir) : base(0, 15, 2)
        {
            base.PlayerId = selfId;
            this.ItemId = item;
            this.InstanceId = instanceId;
            this.DirY = dir;
        }

        public RaceTogglePassivetem(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.ItemId = reader.ReadByte();
            this.InstanceId = reader.ReadUInt16();
            this.DirY = reader.ReadSingle();
            D.Log("Receive instanceid = " + this.InstanceId, new object[0]);
        }

        protected override void writeData(BinaryWriter writer)
        {
            // Must stay in step with readData: byte, then ushort, then float.
            writer.Write(this.ItemId);
            writer.Write(this.InstanceId);
            writer.Write(this.DirY);
            D.Log("Write instanceid = " + this.InstanceId, new object[0]);
        }
    }
}
