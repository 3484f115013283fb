namespace CarLogic
{
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// A race frame: "CAR", flag byte, type byte, uint16 total length (header included), op byte,
    /// uint16 checksum, then the body. The checksum is the one's complement of the 16-bit
    /// one's-complement sum of the whole frame, so a valid frame sums to 0.
    /// </summary>
    public abstract class RacePack
    {
        public const int HEAD_LEN = 10;

        public byte Flag;
        public byte Type;
        public byte Op;

        protected RacePack(byte flag, byte type, byte op)
        {
            Flag = flag;
            Type = type;
            Op = op;
        }

        protected RacePack(byte[] data)
        {
            var reader = new BinaryReader(new MemoryStream(data));
            reader.ReadBytes(3);
            Flag = reader.ReadByte();
            Type = reader.ReadByte();
            reader.ReadUInt16();
            Op = reader.ReadByte();
            reader.ReadUInt16();
            readHead(reader);
            readData(reader);
        }

        protected virtual void readHead(BinaryReader reader)
        {
        }

        protected virtual void writeHead(BinaryWriter writer)
        {
        }

        protected abstract void readData(BinaryReader reader);

        protected abstract void writeData(BinaryWriter writer);

        public byte[] ToArray()
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
            writer.Write((byte)'C');
            writer.Write((byte)'A');
            writer.Write((byte)'R');
            writer.Write(Flag);
            writer.Write(Type);
            writer.Write((ushort)0);
            writer.Write(Op);
            writer.Write((ushort)0);
            writeHead(writer);
            writeData(writer);
            var data = ms.ToArray();
            data[5] = (byte)data.Length;
            data[6] = (byte)(data.Length >> 8);
            int cks = CalCKS(data);
            data[8] = (byte)cks;
            data[9] = (byte)(cks >> 8);
            return data;
        }

        public static int CalCKS(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 2)
                sum += (uint)(data[i] | (i + 1 < data.Length ? data[i + 1] << 8 : 0));
            while ((sum >> 16) != 0)
                sum = (sum & 0xFFFF) + (sum >> 16);
            return (int)(~sum & 0xFFFF);
        }

        public static byte GetSubType(byte[] data)
        {
            return data[4];
        }
    }

    /// <summary>
    /// A race frame from or about one player: the player id follows the header.
    /// </summary>
    public abstract class RacePlayerMsg : RacePack
    {
        public uint PlayerId;

        protected RacePlayerMsg(byte flag, byte type, byte op) : base(flag, type, op)
        {
        }

        protected RacePlayerMsg(byte[] data) : base(data)
        {
        }

        protected override void readHead(BinaryReader reader)
        {
            PlayerId = reader.ReadUInt32();
        }

        protected override void writeHead(BinaryWriter writer)
        {
            writer.Write(PlayerId);
        }

        protected override void readData(BinaryReader reader)
        {
        }

        protected override void writeData(BinaryWriter writer)
        {
        }
    }

    /// <summary>
    /// Echo request; the time comes back unchanged.
    /// </summary>
    public class RacePing : RacePlayerMsg
    {
        public ulong Time;

        public RacePing(uint playerId, ulong time) : base(0, 100, 0)
        {
            PlayerId = playerId;
            Time = time;
        }

        public RacePing(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            Time = reader.ReadUInt64();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(Time);
        }
    }

    /// <summary>
    /// A car's position sync: position, rotation and velocity as floats, then the effect state bits.
    /// </summary>
    public class MovementData : RacePlayerMsg
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Velocity;
        public int EfState;

        public MovementData(uint playerId) : base(0, 4, (byte)ClientServerCommon.TransferType.UDP)
        {
            PlayerId = playerId;
        }

        public MovementData(byte[] data) : base(data)
        {
        }

        protected override void readData(BinaryReader reader)
        {
            Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            Rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            Velocity = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            EfState = reader.ReadInt32();
        }

        protected override void writeData(BinaryWriter writer)
        {
            writer.Write(Position.x);
            writer.Write(Position.y);
            writer.Write(Position.z);
            writer.Write(Rotation.x);
            writer.Write(Rotation.y);
            writer.Write(Rotation.z);
            writer.Write(Rotation.w);
            writer.Write(Velocity.x);
            writer.Write(Velocity.y);
            writer.Write(Velocity.z);
            writer.Write(EfState);
        }
    }
}

namespace ClientServerCommon
{
    /// <summary>
    /// The op byte of a race frame: 0 for frames the race server acts on, 2 for frames it passes on
    /// to the other racers (position sync).
    /// </summary>
    public enum TransferType
    {
        TCP = 0,
        UDP = 2,
    }

    public enum RacePlayerMsgCode
    {
        CoupleSyncPos = 25,
        StartCupidCar = 26,
        UseCupidGas = 28,
        UseLoveShow = 29,
        CompleteMission = 31,
        UpdateWantedLevel = 32,
        CopsCarDestroyed = 34,
    }
}
