/*
 * Stores the workspace's view and sync preferences as JSON. Load falls back to defaults on any
 * failure, and Save writes through a temporary file.
 */
using System.IO;
using System.Text.Json;

namespace Oms.Desktop;

public sealed record WorkspaceUiSettings
{
    public string NavigationMode { get; init; } = "Show";
    public string PreviewZoom { get; init; } = "Fit height";
    public bool ShowPageList { get; init; } = true;
    public bool ShowPrintSettings { get; init; }
    public bool BackgroundSyncEnabled { get; init; } = true;

    public static WorkspaceUiSettings Load(string path)
    {
        try
        {
            if (!File.Exists(path))
            {
                return new WorkspaceUiSettings();
            }
            // Deserialization uses the property initializers, so a key missing from the file keeps
            // its default. A file holding JSON null also yields defaults.
            return JsonSerializer.Deserialize<WorkspaceUiSettings>(File.ReadAllText(path)) ?? new WorkspaceUiSettings();
        }
        catch
        {
            return new WorkspaceUiSettings();
        }
    }

    public void Save(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // The GUID suffix keeps the temporary file unique and in the same folder as the target, so
        // the move replaces the target in one step.
        var temporaryPath = $"{path}.{Guid.NewGuid():N}.tmp";
        try
        {
            File.WriteAllText(temporaryPath, JsonSerializer.Serialize(this));
            File.Move(temporaryPath, path, overwrite: true);
        }
        finally
        {
            // If writing or moving failed, this removes the leftover temporary file. After a
            // successful move the file no longer exists.
            if (File.Exists(temporaryPath))
            {
                File.Delete(temporaryPath);
            }
        }
    }
}
