/*
 * Parses a season variant of the race results that replaces the base layout entirely. It reads a
 * player count and one record per player, and stores SeasonRacePlayerResult objects in the
 * inherited players array.
 */
namespace CarLogic
{
    using System.IO;

    public class SeasonRaceGameResult : RaceGameResult
    {
        public SeasonRaceGameResult(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            // Unlike the base parse, no winTeam comes first, and the count is not capped by the
            // remaining length. Points and streak follow the time cost in each record.
            byte playerCount = reader.ReadByte();
            base.players = new RacePlayerResult[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                SeasonRacePlayerResult result = new SeasonRacePlayerResult();
                result.PlayerId = reader.ReadUInt32();
                result.TimeCost = reader.ReadUInt32();
                result.AddPoint = reader.ReadInt32();
                result.WinningStreak = reader.ReadByte();
                result.BaseGold = reader.ReadUInt32();
                result.AddGold = reader.ReadUInt32();
                result.BaseExp = reader.ReadUInt32();
                result.AddExp = reader.ReadUInt32();
                result.BasePet = reader.ReadUInt32();
                result.AddPet = reader.ReadUInt32();
                result.breakRecord = reader.ReadByte();
                result.beforeIntgeral = reader.ReadUInt32();
                result.afterIntgeral = reader.ReadUInt32();
                result.beforeRank = reader.ReadUInt32();
                result.afterRank = reader.ReadUInt32();
                // As in the base parse, rank is the zero-based position in the stream.
                result.Rank = i;
                base.players[i] = result;
            }
        }
    }
}
