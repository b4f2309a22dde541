/*
 * Represents one invoice line for transport and display: the selling item, tax code and tax item,
 * quantities, rate, amount, discount, case-pack and pallet data, and related notes, tags and
 * descriptions. As on the invoice header, several foreign-key ids are JsonIgnored while the nested
 * DTOs are serialized. Lines nest through ChildItems, and flags mark header, subtotal, expense and
 * split-linked rows. The only computed property is Description, which picks display text from
 * Descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Invoice;

public class InvoiceItemDto : IdModel,
        IUnitOfMeasured,
        IDiscountableItem,
        ITargetNotes,
        ITargetOrderDescription,
        IBrandRelation,
        ICategoryRelation,
        IHaveOrderTags,
        IOrderItemCustomData,
        IBaseOrderItemCustomData,
        IDynamicDictionaryAreaSingleRelation,
        IAttentionTarget,
        IPriceLevelDisplay
{
    public Guid? SectionId { get; set; }

    /// <summary>
    /// Kept out of JSON, unlike CustomerId and SaleOrderId below, which serialize as plain ids.
    /// </summary>
    [JsonIgnore]
    public long? InvoiceId { get; set; }
    
    [JsonIgnore]
    public long? ItemId { get; set; }
    
    public SellingItemModel? Item { get; set; }
    public long? CustomerId { get; set; }
    
    [JsonIgnore]
    public long? TaxCodeId { get; set; }
    public TaxCodeDto? TaxCode { get; set; }
    
    /// <summary>
    /// Follows the same pattern as TaxCodeId and TaxCode: the id stays out of JSON and only the
    /// nested object travels.
    /// </summary>
    [JsonIgnore]
    public long? TaxItemId { get; set; }
    public TaxItemDto? TaxItem { get; set; }
    public decimal TaxAmount { get; set; }

    public NameDescriptionDto DynamicDictionaryArea { get; set; }
    public bool IsCustomerDescriptionSet { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? NotTrackableItemCost { get; set; }
    public decimal? NotTrackableTotalCost { get; set; }
    public ItemType ItemType { get; set; }
    public decimal? Qty { get; set; }
    public decimal Rate { get; set; }
    public decimal? Amount { get; set; }
    [JsonIgnore]
    public long? SaleOrderItemId { get; set; }
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public bool HasLinkedExpenses { get; set; }
    
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public long? PurchaseOrderId { get; set; }
    public bool IsDropShip { get; set; }
    public string? PurchaseOrderNumber { get; set; }
    public int OpenUserTasksCount { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public string? PriceLevelName { get; set; }
    public string? PriceLevelCode { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }

    public bool DiscountAppliedToGroup { get; set; }

    public bool DiscountTaxable { get; set; }
    public decimal? OrderedQty { get; set; }
    public decimal? ShippedQty { get; set; }
    public bool Consignment { get; set; }
    public decimal? ReturnedQty { get; set; }
    public bool IsHeader { get; set; }
    public bool IsLinkedSplitItem { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
    
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public decimal? Weight { get; set; }
    
    public long? CartonCBMRuleId { get; set; }
    public CartonCBMRuleDto CartonCBMRule { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public bool ExcludedFromLandedCost { get; set; }
    /// <summary>
    /// Computed on every read and has no setter, so it is written to JSON but never read back from
    /// it.
    /// </summary>
    public string Description
    {
        get
        {
            // Picks the first description flagged ShowAsDefault. If there is none, or its text is
            // null, the ?? falls back to the first description's text, and whitespace-only text
            // then becomes null. For [{Red}, {default, null}] the result is Red, but for [{Red},
            // {default, "  "}] it is null, because blank text is not null and stops the fallback.
            // A null or empty Descriptions list gives null.
            var description = Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Description ?? Descriptions?.FirstOrDefault()?.Description;
            return string.IsNullOrWhiteSpace(description) ? null : description;
        }
    }
    public List<NameDescriptionDto> Categories { get; set; }
    /// <summary>
    /// Has the same type as the parent, so lines can nest to any depth. Like every list here it
    /// starts null, so readers must check it before enumerating.
    /// </summary>
    public IList<InvoiceItemDto> ChildItems { get; set; }
    public List<BrandDto> Brands { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }
    public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }
    public bool IsExpenseItem { get; set; }
    public int Index { get; set; }
    public int? MergeGroup { get; set; }
    public bool IncludeInTotal { get; set; }
    public bool IncludeInPDF { get; set; }
    public decimal? ActualCost { get; set; }
    public bool ActualCostManuallyEntered { get; set; }
    public decimal? ExpenseActualCostByLinkedDocuments { get; set; }
    public bool IsSubtotal { get; set; }
    public string? SubtotalDescription { get; set; }
    public decimal? SubtotalAmount { get; set; }
    public OrderItemCustomDataModel CustomData { get; set; }

    /// <summary>
    /// Returns the item's name, or null when no Item is attached.
    /// </summary>
    public override string ToString()
    {
        return Item?.Name;
    }
}
