/*
 * Announces a player leaving the room, identified by the id given to the constructor. Both
 * overrides are empty, so it adds no body bytes.
 */
namespace CarLogic
{
    using System.IO;

    public class RacePlayerExitRoom : RacePlayerMsg
    {
        public RacePlayerExitRoom(uint selfId) : base(0, 2, 0)
        {
            this.PlayerId = selfId;
        }

        public RacePlayerExitRoom(byte[] data) : base(data)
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
