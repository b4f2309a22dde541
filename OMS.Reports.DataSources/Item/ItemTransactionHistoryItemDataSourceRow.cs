/*
 * Describes one transaction line within an item's history: when it happened, its source document,
 * name and type, rate and quantity, the balance before and after, the store and location where it
 * took place, its unit of measure and its cost of goods.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.Item;

[HighlightedClass]
public class ItemTransactionHistoryItemDataSourceRow
{
    [HighlightedMember]
    public long? ItemId { get; set; }
    [HighlightedMember]    
    public DateTime Date { get; set; }
    [HighlightedMember]
    public string? SourceNumber { get; set; }
    [HighlightedMember]
    public string? Slts { get; set; }
    [HighlightedMember]
    public string? Name { get; set; }
    [HighlightedMember]
    public decimal? Rate { get; set; }
    [HighlightedMember]
    public decimal Qty { get; set; }
    /// <summary>
    /// Both balances are stored as given, and nothing here checks that BalanceAfter equals
    /// BalanceBefore plus Qty.
    /// </summary>
    [HighlightedMember]
    public decimal BalanceBefore { get; set; }
    [HighlightedMember]
    public decimal BalanceAfter { get; set; }
    [HighlightedMember]
    public string? Location { get; set; }
    [HighlightedMember]
    public string? Type { get; set; }
    [HighlightedMember]
    public string? Store { get; set; }
    [HighlightedMember]
    public string? UomName { get; set; }
    [HighlightedMember]
    public decimal? Cogs { get; set; }
}
