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
}
