// A working replacement for the game server's client API, own code.
// PacketIO frames one message (an SFSObject) on a stream: a 4-byte big-endian length, then the
// object's ToBinary bytes. Shared by the client (SmartFox) and the stand-in game server.
using System;
using System.IO;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
    public static class PacketIO
    {
        public const int MaxMessageSize = 16 * 1024 * 1024;

        public static void Write(Stream stream, ISFSObject message)
        {
            byte[] body = message.ToBinary();
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        // The next message, or null when the stream ends before a new message begins.
        public static ISFSObject Read(Stream stream)
        {
            byte[] header = new byte[4];
            if (!ReadFully(stream, header, true))
            {
                return null;
            }
            int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            if (length < 0 || length > MaxMessageSize)
            {
                throw new InvalidDataException("Bad message length " + length);
            }
            byte[] body = new byte[length];
            ReadFully(stream, body, false);
            return SFSObject.NewFromBinaryData(body);
        }

        private static bool ReadFully(Stream stream, byte[] buffer, bool endAllowed)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                {
                    if (done == 0 && endAllowed)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("Stream ended inside a message");
                }
                done += n;
            }
            return true;
        }
    }
}
