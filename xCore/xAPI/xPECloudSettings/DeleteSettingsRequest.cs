/*
 * Carries the key, names, version and settings for a delete call. User, client and software names
 * have underscores and slashes stripped both when set and when read.
 */
using System;

namespace xCore.xAPI.xPECloudSettings
{
    public class DeleteSettingsRequest : IApiRequest
    {
        public string xKey;
        private string SoftwareNameValue;
        private string ClientNameValue;
        private string UserNameValue;
        public string xSoftwareVersion;
        public solvodexDictionary xSettings;

        public DeleteSettingsRequest()
        {
            // Fields start as empty strings and an empty dictionary rather than null.
            SoftwareNameValue = "";
            ClientNameValue = "";
            UserNameValue = "";
            xKey = "";
            xSoftwareVersion = "";
            xSettings = new solvodexDictionary();
        }

        /// <summary>
        /// Setting "ab_c/d" stores and returns "abcd"; null stays null.
        /// </summary>
        public string xUserName { get => UserNameValue?.Replace("_", "").Replace("/", ""); set => UserNameValue = value?.Replace("_", "").Replace("/", ""); }
        public string xClientName { get => ClientNameValue?.Replace("_", "").Replace("/", ""); set => ClientNameValue = value?.Replace("_", "").Replace("/", ""); }
        public string xSoftwareName { get => SoftwareNameValue?.Replace("_", "").Replace("/", ""); set => SoftwareNameValue = value?.Replace("_", "").Replace("/", ""); }
    }
}
