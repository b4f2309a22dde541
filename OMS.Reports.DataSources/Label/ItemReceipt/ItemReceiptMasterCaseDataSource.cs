/*
 * Builds a two-level source for master case labels. The outer row carries addresses and order
 * text, and its Items list carries the item lines. A report can bind the outer row as the master
 * and the list as detail rows. Both levels are plain property bags filled by the caller.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ItemReceipt
{
    [HighlightedClass]
    public class ItemReceiptMasterCaseLabelDataSourceRow : BaseReportRow
    {
        [HighlightedMember] public string CompanyAddress { get; set; }
        [HighlightedMember] public string CustomerAddress { get; set; }
        [HighlightedMember] public string SaleOrderNumber { get; set; }
        /// <summary>
        /// Declared as an IList and left null unless the caller assigns it, so a report bound to it
        /// sees no detail rows in that case.
        /// </summary>
        [HighlightedMember] public IList<ItemReceiptMasterCaseLabelItemDataSourceRow> Items { get; set; }
        [HighlightedMember] public string CustomerName { get; set; }
        /// <summary>
        /// SONumber and SaleOrderNumber are separate properties, and nothing here keeps them equal.
        /// </summary>
        [HighlightedMember] public string SONumber { get; set; }
        [HighlightedMember] public string ShippingAddress { get; set; }
        [HighlightedMember] public string CustomerPO { get; set; }
    }
    
    [HighlightedClass]
    public class ItemReceiptMasterCaseLabelItemDataSourceRow
    {
        [HighlightedMember] public string ItemName { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public int Index { get; set; }
        /// <summary>
        /// Nullable, so an item line may print without a quantity.
        /// </summary>
        [HighlightedMember] public decimal? Qty { get; set; }
    }
}
