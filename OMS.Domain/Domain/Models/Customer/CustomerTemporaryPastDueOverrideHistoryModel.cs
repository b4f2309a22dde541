/*
 * Records one temporary past-due override: who set it, why, for how many days, and when. ToString
 * shows the reason.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Customer
{
    public class CustomerTemporaryPastDueOverrideHistoryModel : IdModel
    {
        public string UserName { get; set; }
        public string Reason { get; set; }
        public int? AmountOfDays { get; set; }
        public DateTime CreateDate { get; set; }

        public override string ToString() => Reason;
    }
}
