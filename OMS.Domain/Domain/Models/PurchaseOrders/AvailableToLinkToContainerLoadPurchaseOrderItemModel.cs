/*
 * Describes one purchase order line that can be offered for linking to a container load. It
 * carries the selling item, its order and vendor as NameDto values, several nullable quantities,
 * cost, weight, item status, warehouse name, unit of measure, carton CBM rule and reference
 * number. It also carries notes, descriptions, landed cost documents, sources, custom dictionary
 * values and custom fields. It holds data only, and the interfaces it implements let it be passed
 * wherever note, description, custom dictionary or custom field sources are expected.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using System.Collections.ObjectModel;

namespace OMS.Domain.Models.PurchaseOrders;

public class AvailableToLinkToContainerLoadPurchaseOrderItemModel : IdModel, IOrderNoteSource, IOrderDescriptionSource, IContainsCustomDictionary, IIdModel, IContainsCustomFields
{
    public SellingItemModel Item { get; set; }
    public NameDto PurchaseOrder { get; set; }        
    public NameDto Vendor { get; set; }
    public decimal? Qty { get; set; }
    public decimal? ApplyQty { get; set; }
    public decimal? PoQty { get; set; }
    public decimal? ItemCost { get; set; }
    public PurchaseOrderItemStatus PurchaseOrderItemStatus { get; set; }
    public decimal? ItemWeight { get; set; }
    public string WarehouseName { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public ObservableCollection<OrderNoteModel> Notes { get; set; }
    public List<OrderDescriptionModel> Descriptions { get; set; }
    /// <summary>
    /// Unlike the other amounts this one is not nullable, so an unset value reads as 0.
    /// </summary>
    public decimal LandedCostAmountPerItemAmount { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
    public IList<NameDto> Sources { get; set; }
    public CartonCBMRuleDto CbmRule { get; set; }
    public string ReferenceNumber { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
}
