/*
 * Carries the settings for an acknowledgement edit screen: button captions, whether text and an
 * expected date are required, whether rejecting is allowed, and prefilled confirmation values.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models
{
    public class AcknowledgementEditNavigationModel
    {
        /// <summary>
        /// SAVE here and Reject below are default captions, used unless the caller sets other text.
        /// </summary>
        public string SaveButtonText { get; set; } = "SAVE";

        public string? Text { get; set; }

        public string? Label { get; set; }

        public bool IsTextRequired { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public bool CanReject { get; set; }

        public string? RejectButtonText { get; set; } = "Reject";

        public string? ConfrimationNumber { get; set; }

        public DateTime? ExpectedDate { get; set; }

        public bool IsExpectedDateRequired { get; set; }
    }
}
