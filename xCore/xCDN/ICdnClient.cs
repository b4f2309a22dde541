/*
 * Downloads a CDN path either as raw bytes or as text.
 */
namespace xCore.xCDN
{
    public interface ICdnClient
    {
        byte[] DownloadBytes(string path);
        string DownloadString(string path);
    }
}
