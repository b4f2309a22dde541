using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources
{
    /// <summary>
    /// This is a per-item sales-versus-cost summary with detail arrays for expenses and invoices.
    /// The averages and profit are stored values, not computed here. For example, 10 sold for 500
    /// gives an AverageSalePerItem of 50.
    /// </summary>
    [HighlightedClass]
    public class ItemOverviewDataSourceRow
    {
        [HighlightedMember]
        public long Id { get; set; }
        [HighlightedMember]
        public string Name { get; set; }
        [HighlightedMember]
        public decimal QtySold { get; set; }
        [HighlightedMember]
        public decimal AverageSalePerItem { get; set; }
        [HighlightedMember]
        public decimal SaleAmountTotal { get; set; }
        /// <summary>
        /// The misspelled names (TotalExpesnes, Expences, Invocies) are the names that report
        /// bindings use. Renaming a member breaks any layout bound to it.
        /// </summary>
        [HighlightedMember]
        public decimal TotalExpesnes { get; set; }
        [HighlightedMember]
        public decimal AverageCostPerItem { get; set; }
        [HighlightedMember]
        public decimal ProfitPerItem { get; set; }
        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }
        [HighlightedMember]
        public ItemOverviewDataSourceExpencesRow[] Expences { get; set; }
        [HighlightedMember]
        public ItemOverviewDataSourceInvociesRow[] Invoices { get; set; }
    }

    /// <summary>
    /// One expense bill counted toward an item's cost. ItemId links it to the parent overview row.
    /// </summary>
    [HighlightedClass]
    public class ItemOverviewDataSourceExpencesRow
    {
        [HighlightedMember]
        public long Id { get; set; }
        [HighlightedMember]
        public long ItemId { get; set; }
        [HighlightedMember]
        public DateTime Date { get; set; }
        [HighlightedMember]
        public string Vendor { get; set; }
        [HighlightedMember]
        public string BillNumber { get; set; }
        [HighlightedMember]
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// One sale invoice counted toward an item's sales. ItemId links it to the parent overview row.
    /// </summary>
    [HighlightedClass]
    public class ItemOverviewDataSourceInvociesRow
    {
        [HighlightedMember]
        public long Id { get; set; }
        [HighlightedMember]
        public long ItemId { get; set; }
        [HighlightedMember]
        public DateTime Date { get; set; }
        [HighlightedMember]
        public string Customer { get; set; }
        [HighlightedMember]
        public string InvoiceNumber { get; set; }
        [HighlightedMember]
        public decimal Amount { get; set; }
    }
}
