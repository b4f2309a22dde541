/*
 * One past-due override history entry: who added it, why, for how many days and when it was
 * created.
 */
using System;

namespace OMS.Models.Shared.Customer.Hold
{
    public class CustomerTemporaryPastDueOverrideHistoryDto : OMS.Models.Shared.Base.BaseDto
    {
        public string UserName { get; set; }
        public string Reason { get; set; }
        public int AmountOfDays { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
