/*
 * Checks a remote JSON manifest for a newer version of this assembly and, if the user agrees,
 * replaces the installed files. CheckAsync honours a stored seven-day deferral and compares
 * versions off the UI thread, then moves to the window's dispatcher to run OfferAsync. OfferAsync
 * either records a new deferral or downloads the package and checks its SHA-256. It then starts a
 * PowerShell script that waits for this process to exit, extracts the zip over the app folder and
 * relaunches the app, and finally shuts the app down.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;

namespace Oms.Desktop;

internal static class UpdateService
{
    private const string ManifestUrl = "https://updates.velora.example/update.json";
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(12) };
    /// <summary>
    /// Holds the deferral written when the user declines. It is read on every check.
    /// </summary>
    private static readonly string StatePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OmsDesktop", "update-state.json");

    internal static async Task CheckAsync(Window owner)
    {
        try
        {
            if (File.Exists(StatePath))
            {
                var state = JsonSerializer.Deserialize<State>(await File.ReadAllTextAsync(StatePath));
                // A DeferredUntil still in the future ends the check before any network request.
                if (state?.DeferredUntil is { } deferred && deferred > DateTime.UtcNow) return;
            }
            using var response = await Http.GetAsync(ManifestUrl, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            var body = await response.Content.ReadAsStringAsync();
            var manifest = JsonSerializer.Deserialize<Manifest>(body);
            if (manifest is null || !Version.TryParse(manifest.Version, out var latest)) return;
            var current = typeof(UpdateService).Assembly.GetName().Version;
            if (current is null || latest <= current) return;
            // InvokeAsync with an async lambda yields a task wrapping a task. The first await gets
            // the inner task and the second waits for OfferAsync to finish.
            await await owner.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    await OfferAsync(owner, manifest);
                }
                catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or IOException or InvalidOperationException or InvalidDataException)
                {
                    MessageBox.Show(owner, "The update could not be installed.\n\n" + ex.Message, "Velora OMS update", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            });
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or IOException)
        {
            // A failed update check must never block the user's work.
        }
    }

    private static async Task OfferAsync(Window owner, Manifest manifest)
    {
        const string message = "A new Velora OMS version {0} is available.\n\nUpdate now?\nChoose No to be reminded next week.";
        if (MessageBox.Show(owner, string.Format(message, manifest.Version), "Velora OMS update", MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StatePath)!);
            await File.WriteAllTextAsync(StatePath, JsonSerializer.Serialize(new State(DateTime.UtcNow.AddDays(7))));
            return;
        }
        if (!Uri.TryCreate(manifest.PackageUrl, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps)
            throw new InvalidOperationException("The update package URL is not secure.");
        // A SHA-256 digest is 32 bytes, which is 64 hex characters.
        if (string.IsNullOrWhiteSpace(manifest.Sha256) || manifest.Sha256.Length != 64)
            throw new InvalidOperationException("The update checksum is missing.");
        // Each version gets its own temp folder, so packages for different versions never share a
        // file.
        var updateFolder = Path.Combine(Path.GetTempPath(), "VeloraOmsUpdate", manifest.Version);
        Directory.CreateDirectory(updateFolder);
        var zip = Path.Combine(updateFolder, "Velora-OMS-update.zip");
        await using (var input = await Http.GetStreamAsync(uri))
        await using (var output = File.Create(zip)) await input.CopyToAsync(output);
        await using (var stream = File.OpenRead(zip))
            if (!Convert.ToHexString(await SHA256.HashDataAsync(stream)).Equals(manifest.Sha256, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("The update checksum did not match.");
        var executable = Environment.ProcessPath ?? throw new InvalidOperationException("OMS executable path could not be determined.");
        var target = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        var script = Path.Combine(updateFolder, "apply-update.ps1");
        // The script blocks on this process ID so the app's files are only overwritten after
        // Shutdown lets it exit. Paths sit inside single-quoted PowerShell literals, escaped by
        // Sq.
        var command = $"$p=Get-Process -Id {Environment.ProcessId} -ErrorAction SilentlyContinue; if($p){{$p.WaitForExit()}}; Expand-Archive -LiteralPath '{Sq(zip)}' -DestinationPath '{Sq(target)}' -Force; Start-Process -FilePath '{Sq(executable)}'";
        await File.WriteAllTextAsync(script, command);
        Process.Start(new ProcessStartInfo("powershell.exe") { UseShellExecute = false, CreateNoWindow = true, ArgumentList = { "-NoProfile", "-ExecutionPolicy", "Bypass", "-File", script } });
        System.Windows.Application.Current.Shutdown(0);
    }

    /// <summary>
    /// Doubles each single quote, the escape PowerShell uses inside single-quoted strings. For
    /// example, O'Brien becomes O''Brien.
    /// </summary>
    internal static string Sq(string value) => value.Replace("'", "''");

    private sealed record Manifest(string Product, string Version, string ReleaseDate, bool Mandatory, string PackageUrl, string Sha256);
    private sealed record State(DateTime DeferredUntil);
}
