/*
 * Runs the remote draft flow for a protocol request. It posts the handoff code to the host, reads
 * the session value from the X-Valrabex response header, and sends that header on every later
 * call. It then deletes drafts older than a day, streams the new draft to a file named by its
 * token, opens it through OutlookDraftLauncher and finally acknowledges the token. Any failure
 * throws before the acknowledgement, so the server only hears about drafts that got through the
 * launch call.
 */
using System.Diagnostics;
using System.Net.Http.Json;

namespace JALNOTIA.OutlookDraft.Core;

public class OutlookDraftProtocolHandler
{
    private const string AuthHeaderName = "X-Valrabex";
    private const long MaximumDraftBytes = 52428800;
    private readonly OutlookDraftLauncher _draftLauncher = new OutlookDraftLauncher();

    public async Task HandleAsync(OutlookDraftProtocolRequest request)
    {
        using HttpClientHandler redirectlessHandler = new HttpClientHandler { AllowAutoRedirect = false };
        using HttpClient httpClient = new HttpClient(redirectlessHandler)
        {
            BaseAddress = request.Host,
            Timeout = TimeSpan.FromSeconds(60)
        };

        using HttpResponseMessage exchangeResponse = await httpClient.PostAsJsonAsync(
            "/global/auth/ExchangeHandoffCode",
            new ExchangeHandoffCodeRequest { Code = request.HandoffCode },
            OutlookDraftJsonContext.Default.ExchangeHandoffCodeRequest);
        exchangeResponse.EnsureSuccessStatusCode();

        if (!exchangeResponse.Headers.TryGetValues(AuthHeaderName, out IEnumerable<string> values))
            throw new InvalidOperationException("SquidERP did not return an authenticated helper session.");

        string helperCookie = values.FirstOrDefault();
        if (string.IsNullOrWhiteSpace(helperCookie))
            throw new InvalidOperationException("The authenticated helper session was empty.");

        // Adding the value to DefaultRequestHeaders makes both the download and the
        // acknowledgement carry the session.
        httpClient.DefaultRequestHeaders.Add(AuthHeaderName, helperCookie);
        CleanupOldDrafts();
        string path = await DownloadDraftAsync(httpClient, request.DraftToken);
        await _draftLauncher.LaunchAsync(request.Client, path);

        using HttpResponseMessage acknowledgement = await httpClient.PostAsync($"/global/Email/AcknowledgeOutlookDraft?token={request.DraftToken:D}", null);
        acknowledgement.EnsureSuccessStatusCode();
    }

    private async Task<string> DownloadDraftAsync(HttpClient httpClient, Guid token)
    {
        using HttpResponseMessage response = await httpClient.GetAsync(
            $"/global/Email/DownloadOutlookDraft?token={token:D}",
            HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();

        // ContentLength can be absent; the lifted comparison is then false, and the byte count in
        // the copy loop still enforces the cap.
        if (response.Content.Headers.ContentLength > MaximumDraftBytes)
            throw new InvalidOperationException("The prepared Outlook draft is larger than the allowed helper limit.");

        string directory = OutlookDraftPaths.EnsureDirectory();
        string path = Path.Combine(directory, $"{token:D}{OutlookDraftPaths.DraftExtension}");
        // Bytes go to a .download sibling first and move into place only when complete, so the
        // .eml path never holds a partial draft.
        string temporaryPath = path + ".download";

        try
        {
            await using Stream source = await response.Content.ReadAsStreamAsync();
            await using (FileStream destination = new FileStream(temporaryPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                byte[] buffer = new byte[81920];
                long total = 0;
                int read;
                while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    total += read;
                    // The total is checked before writing, so a chunk that pushes it past the cap
                    // is never written.
                    if (total > MaximumDraftBytes)
                        throw new InvalidOperationException("The prepared Outlook draft exceeded the allowed helper limit.");

                    await destination.WriteAsync(buffer, 0, read);
                }
            }

            // Overwriting replaces an earlier draft saved under the same token.
            File.Move(temporaryPath, path, true);
            return path;
        }
        catch
        {
            // On any failure, including the size limit, the partial temporary file is removed and
            // the original exception is rethrown.
            if (File.Exists(temporaryPath))
                File.Delete(temporaryPath);

            throw;
        }
    }

    private void CleanupOldDrafts()
    {
        string directory = OutlookDraftPaths.GetDirectory();
        if (!Directory.Exists(directory))
            return;

        DateTime threshold = DateTime.UtcNow.AddDays(-1);
        foreach (string file in Directory.EnumerateFiles(directory, "*" + OutlookDraftPaths.DraftExtension))
        {
            // Files written within the last 24 hours are kept. Older ones are deleted one at a
            // time, and a failed delete is only traced so the loop moves on.
            if (File.GetLastWriteTimeUtc(file) >= threshold)
                continue;

            try
            {
                File.Delete(file);
            }
            catch (Exception exception)
            {
                Trace.TraceWarning($"Could not remove stale Outlook draft '{file}': {exception.Message}");
            }
        }
    }
}
