/*
 * Data for a single payment printout. It covers payment id and number, customer names and id,
 * balance and invoice amounts, payment type, check number, card type, and an optional date and
 * amount.
 */
using System;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentReportModel
    {
        public long? PaymentId { get; set; }

        public string PaymentNumber { get; set; }

        public string CustomerName { get; set; }

        public string CustomerDisplayName { get; set; }

        /// <summary>
        /// PutOnBalance and InvoiceAmount read 0 when never set, unlike the nullable PaymentAmount.
        /// </summary>
        public decimal PutOnBalance { get; set; }

        public decimal InvoiceAmount { get; set; }

        public long? CustomerId { get; set; }

        public PaymentType PaymentType { get; set; }

        public string CheckNumber { get; set; }

        public CreditCardTypes CreditCardType { get; set; }

        public DateTime? Date { get; set; }

        public decimal? PaymentAmount { get; set; }
    }
}
