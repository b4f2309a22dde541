/*
 * One invoice line as shown for picking returns. It breaks quantity into shipped, previously
 * returned, approved, pending, on this credit and available. It says whether the line can be
 * picked and why not, marks group headers and children, and carries tax and discount settings.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class ReturnableInvoiceItemDto
{
    public long InvoiceItemId { get; set; }
    public long? ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string Description { get; set; }
    public decimal Rate { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string UnitOfMeasureName { get; set; }
    public decimal ShippedQty { get; set; }
    public decimal PreviouslyReturnedQty { get; set; }
    public decimal ApprovedReturnedQty { get; set; }
    public decimal PendingReturnQty { get; set; }
    public decimal CurrentCreditQty { get; set; }
    /// <summary>
    /// Stored as given; this type does not derive it from the other quantities.
    /// </summary>
    public decimal AvailableQty { get; set; }
    /// <summary>
    /// When false, NotSelectableReason is meant to carry the text to show; nothing here ties the
    /// two together.
    /// </summary>
    public bool Selectable { get; set; }
    public string NotSelectableReason { get; set; }
    /// <summary>
    /// Two separate flags, so a line can be a header, a child, or neither.
    /// </summary>
    public bool IsGroupHeader { get; set; }
    public bool IsGroupChild { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public long? TaxCodeId { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public decimal? DiscountAmount { get; set; }
    public bool DiscountAppliedToGroup { get; set; }
    public bool DiscountTaxable { get; set; }
    /// <summary>
    /// Starts empty, so a line with no group members has an empty list, not null.
    /// </summary>
    public IList<ReturnableInvoiceItemDto> ChildItems { get; set; } = new List<ReturnableInvoiceItemDto>();
}
