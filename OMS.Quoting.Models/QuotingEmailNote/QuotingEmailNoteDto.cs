/*
 * Stored email note with text, send time, user name and a sender flag.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using System;

namespace OMS.Quoting.Models.QuotingEmailNote
{
    public class QuotingEmailNoteDto : BaseDto
    {
        public string Text { get; set; }

        public DateTime DateTimeOfSend { get; set; }

        public string UserName { get; set; }

        public bool IsSender { get; set; }
    }
}
