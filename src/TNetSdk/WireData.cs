/*
 * Defines the typed key/value object and list used as packet bodies, and WireCodec, which turns
 * them into bytes and back. Put and Add store values as boxed objects. The typed getters pass the
 * stored object through WireCodec.As, which gives the type's default for a missing or null value
 * and converts other convertible values. ToBinary walks the entries with WriteValue, which picks a
 * tag from each value's runtime type; NewFromBinaryData reverses this with ReadValue, so both ends
 * must share the Tag order. A value of a type WriteValue does not list, including other ISFSObject
 * or ISFSArray implementations, throws when encoded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// A value carried by PutClass/GetClass; data may be null, a number, bool, string, one of their
/// arrays, an SFSObject or an SFSArray.
/// </summary>
public class SerializableSFSObjectData
{
    /// <summary>
    /// WriteValue writes the Class tag and then this value by the same rules, so data of an
    /// unlisted type throws ArgumentException. Decoding builds a new wrapper around the value it
    /// reads.
    /// </summary>
    public object data;
}

namespace TNetSdk
{
    /// <summary>
    /// SFSObject implements this, but the codec writes only SFSObject instances; any other
    /// implementation stored as a value throws when encoded.
    /// </summary>
    public interface ISFSObject
    {
        int Size();
        bool ContainsKey(string key);
        string[] GetKeys();
        void PutBool(string key, bool value);
        void PutByte(string key, byte value);
        void PutShort(string key, short value);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutFloat(string key, float value);
        void PutDouble(string key, double value);
        void PutUtfString(string key, string value);
        void PutBoolArray(string key, bool[] value);
        void PutByteArray(string key, byte[] value);
        void PutShortArray(string key, short[] value);
        void PutIntArray(string key, int[] value);
        void PutLongArray(string key, long[] value);
        void PutFloatArray(string key, float[] value);
        void PutDoubleArray(string key, double[] value);
        void PutUtfStringArray(string key, string[] value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);
        void PutClass(string key, object value);
        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        bool[] GetBoolArray(string key);
        byte[] GetByteArray(string key);
        short[] GetShortArray(string key);
        int[] GetIntArray(string key);
        long[] GetLongArray(string key);
        float[] GetFloatArray(string key);
        double[] GetDoubleArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        object GetClass(string key);
    }

    /// <summary>
    /// In SFSArray, Count and Size return the same number, and enumeration yields the stored
    /// objects, which WriteValue walks.
    /// </summary>
    public interface ISFSArray : IEnumerable
    {
        int Size();
        int Count { get; }
        void AddBool(bool value);
        void AddByte(byte value);
        void AddShort(short value);
        void AddInt(int value);
        void AddLong(long value);
        void AddFloat(float value);
        void AddDouble(double value);
        void AddUtfString(string value);
        void AddIntArray(int[] value);
        void AddFloatArray(float[] value);
        void AddSFSObject(ISFSObject value);
        void AddSFSArray(ISFSArray value);
        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        int[] GetIntArray(int index);
        float[] GetFloatArray(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
    }

    /// <summary>
    /// Typed key/value object. A missing key reads as the type's default; numbers stored under
    /// another numeric type are converted.
    /// </summary>
    public class SFSObject : ISFSObject
    {
        /// <summary>
        /// Keys are unique: a second Put of the same key replaces the earlier value, whatever its
        /// type.
        /// </summary>
        private Dictionary<string, object> m_Data = new Dictionary<string, object>();

        public static SFSObject NewInstance() { return new SFSObject(); }

        public int Size() { return m_Data.Count; }
        public bool ContainsKey(string key) { return m_Data.ContainsKey(key); }
        /// <summary>
        /// Returns a new array of the keys at call time, so later Puts do not change it.
        /// </summary>
        public string[] GetKeys() { return new List<string>(m_Data.Keys).ToArray(); }

        internal void Put(string key, object value) { m_Data[key] = value; }
        /// <summary>
        /// TryGetValue leaves v null for a missing key, and As turns that into the requested type's
        /// default, for example 0 for GetInt and null for GetUtfString.
        /// </summary>
        internal object Get(string key) { object v; m_Data.TryGetValue(key, out v); return v; }
        private T Get<T>(string key) { return WireCodec.As<T>(Get(key)); }

        public void PutBool(string key, bool value) { Put(key, value); }
        public void PutByte(string key, byte value) { Put(key, value); }
        public void PutShort(string key, short value) { Put(key, value); }
        public void PutInt(string key, int value) { Put(key, value); }
        public void PutLong(string key, long value) { Put(key, value); }
        public void PutFloat(string key, float value) { Put(key, value); }
        public void PutDouble(string key, double value) { Put(key, value); }
        public void PutUtfString(string key, string value) { Put(key, value); }
        public void PutBoolArray(string key, bool[] value) { Put(key, value); }
        public void PutByteArray(string key, byte[] value) { Put(key, value); }
        public void PutShortArray(string key, short[] value) { Put(key, value); }
        public void PutIntArray(string key, int[] value) { Put(key, value); }
        public void PutLongArray(string key, long[] value) { Put(key, value); }
        public void PutFloatArray(string key, float[] value) { Put(key, value); }
        public void PutDoubleArray(string key, double[] value) { Put(key, value); }
        public void PutUtfStringArray(string key, string[] value) { Put(key, value); }
        public void PutSFSObject(string key, ISFSObject value) { Put(key, value); }
        public void PutSFSArray(string key, ISFSArray value) { Put(key, value); }
        /// <summary>
        /// The value is stored as given: a SerializableSFSObjectData is encoded with the Class tag,
        /// while a plain int or string is encoded exactly as PutInt or PutUtfString would encode
        /// it.
        /// </summary>
        public void PutClass(string key, object value) { Put(key, value); }

        public bool GetBool(string key) { return Get<bool>(key); }
        public byte GetByte(string key) { return Get<byte>(key); }
        public short GetShort(string key) { return Get<short>(key); }
        /// <summary>
        /// Example: after PutShort("hp", 7), GetInt("hp") finds a short rather than an int, and
        /// Convert.ChangeType returns 7. A stored string "12" would likewise come back as 12.
        /// </summary>
        public int GetInt(string key) { return Get<int>(key); }
        public long GetLong(string key) { return Get<long>(key); }
        public float GetFloat(string key) { return Get<float>(key); }
        public double GetDouble(string key) { return Get<double>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public bool[] GetBoolArray(string key) { return Get<bool[]>(key); }
        public byte[] GetByteArray(string key) { return Get<byte[]>(key); }
        public short[] GetShortArray(string key) { return Get<short[]>(key); }
        /// <summary>
        /// Arrays are never converted: an int[] read with GetLongArray reaches Convert.ChangeType
        /// and throws InvalidCastException.
        /// </summary>
        public int[] GetIntArray(string key) { return Get<int[]>(key); }
        public long[] GetLongArray(string key) { return Get<long[]>(key); }
        public float[] GetFloatArray(string key) { return Get<float[]>(key); }
        public double[] GetDoubleArray(string key) { return Get<double[]>(key); }
        public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }
        /// <summary>
        /// Returns the raw stored object, so a value that arrived with the Class tag comes back as
        /// its SerializableSFSObjectData wrapper.
        /// </summary>
        public object GetClass(string key) { return Get(key); }

        /// <summary>Encodes the object as the wire payload (see WireCodec).</summary>
        public byte[] ToBinary()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            WireCodec.WriteObject(w, this);
            // Flush makes sure everything written through the BinaryWriter is in the MemoryStream
            // before ToArray copies it.
            w.Flush();
            return ms.ToArray();
        }

        public static SFSObject NewFromBinaryData(byte[] data, int offset, int count)
        {
            // Reads one object from the count bytes at offset. Bytes after the object are ignored,
            // and data that ends early makes the reader throw EndOfStreamException.
            return WireCodec.ReadObject(new BinaryReader(new MemoryStream(data, offset, count)));
        }

        /// <summary>
        /// Gives WireCodec the entries in dictionary enumeration order, which is also the order
        /// they are written on the wire.
        /// </summary>
        internal IEnumerable<KeyValuePair<string, object>> Entries { get { return m_Data; } }
    }

    /// <summary>
    /// Ordered list of typed values; enumerating it yields the stored values.
    /// </summary>
    public class SFSArray : ISFSArray
    {
        private List<object> m_Data = new List<object>();

        public static SFSArray NewInstance() { return new SFSArray(); }

        public int Size() { return m_Data.Count; }
        public int Count { get { return m_Data.Count; } }
        public IEnumerator GetEnumerator() { return m_Data.GetEnumerator(); }

        internal void Add(object value) { m_Data.Add(value); }
        /// <summary>
        /// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the list; the
        /// typed getters convert just as SFSObject's do.
        /// </summary>
        internal object Get(int index) { return m_Data[index]; }
        private T Get<T>(int index) { return WireCodec.As<T>(m_Data[index]); }

        public void AddBool(bool value) { Add(value); }
        public void AddByte(byte value) { Add(value); }
        public void AddShort(short value) { Add(value); }
        public void AddInt(int value) { Add(value); }
        public void AddLong(long value) { Add(value); }
        public void AddFloat(float value) { Add(value); }
        public void AddDouble(double value) { Add(value); }
        public void AddUtfString(string value) { Add(value); }
        public void AddIntArray(int[] value) { Add(value); }
        public void AddFloatArray(float[] value) { Add(value); }
        public void AddSFSObject(ISFSObject value) { Add(value); }
        public void AddSFSArray(ISFSArray value) { Add(value); }

        public bool GetBool(int index) { return Get<bool>(index); }
        public byte GetByte(int index) { return Get<byte>(index); }
        public short GetShort(int index) { return Get<short>(index); }
        public int GetInt(int index) { return Get<int>(index); }
        public long GetLong(int index) { return Get<long>(index); }
        public float GetFloat(int index) { return Get<float>(index); }
        public double GetDouble(int index) { return Get<double>(index); }
        public string GetUtfString(int index) { return Get<string>(index); }
        public int[] GetIntArray(int index) { return Get<int[]>(index); }
        public float[] GetFloatArray(int index) { return Get<float[]>(index); }
        public ISFSObject GetSFSObject(int index) { return Get<ISFSObject>(index); }
        public ISFSArray GetSFSArray(int index) { return Get<ISFSArray>(index); }
    }

    /// <summary>
    /// Binary layout of SFS values: an object is a count (int32) of (key string, value) pairs, an
    /// array a count of values; each value is a type tag byte followed by its data (strings are
    /// BinaryWriter strings: 7-bit length then UTF-8; arrays are an int32 count then the items).
    /// </summary>
    internal static class WireCodec
    {
        private enum Tag : byte
        {
            /// <summary>
            /// Each tag's byte value is its position, starting with 0 for Null. Inserting or
            /// reordering members changes the bytes written, and old data is then read with the
            /// wrong types.
            /// </summary>
            Null, Bool, Byte, Short, Int, Long, Float, Double, Utf,
            BoolArr, ByteArr, ShortArr, IntArr, LongArr, FloatArr, DoubleArr, UtfArr,
            Object, Array, Class,
        }

        public static T As<T>(object v)
        {
            // A null value, from a missing key or a Null tag, gives default(T): 0, false or null.
            if (v == null)
                return default(T);
            // An exact match, or a reference type the value implements, such as an SFSObject asked
            // for as ISFSObject, is returned unchanged.
            if (v is T)
                return (T)v;
            // Other values must be IConvertible. For example, a stored long 300 read with GetByte
            // throws OverflowException, and a double read with GetFloat is rounded to the nearest
            // float. The invariant culture makes string-to-number conversion the same on every
            // machine.
            return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }

        public static void WriteObject(BinaryWriter w, SFSObject obj)
        {
            // The entry count comes first so ReadObject knows how many key/value pairs follow.
            w.Write(obj.Size());
            foreach (KeyValuePair<string, object> e in obj.Entries)
            {
                w.Write(e.Key);
                WriteValue(w, e.Value);
            }
        }

        public static SFSObject ReadObject(BinaryReader r)
        {
            SFSObject obj = new SFSObject();
            int n = r.ReadInt32();
            for (int i = 0; i < n; i++)
            {
                string key = r.ReadString();
                obj.Put(key, ReadValue(r));
            }
            return obj;
        }

        private static void WriteArray<T>(BinaryWriter w, Tag tag, T[] items, Action<T> write)
        {
            // Example: int[] {1, 2} becomes the tag byte, the count 2 as an int32 and two int32
            // items, 13 bytes in all. The w.Write method group picks the overload matching T.
            w.Write((byte)tag);
            w.Write(items.Length);
            foreach (T item in items)
                write(item);
        }

        private static T[] ReadArray<T>(BinaryReader r, Func<T> read)
        {
            // The count is taken from the data as is; a negative count makes the array allocation
            // throw OverflowException.
            T[] items = new T[r.ReadInt32()];
            for (int i = 0; i < items.Length; i++)
                items[i] = read();
            return items;
        }

        private static void WriteValue(BinaryWriter w, object v)
        {
            // A null of any kind, including a null string or array passed to a typed Put, has no
            // runtime type to match, so it is written as the Null tag and reads back as null.
            if (v == null) { w.Write((byte)Tag.Null); }
            else if (v is bool) { w.Write((byte)Tag.Bool); w.Write((bool)v); }
            else if (v is byte) { w.Write((byte)Tag.Byte); w.Write((byte)v); }
            else if (v is short) { w.Write((byte)Tag.Short); w.Write((short)v); }
            else if (v is int) { w.Write((byte)Tag.Int); w.Write((int)v); }
            else if (v is long) { w.Write((byte)Tag.Long); w.Write((long)v); }
            else if (v is float) { w.Write((byte)Tag.Float); w.Write((float)v); }
            else if (v is double) { w.Write((byte)Tag.Double); w.Write((double)v); }
            else if (v is string) { w.Write((byte)Tag.Utf); w.Write((string)v); }
            else if (v is bool[]) WriteArray(w, Tag.BoolArr, (bool[])v, w.Write);
            else if (v is byte[]) WriteArray(w, Tag.ByteArr, (byte[])v, w.Write);
            else if (v is short[]) WriteArray(w, Tag.ShortArr, (short[])v, w.Write);
            else if (v is int[]) WriteArray(w, Tag.IntArr, (int[])v, w.Write);
            else if (v is long[]) WriteArray(w, Tag.LongArr, (long[])v, w.Write);
            else if (v is float[]) WriteArray(w, Tag.FloatArr, (float[])v, w.Write);
            else if (v is double[]) WriteArray(w, Tag.DoubleArr, (double[])v, w.Write);
            else if (v is string[]) WriteArray(w, Tag.UtfArr, (string[])v, w.Write);
            else if (v is SFSObject) { w.Write((byte)Tag.Object); WriteObject(w, (SFSObject)v); }
            else if (v is SFSArray)
            {
                // Items are written one by one, each with its own tag, so one array may mix types
                // and nest objects and arrays.
                SFSArray arr = (SFSArray)v;
                w.Write((byte)Tag.Array);
                w.Write(arr.Size());
                foreach (object item in arr)
                    WriteValue(w, item);
            }
            else if (v is SerializableSFSObjectData) { w.Write((byte)Tag.Class); WriteValue(w, ((SerializableSFSObjectData)v).data); }
            else throw new ArgumentException("SFS value of type " + v.GetType() + " cannot be sent");
        }

        private static object ReadValue(BinaryReader r)
        {
            // Any byte past the last defined tag falls to the default case and throws
            // InvalidDataException.
            Tag tag = (Tag)r.ReadByte();
            switch (tag)
            {
                case Tag.Null: return null;
                case Tag.Bool: return r.ReadBoolean();
                case Tag.Byte: return r.ReadByte();
                case Tag.Short: return r.ReadInt16();
                case Tag.Int: return r.ReadInt32();
                case Tag.Long: return r.ReadInt64();
                case Tag.Float: return r.ReadSingle();
                case Tag.Double: return r.ReadDouble();
                case Tag.Utf: return r.ReadString();
                case Tag.BoolArr: return ReadArray(r, r.ReadBoolean);
                case Tag.ByteArr: return ReadArray(r, r.ReadByte);
                case Tag.ShortArr: return ReadArray(r, r.ReadInt16);
                case Tag.IntArr: return ReadArray(r, r.ReadInt32);
                case Tag.LongArr: return ReadArray(r, r.ReadInt64);
                case Tag.FloatArr: return ReadArray(r, r.ReadSingle);
                case Tag.DoubleArr: return ReadArray(r, r.ReadDouble);
                case Tag.UtfArr: return ReadArray(r, r.ReadString);
                case Tag.Object: return ReadObject(r);
                case Tag.Array:
                {
                    // Mirrors the SFSArray branch of WriteValue: an int32 count, then that many
                    // tagged values read recursively.
                    SFSArray arr = new SFSArray();
                    int n = r.ReadInt32();
                    for (int i = 0; i < n; i++)
                        arr.Add(ReadValue(r));
                    return arr;
                }
                case Tag.Class:
                {
                    // Rebuilding the wrapper lets GetClass return the same shape that was put, and
                    // re-encoding writes the Class tag again.
                    SerializableSFSObjectData c = new SerializableSFSObjectData();
                    c.data = ReadValue(r);
                    return c;
                }
                default: throw new InvalidDataException("unknown SFS value tag " + (byte)tag);
            }
        }
    }
}
