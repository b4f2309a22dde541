/*
 * Reads a command line that asks to open an already downloaded draft. It returns false when the
 * open flag is absent, and throws when the flag is present but the client or file argument cannot
 * be used. The file must resolve inside the draft root, have the draft extension and already
 * exist.
 */
namespace JALNOTIA.OutlookDraft.Core;

public class LocalOutlookDraftRequest
{
    private const string OpenFlag = "--open-local-outlook-draft";

    public OutlookClient Client { get; private set; }
    public string DraftPath { get; private set; } = string.Empty;

    public static bool TryParse(string[] args, out LocalOutlookDraftRequest request)
    {
        request = null;
        if (args == null || !args.Any(arg => arg.Equals(OpenFlag, StringComparison.OrdinalIgnoreCase)))
            return false;

        // A missing argument gives null here, so Enum.TryParse fails or the whitespace check
        // trips, and the request is rejected.
        string clientValue = GetValue(args, "--client=");
        string filePath = GetValue(args, "--file=");
        if (!Enum.TryParse(clientValue, true, out OutlookClient client) || client == OutlookClient.None || string.IsNullOrWhiteSpace(filePath))
            throw new InvalidOperationException("The local Outlook draft request is invalid.");

        // GetFullPath collapses relative segments such as .. before the prefix check, so a path
        // that climbs out of the root no longer starts with it.
        string fullPath = Path.GetFullPath(filePath);
        string root = OutlookDraftPaths.GetAllowedRoot();
        if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) ||
            !Path.GetExtension(fullPath).Equals(OutlookDraftPaths.DraftExtension, StringComparison.OrdinalIgnoreCase) ||
            !File.Exists(fullPath))
        {
            throw new InvalidOperationException("The local Outlook draft file is missing or is outside the trusted draft directory.");
        }

        request = new LocalOutlookDraftRequest { Client = client, DraftPath = fullPath };
        return true;
    }

    private static string GetValue(string[] args, string prefix)
    {
        return args.FirstOrDefault(arg => arg.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))?.Substring(prefix.Length);
    }
}
