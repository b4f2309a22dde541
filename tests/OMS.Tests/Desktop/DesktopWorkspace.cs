using Oms.Infrastructure;

namespace OMS.Tests.Desktop;

/// <summary>A fresh Oms.Desktop data folder (the one <c>--data-dir</c> picks) in the temp folder.</summary>
internal sealed class DesktopWorkspace : IDisposable
{
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "oms-desktop-tests", Guid.NewGuid().ToString("N"));
    public OmsDatabase Database { get; }

    public DesktopWorkspace() => Database = new OmsDatabase(Path.Combine(Folder, "oms.db"));

    public string File(string name) => Path.Combine(Folder, name);

    public void Dispose()
    {
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
