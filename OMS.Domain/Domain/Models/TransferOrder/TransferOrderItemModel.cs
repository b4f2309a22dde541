using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Domain.Models.TransferOrder
{
    /// <summary>
    /// A record, so two items compare equal when all their property values match; the lists compare
    /// by reference, not by content.
    /// </summary>
    public record TransferOrderItemModel : IBaseOrderItemModel, IOrderDescriptionSource

    {
        /// <summary>
        /// Null until the item has been stored; UniqueIdentifier is the key to use before then.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// A new Guid is generated on every construction, including copies made with "with"? No:
        /// record copy with "with" keeps the existing value; only new instances get a fresh one, so
        /// it identifies the item before Id is assigned.
        /// </summary>
        public Guid UniqueIdentifier { get; set; } = Guid.NewGuid();

        public long TransferOrderId { get; set; }

        /// <summary>
        /// May be null, so callers reading item data must check it first.
        /// </summary>
        public SellingItemModel? Item { get; set; }

        /// <summary>
        /// This value used to display the qty that order item is requested with and it should never be changed
        /// It should be only used to send to reporting service
        /// </summary>
        public decimal? OriginalQty { get; set; }

        public decimal? Qty { get; set; }

        public decimal? Amount { get; set; }

        /// <summary>
        /// All the order items with the same SellingItemId SUM ShippedQty, that will be the ordered qty (BaseOrderItemModel.OrderedInGroup)
        /// </summary>
        public long? GroupId { get; set; }

        /// <summary>
        /// Filled from the summed quantity of all items sharing GroupId, as the GroupId comment
        /// describes.
        /// </summary>
        public decimal? OrderedInGroup { get; set; }

        public OrderItemGroupMode OrderItemGroupMode { get; set; }

        public decimal AvailableQty { get; set; }

        public decimal? RequestsQty { get; set; }

        public decimal ReceivedQty { get; set; }

        public decimal ShippedQty { get; set; }

        public bool IsProcessed { get; set; }

        public TransferOrderItemStatus Status { get; set; }

        public TransferOrderItemReceiveStatus ReceiveStatus { get; set; }

        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        ///  This property is the collection of requests item id which are merged together in create transfer order from insuffecient inventory item
        /// </summary>
        public IList<long> RequestIds { get; set; }

        public decimal? CasePack { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? CasePerPallet { get; set; }

        public decimal? NumberOfPallets { get; set; }

        public CartonCBMRuleDto CartonCBMRule { get; set; }

        public int Index { get; set; }

        public IList<string> CustomerNames { get; set; }

        public IList<NameDto> Pallets { get; set; }

        /// <summary>
        /// Place holder for descriptions
        /// </summary>
        public List<OrderDescriptionModel> Descriptions { get; set; } = new();

        public NameDescriptionDto DynamicDictionaryArea { get; set; }

        public bool SkipCreatePallets { get; set; }

        public IList<TransferOrderPalletReassignmentDto> PalletReassignments { get; set; }

        /// <summary>
        /// The pallets of the line received and shipped so far.
        /// </summary>
        public decimal? NumOfPalletsReceived { get; set; }

        public decimal? NumOfPalletsShipped { get; set; }

        /// <summary>
        /// The id of the line's item.
        /// </summary>
        public long? ItemId => Item?.Id;

        /// <summary>
        /// The package the line's units are in; null for units that are not packed.
        /// </summary>
        public long? PackageId { get; set; }

        /// <summary>
        /// How the inputs on the line are logged.
        /// </summary>
        public OMS.Models.Shared.TransferOrder.InputLogEventDto InputLogEvent { get; set; } = new();

        /// <summary>
        /// The editing session of the order the line was added in.
        /// </summary>
        public Guid? TransferOrderInstanceId { get; set; }

        /// <summary>
        /// The features the line's product has in common with the marker it was made from, and that
        /// marker.
        /// </summary>
        public IList<NameDto> ProductCommonFeatures { get; set; }

        public NameDto Marker { get; set; }

        /// <summary>
        /// The price the line's units were bought at.
        /// </summary>
        public OMS.Models.Shared.TransferOrder.UnitPriceDto PurchaseUnitPrice { get; set; }

        /// <summary>
        /// The dynamic dictionary values of the line (its warranty and the like).
        /// </summary>
        public List<OMS.Models.Shared.TransferOrder.ItemDynamicDictionaryDto> ItemDynamicDictionaries { get; set; } = new();

        /// <summary>
        /// The line's values of the dynamic dictionary properties, taken over from its item.
        /// </summary>
        public IList<OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryPropertyValueDto> DynamicDictionaryProperties { get; set; } = new List<OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryPropertyValueDto>();
    }
}
