/*
 * File-system helpers that open, delete, read, create, pick and size-check files. Most catch their
 * own exceptions and report failure as null or false instead of throwing. SafeCreateFile calls
 * SafeReadFileDelete before rewriting a file.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace OMS.Utils.Helpers;

public static class FileHelperEx
{
    public static void OpenFile(string filePath)
    {
        // A missing file is silently ignored.
        if (!File.Exists(filePath))
        {
            return;
        }

        try
        {
            // Explorer is given the backslash form of the path, so a path written with forward
            // slashes still opens.
            var fileMain = filePath.Replace("/", "\\");
            // Explorer opens the file with the application associated with its type.
            Process.Start("explorer", fileMain);
        }
        catch (Win32Exception)
        {
            new Process
            {
                // When explorer cannot be started, the shell's "Open with" dialog is shown for the
                // file. That dialog receives the path as passed in, not the slash-converted form.
                EnableRaisingEvents = false
                , StartInfo =
                {
                    FileName = "rundll32.exe"
                    , Arguments = "shell32,OpenAs_RunDLL " + filePath
                }
            }.Start();
        }
    }

    /// <summary>
    /// Missing files and any delete failure, such as a locked file, are ignored.
    /// </summary>
    public static void SafeFileDelete(string file)
    {
        try
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Returns the file's text, or null when it is missing or cannot be read; the file itself is
    /// left in place.
    /// </summary>
    public static string? SafeReadFileDelete(string file)
    {
        try
        {
            if (File.Exists(file))
            {
                return File.ReadAllText(file);
            }
        }
        catch
        {
            // ignored
        }

        return null;
    }

    public static bool SafeCreateFile(string file, string content)
    {
        try
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }

            if (File.Exists(file))
            {
                SafeReadFileDelete(file);
            }

            // FileMode.Create truncates an existing file, so the old content is replaced.
            using var fs = File.Open(file, FileMode.Create);
            using var sw = new StreamWriter(fs);
            // WriteLine adds a line break after the content.
            sw.WriteLine(content);
        }
        catch
        {
            // Any exception from opening or writing is reported as false.
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null or empty filter shows all files; null is returned when the dialog is not confirmed
    /// with OK.
    /// </summary>
    public static string? SelectFile(string filter = null)
    {
        if (string.IsNullOrEmpty(filter))
        {
            filter = "All files (*.*)|*.*";
        }

        var dlg = new OpenFileDialog { Filter = filter };
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            return dlg.FileName;
        }

        return null;
    }

    /// <summary>
    /// Sums the sizes of the files that exist and skips missing ones. For example, 40 MB + 50 MB
    /// against a 100 MB limit gives true. An empty list totals 0.
    /// </summary>
    public static bool CheckFilesSize(long maxValue, params string[] files)
    {
        long size = 0;
        foreach (var file in files)
        {
            if (File.Exists(file))
            {
                var fi = new FileInfo(file);
                size += fi.Length;
            }
        }

        return size <= maxValue;
    }
}
