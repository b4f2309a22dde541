/*
 * Extracts text from one PDF page by rendering it through PdfEngine, encoding it as a temporary
 * PNG, and running LocalOcr.ps1 from the application folder under Windows PowerShell, returning
 * the script's standard output. A missing script, a timeout, a non-zero exit code or one of the
 * caught exceptions gives an empty string. The finally block deletes the temporary image in every
 * case.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Oms.Desktop;

internal static class LocalPdfOcr
{
    internal static string Read(PdfEngine pdf, int page)
    {
        var script = Path.Combine(AppContext.BaseDirectory, "LocalOcr.ps1");
        if (!File.Exists(script))
        {
            return "";
        }
        var image = Path.Combine(Path.GetTempPath(), "oms-ocr-" + Guid.NewGuid().ToString("N") + ".png");
        try
        {
            File.WriteAllBytes(image, PdfEngine.Png(pdf.Render(page, 144, null, 0)));
            var powershell = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32", "WindowsPowerShell", "v1.0", "powershell.exe");
            var psi = new ProcessStartInfo(powershell)
            {
                UseShellExecute = false, CreateNoWindow = true,
                RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // ArgumentList passes each item as its own argument, so script and image paths
            // containing spaces reach PowerShell intact.
            foreach (var value in new[] { "-NoProfile", "-NonInteractive", "-ExecutionPolicy", "Bypass", "-File", script, "-ImagePath", image })
            {
                psi.ArgumentList.Add(value);
            }
            using var process = Process.Start(psi)!;
            // Both streams are drained asynchronously before waiting; otherwise a full output or
            // error pipe could stall the script until the 30-second timeout.
            var output = process.StandardOutput.ReadToEndAsync();
            _ = process.StandardError.ReadToEndAsync();
            if (!process.WaitForExit(30000))
            {
                // Kill(true) also ends any child processes the script started.
                process.Kill(true); return "";
            }
            return process.ExitCode == 0 ? output.GetAwaiter().GetResult() : "";
        }
        catch (Exception ex) when (ex is IOException or System.ComponentModel.Win32Exception or InvalidOperationException)
        {
            return "";
        }
        finally
        {
            try { File.Delete(image); } catch (IOException) { }
        }
    }
}
