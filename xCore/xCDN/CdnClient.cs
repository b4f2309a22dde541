/*
 * Downloads content from a gateway host by turning a path into a full URL with modGateway.Url and
 * passing it to xWeb with the user agent, timeout, cache control and alternate IP settings from
 * CdnOptions.
 */
using xCore.xGateway;

namespace xCore.xCDN
{
    public class CdnClient : ICdnClient
    {
        private readonly eHost Host;
        private readonly CdnOptions Options;

        public CdnClient(eHost host, CdnOptions options)
        {
            Host = host;
            // A null options object falls back to the defaults.
            Options = options ?? new CdnOptions();
        }

        public byte[] DownloadBytes(string path)
        {
            // No accept-encoding is sent on byte downloads (this xWeb sets none).
            return xWeb.DownloadData(address: modGateway.Url(Host, path), userAgent: Options.UserAgent, timeout: Options.Timeout, cacheControl: Options.CacheControl, alternateIP: Options.AlternateIP, useAlternateIP: Options.UseAlternateIP);
        }

        public string DownloadString(string path)
        {
            return xWeb.DownloadString(address: modGateway.Url(Host, path), userAgent: Options.UserAgent, timeout: Options.Timeout, cacheControl: Options.CacheControl, alternateIP: Options.AlternateIP, useAlternateIP: Options.UseAlternateIP);
        }
    }
}
