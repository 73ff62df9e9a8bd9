using System;
using System.IO;

namespace TNetSdk
{
    /// <summary>
    /// One message on the room connection. A frame is: int32 length of the rest (little-endian),
    /// byte PROTOCOLS.version, byte protocol (sys or room), int16 command (the TNetEventSystem or
    /// TNetEventRoom code), then the body SFSObject (WireCodec layout).
    /// </summary>
    public class Packet
    {
        public const int HeaderSize = 4;
        public const int MaxFrame = 1 << 20;

        public PROTOCOLS Protocol;
        public int Cmd;
        public SFSObject Body;

        public Packet(PROTOCOLS protocol, int cmd, SFSObject body)
        {
            Protocol = protocol;
            Cmd = cmd;
            Body = body ?? new SFSObject();
        }

        public byte[] ToFrame()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(0);
            w.Write((byte)PROTOCOLS.version);
            w.Write((byte)Protocol);
            w.Write((short)Cmd);
            WireCodec.WriteObject(w, Body);
            w.Flush();
            byte[] frame = ms.ToArray();
            BitConverter.GetBytes(frame.Length - HeaderSize).CopyTo(frame, 0);
            return frame;
        }

        /// <summary>
        /// Size of the whole frame starting at offset when all of it is in the buffer, 0 when more
        /// bytes are needed, -1 when the bytes are not a frame of this protocol version.
        /// </summary>
        public static int CheckFrame(byte[] buffer, int offset, int count)
        {
            if (count < HeaderSize + 1)
                return 0;
            int len = BitConverter.ToInt32(buffer, offset);
            if (len < 4 || len > MaxFrame || buffer[offset + HeaderSize] != (byte)PROTOCOLS.version)
                return -1;
            return count >= HeaderSize + len ? HeaderSize + len : 0;
        }

        public static Packet FromFrame(byte[] buffer, int offset, int size)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(buffer, offset + HeaderSize + 1, size - HeaderSize - 1));
            PROTOCOLS protocol = (PROTOCOLS)r.ReadByte();
            int cmd = r.ReadInt16();
            return new Packet(protocol, cmd, WireCodec.ReadObject(r));
        }

        /// <summary>Reads one whole frame from a stream; null at the end of the stream.</summary>
        public static Packet Read(Stream stream)
        {
            byte[] head = new byte[HeaderSize + 1];
            if (!ReadFully(stream, head, 0, head.Length))
                return null;
            if (CheckFrame(head, 0, head.Length) < 0)
                throw new InvalidDataException("not a room protocol frame");
            int size = HeaderSize + BitConverter.ToInt32(head, 0);
            byte[] frame = new byte[size];
            head.CopyTo(frame, 0);
            if (!ReadFully(stream, frame, head.Length, size - head.Length))
                return null;
            return FromFrame(frame, 0, size);
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0)
                    return false;
                offset += n;
                count -= n;
            }
            return true;
        }
    }
}
