/*
 * Represents a game-start notice with no body, since readData and writeData move no bytes.
 */
namespace CarLogic
{
    using System.IO;

    public class RaceGameStart : RacePack
    {
        public RaceGameStart(byte[] data) : base(data)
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
