/*
 * Carries one sale order line for a report: item identity and image, quantities, pricing and
 * discount, grouping and subtotal flags, status texts, area, lot and custom column values. Every
 * member is a public auto-property with no logic, so the code that builds the rows sets all
 * values. The DevExpress highlight attributes only mark the type and its members for the data
 * source wizard.
 */
using System.Collections.Generic;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources
{
    [HighlightedClass]
    public class SaleOrderDataSourceItemRow : IItemImage, IAreaHeader
    {
        /// <summary>
        /// Id identifies the line and SaleOrderId the order it belongs to; nothing here checks that
        /// SaleOrderId matches any header row.
        /// </summary>
        [HighlightedMember] public long Id { get; set; }
        [HighlightedMember] public long SaleOrderId { get; set; }
        [HighlightedMember] public long? ItemImageFileId { get; set; }
        /// <summary>
        /// The row only keeps a reference to the image stream; nothing in this class opens, rewinds
        /// or disposes it.
        /// </summary>
        [HighlightedMember] public Stream ImageStream { get; set; }
        [HighlightedMember] public string ItemName { get; set; }
        [HighlightedMember] public string ManufacturerPartNumber { get; set; }
        [HighlightedMember] public string ItemDescription { get; set; }
        [HighlightedMember] public string TagsString { get; set; }
        [HighlightedMember] public IList<string> Tags { get; set; }
        [HighlightedMember] public string Brand { get; set; }
        /// <summary>
        /// Quantities and money values are nullable, so an absent value stays distinct from zero,
        /// and none is derived here from another, such as Amount from Qty and ItemRate.
        /// </summary>
        [HighlightedMember] public decimal? Qty { get; set; }
        [HighlightedMember] public decimal? OriginalQty { get; set; }
        [HighlightedMember] public decimal? UnitsPerCase { get; set; }
        [HighlightedMember] public decimal? NumOfCases { get; set; }
        [HighlightedMember] public decimal? ItemRate { get; set; }
        [HighlightedMember] public decimal? ItemCost { get; set; }
        [HighlightedMember] public decimal? ShippedQty { get; set; }
        [HighlightedMember] public decimal? DiscountRate { get; set; }
        [HighlightedMember] public decimal? DiscountAmount { get; set; }
        [HighlightedMember] public decimal? Amount { get; set; }
        /// <summary>
        /// IsGroupHeader, IsGroupChild, IsGroupFooter and IsHeader are independent flags, and this
        /// class does not keep them mutually exclusive.
        /// </summary>
        [HighlightedMember] public bool IsGroupHeader { get; set; }
        [HighlightedMember] public bool IsGroupChild { get; set; }
        [HighlightedMember] public string UnitOfMeasureName { get; set; }
        [HighlightedMember] public int? ShowGroupsItemMode { get; set; }
        [HighlightedMember] public string OrderNote { get; set; }
        [HighlightedMember] public string CurrencySymbol { get; set; }
        [HighlightedMember] public string CurrencyISO { get; set; }
        [HighlightedMember] public bool IsHeader { get; set; }
        [HighlightedMember] public bool HasSubtotal { get; set; }
        [HighlightedMember] public string SubtotalDescription { get; set; }
        [HighlightedMember] public decimal? SubtotalAmount { get; set; }
        [HighlightedMember] public int? RowNumber { get; set; }
        [HighlightedMember] public int? RowRangeNumber { get; set; }
        [HighlightedMember] public bool IsGroupFooter { get; set; }
        [HighlightedMember] public decimal? QtyPerPiece { get; set; }
        [HighlightedMember] public decimal? ItemRatePerPiece { get; set; }
        [HighlightedMember] public decimal? InvoicedQty { get; set; }
        [HighlightedMember] public string Status { get; set; }
        [HighlightedMember] public string StatusColor { get; set; }
        [HighlightedMember] public string ShipOrderInfo { get; set; }
        [HighlightedMember] public string NegativeInventorySubStatus { get; set; }
        [HighlightedMember] public string NegativeInventorySubStatusColor { get; set; }
        [HighlightedMember] public string FirstCustomColumnValue { get; set; }
        [HighlightedMember] public string SecondCustomColumnValue { get; set; }
        /// <summary>
        /// The CustomColumnValues list sits beside the first and second custom column properties,
        /// and no code here keeps the list and those properties in step.
        /// </summary>
        [HighlightedMember] public IList<string> CustomColumnValues { get; set; }
        [HighlightedMember] public long? AreaId { get; set; }
        [HighlightedMember] public string AreaName { get; set; }
        [HighlightedMember] public string LotNumber { get; set; }
        [HighlightedMember] public string CustomerAnswers { get; set; }
        [HighlightedMember] public bool HasCustomerAnswers { get; set; }
    }
}
