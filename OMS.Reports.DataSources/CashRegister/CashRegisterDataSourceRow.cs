/*
 * Holds the figures of one cash register session for a report: who opened and closed it and when,
 * the opening balance and counts, and the totals by tender type. Every public property is marked
 * with a DevExpress highlight attribute, and the class holds no logic.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.CashRegister
{
    [HighlightedClass]
    public class CashRegisterDataSourceRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string Address { get; set; }

        /// <summary>
        /// Both dates are nullable, so a session that is still open can leave the close date empty.
        /// </summary>
        [HighlightedMember]
        public DateTime? OpenDate { get; set; }

        [HighlightedMember]
        public DateTime? CloseDate { get; set; }

        [HighlightedMember]
        public string CashRegisterName { get; set; }

        [HighlightedMember]
        public string OpenUserName { get; set; }

        [HighlightedMember]
        public string CloseUserName { get; set; }

        [HighlightedMember]
        public decimal? OpeningBalance { get; set; }

        [HighlightedMember]
        public decimal? Payouts { get; set; }

        [HighlightedMember]
        public decimal? Count { get; set; }

        [HighlightedMember]
        public decimal? CheckCount { get; set; }

        /// <summary>
        /// Stored as supplied. The class does not work it out from the count or the totals.
        /// </summary>
        [HighlightedMember]
        public decimal? Discrepancy { get; set; }

        [HighlightedMember]
        public decimal? Leave { get; set; }

        [HighlightedMember]
        public decimal? Deposit { get; set; }

        [HighlightedMember]
        public string ChartOfAccount { get; set; }

        [HighlightedMember]
        public decimal? PaidIn { get; set; }

        [HighlightedMember]
        public decimal? PaidOut { get; set; }

        [HighlightedMember]
        public decimal? CheckTotal { get; set; }

        [HighlightedMember]
        public decimal? CashTotal { get; set; }

        [HighlightedMember]
        public decimal? GiftCardTotal { get; set; }

        [HighlightedMember]
        public decimal? VoucherTotal { get; set; }

        /// <summary>
        /// The overall total is held separately from the cash, check, gift card and voucher totals,
        /// and nothing here checks that they add up.
        /// </summary>
        [HighlightedMember]
        public decimal? Total { get; set; }
    }
}
