/*
 * Turns an item overview DTO into a report row for one item, with two child collections: expense
 * rows built from bill items and invoice rows built from invoice items. The caller creates the row
 * and calls InitWith once. InitWith sets the scalar totals first and then builds the children,
 * stamping each child with the parent's Id so the report can relate child rows to their item. Both
 * child classes are plain bindable records.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources
{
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

        /// <summary>
        /// Fills the row from the item overview: per-item sale is what the item sold for, per-item cost
        /// its cost, the profit their difference; bills become the expense rows and invoices the invoice
        /// rows. The rows keep their dates as DateTime values, so the date pattern is not applied here.
        /// </summary>
        public void InitWith(OMS.Models.Shared.Item.Item.ItemOverviewDto overview, string datePattern)
        {
            // A null DTO Id becomes 0, and that 0 is then copied into the ItemId of every child
            // row.
            Id = overview.Id.GetValueOrDefault();
            Name = overview.Name;
            QtySold = overview.QtySold;
            SaleAmountTotal = overview.TotalSold;
            AverageSalePerItem = overview.SoldFor;
            TotalExpesnes = overview.TotalCost;
            AverageCostPerItem = overview.ItemCost;
            // Worked example: SoldFor 12.50 and ItemCost 8.00 give a ProfitPerItem of 4.50; when
            // the cost exceeds the sale price the result is negative.
            ProfitPerItem = overview.SoldFor - overview.ItemCost;
            UnitOfMeasureName = overview.UnitOfMeasureName;
            // Must run after Id is set, because each child takes its ItemId from it; a null
            // BillItems list gives an empty array, so Expences is never null after InitWith, and a
            // null bill-item Id becomes 0.
            Expences = overview.BillItems?.Select(x => new ItemOverviewDataSourceExpencesRow
            {
                Id = x.Id.GetValueOrDefault(),
                ItemId = Id,
                Date = x.BillDate,
                Vendor = x.VendorName,
                BillNumber = x.BillNumber,
                Amount = x.Amount,
            }).ToArray() ?? Array.Empty<ItemOverviewDataSourceExpencesRow>();
            // Built the same way as Expences: a null InvoiceItems list yields an empty array, and
            // each row carries the parent Id.
            Invoices = overview.InvoiceItems?.Select(x => new ItemOverviewDataSourceInvociesRow
            {
                Id = x.Id.GetValueOrDefault(),
                ItemId = Id,
                Date = x.InvoiceDate,
                Customer = x.Customer,
                InvoiceNumber = x.InvoiceNumber,
                Amount = x.Amount,
            }).ToArray() ?? Array.Empty<ItemOverviewDataSourceInvociesRow>();
        }
    }

    /// <summary>
    /// Row for one bill line of the item; ItemId points back to the owning overview row.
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
