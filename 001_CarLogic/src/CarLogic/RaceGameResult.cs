/*
 * Decodes the end-of-race results: the winning team, a player count and one fixed-layout record
 * per player. Each record's rank comes from its position in the stream.
 */
namespace CarLogic
{
    using System;
    using System.IO;

    public class RaceGameResult : RacePack
    {
        public byte num;
        public RacePlayerResult[] players;
        public int winTeam;

        public RaceGameResult(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.winTeam = reader.ReadInt32();
            this.num = reader.ReadByte();
            // Caps the count at the bytes left divided by 16. For example, an announced count of 8
            // with 80 bytes left gives 5.
            this.num = (byte) Math.Min((long) this.num, (reader.BaseStream.Length - reader.BaseStream.Position) / 0x10L);
            this.players = new RacePlayerResult[this.num];
            for (int i = 0; i < this.num; i++)
            {
                // Each record holds twelve unsigned 32-bit fields and a one-byte flag. If the
                // stream ends early, BinaryReader throws EndOfStreamException.
                RacePlayerResult result = new RacePlayerResult();
                result.PlayerId = reader.ReadUInt32();
                result.TimeCost = reader.ReadUInt32();
                result.BaseExp = reader.ReadUInt32();
                result.AddExp = reader.ReadUInt32();
                result.BaseGold = reader.ReadUInt32();
                result.AddGold = reader.ReadUInt32();
                result.BaseIntegral = reader.ReadUInt32();
                result.AddIntegral = reader.ReadUInt32();
                result.BaseHonor = reader.ReadUInt32();
                result.AddHonor = reader.ReadUInt32();
                result.BasePet = reader.ReadUInt32();
                result.AddPet = reader.ReadUInt32();
                result.breakRecord = reader.ReadByte();
                D.Log("breakRecord" + result.breakRecord, new object[0]);
                // Rank is the zero-based arrival order, so the first record is rank 0.
                result.Rank = i;
                this.players[i] = result;
            }
        }

        protected override void writeData(BinaryWriter writer)
        {
        }
    }
}
