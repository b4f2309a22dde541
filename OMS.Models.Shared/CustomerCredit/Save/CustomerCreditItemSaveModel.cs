/*
 * One credit line as sent for saving. It carries the item, quantity and rate, case and pallet
 * counts, tax, discount and restocking fee settings, damage and cost data, and notes, tags,
 * descriptions and child lines. Its many interfaces let shared note, discount, brand, category,
 * tag and unit-of-measure code handle it as a generic order item.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Objects.Customer;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.CustomerCredit.Save;

public class CustomerCreditItemSaveModel : IdModel, ITargetNotes, ITargetOrderDescription, IDiscountableItem, IBrandRelation, ICategoryRelation, IHaveOrderTags, ICustomerItemLink, IOrderItemCustomData, IUnitOfMeasuredOrderItem
{
    /// <summary>
    /// Creates six collections as empty lists so shared code can add to them at once. CustomData,
    /// DynamicDictionaryArea and CustomerCreditCostSourceDto are not set here and start null.
    /// </summary>
    public CustomerCreditItemSaveModel()
    {
        Notes = new List<OrderNoteDto>();
        Brands = new List<BrandDto>();
        Categories = new List<NameDescriptionDto>();
        Tags = new List<OrderTagDto>();
        Descriptions = new List<OrderDescriptionDto>();
        ChildItems = new List<CustomerCreditItemSaveModel>();
    }

    /// <summary>
    /// Guid.Empty until assigned; it is separate from the database Id inherited from IdModel.
    /// </summary>
    public Guid InternalUniqueId { get; set; }
    public long? ItemId { get; set; }
    /// <summary>
    /// Nullable, so a line need not come from an invoice.
    /// </summary>
    public long? InvoiceItemId { get; set; }
    public decimal Rate { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public decimal Qty { get; set; }
    public decimal? CasePack { get; set; }
    /// <summary>
    /// The case and pallet figures are nullable and are not kept in step with Qty by this type.
    /// </summary>
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public decimal? Amount { get; set; }
    public bool IsCustomerDescriptionSet { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? InventoryLocationId { get; set; }
    public long? TaxCodeId { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxAmount { get; set; }

    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public bool DiscountAppliedToGroup { get; set; }
    public bool DiscountTaxable { get; set; }
    /// <summary>
    /// The fee type goes with a nullable value and rate and with two flags: whether the fee covers
    /// the group and whether it is taxable.
    /// </summary>
    public RestockingFeeType RestockingFeeType { get; set; }
    public decimal? RestockingFeeValue { get; set; }
    public decimal? RestockingFeeRate { get; set; }
    public bool FeeAppliedToGroup { get; set; }
    public bool RestockingFeeTaxable { get; set; }

    public decimal Weight { get; set; }
    public bool IsDamaged { get; set; }
    /// <summary>
    /// Both are nullable and are set independently; nothing here multiplies the item cost by Qty.
    /// </summary>
    public decimal? NotTrackableItemCost { get; set; }
    public decimal? NotTrackableTotalCost { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    /// <summary>
    /// Brands and Categories are List rather than IList, matching the relation interfaces they
    /// satisfy.
    /// </summary>
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    /// <summary>
    /// The same type nested for group members, so a tree of lines is saved together; each child
    /// again starts with empty collections.
    /// </summary>
    public IList<CustomerCreditItemSaveModel> ChildItems { get; set; }
    public OrderItemCustomDataModel CustomData { get; set; }
    public NameDescriptionDto DynamicDictionaryArea { get; set; }
    public CustomerCreditCostSourceDto CustomerCreditCostSourceDto { get; set; }
}
