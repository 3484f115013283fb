/*
 * Holds a packet's fields in a name-to-value dictionary and turns it into and out of the framed
 * binary form. ToByteArr writes the header, a length placeholder and the body, then patches the
 * length; AddByteArr skips the 7-byte header and parses the rest. WriteBody and ReadBody walk the
 * fields, with Write and Read handling one value each and recursing for nested packets, while
 * TypeOf picks the wire type from a value's .NET type. Typed reads go through GetField<T>, which
 * converts with Conv and falls back to the default value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NetModule
{
    /// <summary>
    /// A packet of named, typed fields. Frame: "WYD", int32 total length (header included), body.
    /// Body: per field u16 name length, UTF-8 name, u8 MYPKG_FIELD_TYPE, value (little-endian).
    /// STRING/BIN: i32 length + bytes; PKG: i32 length + nested body; vectors: i32 count + elements.
    /// Integers of 32 bits or less are read back as int, FLOAT/DOUBLE as double.
    /// </summary>
    public class NetPacket
    {
        /// <summary>
        /// The header is 3 bytes, which is why the length sits at offset 3 and the body starts at
        /// offset 7.
        /// </summary>
        static readonly byte[] HEAD = Encoding.UTF8.GetBytes("WYD");
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public object this[string name] { get { return GetField(name); } set { SetField(name, value); } }
        /// <summary>
        /// A missing maintype or subtype reads as 0.
        /// </summary>
        public int protocolMain { get { return GetField<int>("maintype"); } set { this["maintype"] = value; } }
        public int protocolSub { get { return GetField<int>("subtype"); } set { this["subtype"] = value; } }
        public int ReceiveLen { get; private set; }

        public object GetField(string name)
        {
            object v;
            fields.TryGetValue(name, out v);
            return v;
        }

        public T GetField<T>(string name)
        {
            object v = GetField(name);
            try
            {
                // A stored value that already has type T is returned as is; anything else goes
                // through Conv, so a stored int 5 read as long becomes 5L. Conversion errors and
                // missing fields both give default(T), logged only when IsShowNetPacketFieldError
                // is set.
                if (v is T) return (T)v;
                if (v != null) return (T)Conv(v, typeof(T));
            }
            catch (Exception e)
            {
                if (GlobalConfig.IsShowNetPacketFieldError) D.LogWarning("NetPacket field " + name + ": " + e.Message);
                return default(T);
            }
            if (GlobalConfig.IsShowNetPacketFieldError) D.LogWarning("NetPacket field missing: " + name);
            return default(T);
        }

        static object Conv(object v, Type t)
        {
            if (t.IsInstanceOfType(v)) return v;
            var src = v as IList;
            // A list field can be read as an array or as a generic list with a parameterless
            // constructor, converting each element; a received List<int> read as long[] gives a
            // long[] of the same length. Other targets throw, and GetField<T> turns that into the
            // default.
            if (src != null && (t.IsArray || t.IsGenericType))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var dst = t.IsArray ? Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < src.Count; i++)
                {
                    if (t.IsArray) dst[i] = Conv(src[i], et); else dst.Add(Conv(src[i], et));
                }
                return dst;
            }
            // Nullable targets convert to their underlying type, and enums are built from the
            // numeric value.
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
            return Convert.ChangeType(v, t);
        }

        public void SetField(string name, object value)
        {
            // Setting null removes the field. Enums and integers narrower than 32 bits are stored
            // as int, the same type Read gives them, so typed reads match before and after a round
            // trip. It also means they go out as INT fields: a byte 7 is written as four bytes.
            if (value == null) fields.Remove(name);
            else fields[name] = value is Enum || value is byte || value is sbyte || value is short || value is ushort || value is char ? Convert.ToInt32(value) : value;
        }

        public void SetField<T>(string name, T value)
        {
            SetField(name, (object)value);
        }

        public bool HasField(string name, object kind = null)
        {
            return fields.ContainsKey(name);
        }

        public byte[] ToByteArr()
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(HEAD);
            // Placeholder for the total length, overwritten once the body size is known; a packet
            // with no fields gives just the 7 header bytes, with length 7.
            bw.Write(0);
            WriteBody(bw);
            bw.Seek(3, SeekOrigin.Begin);
            bw.Write((int)ms.Length);
            return ms.ToArray();
        }

        public void AddByteArr(byte[] frame)
        {
            ReceiveLen = frame.Length;
            // ReceiveLen is the whole frame, header included. The body is parsed from offset 7 to
            // the end of the array, so the array must hold exactly one frame.
            var br = new BinaryReader(new MemoryStream(frame, 7, frame.Length - 7));
            ReadBody(br, frame.Length - 7);
        }

        void WriteBody(BinaryWriter bw)
        {
            foreach (var kv in fields)
            {
                var t = TypeOf(kv.Value.GetType());
                // Values with no wire type, such as a dictionary or a list of lists, are skipped
                // without error.
                if (t == MYPKG_FIELD_TYPE.EMFT_NONE) continue;
                var name = Encoding.UTF8.GetBytes(kv.Key);
                bw.Write((ushort)name.Length);
                bw.Write(name);
                bw.Write((byte)t);
                // Type codes under 128 are scalars; codes of 128 and above mark a vector whose
                // element type is the code minus 127, written as an element count followed by each
                // element.
                if ((int)t < 128)
                {
                    Write(bw, t, kv.Value);
                    continue;
                }
                var list = (IList)kv.Value;
                bw.Write(list.Count);
                foreach (var e in list) Write(bw, t - 127, e);
            }
        }

        void ReadBody(BinaryReader br, int len)
        {
            // Fields are read until len bytes are consumed; nested packets call this with their
            // own length, so reading stops at the end of the inner body.
            long end = br.BaseStream.Position + len;
            while (br.BaseStream.Position < end)
            {
                var name = Encoding.UTF8.GetString(br.ReadBytes(br.ReadUInt16()));
                var t = (MYPKG_FIELD_TYPE)br.ReadByte();
                if ((int)t < 128)
                {
                    fields[name] = Read(br, t);
                    continue;
                }
                t = t - 127;
                IList list;
                // The list type follows what Read returns: FLOAT and DOUBLE elements are doubles,
                // and all integer types of 32 bits or less fall to the default List<int>.
                switch (t)
                {
                    case MYPKG_FIELD_TYPE.EMFT_BOOLEAN: list = new List<bool>(); break;
                    case MYPKG_FIELD_TYPE.EMFT_LONG: list = new List<long>(); break;
                    case MYPKG_FIELD_TYPE.EMFT_ULONG: list = new List<ulong>(); break;
                    case MYPKG_FIELD_TYPE.EMFT_FLOAT:
                    case MYPKG_FIELD_TYPE.EMFT_DOUBLE: list = new List<double>(); break;
                    case MYPKG_FIELD_TYPE.EMFT_STRING: list = new List<string>(); break;
                    case MYPKG_FIELD_TYPE.EMFT_BIN: list = new List<byte[]>(); break;
                    case MYPKG_FIELD_TYPE.EMFT_PKG: list = new List<NetPacket>(); break;
                    default: list = new List<int>(); break;
                }
                // A zero or negative count yields an empty list.
                for (int n = br.ReadInt32(); n > 0; n--) list.Add(Read(br, t));
                fields[name] = list;
            }
        }

        static MYPKG_FIELD_TYPE TypeOf(Type t)
        {
            // Enums go out as INT, matching how SetField stores them.
            if (t.IsEnum) return MYPKG_FIELD_TYPE.EMFT_INT;
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Boolean: return MYPKG_FIELD_TYPE.EMFT_BOOLEAN;
                case TypeCode.SByte: return MYPKG_FIELD_TYPE.EMFT_CHAR;
                case TypeCode.Byte: return MYPKG_FIELD_TYPE.EMFT_UCHAR;
                case TypeCode.Int16: return MYPKG_FIELD_TYPE.EMFT_SHORT;
                case TypeCode.UInt16:
                // Char is sent as an unsigned 16-bit value.
                case TypeCode.Char: return MYPKG_FIELD_TYPE.EMFT_USHORT;
                case TypeCode.Int32: return MYPKG_FIELD_TYPE.EMFT_INT;
                case TypeCode.UInt32: return MYPKG_FIELD_TYPE.EMFT_UINT;
                case TypeCode.Int64: return MYPKG_FIELD_TYPE.EMFT_LONG;
                case TypeCode.UInt64: return MYPKG_FIELD_TYPE.EMFT_ULONG;
                case TypeCode.Single: return MYPKG_FIELD_TYPE.EMFT_FLOAT;
                case TypeCode.Double: return MYPKG_FIELD_TYPE.EMFT_DOUBLE;
                case TypeCode.String: return MYPKG_FIELD_TYPE.EMFT_STRING;
            }
            if (t == typeof(byte[])) return MYPKG_FIELD_TYPE.EMFT_BIN;
            if (t == typeof(NetPacket)) return MYPKG_FIELD_TYPE.EMFT_PKG;
            // Arrays and generic IList types become vectors of their element type; an element that
            // is itself a vector or has no wire type makes the whole field NONE.
            var et = t.IsArray ? t.GetElementType() : t.IsGenericType && typeof(IList).IsAssignableFrom(t) ? t.GetGenericArguments()[0] : null;
            var e = et == null ? MYPKG_FIELD_TYPE.EMFT_NONE : TypeOf(et);
            return e == MYPKG_FIELD_TYPE.EMFT_NONE || (int)e >= 128 ? MYPKG_FIELD_TYPE.EMFT_NONE : e + 127;
        }

        static void Write(BinaryWriter bw, MYPKG_FIELD_TYPE t, object v)
        {
            switch (t)
            {
                case MYPKG_FIELD_TYPE.EMFT_BOOLEAN: bw.Write((bool)v); break;
                case MYPKG_FIELD_TYPE.EMFT_CHAR: bw.Write(Convert.ToSByte(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_UCHAR: bw.Write(Convert.ToByte(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_SHORT: bw.Write(Convert.ToInt16(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_USHORT: bw.Write(Convert.ToUInt16(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_INT: bw.Write(Convert.ToInt32(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_UINT: bw.Write(Convert.ToUInt32(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_LONG: bw.Write(Convert.ToInt64(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_ULONG: bw.Write(Convert.ToUInt64(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_FLOAT: bw.Write(Convert.ToSingle(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_DOUBLE: bw.Write(Convert.ToDouble(v)); break;
                case MYPKG_FIELD_TYPE.EMFT_STRING:
                case MYPKG_FIELD_TYPE.EMFT_BIN:
                    // STRING and BIN share one layout: a byte[] is sent raw and a string as UTF-8,
                    // with null sent as an empty string.
                    var b = v as byte[] ?? Encoding.UTF8.GetBytes((string)v ?? "");
                    bw.Write(b.Length);
                    bw.Write(b);
                    break;
                case MYPKG_FIELD_TYPE.EMFT_PKG:
                    // The nested body is written to its own stream first so that its length can
                    // precede it.
                    var ms = new MemoryStream();
                    ((NetPacket)v).WriteBody(new BinaryWriter(ms));
                    bw.Write((int)ms.Length);
                    bw.Write(ms.ToArray());
                    break;
            }
        }

        static object Read(BinaryReader br, MYPKG_FIELD_TYPE t)
        {
            switch (t)
            {
                case MYPKG_FIELD_TYPE.EMFT_BOOLEAN: return br.ReadBoolean();
                case MYPKG_FIELD_TYPE.EMFT_CHAR: return (int)br.ReadSByte();
                case MYPKG_FIELD_TYPE.EMFT_UCHAR: return (int)br.ReadByte();
                case MYPKG_FIELD_TYPE.EMFT_SHORT: return (int)br.ReadInt16();
                case MYPKG_FIELD_TYPE.EMFT_USHORT: return (int)br.ReadUInt16();
                case MYPKG_FIELD_TYPE.EMFT_INT: return br.ReadInt32();
                case MYPKG_FIELD_TYPE.EMFT_UINT: return (int)br.ReadUInt32();
                case MYPKG_FIELD_TYPE.EMFT_LONG: return br.ReadInt64();
                case MYPKG_FIELD_TYPE.EMFT_ULONG: return br.ReadUInt64();
                case MYPKG_FIELD_TYPE.EMFT_FLOAT: return (double)br.ReadSingle();
                case MYPKG_FIELD_TYPE.EMFT_DOUBLE: return br.ReadDouble();
                case MYPKG_FIELD_TYPE.EMFT_STRING: return Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32()));
                case MYPKG_FIELD_TYPE.EMFT_BIN: return br.ReadBytes(br.ReadInt32());
                case MYPKG_FIELD_TYPE.EMFT_PKG:
                    var p = new NetPacket();
                    p.ReadBody(br, br.ReadInt32());
                    return p;
            }
            // An unknown type code throws, which ends parsing of the whole frame and leaves the
            // fields read so far in place.
            throw new InvalidDataException("NetPacket field type " + t);
        }

        public void ToString(StringBuilder sb, int indent)
        {
            foreach (var kv in fields)
            {
                // Prints one field per line, indenting two spaces per nesting level. Nested
                // packets go in braces and lists in brackets, and a byte[] prints as its type name
                // rather than its contents.
                sb.Append(' ', indent * 2).Append(kv.Key).Append(" = ");
                var p = kv.Value as NetPacket;
                var list = kv.Value as IList;
                if (p != null)
                {
                    sb.AppendLine("{");
                    p.ToString(sb, indent + 1);
                    sb.Append(' ', indent * 2).AppendLine("}");
                }
                else if (list != null && !(kv.Value is byte[]))
                {
                    sb.Append('[');
                    foreach (var e in list)
                    {
                        if (e is NetPacket)
                        {
                            sb.AppendLine("{");
                            ((NetPacket)e).ToString(sb, indent + 1);
                            sb.Append(' ', indent * 2).Append("} ");
                        }
                        else sb.Append(e).Append(' ');
                    }
                    sb.AppendLine("]");
                }
                else sb.Append(kv.Value).AppendLine();
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            ToString(sb, 0);
            return sb.ToString();
        }
    }

    public enum NetPacketFieldType
    {
        DEFAULT = 0,
    }

    public static class TDRHelper
    {
        public enum TlvMarker
        {
            DEFAULT = 0,
        }
    }
}
