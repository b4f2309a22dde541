/*
 * Carries the key, names and version for a load call. User, client and software names lose
 * underscores and slashes when set and again when read.
 */
using System;

namespace xCore.xAPI.xPECloudSettings
{
    public class LoadSettingsRequest: IApiRequest
    {
        public string xKey;
        private string SoftwareNameValue;
        private string ClientNameValue;
        private string UserNameValue;
        public string xSoftwareVersion;

        public LoadSettingsRequest()
        {
            // All fields start as empty strings, never null.
            SoftwareNameValue = "";
            ClientNameValue = "";
            UserNameValue = "";
            xKey = "";
            xSoftwareVersion = "";
        }

        /// <summary>
        /// Example: "my_app/2" becomes "myapp2"; null passes through as null.
        /// </summary>
        public string xUserName { get => UserNameValue?.Replace("_", "").Replace("/", ""); set => UserNameValue = value?.Replace("_", "").Replace("/", ""); }
        public string xClientName { get => ClientNameValue?.Replace("_", "").Replace("/", ""); set => ClientNameValue = value?.Replace("_", "").Replace("/", ""); }
        public string xSoftwareName { get => SoftwareNameValue?.Replace("_", "").Replace("/", ""); set => SoftwareNameValue = value?.Replace("_", "").Replace("/", ""); }
    }
}
