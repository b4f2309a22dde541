/*
 * Event data for NewVersionAvailable: the URI of the latest version as returned by the version
 * service, and whether the client was found to be current.
 */
using System;

namespace OMS.Core.Providers.CheckLastVersion.Models
{
    public class LastVersionAlertEventArgs : EventArgs
    {
        public LastVersionAlertEventArgs(string lastVersionUri, bool isLastVersion)
        {
            LastVersionUri = lastVersionUri;
            IsLastVersion = isLastVersion;
        }

        public string LastVersionUri { get; }

        public bool IsLastVersion { get; }
    }
}
