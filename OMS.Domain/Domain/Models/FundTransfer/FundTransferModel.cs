/*
 * Describes moving an amount between two chart-of-account entries by id, with a memo and an
 * optional date.
 */
using System;

namespace OMS.Domain.Models.FundTransfer
{
    public class FundTransferModel
    {
        public long ToChartOfAccountId { get; set; }

        public long FromChartOfAccountId { get; set; }

        public decimal? Amount { get; set; }

        public string Memo { get; set; }

        public DateTime? TransferDate { get; set; }
    }
}
