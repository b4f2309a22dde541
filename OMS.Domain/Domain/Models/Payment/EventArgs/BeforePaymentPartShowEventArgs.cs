/*
 * Event data for a payment part about to be shown: whether the customer is anonymous, the owner's
 * balance if known, and whether the amount is negative.
 */
using System;
using OMS.Models.Shared.ChartOfAccount;

namespace OMS.Domain.Models.Payment.EventArgs
{
    public class BeforePaymentPartShowEventArgs : System.EventArgs
    {
        public bool IsAnonymousCustomer { get; set; }
        public decimal? OwnerBalance { get; set; }
        public bool NegativeAmount { get; set; }
    }
}
