/*
 * Sender mailbox connection states, labeled by Description attributes.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SenderMailboxStatus
    {
        /// <summary>
        /// None is 0 and has no Description; the four labeled states follow as 1 to 4.
        /// </summary>
        None = 0,
        [Description("Microsoft 365 — Connected")]
        Microsoft365Connected,
        [Description("Google — Connected")]
        GoogleConnected,
        [Description("SMTP — Configured")]
        SmtpConfigured,
        [Description("Not Authenticated")]
        NotAuthenticated
    }
}
