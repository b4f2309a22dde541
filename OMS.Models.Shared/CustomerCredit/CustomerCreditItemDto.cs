using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.CustomerCredit;

/// <summary>
/// One line of a customer credit. Child lines nest under a header line through ChildItems, and the
/// group helpers below read those children.
/// </summary>
public class CustomerCreditItemDto : BaseDto, IUomObject, IDiscountableItem, ITargetNotes, ITargetOrderDescription,
    IBrandRelation, ICategoryRelation, IHaveOrderTags, ICasedUnitOfMeasureOrderItem, IUnitOfMeasured, IOrderItemCustomData,
    IDynamicDictionaryAreaSingleRelation, IPriceLevelDisplay, IAttentionTarget
{
    /// <summary>
    /// Every instance, new or deserialized, starts with a fresh id. A serialized InternalUniqueId
    /// replaces it through the public setter.
    /// </summary>
    public CustomerCreditItemDto()
    {
        InternalUniqueId = Guid.NewGuid();
    }
    
    public AttentionNeededReasonDto? AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string? AttentionNeededUserName { get; set; }

    /// <summary>
    /// Newtonsoft skips JsonIgnore properties both when writing and reading, so this and the other
    /// ignored ids never cross JSON. Only the nested objects such as Item, TaxCode and
    /// UnitOfMeasure travel.
    /// </summary>
    [JsonIgnore]
    public long? CustomerCreditId { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the item.
    /// </summary>
    [JsonIgnore]
    public long? ItemId { get; set; }
    /// <summary>
    /// Version of the stored line, sent back with an update.
    /// </summary>
    public long Version { get; set; }

    /// <summary>
    ///     Gets or sets the details of the item.
    /// </summary>
    public SellingItemModel? Item { get; set; }

    /// <summary>
    ///     Gets the description of the item based on the show as default flag.
    /// </summary>
    public string? Description => Descriptions?
        .Where(x => x.ShowAsDefault)
        .FirstOrDefault()?.Description;

    /// <summary>
    ///     Gets or sets the unique identifier for the unit of measure.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the unit of measure.
    /// </summary>
    public UnitOfMeasureDto? UnitOfMeasure { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the tax code.
    /// </summary>
    [JsonIgnore]
    public long? TaxCodeId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the tax code.
    /// </summary>
    public TaxCodeDto? TaxCode { get; set; }

    /// <summary>
    ///     Gets a value indicating whether the item is taxable.
    /// </summary>
    public bool IsTaxableItem => TaxCode?.Type == TaxCodeType.Regular;

    /// <summary>
    ///     Gets or sets the unique identifier for the tax item.
    /// </summary>
    [JsonIgnore]
    public long? TaxItemId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the tax item.
    /// </summary>
    public TaxItemDto? TaxItem { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the inventory location.
    /// </summary>
    [JsonIgnore]
    public long? InventoryLocationId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the inventory location.
    /// </summary>
    public InventoryLocationDto? InventoryLocation { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the carton CBM rule.
    /// </summary>
    [JsonIgnore]
    public long? CartonCBMRuleId { get; set; }

    /// <summary>
    ///     Gets or sets the details of the carton CBM rule.
    /// </summary>
    public CartonCBMRuleDto? CartonCBMRule { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the customer.
    /// </summary>
    public long? CustomerId { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the invoice item.
    /// </summary>
    public long? InvoiceItemId { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the source invoice.
    /// </summary>
    public long? SourceInvoiceId { get; set; }

    /// <summary>
    ///     Gets or sets the number of the source invoice.
    /// </summary>
    public string? SourceInvoiceNumber { get; set; }

    /// <summary>
    ///     Gets or sets the quantity of the invoice item.
    /// </summary>
    public decimal? InvoiceItemQty { get; set; }

    /// <summary>
    ///     Gets or sets the shipped quantity of the invoice item.
    /// </summary>
    public decimal? InvoiceShippedQty { get; set; }

    /// <summary>
    ///     Gets or sets the returned quantity.
    /// </summary>
    public decimal ReturnedQty { get; set; }

    /// <summary>
    ///     Gets or sets the allocated inventory quantity.
    /// </summary>
    public decimal AllocatedInventoriesQty { get; set; }

    /// <summary>
    ///     Gets or sets the quantity.
    /// </summary>
    public decimal Qty { get; set; }

    /// <summary>
    ///     Gets or sets the case pack.
    /// </summary>
    public decimal? CasePack { get; set; }

    /// <summary>
    ///     Gets or sets the quantity order in cases.
    /// </summary>
    public decimal? QtyCasePack { get; set; }

    /// <summary>
    ///     Gets or sets the case per pallet.
    /// </summary>
    public decimal? CasePerPallet { get; set; }

    /// <summary>
    ///     Gets or sets the number of pallets.
    /// </summary>
    public decimal? NumberOfPallets { get; set; }

    /// <summary>
    ///     Gets or sets the cost of the item.
    /// </summary>
    public decimal ItemCost { get; set; }

    /// <summary>
    ///     Gets or sets the type of the price level used to determine the price.
    /// </summary>
    public PriceLevelType PriceLevelType { get; set; }

    /// <summary>
    ///     Gets or sets the name of the price level template used to calculate the price for the item.
    /// </summary>
    public string? PriceLevelName { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier of the price level template used to calculate the price for the item.
    /// </summary>
    public string? PriceLevelCode { get; set; }

    /// <summary>
    ///     Gets or sets the total amount.
    /// </summary>
    public decimal? Amount { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the item description has been set by the customer.
    /// </summary>
    public bool IsCustomerDescriptionSet { get; set; }

    /// <summary>
    ///     Gets or sets the unique identifier for the item group.
    /// </summary>
    public long? GroupId { get; set; }

    /// <summary>
    ///     Gets or sets the quantity ordered in the related group.
    /// </summary>
    public decimal? OrderedInGroup { get; set; }

    /// <summary>
    ///     Gets or sets the weight of the one unit.
    /// </summary>
    public decimal Weight { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the customer damaged the item.
    /// </summary>
    public bool IsDamaged { get; set; }

    /// <summary>
    ///     Gets or sets how the item should be shown in the Sales Order document.
    /// </summary>
    public ShowGroupsItem? ShowGroupsItemMode { get; set; }

    /// <summary>
    ///     Gets or sets the applicable discount.
    /// </summary>
    public decimal? DiscountAmount { get; set; }

    /// <summary>
    ///     Gets or sets the rate applied to the discount.
    /// </summary>
    public decimal? DiscountRate { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether see <see cref="IDiscountableItem.DiscountAppliedToGroup" />.
    /// </summary>
    public bool DiscountAppliedToGroup { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether see <see cref="IDiscountableItem.DiscountTaxable" />.
    /// </summary>
    public bool DiscountTaxable { get; set; }

    /// <summary>
    ///     Gets or sets the restocking fee type.
    /// </summary>
    public RestockingFeeType RestockingFeeType { get; set; }

    /// <summary>
    ///     Gets or sets the restocking fee value.
    /// </summary>
    public decimal? RestockingFeeValue { get; set; }

    /// <summary>
    ///     Gets or sets the rate applied to the restocking fee amount.
    /// </summary>
    public decimal? RestockingFeeRate { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether see <see cref="IDiscountableItem.FeeAppliedToGroup" />.
    /// </summary>
    public bool FeeAppliedToGroup { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether see <see cref="IDiscountableItem.RestockingFeeTaxable" />.
    /// </summary>
    public bool RestockingFeeTaxable { get; set; }

    /// <summary>
    ///     Gets a value indicating whether the item is a header item.
    /// </summary>
    public bool IsHeader => ChildItems != null && ChildItems.Any();

    /// <summary>
    ///     Gets or sets a value indicating whether the item can be deleted.
    ///     Used on UI only.
    /// </summary>
    public bool CanDelete { get; set; }

    public decimal? NotTrackableItemCost { get; set; }

    public decimal? NotTrackableTotalCost { get; set; }

    /// <summary>
    ///     Gets or sets the list of notes associated with the Item
    /// </summary>
    public IList<OrderNoteDto> Notes { get; set; } = null!;

    public IList<OrderDescriptionDto>? Descriptions { get; set; }

    public List<BrandDto> Brands { get; set; } = null!;

    public List<NameDescriptionDto> Categories { get; set; } = null!;

    public IList<OrderTagDto> Tags { get; set; } = null!;

    public IList<UnitOfMeasureDto>? CaseUnitOfMeasures { get; set; }

    /// <summary>
    ///     Gets or sets the collection of child items. Child items are co-located with their parent items within the
    ///     UI control (i.e., grid), beneath the parent rows.
    /// </summary>
    public IList<CustomerCreditItemDto> ChildItems { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the custom data associated with the order item.
    /// </summary>
    public OrderItemCustomDataModel CustomData { get; set; } = null!;

    public NameDescriptionDto? DynamicDictionaryArea { get; set; }

    /// <summary>
    /// Gets or sets the unit cost for this line as sourced by inventory. Defaults to ItemCost.
    /// </summary>
    public decimal InventoryCost { get; set; }

    /// <summary>
    /// Gets or sets the source selected when calculating <see cref="InventoryCost"/>.
    /// </summary>
    public CustomerCreditCostSourceType? InventoryCostSource { get; set; }

    public Guid InternalUniqueId { get; set; }

    /// <summary>
    /// Sums each child's net amount: Amount minus discount minus restocking fee, with a missing
    /// discount or fee counted as 0. A child with no Amount gives null for its term, and Sum skips
    /// nulls, so that child adds nothing. Returns null when the list is null and 0 when it is
    /// empty. Example: children (100, 10, 5) and (40, null, null) give 85 + 40 = 125.
    /// </summary>
    public decimal? GetGroupAmount(IList<CustomerCreditItemDto>? childItems)
    {
        return childItems?.Sum(x => x.Amount - (x.DiscountAmount ?? 0) - (x.RestockingFeeValue ?? 0));
    }

    /// <summary>
    /// Per-unit rate of the group: the sum of the children's Amount divided by this item's Qty.
    /// Discounts and fees are not subtracted here, unlike in GetGroupAmount.
    /// </summary>
    public decimal? GetGroupRate(IList<CustomerCreditItemDto>? childItems)
    {
        var quantity = Qty;
        // A zero Qty is divided as 1 to avoid a DivideByZeroException, so the rate then equals the
        // raw child total. Example: children 30 and 50 with Qty 4 give 20; with Qty 0 they give
        // 80.
        if (quantity == 0)
            quantity = 1;

        // Null child Amounts are skipped by Sum; a null list gives null.
        return childItems?.Sum(x => x.Amount) / quantity;
    }

    /// <summary>
    /// Takes the DiscountRate of the first child flagged DiscountAppliedToGroup, in list order.
    /// Gives null when the list is null, no child is flagged, or the flagged child has no rate.
    /// </summary>
    public decimal? GetGroupDiscountRate(IList<CustomerCreditItemDto>? childItems)
    {
        return childItems?.Where(x => x.DiscountAppliedToGroup)
            .Select(x => x.DiscountRate).FirstOrDefault();
    }
}
