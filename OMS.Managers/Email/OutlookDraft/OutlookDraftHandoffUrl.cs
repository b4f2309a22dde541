using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Managers.Email.OutlookDraft;

/// <summary>
///     Builds the bradero://outlook-draft?... link for the Outlook mode. 'v' marks the version of the
///     link's shape.
/// </summary>
public static class OutlookDraftHandoffUrl
{
    private const string Scheme = "bradero://outlook-draft";

    private const string Version = "1";

    /// <param name="host">
    ///     The active OMS web server base URL (IAppConfig.BaseWebPortalUrl). Only its scheme + authority
    ///     (protocol + domain) is sent.
    /// </param>
    public static string Build(string host, OutlookClient client, string code, Guid token)
    {
        // Blank host or code is rejected before parsing so that each case gets its own message.
        if (string.IsNullOrWhiteSpace(host))
        {
            throw new ArgumentException(Resources.Dictionary.v_outlookDraftHostRequired, nameof(host));
        }

        if (string.IsNullOrWhiteSpace(code))
        {
            throw new ArgumentException(Resources.Dictionary.v_outlookDraftCodeRequired, nameof(code));
        }

        // A relative or malformed host such as "oms.local" fails here, because the origin needs a
        // scheme.
        if (!Uri.TryCreate(host, UriKind.Absolute, out var parsedHost))
        {
            throw new ArgumentException(string.Format(Resources.Dictionary.v_outlookDraftHostNotAbsolute, host), nameof(host));
        }

        // Keep only the origin (scheme://host[:port]).
        var hostOrigin = parsedHost.Scheme + "://" + parsedHost.Authority;

        var pairs = new Dictionary<string, string>
        {
            { "v", Version },
            { "client", client.ToString() },
            { "host", hostOrigin },
            { "code", code },
            { "token", token.ToString() }
        };

        // Escape each side so no value can corrupt the link.
        var queryString = string.Join("&", pairs.Select(pair =>
            Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value)));

        // The scheme and path are used unescaped; only the query values are escaped.
        return Scheme + "?" + queryString;
    }
}
