/*
 * Manages a per-user URL protocol handler for the bradero scheme under HKCU Software\Classes.
 * EnsureRegistered points the open command at the current process's executable, with the URL as
 * its quoted argument. GetRegisteredExecutable reads that path back, and Unregister deletes the
 * whole key tree. Each method logs failures as trace warnings instead of throwing.
 */
using System.Diagnostics;
using Microsoft.Win32;

namespace JALNOTIA.OutlookDraft.Core;

public static class ProtocolRegistration
{
    public const string SchemeName = "bradero";

    public static void EnsureRegistered()
    {
        try
        {
            var executable = Process.GetCurrentProcess().MainModule?.FileName;
            if (string.IsNullOrWhiteSpace(executable)) return;

            using var key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\bradero");
            key.SetValue(null, "URL:BradeRo Protocol");
            // The empty "URL Protocol" value is what marks this key as a URL scheme to the Windows
            // shell.
            key.SetValue("URL Protocol", string.Empty);

            using var icon = key.CreateSubKey("DefaultIcon");
            icon.SetValue(null, $"\"{executable}\",0");

            using var command = key.CreateSubKey(@"shell\open\command");
            // The shell replaces %1 with the full URL, which then arrives as the single argument
            // that TryParse expects.
            command.SetValue(null, $"\"{executable}\" \"%1\"");
        }
        catch (Exception ex)
        {
            Trace.TraceWarning("Failed to register bradero:// scheme: " + ex.Message);
        }
    }

    public static string GetRegisteredExecutable()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(@"Software\Classes\bradero\shell\open\command");
            if (key?.GetValue(null) is not string command || string.IsNullOrWhiteSpace(command)) return null;
            // The search starts at index 1 to skip the opening quote. For "\"C:\app.exe\" \"%1\""
            // the substring between the first two quotes is C:\app.exe. An unquoted command
            // returns null.
            var end = command.IndexOf('"', 1);
            return command.StartsWith('"') && end > 1 ? command.Substring(1, end - 1) : null;
        }
        catch (Exception ex)
        {
            Trace.TraceWarning("Failed to read the registered bradero:// handler: " + ex.Message);
            return null;
        }
    }

    public static void Unregister()
    {
        try
        {
            // A missing key is not an error, so repeated calls are harmless.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\bradero", throwOnMissingSubKey: false);
        }
        catch (Exception ex)
        {
            Trace.TraceWarning("Failed to unregister bradero:// scheme: " + ex.Message);
        }
    }
}
