/*
 * Reports gas gained by a player for a team: a float value followed by a one-byte team, in the
 * same order in both directions.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceGainGas : RacePlayerMsg
    {
        public byte Team;
        public float Value;

        public RaceGainGas(uint selfId, float gas, int team) : base(0, 0x10, 2)
        {
            base.PlayerId = selfId;
            this.Value = gas;
            // The int team is truncated to a byte, so 257 would arrive as 1.
            this.Team = (byte) team;
        }

        public RaceGainGas(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            this.Value = reader.ReadSingle();
            this.Team = reader.ReadByte();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(this.Value);
            writer.Write(this.Team);
        }
    }
}
