/*
 * Message a player sends over TCP to start the cupid car. It carries position, distance and lap
 * count in the same 17-byte fixed-point layout as the couple position sync.
 */
using System.IO;
using ClientServerCommon;
using UnityEngine;

namespace CarLogic
{
    public class RacePlayerStartCupidCar : RacePlayerMsg
    {
        public Vector3 Position;
        public float Distance;
        public byte LapCount;

        public RacePlayerStartCupidCar(uint selfId, Vector3 pos, float distance, byte lapCount)
            : base((byte)0, (byte)RacePlayerMsgCode.StartCupidCar, (byte)TransferType.TCP)
        {
            PlayerId = selfId;
            Position = pos;
            Distance = distance;
            LapCount = lapCount;
        }

        public RacePlayerStartCupidCar(byte[] data)
            : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
            // Precision is hundredths: a distance of 503.999 is sent as 50399 and reads back as
            // 503.99, because the cast drops the rest of the fraction.
            writer.Write((int)(Position.x * 100f));
            writer.Write((int)(Position.y * 100f));
            writer.Write((int)(Position.z * 100f));
            writer.Write((int)(Distance * 100f));
            writer.Write(LapCount);
        }

        protected override void readData(BinaryReader reader)
        {
            // Field order here is the wire order set by writeData; swapping two reads would
            // scramble the values without raising any error.
            Position.x = reader.ReadInt32() / 100f;
            Position.y = reader.ReadInt32() / 100f;
            Position.z = reader.ReadInt32() / 100f;
            Distance = reader.ReadInt32() / 100f;
            LapCount = reader.ReadByte();
        }
    }
}
