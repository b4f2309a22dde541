/*
 * Describes one line of a bill: the item with its quantities, case and pallet packing and CBM,
 * actual and original cost and amount, and links to purchase order, item receipt, inventory
 * location, customer and landed-cost documents. It also carries inventory quantities tied to the
 * line, brands, categories, notes, tags, descriptions and attention-needed details. Lines can hold
 * further lines through ChildItems and MergedItems. DefaultDescription and FullyReturned are
 * worked out from other properties on each read and are never stored.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;

namespace OMS.Models.Shared.Bill
{
    public class BillItemDto : BaseDto, IUnitOfMeasured, ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IHaveOrderTags, IOrderItemCustomData, IDynamicDictionaryAreaSingleRelation, IDynamicDictionaryClassSingleRelation
    {
        public Guid? SectionId { get; set; }
        /// <summary>
        /// Only Brands, Categories, PurchaseOrders, Notes and Tags start as empty lists;
        /// Descriptions, LinkedExpenses, ChildItems, MergedItems and LandedCostDocuments stay null
        /// until assigned, so readers of those must allow for null.
        /// </summary>
        public BillItemDto()
        {
            Brands = new List<BrandDto>();
            Categories = new List<NameDescriptionDto>();
            PurchaseOrders = new List<NameDto>();
            Notes = new List<OrderNoteDto>();
            Tags = new List<OrderTagDto>();
        }
        public long? ItemId { get; set; }
        public int Index { get; set; }
        public SellingItemModel Item { get; set; }
        public ItemType ItemType { get; set; }
        public decimal Qty { get; set; }
        public decimal ReturnedQty { get; set; }
        public decimal? PurchaseOrderItemQty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public long? CartonCBMRuleId { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        public decimal? CBM { get; set; }
        public decimal ActualCost { get; set; }
        public decimal? OriginalCost { get; set; }
        public decimal Amount { get; set; }
        public long? PurchaseOrderId { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public long? GroupId { get; set; }
        public long BillId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public long? ItemReceiptItemId { get; set; }
        public long? ItemReceiptId { get; set; }
        public long? InventoryLocationId { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }
        public long? CustomerId { get; set; }
        public CustomerShortDto Customer { get; set; }
        public bool Billable { get; set; }

        /// <summary>
        /// Kept out of JSON; clients see the unit through the UnitOfMeasure object instead.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public int OpenUserTasksCount { get; set; }
        public bool IsDropShip { get; set; }
        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }

        /// <summary>
        /// Kept out of JSON, so a value in incoming JSON is not read into it and serialized output
        /// does not carry it.
        /// </summary>
        [JsonIgnore]
        public bool CreatedFromQuoting { get; set; }

        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        /// <summary>
        /// Returns the text of the first description flagged ShowAsDefault, in list order if
        /// several are flagged; null when Descriptions is null, empty or has no flagged entry.
        /// </summary>
        public string DefaultDescription
        {
            get
            {
                return Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Description;
            }
        }

        public IList<OrderDescriptionDto> Descriptions { get; set; }
        public IList<string> LinkedExpenses { get; set; }
        public string LinkedExpensesStr { get; set; }
        /// <summary>
        /// Typed as BillItemDto, so a line can hold nested lines of its own; MergedItems works the
        /// same way.
        /// </summary>
        public IList<BillItemDto> ChildItems { get; set; }
        public IList<BillItemDto> MergedItems { get; set; }
        public IList<NameDto> PurchaseOrders { get; set; }
        public bool IsHeader { get; set; }
        public decimal InventoriesQty { get; set; }
        public decimal AllocatedInventoriesQty { get; set; }
        public decimal ShippedOrPartiallyShippedInventoriesQty { get; set; }
        public decimal AllocatedInventoriesAddedByBillItemQty { get; set; }
        public decimal ShippedInventoriesAddedByBillItemQty { get; set; }
        public bool LinkedToConsignment { get; set; }
        public bool FromProduction { get; set; }
        public bool HasLinkedFreightSaleOrderItem { get; set; }

        /// <summary>
        /// True only when ReturnedQty equals Qty exactly; e.g. Qty 10 with 10 returned gives true,
        /// with 4 returned false, and a ReturnedQty above Qty also gives false.
        /// </summary>
        public bool FullyReturned => Qty - ReturnedQty == 0;

        public IList<OrderTagDto> Tags { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }
        #region From OrderItemModel

        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        public NameDescriptionDto DynamicDictionaryClass { get; set; }
        
        /// <summary>
        /// The reason id and description are kept out of JSON; the reason is exposed through
        /// AttentionNeededReason.
        /// </summary>
        [JsonIgnore]
        public long? AttentionNeededReasonId { get; set; }
        [JsonIgnore]
        public string AttentionNeededReasonDescription { get; set; }
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        
        #endregion

        /// <summary>
        /// Returns the item name, or null when Item is not set.
        /// </summary>
        public override string ToString() => Item?.Name;
    }
}
