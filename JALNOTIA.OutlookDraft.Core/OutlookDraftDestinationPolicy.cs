/*
 * Decides whether a host value names an allowed server and reduces it to its origin. It accepts
 * loopback HTTP or HTTPS addresses, and HTTPS DNS names on the default port that end in a
 * configured suffix.
 */
namespace JALNOTIA.OutlookDraft.Core;

public class OutlookDraftDestinationPolicy
{
    private readonly string[] _allowedDomainSuffixes;

    public OutlookDraftDestinationPolicy(IEnumerable<string> allowedDomainSuffixes)
    {
        // Blank entries are dropped and each suffix gets a leading dot, so example.com becomes
        // .example.com and matches only whole labels.
        _allowedDomainSuffixes = (allowedDomainSuffixes ?? Enumerable.Empty<string>())
            .Where(suffix => !string.IsNullOrWhiteSpace(suffix))
            .Select(suffix => suffix.Trim())
            .Select(suffix => suffix.StartsWith(".", StringComparison.Ordinal) ? suffix : "." + suffix)
            .ToArray();
    }

    public bool IsUnconfigured => _allowedDomainSuffixes.Length == 0;

    public bool TryParse(string value, out Uri destination)
    {
        destination = null;
        if (!Uri.TryCreate(value, UriKind.Absolute, out Uri uri))
            return false;

        // Only a bare origin passes: credentials, a query, a fragment or any path other than /
        // reject the value.
        if (!string.IsNullOrEmpty(uri.UserInfo) || !string.IsNullOrEmpty(uri.Query) ||
            !string.IsNullOrEmpty(uri.Fragment) || uri.AbsolutePath != "/")
        {
            return false;
        }

        if (!IsDevelopmentLoopback(uri) && !IsControlledDomain(uri))
            return false;

        destination = new Uri(uri.GetLeftPart(UriPartial.Authority));
        return true;
    }

    private bool IsDevelopmentLoopback(Uri uri)
    {
        return uri.IsLoopback && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
    }

    private bool IsControlledDomain(Uri uri)
    {
        // The match ignores case and needs at least one character before the suffix, so
        // a.example.com passes for .example.com.
        return uri.Scheme == Uri.UriSchemeHttps &&
               uri.IsDefaultPort &&
               uri.HostNameType == UriHostNameType.Dns &&
               _allowedDomainSuffixes.Any(suffix => uri.Host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) && uri.Host.Length > suffix.Length);
    }
}
