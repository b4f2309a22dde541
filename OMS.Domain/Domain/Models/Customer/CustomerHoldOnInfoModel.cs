/*
 * Summarises why a customer is on hold, together with the credit and past-due amounts involved.
 * IsOnHold depends only on HoldOnReason, not on the HoldOnReasons list or the amounts.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Domain.Models.Customer
{
    public class CustomerHoldOnInfoModel : IdModel
    {
        public CustomerHoldOnReason HoldOnReason { get; set; }
        public string ManualHoldReason { get; set; }
        public decimal? OverCreditLimit { get; set; }
        public decimal? OpenSoAmount { get; set; }
        public decimal? OpenInvoicesAmount { get; set; }
        public decimal? CreditLimit { get; set; }
        public decimal? PastDue { get; set; }
        public bool AccountPastDue { get; set; }
        public int PastDueLeftDays { get; set; }

        /// <summary>
        /// Whether any hold reason applies to the customer.
        /// </summary>
        public bool IsOnHold => HoldOnReason != CustomerHoldOnReason.None;

        /// <summary>
        /// The date the customer's hold lasts until, when the hold has one.
        /// </summary>
        public DateTime? HoldOnDate { get; set; }

        /// <summary>
        /// Null when HoldOnDate is unset; otherwise the date is formatted with the current
        /// culture's short date pattern.
        /// </summary>
        public string FormattedHoldOnDate => HoldOnDate?.ToShortDateString();
        public bool IgnorePastDue { get; set; }

        public override string ToString() => ManualHoldReason;

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add reasons without a null
        /// check.
        /// </summary>
        public IList<CustomerHoldOnReason> HoldOnReasons { get; set; } = new List<CustomerHoldOnReason>();
    }
}
