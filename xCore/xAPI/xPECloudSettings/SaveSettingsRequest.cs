/*
 * Carries the key, names, version and settings for a save call. User, client and software names
 * have underscores and slashes removed on set and on get.
 */
using System;

namespace xCore.xAPI.xPECloudSettings
{
    public class SaveSettingsRequest : IApiRequest
    {
        public string xKey;
        private string SoftwareNameValue;
        private string ClientNameValue;
        private string UserNameValue;
        public string xSoftwareVersion;
        public solvodexDictionary xSettings;

        public SaveSettingsRequest()
        {
            SoftwareNameValue = "";
            ClientNameValue = "";
            UserNameValue = "";
            xKey = "";            
            xSoftwareVersion = "";
            // xSettings starts as an empty dictionary, so callers can add entries without creating
            // one.
            xSettings = new solvodexDictionary();
        }

        /// <summary>
        /// For instance, "a_b/c" is stored and returned as "abc"; null is kept as null.
        /// </summary>
        public string xUserName { get => UserNameValue?.Replace("_", "").Replace("/", ""); set => UserNameValue = value?.Replace("_", "").Replace("/", ""); }
        public string xClientName { get => ClientNameValue?.Replace("_", "").Replace("/", ""); set => ClientNameValue = value?.Replace("_", "").Replace("/", ""); }
        public string xSoftwareName { get => SoftwareNameValue?.Replace("_", "").Replace("/", ""); set => SoftwareNameValue = value?.Replace("_", "").Replace("/", ""); }
    }
}
