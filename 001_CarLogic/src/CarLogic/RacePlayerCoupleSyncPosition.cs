/*
 * Couple-mode position sync, sent over UDP. Position and distance go as fixed-point Int32 values
 * in hundredths, followed by a lap-count byte, for 17 bytes of payload.
 */
using System.IO;
using ClientServerCommon;
using UnityEngine;

namespace CarLogic
{
    public class RacePlayerCoupleSyncPosition : RacePlayerMsg
    {
        public Vector3 Position;
        public float Distance;
        public byte LapCount;

        public RacePlayerCoupleSyncPosition(uint selfId, Vector3 pos, float distance, byte lapCount)
          : base(0, (byte)RacePlayerMsgCode.CoupleSyncPos, (byte)TransferType.UDP)
        {
            PlayerId = selfId;
            Position = pos;
            Distance = distance;
            LapCount = lapCount;
        }

        public RacePlayerCoupleSyncPosition(byte[] data)
          : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
            // Multiplying by 100 and then casting truncates toward zero: x = 12.347 becomes 1234
            // and reads back as 12.34. Values beyond about ±21 million don't fit an int.
            writer.Write((int)(Position.x * 100f));
            writer.Write((int)(Position.y * 100f));
            writer.Write((int)(Position.z * 100f));
            writer.Write((int)(Distance * 100f));
            writer.Write(LapCount);
        }

        protected override void readData(BinaryReader reader)
        {
            // Reads must mirror writeData field for field; dividing by 100f restores the unit
            // scale.
            Position.x = reader.ReadInt32() / 100f;
            Position.y = reader.ReadInt32() / 100f;
            Position.z = reader.ReadInt32() / 100f;
            Distance = reader.ReadInt32() / 100f;
            LapCount = reader.ReadByte();
        }
    }
}
