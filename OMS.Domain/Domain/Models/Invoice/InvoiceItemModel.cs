/*
 * Represents one invoice line, including a group line whose child lines sit under it, with tax,
 * discount, case-pack, expense and subtotal data. Each instance gets a fresh Guid when
 * constructed, so lines have a distinct identity even before anything else identifies them. The
 * three group helpers work out a group line's amount, rate and discount rate from a child list
 * that the caller passes in, not from ChildItems. That lets the caller choose which children
 * count.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.OrderTimeline;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Invoice;

public class InvoiceItemModel : IdModel, IDiscountableItem, IOrderNoteSource, IOrderDescriptionSource, IBrandRelation, ICategoryRelation, IBaseOrderItemModel, IBaseOrderItemCustomData
{
	public InvoiceItemModel()
	{
		// Each constructed line gets its own value. Assigning the property later replaces it.
		InternalUniqueId = Guid.NewGuid();
	}
	
	public Guid InternalUniqueId { get; set; }

	public SellingItemModel Item { get; set; }
	/// <summary>
	/// Falls back to ItemType.None when no item is set, so readers need not check Item for null.
	/// </summary>
	public ItemType ItemType => Item?.Type ?? ItemType.None;

	public decimal? ItemCost { get; set; }
	public decimal? NotTrackableItemCost { get; set; }
	public decimal? NotTrackableTotalCost { get; set; }

	public bool IsCustomerDescriptionSet { get; set; }
	public bool HasLinkedExpenses { get; set; }

	public TaxCodeDto TaxCode { get; set; }
	public NameDescriptionDto DynamicDictionaryArea { get; set; }
	public TaxItemDto TaxItem { get; set; }
	public decimal TaxAmount { get; set; }

	public decimal? Qty { get; set; }
	public decimal? Rate { get; set; }

	public decimal? Amount { get; set; }
	public decimal? TotalAmount { get; set; }
	public decimal? DiscountAmount { get; set; }
	public decimal? DiscountRate { get; set; }

	public bool IsDiscountApplied { get; set; }
	public bool DiscountAppliedToGroup { get; set; }
	public bool DiscountTaxable { get; set; }
	public long? SaleOrderId { get; set; }
	public bool IsDropShip { get; set; }
	public string SaleOrderNumber { get; set; }

	public long? GroupId { get; set; }

	public decimal? OrderedInGroup { get; set; }
	public OrderItemGroupMode OrderItemGroupMode { get; set; }

	public UnitOfMeasureDto UnitOfMeasure { get; set; }
	public long? PurchaseOrderId { get; set; }
	public string PurchaseOrderNumber { get; set; }

	public int OpenUserTasksCount { get; set; }

	public PriceLevelType PriceLevelType { get; set; }

	/// <summary>
	/// The group helpers below take their child list as a parameter and do not read this property.
	/// </summary>
	public IList<InvoiceItemModel> ChildItems { get; set; }

	public List<OrderDescriptionModel> Descriptions { get; set; }

	public ObservableCollection<OrderNoteModel> Notes { get; set; }

	public decimal? OrderedQty { get; set; }
	public decimal? ShippedQty { get; set; }
	public bool LinkedToConsignment { get; set; }
	public decimal? ReturnedQty { get; set; }
	public long? ImageId { get; set; }

	public decimal? CasePack { get; set; }
	public decimal? QtyCasePack { get; set; }
	public decimal? CasePerPallet { get; set; }
	public decimal? NumberOfPallets { get; set; }
	public decimal? Weight { get; set; }

	public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

	public CartonCBMRuleDto CartonCBMRule { get; set; }

	public List<BrandDto> Brands { get; set; }
	public List<NameDescriptionDto> Categories { get; set; }

	public ObservableCollection<TagModel> Tags { get; set; }

	public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }

	public bool IsExpenseItem { get; set; }
	public bool IncludeInTotal { get; set; }
	public bool IncludeInPDF { get; set; }
	public decimal? ActualCost { get; set; }
	public bool ActualCostManuallyEntered { get; set; }
	public decimal? ExpenseActualCostByLinkedDocuments { get; set; }

	public bool IsSubtotal { get; set; }
	public string SubtotalDescription { get; set; }
	public decimal? SubtotalAmount { get; set; }

	public OrderItemCustomDataModel CustomData { get; set; }

	public bool ExcludedFromLandedCost { get; set; }

	public int? MergeGroup { get; set; }

	public int Index { get; set; }
	/// <summary>
	/// Sums each child's Amount minus its discount, with a missing discount counted as zero.
	/// Children of 100 with discount 10 and 50 with none give 140. A null list gives null and an
	/// empty list gives 0. A child whose Amount is null yields null, which Sum skips.
	/// </summary>
	public decimal? GetGroupAmount(IList<InvoiceItemModel> childItems)
	{
		if (childItems == null) return null;
		return childItems.Sum(x => x.Amount - (x.DiscountAmount ?? 0));
	}

	/// <summary>
	/// Divides the children's summed Amount, before discounts, by this line's Qty. OrderedQty is
	/// used only when Qty is null, and 1 replaces a divisor that is null or zero, so there is no
	/// division by zero. Children of 120 and 30 with Qty 3 give 50. With Qty 0 the divisor becomes
	/// 1 and the result is 150.
	/// </summary>
	public decimal? GetGroupRate(IList<InvoiceItemModel> childItems)
	{
		var numberForDivision = Qty ?? OrderedQty;
		if (numberForDivision == null || numberForDivision == 0)
			numberForDivision = 1;

		// Null only when the list is null, because Sum over an empty list gives 0.
		var groupAmount = childItems?.Sum(x => x.Amount);

		return groupAmount != null ? groupAmount / numberForDivision : null;
	}

	/// <summary>
	/// Returns the DiscountRate of the first child flagged DiscountAppliedToGroup. It returns null
	/// when the list is null, when no child is flagged, or when that child's rate is null.
	/// </summary>
	public decimal? GetGroupDiscountRate(IList<InvoiceItemModel> childItems)
	{
		if (childItems == null) return null;

		return childItems.Where(x => x.DiscountAppliedToGroup).Select(x => x.DiscountRate).FirstOrDefault();
	}

	public AttentionNeededReasonDto AttentionNeededReason { get; set; }
	public DateTime? AttentionNeededCreatedDate { get; set; }
	public string AttentionNeededUserName { get; set; }

	// A line sent without a timeline has an empty one.
	public OrderTimeLineModel OrderTimeLine { get; set; } = new();
}
