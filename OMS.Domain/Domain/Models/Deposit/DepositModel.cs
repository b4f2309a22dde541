/*
 * Describes a deposit. DepositModel holds the header: number, date, total, target account, a
 * deletion flag and an optional linked received payment. Its Items are DepositItemModel lines,
 * each with an optional customer and vendor, a source account name and an amount.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.Domain.Models.Deposit
{
    public class DepositItemModel : IdModel
    {
        public DateTime Date { get; set; }

        public long? CustomerId { get; set; }

        public string CustomerName { get; set; }

        public long? VendorId { get; set; }

        public string VendorName { get; set; }

        public string ChartOfAccountFromName { get; set; }

        public decimal? Amount { get; set; }

        public string DocumentName { get; set; }
    }

    public class DepositModel : IdModel
    {
        public string Number { get; set; }

        public DateTime? DepositDate { get; set; }

        /// <summary>
        /// TotalAmount is a stored value; nothing in this class computes it from Items.
        /// </summary>
        public decimal? TotalAmount { get; set; }

        public ChartOfAccountShortInfoDto ToChartOfAccount { get; set; }

        public IList<DepositItemModel> Items { get; set; }

        public bool IsDeleted { get; set; }
        
        public long? ReceivePaymentId { get; set; }
    }
}
