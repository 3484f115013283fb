/*
 * Represents a game-over notice with no body, since readData and writeData move no bytes.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceGameOver : RacePack
    {
        public RaceGameOver(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
        }
    }
}
