/*
 * Summarizes why a customer is on hold: a manual reason, credit and open-amount figures, past-due
 * state, and the hold reasons that apply.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Customer
{
    public class CustomerHoldOnInfoDto : BaseDto
    {
        /// <summary>
        /// Starts HoldOnReasons as an empty list so reasons can be added at once without a null
        /// check.
        /// </summary>
        public CustomerHoldOnInfoDto()
        {
            HoldOnReasons = new List<CustomerHoldOnReason>();
        }
        public string ManualHoldReason { get; set; }
        public decimal? OverCreditLimit { get; set; }
        public decimal? OpenSoAmount { get; set; }
        public decimal? OpenInvoicesAmount { get; set; }
        public decimal? CreditLimit { get; set; }
        public decimal? PastDue { get; set; }
        public bool AccountPastDue { get; set; }
        public int PastDueLeftDays { get; set; }
        public bool IgnorePastDue { get; set; }
        
        public CustomerHoldOnReason HoldOnReason { get; set; }
        public IList<CustomerHoldOnReason> HoldOnReasons { get; set; }

        public bool PastDueApproved { get; set; }
    }
}
