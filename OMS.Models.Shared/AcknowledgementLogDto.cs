/*
 * Holds one acknowledgement log entry: its message, the acting user's id and name, the kind of
 * action, and when the entry was created.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class AcknowledgementLogDto : BaseDto
    {
        public string Message { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public AcknowledgementActionType ActionType { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
