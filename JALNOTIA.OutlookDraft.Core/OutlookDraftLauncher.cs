/*
 * Opens a downloaded draft file in the chosen Outlook client. LaunchAsync resolves the executable
 * first. For Classic Outlook it makes sure an OUTLOOK process has a main window, starting one and
 * polling for up to 45 seconds when needed. Classic gets /eml before the path, while New Outlook
 * receives only the path. All process checks go through one helper that enumerates OUTLOOK
 * processes and disposes each of them afterwards.
 */
using System.Diagnostics;

namespace JALNOTIA.OutlookDraft.Core;

public class OutlookDraftLauncher
{
    private readonly OutlookExecutableResolver _executableResolver = new OutlookExecutableResolver();

    public async Task LaunchAsync(OutlookClient client, string draftPath)
    {
        string executable = _executableResolver.Resolve(client);
        if (string.IsNullOrWhiteSpace(executable))
        {
            throw new InvalidOperationException(client == OutlookClient.Classic
                ? "Classic Outlook (outlook.exe) is not installed for this Windows user."
                : "New Outlook (olk.exe) is not installed or its app execution alias is disabled.");
        }

        // Because of this wait, the /eml launch below only happens once an OUTLOOK process shows a
        // main window.
        if (client == OutlookClient.Classic)
            await EnsureClassicOutlookIsReadyAsync(executable);

        ProcessStartInfo startInfo = new ProcessStartInfo(executable)
        {
            UseShellExecute = true
        };

        if (client == OutlookClient.Classic)
            startInfo.ArgumentList.Add("/eml");

        startInfo.ArgumentList.Add(draftPath);

        using Process process = Process.Start(startInfo);
        // A null result is treated as failure, and the exception stops the caller before it
        // acknowledges the draft.
        if (process == null)
            throw new InvalidOperationException("Windows could not start the selected Outlook application.");
    }

    private async Task EnsureClassicOutlookIsReadyAsync(string executable)
    {
        if (IsClassicOutlookReady())
            return;

        // A process that is running but has no window is only waited on, so a second instance is
        // not started.
        if (!IsClassicOutlookRunning())
        {
            using Process starter = Process.Start(new ProcessStartInfo(executable) { UseShellExecute = true });
            if (starter == null)
                throw new InvalidOperationException("Windows could not start Classic Outlook.");
        }

        DateTime deadline = DateTime.UtcNow.AddSeconds(45);
        // Polling every 250 ms gives roughly 180 checks before the deadline, after which the
        // method throws.
        while (DateTime.UtcNow < deadline)
        {
            if (IsClassicOutlookReady())
            {
                await Task.Delay(500);
                return;
            }

            await Task.Delay(250);
        }

        throw new InvalidOperationException("Classic Outlook is still starting. Finish its first-run setup, then try opening the draft again.");
    }

    private bool IsClassicOutlookReady()
    {
        // A nonzero MainWindowHandle is the readiness signal, so a process without a window counts
        // as running but not ready.
        return AnyClassicOutlookProcess(process => !process.HasExited && process.MainWindowHandle != IntPtr.Zero);
    }

    private bool IsClassicOutlookRunning()
    {
        return AnyClassicOutlookProcess(process => !process.HasExited);
    }

    private bool AnyClassicOutlookProcess(Func<Process, bool> predicate)
    {
        Process[] processes = Process.GetProcessesByName("OUTLOOK");
        try
        {
            foreach (Process process in processes)
            {
                if (predicate(process))
                    return true;
            }

            return false;
        }
        finally
        {
            // Every process object from GetProcessesByName is disposed, including after an early
            // return or a predicate that throws.
            foreach (Process process in processes)
                process.Dispose();
        }
    }
}
