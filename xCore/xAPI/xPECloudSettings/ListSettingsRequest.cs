/*
 * Request for listing settings; unlike the other requests, xSoftwareName is a plain field with no
 * underscore or slash stripping.
 */
namespace xCore.xAPI.xPECloudSettings
{
    public class ListSettingsRequest : IApiRequest
    {
        public string xKey;
        public string xSoftwareName;
        public string xSoftwareVersion;

        public ListSettingsRequest()
        {
            xKey = "";
            xSoftwareName = "";
            xSoftwareVersion = "";
        }
    }
}
