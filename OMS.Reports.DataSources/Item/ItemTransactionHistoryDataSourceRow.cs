/*
 * Summarizes an item's transaction history for a report: header totals for received, adjusted,
 * sold, consignment, in-stock, allocated, available and damaged quantities, plus the individual
 * transactions in Items.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.Item;

[HighlightedClass]
public class ItemTransactionHistoryDataSourceRow
{
    [HighlightedMember]
    public string? Name { get; set; }
    [HighlightedMember]
    public decimal Received { get; set; }
    [HighlightedMember]
    public decimal Adjustment { get; set; }
    [HighlightedMember]
    public decimal Sold { get; set; }
    [HighlightedMember]
    public decimal Consignment { get; set; }
    [HighlightedMember]
    public decimal InStock { get; set; }
    [HighlightedMember]
    public decimal Allocated { get; set; }
    [HighlightedMember]
    public decimal Available { get; set; }
    [HighlightedMember]
    public decimal DamagedQty { get; set; }
    /// <summary>
    /// Nullable and not tied to the totals above, which are stored values rather than sums of these
    /// entries.
    /// </summary>
    [HighlightedMember]
    public List<ItemTransactionHistoryItemDataSourceRow>? Items { get; set; }
}
