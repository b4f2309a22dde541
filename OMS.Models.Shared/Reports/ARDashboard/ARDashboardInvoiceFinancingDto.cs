/*
 * Holds one invoice's financing figures for the AR dashboard: age and financed days, InvoiceCogs,
 * open balance and total. It also carries borrow cost, interest, gross profit and net after
 * interest.
 */
using System;

namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardInvoiceFinancingDto {
        public long InvoiceId { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime InvoiceDate { get; set; }

        public int AgeDays { get; set; }

        public int DaysFinanced { get; set; }

        public decimal InvoiceCogs { get; set; }

        public decimal OpenBalance { get; set; }

        public decimal Total { get; set; }

        public decimal BorrowCost { get; set; }

        public decimal Interest { get; set; }

        public decimal GrossProfit { get; set; }

        public decimal NetAfterInterest { get; set; }
    }
}
