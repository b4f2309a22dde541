/*
 * Records one acknowledgement log entry with its message, the user, the action type and the
 * creation time.
 */
using System;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models
{
    public class AcknowledgementLogModel : IdModel
    {
        public string? Message { get; set; }
        public string? UserName { get; set; }
        public AcknowledgementActionType ActionType { get; set; }
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Shows the entry as its Message text, so a null Message gives null.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
    }
}
