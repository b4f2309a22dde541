/*
 * One invoice line turned into a credit line to add. It keeps the source invoice reference,
 * quantity and rate, the shipped and already-returned quantities, tax, discount and restocking fee
 * settings, and child lines for grouped items.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class InvoiceReturnItemToAddDto
{
    public long InvoiceItemId { get; set; }
    public long? SourceInvoiceId { get; set; }
    public string SourceInvoiceNumber { get; set; }
    public long? ItemId { get; set; }
    public decimal Qty { get; set; }
    public decimal Rate { get; set; }
    /// <summary>
    /// Amount is nullable while Rate and Qty are not, so an unset amount stays null rather than
    /// reading as zero.
    /// </summary>
    public decimal? Amount { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public long? InventoryLocationId { get; set; }
    /// <summary>
    /// These three quantities are nullable context copied from the invoice line; this type does not
    /// compute them from one another.
    /// </summary>
    public decimal? InvoiceItemQty { get; set; }
    public decimal? InvoiceShippedQty { get; set; }
    public decimal? ReturnedQty { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public long? TaxCodeId { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public decimal? DiscountAmount { get; set; }
    public bool DiscountAppliedToGroup { get; set; }
    public bool DiscountTaxable { get; set; }
    /// <summary>
    /// The fee type travels with both a nullable value and a nullable rate; which one applies is
    /// decided elsewhere.
    /// </summary>
    public RestockingFeeType RestockingFeeType { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public decimal? RestockingFeeValue { get; set; }
    public decimal? RestockingFeeRate { get; set; }
    /// <summary>
    /// Same type nested for group members. It is not initialized here, unlike
    /// ReturnableInvoiceItemDto.ChildItems, so it can be null.
    /// </summary>
    public IList<InvoiceReturnItemToAddDto> ChildItems { get; set; }
}
