/*
 * Finds the executable path for the requested Outlook client and returns null when nothing is
 * found. Classic Outlook is looked up first in the App Paths registry entry, in the 64-bit and
 * then the 32-bit view, and then in fixed Office16 folders under both Program Files roots. New
 * Outlook is looked for only in the per-user WindowsApps folder.
 */
namespace JALNOTIA.OutlookDraft.Core;

public class OutlookExecutableResolver
{
    /// <summary>
    /// Any value other than Classic, None included, takes the new-client path.
    /// </summary>
    public string Resolve(OutlookClient client) => client == OutlookClient.Classic ? ResolveClassic() : ResolveNew();

    private string ResolveClassic()
    {
        foreach (var path in LoadRegisteredOutlookLocations())
        {
            if (File.Exists(path)) return path;
        }

        var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        var programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        foreach (var root in new[] { programFiles, programFilesX86 })
        {
            var candidate = Path.Combine(root, "Microsoft Office", "root", "Office16", "OUTLOOK.EXE");
            if (File.Exists(candidate)) return candidate;
        }
        return null;
    }

    private string ResolveNew()
    {
        var candidate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "WindowsApps", "olk.exe");
        return File.Exists(candidate) ? candidate : null;
    }

    private IEnumerable<string> LoadRegisteredOutlookLocations()
    {
        // The iterator is lazy, so ResolveClassic stops opening registry views as soon as a
        // yielded path exists on disk.
        foreach (var view in new[] { Microsoft.Win32.RegistryView.Registry64, Microsoft.Win32.RegistryView.Registry32 })
        {
            using var localMachine = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, view);
            using var key = localMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE");
            // The key's default value holds the path. A missing key, or a value that is not a
            // string, is skipped.
            if (key?.GetValue(null) is string path && !string.IsNullOrWhiteSpace(path)) yield return path;
        }
    }
}
