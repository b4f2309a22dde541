/*
 * Represents a purchase order line offered for linking to a container load, with its item, order,
 * vendor, quantities, costs, notes, landed cost documents and custom values. The raw ids and names
 * are marked JsonIgnore, so serialized output carries only nested objects such as Item,
 * PurchaseOrder and Vendor.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder;

public class AvailableToLinkToContainerLoadPurchaseOrderItemDto : BaseDto, IUnitOfMeasured, ITargetOrderDescription,
    ITargetNotes, IContainsCustomDictionary
{
    [JsonIgnore] public long? ItemId { get; set; }

    public SellingItemModel Item { get; set; }

    [JsonIgnore] public long? PurchaseOrderId { get; set; }
    [JsonIgnore] public string PONumber { get; set; }
    public string ReferenceNumber { get; set; }
    public NameDto PurchaseOrder { get; set; }

    [JsonIgnore] public long? VendorId { get; set; }
    [JsonIgnore] public string VendorName { get; set; }
    public NameDto Vendor { get; set; }

    /// <summary>
    /// Nullable, unlike PoQty, so a missing quantity can be told apart from zero.
    /// </summary>
    public decimal? Qty { get; set; }
    public decimal PoQty { get; set; }
    public decimal? ItemCost { get; set; }

    public PurchaseOrderItemStatus PurchaseOrderItemStatus { get; set; }
    public decimal? ItemWeight { get; set; }
    public string WarehouseName { get; set; }

    [JsonIgnore] public long? UnitOfMeasureId { get; set; }

    /// <summary>
    /// Serialized, unlike the UnitOfMeasureId above, so clients see the full unit object rather
    /// than its id.
    /// </summary>
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public decimal LandedCostAmountPerItemAmount { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }

    /// <summary>
    /// These three fields are plain strings rather than lists, holding source ids, names and types
    /// as text.
    /// </summary>
    public string SourceIds { get; set; }
    public string SourceNames { get; set; }
    public string SourceTypes { get; set; }

    /// <summary>
    /// Hidden from JSON, so the CbmRule object below is what gets serialized.
    /// </summary>
    [JsonIgnore] public long? CbmRuleId { get; set; }

    public CartonCBMRuleDto CbmRule { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

    public IList<CustomFieldValueModel> CustomFields { get; set; }
}
