/*
 * Turns a single command-line argument into a validated Outlook draft request. The argument must
 * be an absolute URI whose scheme is the registered protocol scheme and whose host is
 * "outlook-draft", and its query must carry the v, host, code, token and client values. A URI of
 * the wrong shape returns false, while a matching URI with a missing or malformed value throws.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace JALNOTIA.OutlookDraft.Core;

public enum OutlookClient
{
    None,
    [Description("Classic Outlook")]
    Classic,
    [Description("New Outlook")]
    New
}

public class OutlookDraftProtocolRequest
{
    public const string SupportedVersion = "1";
    public const string RequestHost = "outlook-draft";

    public Uri Host { get; private set; }
    public string HandoffCode { get; private set; } = string.Empty;
    public Guid DraftToken { get; private set; }
    public OutlookClient Client { get; private set; }

    public static bool TryParse(string[] args, OutlookDraftDestinationPolicy destinationPolicy, out OutlookDraftProtocolRequest request)
    {
        // request stays null on every false return.
        request = null;
        if (destinationPolicy == null) throw new ArgumentNullException(nameof(destinationPolicy));
        // Exactly one argument is accepted; zero or several arguments return false rather than
        // throwing.
        if (args == null || args.Length != 1 || !Uri.TryCreate(args[0], UriKind.Absolute, out var uri)) return false;
        if (!uri.Scheme.Equals(ProtocolRegistration.SchemeName, StringComparison.OrdinalIgnoreCase) || !uri.Host.Equals(RequestHost, StringComparison.OrdinalIgnoreCase)) return false;

        var values = ParseQuery(uri.Query);
        // Once scheme and host match, any bad value is an error: v must equal "1" exactly, the
        // host must pass the destination policy, token must parse as a Guid, and client parses
        // case-insensitively, so "classic" works but "None" is rejected.
        if (!values.TryGetValue("v", out var version) || version != SupportedVersion ||
            !values.TryGetValue("host", out var rawHost) || !destinationPolicy.TryParse(rawHost, out var host) ||
            !values.TryGetValue("code", out var code) || string.IsNullOrWhiteSpace(code) ||
            !values.TryGetValue("token", out var token) || !Guid.TryParse(token, out var draftToken) ||
            !values.TryGetValue("client", out var client) || !Enum.TryParse(client, true, out OutlookClient outlookClient) || outlookClient == OutlookClient.None)
        {
            throw new InvalidOperationException("The Outlook draft request is invalid or unsupported.");
        }

        request = new() { Host = host, HandoffCode = code, DraftToken = draftToken, Client = outlookClient };
        return true;
    }

    private static Dictionary<string, string> ParseQuery(string query)
    {
        // Keys compare case-insensitively, so "V=1" satisfies the "v" lookup, and a repeated key
        // keeps its last value.
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            // Splitting only at the first '=' keeps later ones in the value, so "code=a=b" gives
            // "a=b". A pair with no '=' is dropped.
            var parts = pair.Split('=', 2);
            if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
        }
        return values;
    }
}
