/*
 * Picks a free path in the user's Downloads folder, creating the folder if needed, for a file
 * fetched from a URL: the name comes from the URL's last path segment, invalid file-name
 * characters become underscores, and a name already in use gets a counter.
 */
using System.IO;
using OMS.Utils.Helpers;

namespace OMS.Helpers;

public class GetDownloadFilePathByUrlHelper : IGetDownloadFilePathByUrlHelper
{
    public string GetFilePath(string downloadUrl)
    {
        var defaultPath = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Downloads");

        if (!Directory.Exists(defaultPath))
        {
            Directory.CreateDirectory(defaultPath);
        }

        var fileName = GetFileName(downloadUrl);
        var saveFilePath = Path.Combine(defaultPath, fileName);

        if (File.Exists(saveFilePath))
        {
            saveFilePath = GetNextFileName(saveFilePath);
        }

        return saveFilePath;
    }

    public static string GetFileName(string downloadUrl)
    {
        string name;

        if (Uri.TryCreate(downloadUrl, UriKind.Absolute, out var uri))
        {
            // The last segment is unescaped, so a%20b.pdf becomes "a b.pdf"; the query and
            // fragment are not part of Segments.
            name = Uri.UnescapeDataString(uri.Segments.LastOrDefault() ?? string.Empty).Trim('/');
        }
        else
        {
            // Non-absolute text: drop the query and fragment, then take the last non-empty
            // slash-separated part; an empty result, as from null input, becomes "download" below.
            name = downloadUrl?.Split('?', '#')[0]
                .Split('/', StringSplitOptions.RemoveEmptyEntries)
                .LastOrDefault() ?? string.Empty;
        }

        var invalid = Path.GetInvalidFileNameChars();
        name = new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();

        return string.IsNullOrEmpty(name) ? "download" : name;
    }

    private string GetNextFileName(string saveFilePath)
    {
        var extension = Path.GetExtension(saveFilePath);
        var basePath = saveFilePath.Substring(0, saveFilePath.Length - extension.Length);
        var count = 0;

        while (File.Exists(saveFilePath))
        {
            // For example, report.pdf becomes report(1).pdf, then report(2).pdf, until no file
            // with that name exists.
            saveFilePath = $"{basePath}({++count}){extension}";
        }

        return saveFilePath;
    }
}
