/*
 * Keeps product photos for each seller account and SKU both in the workspace store and as PNG
 * files on disk. Find reconciles the two copies: a stored photo is rewritten to disk when the file
 * is missing or undecodable, and a decodable file with no stored photo is copied into the store.
 * FetchAsync returns that cached path unless a refresh is forced. Otherwise it downloads, decodes
 * and validates the image, then hands it to SavePng.
 */
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media.Imaging;
using Oms.Domain;
using Oms.Infrastructure;

namespace Oms.Desktop;

internal static class MarketplaceImageCache
{
    static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(12) };
    internal static string PathFor(string dataRoot, SellerAccount account, string sku)
    {
        // Hashing the trimmed, upper-cased SKU means " abc " and "ABC" share one file, and any SKU
        // characters become a 64-character hex name.
        string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(sku.Trim().ToUpperInvariant())));
        return Path.Combine(dataRoot, "MarketplaceImages", "PhotosV2", account.Marketplace.ToString(), account.Id, hash + ".png");
    }
    internal static string Find(WorkspaceStore store, SellerAccount account, string sku)
    {
        string path = PathFor(store.DataRoot, account, sku);
        if (store.ProductPhoto(account.Id, sku) is { } photo)
        {
            // The stored photo wins: an existing file is kept only if it decodes, otherwise it is
            // overwritten from the store.
            if (File.Exists(path) && Thumbnail(path) is not null) return path;
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllBytes(path, photo.Png);
            return Thumbnail(path) is null ? "" : path;
        }
        if (File.Exists(path) && Thumbnail(path) is not null)
        {
            // A decodable file with no stored photo is copied into the store, so the store and
            // disk copies line up again.
            store.SaveProductPhoto(account.Id, sku, "Migrated local photo", File.ReadAllBytes(path));
            return path;
        }
        // An empty string means no usable image, and callers test its length.
        return "";
    }
    internal static string SavePng(WorkspaceStore store, SellerAccount account, string sku, string sourceUrl, byte[] png)
    {
        if (string.IsNullOrWhiteSpace(sku)) throw new ArgumentException("A SKU is required to save its product image.", nameof(sku));
        // The store is written first, so if the file write below fails, a later Find still
        // rewrites the file from the store.
        store.SaveProductPhoto(account.Id, sku, sourceUrl, png);
        string path = PathFor(store.DataRoot, account, sku);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // A uniquely named temp file, moved over the target with overwrite, replaces the target in
        // one step. The finally block deletes the temp only when the move never happened.
        string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try { File.WriteAllBytes(temp, png); File.Move(temp, path, true); return path; }
        finally { if (File.Exists(temp)) File.Delete(temp); }
    }

    internal static BitmapImage? Thumbnail(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)) return null;
        try
        {
            BitmapImage image = new();
            // OnLoad reads the file fully and releases it, so SavePng can replace it later.
            // IgnoreImageCache stops WPF returning an earlier decode of the same path.
            image.BeginInit(); image.CacheOption = BitmapCacheOption.OnLoad; image.CreateOptions = BitmapCreateOptions.IgnoreImageCache; image.DecodePixelWidth = 128;
            image.UriSource = new Uri(path, UriKind.Absolute); image.EndInit(); image.Freeze();
            return image;
        }
        catch (Exception e) when (e is IOException or NotSupportedException or ArgumentException or FileFormatException) { return null; }
    }
    static BitmapImage Decode(byte[] bytes)
    {
        using MemoryStream stream = new(bytes);
        BitmapImage image = new();
        // OnLoad is required because the stream is disposed when this method returns.
        image.BeginInit(); image.CacheOption = BitmapCacheOption.OnLoad; image.DecodePixelWidth = 1024;
        image.StreamSource = stream; image.EndInit(); image.Freeze();
        return image;
    }

    internal static async Task<string> FetchAsync(WorkspaceStore store, SellerAccount account, string sku, string url,
        CancellationToken token, Func<byte[], CancellationToken, Task<byte[]>>? convertUnsupported = null,
        bool forceRefresh = false, Action<byte[]>? capture = null)
    {
        if (string.IsNullOrWhiteSpace(sku)) throw new ArgumentException("A SKU is required to cache its product image.", nameof(sku));
        // Find may write the file or the store as a side effect before returning the cached path.
        if (!forceRefresh && Find(store, account, sku) is { Length: > 0 } existing) return existing;
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        using var response = await Client.SendAsync(request, token);
        using var body = await response.Content.ReadAsStreamAsync(token);
        // The exception message is just the numeric status, for example "404".
        if (!response.IsSuccessStatusCode) throw new InvalidOperationException(((int)response.StatusCode).ToString(CultureInfo.InvariantCulture));
        using var stream = new MemoryStream(); await body.CopyToAsync(stream, token); byte[] raw = stream.ToArray();
        // On the listed failures, capture receives the raw download before the exception is
        // rethrown. On success it receives the final PNG.
        try
        {
            byte[] png = raw;
            BitmapImage image;
            // Conversion is tried only when a converter is supplied and decoding throws
            // NotSupportedException or FileFormatException. If the converted bytes fail to decode,
            // that failure propagates.
            try { image = Decode(png); }
            catch (Exception e) when (convertUnsupported is not null && e is NotSupportedException or FileFormatException)
            {
                png = await convertUnsupported(raw, token);
                image = Decode(png);
            }
            if (!(GoogleImages.Signature(image) is 1600 or 2560))
                throw new InvalidOperationException("Google Merchant did not return a preserved 1600 px image.");
            // Without a Content-Length header, this check always passes.
            if (raw.LongLength != (response.Content.Headers.ContentLength ?? raw.LongLength)) throw new InvalidOperationException("The downloaded image length did not match the server.");
            capture?.Invoke(png);
            return SavePng(store, account, sku, url, png);
        }
        catch (Exception e) when (e is InvalidOperationException or FileFormatException or NotSupportedException or ArgumentException or OperationCanceledException) { capture?.Invoke(raw); throw; }
    }
}
