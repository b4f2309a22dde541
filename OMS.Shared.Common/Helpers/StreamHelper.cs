/*
 * Copies whatever is left in one stream into another through an 8192-byte buffer until Read
 * returns zero, without rewinding or closing either stream.
 */
using System.IO;

namespace OMS.Shared.Common.Helpers
{
    public static class StreamHelper
    {
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];

            int length;

            while ((length = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, length);
            }
        }
    }
}
