/*
 * Flattens one invoice into a row for invoice lists. The row carries customer and warehouse, paid,
 * written-off and open amounts, a set of dates, linked sale order totals, a single tag, attention
 * flags, open tasks and external accounting ids. It only holds data and raises no change
 * notifications. ToString returns InvoiceNumber, so the row reads as its number wherever it is
 * turned into text.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Invoice;

public class InvoiceListItemModel : IdModel, IBaseListItemModel
{
	public string InvoiceNumber { get; set; }
	/// <summary>
	/// Not nullable, unlike DueDate and the other dates, so an unset value reads as
	/// DateTime.MinValue.
	/// </summary>
	public DateTime InvoiceDate { get; set; }
	public int Aging { get; set; }
	/// <summary>
	/// Not nullable, so a row filled without a customer reads 0 here.
	/// </summary>
	public long CustomerId { get; set; }
	public string CustomerName { get; set; }
	public string CustomerDisplayName { get; set; }
	public string WarehouseName { get; set; }
	public decimal? DeliveryPaymentAmount { get; set; }
	public long? WarehouseId { get; set; }
	public long? AllocationWarehouseId { get; set; }
	public IList<NameModel> LinkedDocuments { get; set; }

	public decimal PaidAmount { get; set; }
	/// <summary>
	/// Nullable, while PaidAmount is not, so a row can tell a missing write-off from a zero one.
	/// </summary>
	public decimal? WriteOffAmount { get; set; }
	public decimal TotalAmount { get; set; }
	public decimal TotalWithoutTax { get; set; }
	public decimal OpenBalance { get; set; }

	public string PaymentTermsType { get; set; }
	public string ShippingAddress { get; set; }
	public long? SaleOrderTaxItemId { get; set; }
	public string BillingAddress { get; set; }

	public DateTime? DueDate { get; set; }

	public bool IsCheck { get; set; }

	public string SaleOrderTaxItemName { get; set; }

	public InvoiceType Type { get; set; }

	public InvoiceSubStatus SubStatus { get; set; }
	
	public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

	public SaleOrderStatus? SaleOrderStatus { get; set; }

	public string CustomerPoNumber { get; set; }

	public bool HaveCurrency { get; set; }

	public DateTime? CreateDate { get; set; }
	public DateTime? RequestedShipDate { get; set; }
	public DateTime? ShippedDate { get; set; }
	public DateTime? EmailedDate { get; set; }
	public DateTime? EmailScheduleDate { get; set; }

	public decimal SoTotalQty { get; set; }
	public decimal SoTotalAmount { get; set; }
	public decimal SoQtyToShip { get; set; }
	public decimal SoBalanceToShip { get; set; }

	public decimal ShippedInvoicedQty { get; set; }
	public decimal ShippedInvoicedAmount { get; set; }

	public bool NotTrackableInventoryOrder { get; set; }

	public List<BrandDto> Brands { get; set; }
	public List<NameDescriptionDto> Categories { get; set; }

	public List<NameDto> ItemReceipts { get; set; }
	public decimal TaxAmount { get; set; }
	public bool HasZeroRateItems { get; set; }
	public bool CanBeApprovedWithZeroPrice { get; set; }
	
	/// <summary>
	/// One tag is flattened into id, name and two colors here, while invoice lines carry a tag
	/// collection.
	/// </summary>
	public long? TagId { get; set; }
	public string TagName { get; set; }
	public string TagColor { get; set; }
    public string TagHighlightColor { get; set; } 
	
	public AttentionNeededReasonDto AttentionNeededReason { get; set; }
	public DateTime? AttentionNeededCreatedDate { get; set; }
	public string AttentionNeededUserName { get; set; }
	
	public long? CreatedFromShippingRouteId { get; set; }
	public string CreatedFromShippingRouteNumber { get; set; }
	
	/// <summary>
	/// Kept apart from LineAttentionDetails, and nothing here keeps the two in step, so whoever
	/// fills the row sets both.
	/// </summary>
	public bool HasLineAttentionNeeded { get; set; }
	public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; }

	/// <summary>
	/// Stored separately and not computed from OpenUserTasks, so the count and the list can differ
	/// if only one is filled.
	/// </summary>
	public int OpenUserTasksCount { get; set; }
	public IList<NameDto> OpenUserTasks { get; set; }
	public long? CustomerQuickbooksId { get; set; }
	public long? InvoiceQuickbooksId { get; set; }
	public long? CreditMemoQuickbooksId { get; set; }

    /// <summary>
    /// Returns null when InvoiceNumber is unset.
    /// </summary>
    public override string ToString()
    {
        return InvoiceNumber;
    }
}
