namespace xCore.xGateway
{
    public class RequestSettings
    {
        public string xKey;

        public string xVersion;

        public string xSoftwareName;

        public string xSoftwareVersion;

        public RequestSettings(string key, string apiVersion, string softwareName, string softwareVersion)
        {
            xKey = key;
            xVersion = apiVersion;
            xSoftwareName = softwareName;
            xSoftwareVersion = softwareVersion;
        }

        /// <summary>
        /// The two-argument form fills the software name and version from
        /// solvodexCore.ApplicationProductName and ApplicationVersion, so callers only pass the key
        /// and API version.
        /// </summary>
        public RequestSettings(string key, string apiVersion)
            : this(key, apiVersion, solvodexCore.ApplicationProductName(), solvodexCore.ApplicationVersion())
        {
        }

        /// <summary>
        /// Leaves every field null, for callers that set fields one by one or build the object by
        /// deserialization.
        /// </summary>
        public RequestSettings()
        {
        }
    }
}
