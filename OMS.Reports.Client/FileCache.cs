using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;

namespace OMS.Reports.Client;

/// <summary>
/// Keeps the bytes of files downloaded by URL (company and warehouse logos on receipts), so each
/// file is fetched once per run. Every hit returns its own stream positioned at the start.
/// </summary>
public static class FileCache
{
    private static readonly HttpClient Client = new();
    private static readonly ConcurrentDictionary<string, byte[]> Files = new();

    public static async Task<MemoryStream> HitAsync(string url)
    {
        if (!Files.TryGetValue(url, out var bytes))
        {
            bytes = await Client.GetByteArrayAsync(url);
            Files[url] = bytes;
        }

        return new MemoryStream(bytes, writable: false);
    }
}
