/*
 * Room packet announcing a cupid car start. It follows the player message layout but inserts an
 * Int32 team between distance and lap count, for 21 bytes, and can only be built from received
 * bytes.
 */
using System.IO;
using ClientServerCommon;
using UnityEngine;

namespace CarLogic
{
    public class RaceRoomStartCupidCar : RacePack
    {
        public Vector3 Position;
        public float Distance;
        public int Team;
        public byte LapCount;

        public RaceRoomStartCupidCar(byte[] data) : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write((int)(Position.x * 100f));
            writer.Write((int)(Position.y * 100f));
            writer.Write((int)(Position.z * 100f));
            writer.Write((int)(Distance * 100f));
            writer.Write(Team);
            writer.Write(LapCount);
        }

        /// <summary>
        /// Team is read after Distance and before LapCount, matching writeData; the player-side
        /// cupid car message has no team field.
        /// </summary>
        protected override void readData(BinaryReader reader)
        {
            Position.x = reader.ReadInt32() / 100f;
            Position.y = reader.ReadInt32() / 100f;
            Position.z = reader.ReadInt32() / 100f;
            Distance = reader.ReadInt32() / 100f;
            Team = reader.ReadInt32();
            LapCount = reader.ReadByte();
        }
    }
}
