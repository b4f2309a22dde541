using System;
using System.IO;

namespace Oms.Desktop;

/// <summary>
/// Validates downloaded files by their content rather than their filename or URL extension,
/// so corrupted transfers and HTML error pages are rejected.
/// </summary>
internal static class PdfDownloadFile
{
    /// <summary>Accepts files whose first kilobyte contains a PDF header.</summary>
    internal static bool IsPdf(string path)
    {
        try
        {
            using var stream=new FileStream(path,FileMode.Open,
                FileAccess.Read,FileShare.Read);
            var buffer = new byte[1_024];
            var read = stream.Read(buffer);

            // The marker may sit anywhere in the first 1,024 bytes, not only at offset zero. An
            // empty file reads nothing and is rejected.
            return System.Text.Encoding.ASCII.GetString(buffer,0,read)
                .Contains("%PDF-",StringComparison.Ordinal);
        }
        catch(IOException)
        {
            // A missing or locked file counts as not a PDF.
            return false;
        }
    }
}
