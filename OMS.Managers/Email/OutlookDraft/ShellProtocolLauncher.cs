using System.Diagnostics;
using System.IO;
using JALNOTIA.OutlookDraft.Core;
using OMS.Shared.Common.Helpers;

namespace OMS.Managers.Email.OutlookDraft;

/// <summary>
///     Opens an OS-registered protocol URL, and tells whether a handler is actually registered.
/// </summary>
public class ShellProtocolLauncher : IProtocolLauncher
{
    private readonly LoggerFactory _loggerFactory;

    public ShellProtocolLauncher(LoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// The outcome is logged every time, so the log shows what the handoff decision was based on.
    /// </summary>
    public bool IsHandlerRegistered()
    {
        // Also require the helper exe named in the registration to still exist on disk: a stale
        // registration pointing at a missing file counts as not registered.
        var executable = ProtocolRegistration.GetRegisteredExecutable();
        // A null or blank registered path counts as not registered, without touching the disk.
        var fileExists = !string.IsNullOrWhiteSpace(executable) && File.Exists(executable);
        _loggerFactory.Logger.Info("bradero:// handler check: executable='{0}' exists={1}", executable ?? "<none>", fileExists);
        return fileExists;
    }

    public void Launch(string url)
    {
        var startInfo = new ProcessStartInfo(url)
        {
            // Let the shell route the name to whichever executable has it registered.
            UseShellExecute = true
        };

        // The Process handle, if any, is disposed at once; the helper keeps running, and the
        // client does not wait for it.
        using var _ = Process.Start(startInfo);
    }
}
