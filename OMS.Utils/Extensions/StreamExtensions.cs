using System.IO;
using System.Threading.Tasks;

namespace OMS.Utils.Extensions;

public static class StreamExtensions
{
    /// <summary>
    /// Writes the stream, from its current position, to the file; an existing file is replaced.
    /// </summary>
    public static async Task WriteTo(this Stream stream, string fileName)
    {
        await using var file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        await stream.CopyToAsync(file);
    }

    /// <summary>
    /// Copies a server response stream into memory and returns the copy positioned at the start,
    /// so callers can seek in it. A null response gives null.
    /// </summary>
    public static async Task<Stream?> GetResponseStream2CopyAsync(this Stream? response)
    {
        if (response == null)
        {
            return null;
        }

        var copy = new MemoryStream();
        await response.CopyToAsync(copy);
        copy.Seek(0, SeekOrigin.Begin);
        return copy;
    }
}
