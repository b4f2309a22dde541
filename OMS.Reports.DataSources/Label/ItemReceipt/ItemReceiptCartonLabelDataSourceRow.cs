/*
 * Holds one item-receipt carton label row: customer and order text, item details, case figures and
 * a barcode string. Every property is a plain auto-property, so the code that builds the row must
 * fill each value. Nothing here derives one field from another.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Interfaces;

namespace OMS.Reports.DataSources.Label.ItemReceipt
{
    [HighlightedClass]
    public class ItemReceiptCartonLabelDataSourceRow : BaseReportRow
    {
        [HighlightedMember] public string CustomerName { get; set; }
        [HighlightedMember] public string SONumber { get; set; }
        [HighlightedMember] public string ShippingAddress { get; set; }
        [HighlightedMember] public string CustomerPO { get; set; }
        [HighlightedMember] public string Name { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public string Tags { get; set; }
        [HighlightedMember] public string Brands { get; set; }
        [HighlightedMember] public decimal Qty { get; set; }
        /// <summary>
        /// The caption and its value travel as separate properties, so the label's wording comes
        /// from the row rather than from the layout.
        /// </summary>
        [HighlightedMember] public string UnitPerCaseName { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no per-case figure at all, kept apart from an explicit
        /// zero.
        /// </summary>
        [HighlightedMember] public decimal? UnitPerCases { get; set; }
        [HighlightedMember] public string TotalCasesName { get; set; }
        [HighlightedMember] public decimal? TotalCases { get; set; }
        [HighlightedMember] public string ShipOrderBarcode { get; set; }
        /// <summary>
        /// Nullable as well, which lets a row have no case position.
        /// </summary>
        [HighlightedMember] public int? CaseIndex { get; set; }
    }
}
