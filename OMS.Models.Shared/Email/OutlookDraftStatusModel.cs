/*
 * Reports an Outlook draft's state by its token, with a failure reason.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Email
{
    public class OutlookDraftStatusModel
    {
        public Guid Token { get; set; }
        public OutlookDraftState State { get; set; }

        public string FailedReason { get; set; }
    }
}
