using System.IO;

namespace OMS.Reports.Client.Services;

/// <summary>
/// A file the server built for an export.
/// </summary>
public class ExportedFile
{
    private readonly Stream _content;

    public ExportedFile(Stream content)
    {
        _content = content;
    }

    /// <summary>
    /// The file's content, from its start.
    /// </summary>
    public Stream OpenReadStream()
    {
        if (_content.CanSeek)
        {
            _content.Seek(0, SeekOrigin.Begin);
        }

        return _content;
    }
}
