/*
 * Event data carrying a payment's new total and whether credit was applied to it.
 */
using System;

namespace OMS.Domain.Models.Payment.EventArgs
{
    public class PaymentTotalChangedEventArgs : System.EventArgs
    {
        public decimal NewTotal { get; set; }
        public bool CreditWasApplied { get; set; }
    }
}
