/*
 * Represents one line of a bill. It carries the item, quantities and case-pack or pallet figures,
 * costs, receipt and group links, customer and location. It also carries notes, tags, brands,
 * categories, custom data and attention-needed details. The constructor gives every new instance
 * its own InternalUniqueId, which stays distinct even while Id is null. Copy makes a deep copy
 * through a Json.NET round trip, then clears what must not carry over: the line's Id, its purchase
 * order links, its open task count, and the Ids of its notes, tags, descriptions and first-level
 * child lines. This way the copy holds none of the source's record identifiers.
 */
using Newtonsoft.Json;
using ObjectsComparer;
using OMS.Domain.Base;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BaseDto = OMS.Models.Shared.Base.BaseDto;
using IIdModel = OMS.Shared.Common.Models.IIdModel;
using NumberDto = OMS.Models.Shared.Base.NumberDto;

namespace OMS.Domain.Models.Bill
{
    public class BillItemModel : OMS.Models.Shared.Base.IdModel, IOrderNoteSource, IOrderDescriptionSource, IBrandRelation, ICategoryRelation, OMS.Shared.Common.Models.Order.IBaseOrderItemModel, IIdModel, OMS.Shared.Common.Models.Order.IBaseOrderItemModel<BillItemModel>, IOrderItemCustomData, IBaseOrderItemCustomData, IDynamicDictionaryClassSingleRelation, IDynamicDictionaryBaseRelation
    {
        public BillItemModel() 
        {
            // Deserialization also runs this constructor, but the Guid made here is then
            // overwritten with the serialized value.
            InternalUniqueId = Guid.NewGuid();
        }

        public Guid InternalUniqueId { get; set; } // used for bill







        public OMS.Models.Shared.Item.SellingItem.SellingItemModel Item { get; set; }
        public ItemType ItemType { get; set; }
        public int Index { get; set; }

        public decimal? Qty { get; set; }
        public decimal ReturnedQty { get; set; }
        public decimal? PurchaseOrderItemQty { get; set; }
        public decimal? OriginalQty { get; set; }
        public decimal? CasePack { get; set; }

        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }

        public CartonCBMRuleDto CartonCBMRule { get; set; }
        public decimal? CBM { get; set; }

        public decimal? ActualCost { get; set; }
        public decimal? OriginalCost { get; set; }
        public decimal? Amount { get; set; }
        public OrderItemGroupMode OrderItemGroupMode { get; set; }

        public long? ItemReceiptItemId { get; set; }
        public long? ItemReceiptId { get; set; }
        public long? GroupId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public int OpenUserTasksCount { get; set; }

        public bool IsDropShip { get; set; }
        public bool Billable { get; set; }
        public bool IsHeader { get; set; }
        public decimal AllocatedInventoriesQty { get; set; }
        public decimal ShippedOrPartiallyShippedInventoriesQty { get; set; }

        public bool LinkedToConsignment { get; set; }

        /// <summary>
        /// Marks a line the system added on its own; null when not set.
        /// </summary>
        public bool? IsSystem { get; set; }

        public CustomerShortDto Customer { get; set; }
        public OMS.UnitOfMeasure.Models.UnitOfMeasureDto UnitOfMeasure { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }

        /// <summary>
        /// Not created in the constructor, so it is null unless assigned; Copy checks for that
        /// before resetting the children.
        /// </summary>
        public IList<BillItemModel> ChildItems { get; set; }
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public IList<string> LinkedExpenses { get; set; }
        public IList<ExpenseItemModel> CreateLinkedExpenses { get; set; }

        public List<OrderDescriptionModel> Descriptions { get; set; }

        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }

        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }

        public IList<BillItemModel> MergedItems { get; set; }
        public IList<NameDto> PurchaseOrders { get; set; }

        public bool IsVendorDescriptionSet { get; set; }

        public bool HasLinkedFreightSaleOrderItem { get; set; }

        public ObservableCollection<TagModel> Tags { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }
        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        public NameDescriptionDto DynamicDictionaryClass { get; set; }
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }

        public BillItemModel Copy()
        {
            // The round trip copies whatever Json.NET serializes: public properties and fields,
            // including nested notes, tags, children and item. Nested objects and lists come back
            // as new instances, so edits to the copy's collections do not reach the source.
            var copyBillItem = JsonConvert.DeserializeObject<BillItemModel>(JsonConvert.SerializeObject(this));
            // DeserializeObject returns null only for a literal JSON null, which serializing this
            // instance does not produce. The check still turns that case into an exception that
            // names the source Id.
            if (copyBillItem == null)
            {
                throw new InvalidOperationException($"Error copying bill item model. Src id '{this.Id}'.");
            }

            // A null Id detaches the copy from the source's stored record.
            copyBillItem.Id = null;
            
            // The copy starts with an empty list of linked purchase orders, not null and not the
            // source's links.
            copyBillItem.PurchaseOrders = new List<NameDto>();

            // Open tasks belong to the source line, so the copy starts with none.
            copyBillItem.OpenUserTasksCount = 0;

            // Deserialization restored the source's InternalUniqueId, so the copy gets a fresh one
            // and stays distinguishable from the source on the same bill.
            copyBillItem.InternalUniqueId = Guid.NewGuid();

            // Notes, tags and descriptions were copied with their Ids. Each is set to null so that
            // none still points at a record of the source, and null entries are skipped.
            if (copyBillItem.Notes != null)
            {
                foreach (var note in copyBillItem.Notes)
                {
                    if (note != null)
                    {
                        note.Id = null;
                    }
                }
            }
            if (copyBillItem.Tags != null)
            {
                foreach (var tag in copyBillItem.Tags)
                {
                    if (tag != null)
                    {
                        tag.Id = null;
                    }
                }
            }
            if (copyBillItem.Descriptions != null)
            {
                foreach (var descr in copyBillItem.Descriptions)
                {
                    if (descr != null)
                    {
                        descr.Id = null;
                    }
                }
            }

            // Each direct child loses its Id and its GroupId link. The children's own notes and
            // nested children are left as copied.
            if (copyBillItem.ChildItems != null)
            {
                foreach (var childItem in copyBillItem.ChildItems)
                {
                    childItem.GroupId = null;
                    childItem.Id = null;
                }
            }

            return copyBillItem;
        }
    }
}
