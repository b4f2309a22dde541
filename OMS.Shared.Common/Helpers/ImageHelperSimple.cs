using Flurl;
using OMS.Shared.Common.Enums.Files;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Builds the server URL of a stored image file. The file is served by the stream storage
/// endpoint (the same one AppConfig.GetFileUrl uses); the wanted size goes along as a query value.
/// </summary>
public static class ImageHelperSimple
{
    public static string GetImageUrl(string baseUrl, long fileId, ImageSize size)
    {
        return Url.Combine(baseUrl, $"StreamStorage/LoadFileActionResult?fileId={fileId}&imageSize={size}");
    }
}
