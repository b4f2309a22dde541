/*
 * One row of a customer transaction list. Each row links back to its source record through
 * SourceId and SourceType and carries amounts, balances, status, aging and email state. Customer
 * name, id and sales rep are stored on each row alongside the document data. ToString shows the
 * document number.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Customer
{
    public class CustomerTransactionModel : IdModel, IBaseListItemModel
    {
        /// <summary>
        /// SourceId is always set, while SourceType may be null.
        /// </summary>
        public long SourceId { get; set; }

        public SearchCustomerTransactionType? SourceType { get; set; }
        public string Type { get; set; }
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public string ChartOrAccountName { get; set; }
        public string Memo { get; set; }
        public decimal Amount { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public decimal? DepositDue { get; set; }
        public decimal OpenBalance { get; set; }
        public bool CanView { get; set; }
        public string Status { get; set; }


        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public long? CustomerId { get; set; }
        public int? Aging { get; set; }
        public string SalesRepName { get; set; }
        /// <summary>
        /// Only stored here; nothing in this class computes it from Amount or OpenBalance.
        /// </summary>
        public decimal RunningBalance { get; set; }

        public DateTime? LastEmailDate { get; set; }

        public DateTime? EmailScheduleDate { get; set; }

        public bool IsFailedEmail { get; set; }
        public bool IsAppliedToProforma { get; set; }

        public override string ToString() => Number;
    }
}
