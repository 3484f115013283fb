/*
 * Parses a couple-mode race result: a UInt32 team value, a one-byte player count, then one 36-byte
 * record of nine UInt32 values per player.
 */
using CarLogic;
using System.IO;

namespace CarLogic {
    public class CoupleRaceGameResult : RaceGameResult {
        public uint Team;
        public CoupleRaceGameResult(byte[] data) : base(data) {
        }
        protected override void readData(BinaryReader reader) {
            Team = reader.ReadUInt32();
            byte playerCount = reader.ReadByte();
            players = new RacePlayerResult[playerCount];
            // Rank is not set in this loop, so each entry keeps its default of 0 and array order
            // is the only ordering.
            for (int i = 0; i < playerCount; i++) {
                CoupleRacePlayerResult racePlayerResult = new CoupleRacePlayerResult();
                racePlayerResult.PlayerId = reader.ReadUInt32();
                racePlayerResult.TimeCost = reader.ReadUInt32();
                racePlayerResult.BaseGold = reader.ReadUInt32();
                racePlayerResult.AddGold = reader.ReadUInt32();
                racePlayerResult.BaseExp = reader.ReadUInt32();
                racePlayerResult.AddExp = reader.ReadUInt32();
                racePlayerResult.BasePet = reader.ReadUInt32();
                racePlayerResult.AddPet = reader.ReadUInt32();
                racePlayerResult.TotalTacit = reader.ReadUInt32();
                players[i] = racePlayerResult;
            }
        }
    }
}
