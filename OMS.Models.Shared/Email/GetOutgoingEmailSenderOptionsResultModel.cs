/*
 * Result of a sender-options lookup: whether a row and a configured sender exist, the configured
 * mode, label and address, and the user's own address. It also holds the effective BCC list and
 * whether the sender and BCC may be changed.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Email
{
    public class GetOutgoingEmailSenderOptionsResultModel
    {
        public bool HasRow { get; set; }
        public bool HasConfiguredSender { get; set; }
        public OutgoingEmailSendFromMode ConfiguredMode { get; set; }
        public string ConfiguredLabel { get; set; }
        public string ConfiguredAddress { get; set; }
        public string MineAddress { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can enumerate it without a null check unless
        /// something sets it to null.
        /// </summary>
        public List<string> EffectiveBccEmails { get; set; } = new();
        public bool AllowChangeSender { get; set; }
        public bool AllowChangeBcc { get; set; }
    }
}
