using System;
using System.IO;
using System.Text;

namespace OMS.Shared.Common.Helpers.PipeDataComunitation
{
    /// <summary>
    /// Writes strings to a stream as one message each: a 4-byte little-endian length followed by
    /// the UTF-8 bytes. <see cref="ServerPipe"/> uses the same framing.
    /// </summary>
    public class StreamString
    {
        private readonly Stream _ioStream;

        public StreamString(Stream ioStream)
        {
            _ioStream = ioStream;
        }

        public int WriteString(string outString)
        {
            var outBuffer = Encoding.UTF8.GetBytes(outString ?? string.Empty);
            _ioStream.Write(BitConverter.GetBytes(outBuffer.Length), 0, sizeof(int));
            _ioStream.Write(outBuffer, 0, outBuffer.Length);
            _ioStream.Flush();

            return outBuffer.Length + sizeof(int);
        }
    }
}
