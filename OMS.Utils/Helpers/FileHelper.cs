using System.Diagnostics;
using System.IO;

namespace OMS.Utils.Helpers;

/// <summary>
/// Files a screen saves and opens.
/// </summary>
public static partial class FileHelper
{
    /// <summary>
    /// The file to write to, made new or emptied; its folder is made when missing.
    /// </summary>
    public static FileStream GetDestinationFileStream(string filePath)
    {
        var folder = Path.GetDirectoryName(filePath);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }

        return new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
    }

    /// <summary>
    /// Opens the file with the program the system associates with its type.
    /// </summary>
    public static void OpenFileExternally(string filePath)
    {
        Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
    }
}
