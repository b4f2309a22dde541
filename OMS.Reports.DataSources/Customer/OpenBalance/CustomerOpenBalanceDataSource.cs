/*
 * Models a customer open-balance report both as a tree and as a flat row list.
 * CustomerOpenBalanceItemDataSource nests child customers and their transactions, and it derives
 * Total and OpenBalance by summing down the tree. CustomerOpenBalanceDataSource carries the
 * report-level totals and ChildRows of CustomerOpenBalanceItemTransactionDataSource. That single
 * row type uses its flags to tell customer, data and totals rows apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Customer.OpenBalance
{
    [HighlightedClass]
    public class CustomerOpenBalanceDataSource
    {
        [HighlightedMember] public DateTime ReportDate { get; set; }
        [HighlightedMember] public string? CompanyName { get; set; }
        [HighlightedMember] public decimal ReportTotal { get; set; }
        [HighlightedMember] public decimal ReportOpenBalance { get; set; }

        [HighlightedMember] public IList<CustomerOpenBalanceItemTransactionDataSource> ChildRows { get; set; }
    }

    [HighlightedClass]
    public class CustomerOpenBalanceItemDataSource
    {
        [HighlightedMember] public long? CustomerId { get; set; }
        [HighlightedMember] public long? CustomerParentId { get; set; }
        [HighlightedMember] public string? CustomerName { get; set; }
        [HighlightedMember] public string? CustomerDisplayName { get; set; }
        /// <summary>
        /// Recursive sum of the transaction Amounts plus every child's Total, where a null list
        /// counts as zero. For example, transactions of 100 and 50 plus one child totalling 30 give
        /// 180. The ChildCustomers tree must stay acyclic, or this recurses without end.
        /// </summary>
        [HighlightedMember] public decimal Total => (Transactions?.Sum(x => x.Amount) ?? decimal.Zero) + (ChildCustomers?.Sum(x => x.Total) ?? decimal.Zero);
        /// <summary>
        /// Same recursion as Total, summed over each transaction's OpenBalance and each child's
        /// OpenBalance.
        /// </summary>
        [HighlightedMember] public decimal OpenBalance => (Transactions?.Sum(x => x.OpenBalance) ?? decimal.Zero) + (ChildCustomers?.Sum(x => x.OpenBalance) ?? decimal.Zero);

        [HighlightedMember] public IList<CustomerOpenBalanceItemDataSource> ChildCustomers { get; set; }
        [HighlightedMember] public IList<CustomerOpenBalanceItemTransactionDataSource> Transactions { get; set; }
    }

    [HighlightedClass]
    public class CustomerOpenBalanceItemTransactionDataSource
    {
        [HighlightedMember] public string? CustomerName { get; set; }
        [HighlightedMember] public string? CustomerDisplayName { get; set; }
        [HighlightedMember] public string? Type { get; set; }
        [HighlightedMember] public string? Number { get; set; }
        [HighlightedMember] public DateTime Date { get; set; }
        [HighlightedMember] public decimal Amount { get; set; }
        [HighlightedMember] public decimal OpenBalance { get; set; }
        [HighlightedMember] public decimal CustomerTotal { get; set; }
        [HighlightedMember] public decimal CustomerOpenBalance { get; set; }
        [HighlightedMember] public int Level { get; set; }
        [HighlightedMember] public int Aging { get; set; }
        /// <summary>
        /// The three flags are independent booleans, and nothing here forces exactly one of them to
        /// be true.
        /// </summary>
        [HighlightedMember] public bool IsCustomerRow { get; set; }
        [HighlightedMember] public bool IsDataRow { get; set; }
        [HighlightedMember] public bool IsTotalsRow { get; set; }
    }
}
