/*
 * Holds one customer payment row of the AR dashboard. It carries the dates, amount, and optional
 * net cash movement, balance and average-days figures. It also holds the invoice count, number,
 * memo, recorder, deposit account, method, icon and reference.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardPaymentDto : BaseDto {
        public DateTime PaymentDate { get; set; }

        public DateTime? CreateDate { get; set; }

        public decimal Amount { get; set; }

        public decimal? NetCashMovement { get; set; }

        /// <summary>
        /// The before and after figures are nullable, so a payment can carry an amount without
        /// them.
        /// </summary>
        public decimal? BalanceBefore { get; set; }

        public decimal? BalanceAfter { get; set; }

        public decimal? AvgDaysBefore { get; set; }

        public decimal? AvgDaysAfter { get; set; }

        public decimal? AvgDaysToPay { get; set; }

        public int InvoiceCount { get; set; }

        public string Number { get; set; }

        public string Memo { get; set; }

        public string RecordedByUserName { get; set; }

        public string DepositToAccountName { get; set; }

        public string PaymentMethod { get; set; }

        public string PaymentMethodIcon { get; set; }

        public string ReferenceNo { get; set; }

        /// <summary>
        /// Excluded from JSON by [JsonIgnore]; AppliedInvoices is the serialized list and starts
        /// empty, so it appears as [] unless replaced.
        /// </summary>
        [JsonIgnore]
        public string AppliedInvoicesJson { get; set; }

        public IList<AppliedInvoiceDto> AppliedInvoices { get; set; } = new List<AppliedInvoiceDto>();
    }
}
