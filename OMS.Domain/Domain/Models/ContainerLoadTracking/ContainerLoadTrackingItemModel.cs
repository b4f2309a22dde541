/*
 * Holds one row of a container load: the item by id and as a full model, quantities, cost, weight,
 * CBM, case and pallet figures, a carton CBM rule, the purchase order status, and custom values
 * and fields. The row also carries its bill reference, delete and modify flags, unit of measure,
 * vendors, purchase orders, descriptions, notes, tags, landed cost documents, per-key quantities
 * and attention-needed data. SellingItem is computed from Item on each read rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Vendor;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.ContainerLoadTracking
{
    public class ContainerLoadTrackingItemModel : IdModel, IOrderDescriptionSource, IOrderNoteSource, IBaseOrderItemCustomData
    {
        public long? ItemId { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// SellingItem wraps this value in a new SelectedSellingItem on every read, is null when
        /// this is null, and is skipped by Newtonsoft JSON serialization, so only Item travels in
        /// serialized data.
        /// </summary>
        public SellingItemModel Item { get; set; }

        /// <summary>
        /// The line's item as its item selector holds it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public SelectedSellingItem SellingItem => Item == null ? null : new SelectedSellingItem { Item = Item };
        public decimal? PoQty { get; set; }
        public decimal? ItemCost { get; set; }
        public decimal? ItemWeight { get; set; }
        public decimal? CBM { get; set; }
        /// <summary>
        /// Non-nullable, so it reads 0 rather than null when not set, unlike the nullable cost and
        /// weight fields above.
        /// </summary>
        public decimal LandedCostAmountPerItemAmount { get; set; }
        public decimal? RemainingQty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public long? CartonCBMRuleId { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        /// <summary>
        /// UsedQty is a plain decimal defaulting to 0, while CltQty below is nullable and stays
        /// null until set.
        /// </summary>
        public decimal UsedQty { get; set; }
        public decimal? CltQty { get; set; }
        /// <summary>
        /// Status of the purchase order row this load row comes from.
        /// </summary>
        public OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderItemStatus PurchaseItemStatus { get; set; }
        public long? CustomItemLotId { get; set; }
        public IList<CustomValuesEntityModel> CustomValuesEntities { get; set; }
        /// <summary>
        /// The row's custom dictionary values.
        /// </summary>
        public IList<CustomDictionaryOrderValueModel> CustomDictionaryInstances { get; set; }
        /// <summary>
        /// The custom field values of the row's product.
        /// </summary>
        public IList<CustomFieldValueModel> ProductCustomFieldValues { get; set; }
        public NameDto Bill { get; set; }
        public bool CanDelete { get; set; }
        public bool CanModify { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public IList<NameDto> Vendors { get; set; }
        public IList<NameDto> PurchaseOrders { get; set; }
        public List<OrderDescriptionModel> Descriptions { get; set; }
        /// <summary>
        /// Notes and Tags are ObservableCollection, so adding or removing entries raises change
        /// notifications; Descriptions above is a plain List and raises none.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public ObservableCollection<TagModel> Tags { get; set; }
        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }
        /// <summary>
        /// Each entry pairs a long key with a decimal quantity; being a list rather than a
        /// dictionary, it can hold the same key more than once, so lookups must handle duplicates.
        /// </summary>
        public IList<KeyValuePair<long, decimal>> PoItemQtys { get; set; }
        public bool IsVendorDescriptionSet { get; set; }
        /// <summary>
        /// These three fields match the attention-needed data on ContainerLoadTrackingExpenseModel:
        /// the reason as one AttentionNeededReasonDto plus the user name and creation date.
        /// </summary>
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public string AttentionNeededUserName { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
    }

    /// <summary>
    /// An item as an item selector holds it.
    /// </summary>
    public class SelectedSellingItem
    {
        public SellingItemModel Item { get; set; }
    }
}
