/*
 * Parses a champion-mode race result. The data is a one-byte player count followed by one
 * fixed-size record per player, and each record becomes a ChamponRacePlayerResult whose array
 * position is its rank.
 */
using CarLogic;
using System.IO;

namespace CarLogic {
    public class ChampionRaceGameResult : RaceGameResult {
        public ChampionRaceGameResult(byte[] data) : base(data) {
        }
        /// <summary>
        /// Each record is 44 bytes, read in this exact order: four UInt32 (16), four Int32 (16),
        /// three bytes, two Int32 (8) and one byte. Any change must match the sender byte for byte.
        /// </summary>
        protected override void readData(BinaryReader reader) {
            byte playerCount = reader.ReadByte();
            players = new RacePlayerResult[playerCount];
            for (int i = 0; i < playerCount; i++) {
                ChamponRacePlayerResult racePlayerResult = new ChamponRacePlayerResult();
                racePlayerResult.PlayerId = reader.ReadUInt32();
                racePlayerResult.TimeCost = reader.ReadUInt32();
                racePlayerResult.BaseHonor = reader.ReadUInt32();
                racePlayerResult.AddHonor = reader.ReadUInt32();
                racePlayerResult.score_before = reader.ReadInt32();
                racePlayerResult.score_diff = reader.ReadInt32();
                racePlayerResult.sec_diff = reader.ReadInt32();
                racePlayerResult.score_sec_diff = reader.ReadInt32();
                racePlayerResult.title1 = reader.ReadByte();
                racePlayerResult.title2 = reader.ReadByte();
                racePlayerResult.end_win_streak = reader.ReadByte();
                racePlayerResult.strength_score= reader.ReadInt32();
                racePlayerResult.strength_score_diff = reader.ReadInt32();
                // The value is assigned through the ChamponRacePlayerResult type, so it sets that
                // class's own breakRecord, which hides the RacePlayerResult field of the same
                // name.
                racePlayerResult.breakRecord = reader.ReadByte();
                // Rank is the record's order in the stream, starting at 0 for the first record.
                racePlayerResult.Rank = i;
                players[i] = racePlayerResult;
            }
        }
    }
}
