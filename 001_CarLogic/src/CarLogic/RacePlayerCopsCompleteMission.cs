/*
 * Message a player sends on completing a cops-mode mission, sent over TCP. Its payload is only the
 * task id as a two-byte signed integer, written and read in the same position after the base
 * header.
 */
using System.IO;
using ClientServerCommon;

namespace CarLogic
{
    public class RacePlayerCopsCompleteMission : RacePlayerMsg
    {
        public short TaskId;

        public RacePlayerCopsCompleteMission(uint selfId, short taskId) : base(0, (byte)RacePlayerMsgCode.CompleteMission, (byte)TransferType.TCP)
        {
            PlayerId = selfId;
            TaskId = taskId;
        }

        public RacePlayerCopsCompleteMission(byte[] data) : base(data)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(TaskId);
        }

        protected override void readData(BinaryReader reader)
        {
            TaskId = reader.ReadInt16();
        }
    }
}
