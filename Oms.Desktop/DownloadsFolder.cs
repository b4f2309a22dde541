/*
 * Resolves the Windows Downloads folder through the shell and hands out unused file paths inside
 * it. ReserveFile cleans a suggested name, then tries numbered variants until one exists neither
 * on disk nor in a process-wide set of names already handed out, adding it to that set under a
 * lock. Contains tells whether a path lies under the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Oms.Desktop;

public static class DownloadsFolder
{
    /// <summary>
    /// Paths already handed out are kept here so two callers cannot receive the same name before
    /// either file exists.
    /// </summary>
    private static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase);

    public static string Path
    {
        get
        {
            Guid id = new Guid("374DE290-123F-4565-9164-39C4925E467B");
            int result = SHGetKnownFolderPath(ref id, 0, 0, out nint pointer);
            // A nonzero HRESULT becomes an exception; the finally below frees the shell-allocated
            // string even if converting it fails.
            if (result != 0) Marshal.ThrowExceptionForHR(result);
            try { return Marshal.PtrToStringUni(pointer) ?? throw new IOException("Windows Downloads folder was not found."); }
            finally { Marshal.FreeCoTaskMem(pointer); }
        }
    }

    [DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath", CharSet = CharSet.Unicode)]
    private static extern int SHGetKnownFolderPath(ref Guid id, uint flags, nint token, out nint path);

    public static string ReserveFile(string suggested)
    {
        string folder = Path;
        Directory.CreateDirectory(folder);
        string safeName = System.IO.Path.GetFileName(suggested);
        // GetFileName drops any directory part; invalid characters become underscores, and a blank
        // result falls back to "download".
        foreach (char invalid in System.IO.Path.GetInvalidFileNameChars()) safeName = safeName.Replace(invalid, '_');
        if (string.IsNullOrWhiteSpace(safeName)) safeName = "download"; 
        string baseName = System.IO.Path.GetFileNameWithoutExtension(safeName), extension = System.IO.Path.GetExtension(safeName);
        lock (Reserved)
        {
            for (int index=0; ; index++)
            {
                // Index 0 tries the plain name and later indexes add a suffix, so a taken
                // "report.pdf" leads to "report (1).pdf".
                string candidate = System.IO.Path.Combine(folder, index == 0 ? safeName : $"{baseName} ({index}){extension}");
                if (File.Exists(candidate) || Directory.Exists(candidate) || Reserved.Contains(candidate)) continue;
                Reserved.Add(candidate); return candidate;
            }
        }
    }

    public static bool Contains(string file)
    {
        string full = System.IO.Path.GetFullPath(file), folder = Path.TrimEnd(System.IO.Path.DirectorySeparatorChar);
        // The separator is appended so that a sibling folder whose name merely starts the same way
        // does not match; the comparison ignores case, and the folder path itself is not counted
        // as inside.
        return full.StartsWith(folder + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }
}
