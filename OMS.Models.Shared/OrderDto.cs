/*
 * Order-related data carriers: description formatting and links, item and quantity ids,
 * reservation rows, order messages, profit totals, weight and label-print requests. Almost every
 * class holds only auto-properties. OrderItemInfoForReserveDto also builds a grouping string and a
 * readable ToString. It keeps two JsonIgnore fields beside serialized counterparts, so only
 * DefaultLocation and Customer reach JSON.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Objects.Item;

namespace OMS.Models.Shared
{
    /// <summary>
    /// A description tied to an entity given by EntityType and EntityId, with optional item, vendor
    /// and customer ids, vendor and customer set flags, and three text-style flags.
    /// </summary>
    public class OrderDescriptionDto : BaseUidDto, ICustomerItemDescriptionLink, IVendorItemDescriptionLink
    {
        public BusinessObjectType EntityType { get; set; }
        public long EntityId { get; set; }
        public DefaultItemDescriptionType DescriptionType { get; set; }
        public bool ShowAsDefault { get; set; }
        public long? ItemId { get; set; }
        public long? VendorId { get; set; }
        public long? CustomerId { get; set; }
        public string Description { get; set; }
        public bool IsVendorDescriptionSet { get; set; }
        public bool IsCustomerDescriptionSet { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underlined { get; set; }
    }

    /// <summary>
    /// Identifies one item on an order with its order kind and quantity; only SalesRepId is
    /// optional, and the other ids are zero when never set.
    /// </summary>
    public class OrderItemIdsModel
    {
        public long OrderId { get; set; }
        public long? SalesRepId { get; set; }
        public long ItemId { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// One order line offered for reservation, with order identity, warehouse, cost, ordered and
    /// available quantities, and allocation state.
    /// </summary>
    public class OrderItemInfoForReserveDto : NameDto, IContainsDefaultLocation
    {
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public string OrderNumber { get; set; }
        public string Description { get; set; }
        public string Warehouse { get; set; }
        public long? WarehouseId { get; set; }
        /// <summary>
        /// Newtonsoft skips this id when reading or writing JSON, so clients see only the
        /// DefaultLocation object.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long? DefaultLocationId { get; set; }
        public InventoryLocationDto DefaultLocation { get; set; }
        public decimal ItemAvgCost { get; set; }
        public decimal Ordered { get; set; }
        public string UnitOfMeasure { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public int Status { get; set; }
        public AllocationType AllocationType { get; set; }
        public OMS.Shared.Common.Enums.SaleOrder.NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }
        public string StatusName { get; set; }
        public string StatusColor { get; set; }
        public long ItemId { get; set; }
        /// <summary>
        /// Starts as an empty list, so code can add customers without a null check unless a caller
        /// assigns null.
        /// </summary>
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();

        public long? CustomerId { get; set; }

        /// <summary>
        /// Excluded from JSON like DefaultLocationId; the Customer string below is the serialized
        /// customer text.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string CustomerStr { get; set; }

        public string Customer { get; set; }

        public ItemType ItemType { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal NegativeQty { get; set; }
        public decimal AvailableIncomingPoQty { get; set; }
        public bool IsProcessed { get; set; }
        public decimal NotProcessedQty { get; set; }
        public long? PreferredSaleOrderId { get; set; }

        /// <summary>
        /// Joins the six values with no separator, each decimal through its default ToString. For
        /// Name "Bolt", Description "M6", Warehouse "Main", AvailableQty 5, AvailableIncomingPoQty
        /// 0 and NegativeQty 2, the result is "BoltM6Main502". A null string adds nothing.
        /// </summary>
        public string GroupDescription => Name + Description + Warehouse + AvailableQty + AvailableIncomingPoQty + NegativeQty;

        /// <summary>
        /// Gives a label such as "1001: Bolt" for OrderNumber 1001 and Name Bolt.
        /// </summary>
        public override string ToString()
        {
            return $"{OrderNumber}: {Name}";
        }
    }

    public class OrderMessageModel
    {
        public long OrderId { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// DateTime is a plain string here, so any parsing into a date happens outside this class.
    /// </summary>
    public class OrderMessageScheduledModel
    {
        public long OrderId { get; set; }
        public string Message { get; set; }
        public string DateTime { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
    }

    public class OrderProfitAndLossTotal
    {
        public decimal TotalCOGS { get; set; }
        public decimal TotalNetValue { get; set; }
        public decimal TotalNetPercent { get; set; }
    }

    /// <summary>
    /// Pairs an optional weight with the members inherited from IdsModel; null means no weight was
    /// sent.
    /// </summary>
    public class OrderWeightModel : IdsModel
    {
        public decimal? Weight { get; set; }
    }

    public class PrintLabelCountWithQtySaveModel
    {
        public int LabelsCount { get; set; }
        public decimal? QtyToPrint { get; set; }
    }
}
