/*
 * Last e-mail send outcome for one invoice: the date, if any, and a failure flag with its reason.
 */
using System;

namespace OMS.Models.Shared.Email
{
    public class InvoiceEmailStatus
    {
        public long InvoiceId { get; set; }
        public DateTime? LastSentDate { get; set; }
        public bool Failed { get; set; }
        public string FailedReason { get; set; }
    }
}
