using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder.Save
{
    /// <summary>
    /// How the server splits scheduled orders into pick orders: one order a proposed pick order.
    /// </summary>
    public class ShipOrderDeliverySplitDto
    {
        public List<SplitScheduledOrderDto> Orders { get; set; } = new List<SplitScheduledOrderDto>();
    }

    /// <summary>
    /// One proposed pick order of a split: the sale and ship order it comes from, the pick order
    /// (once saved) and the landed cost added to it.
    /// </summary>
    public class SplitScheduledOrderDto
    {
        public long? SaleOrderId { get; set; }

        public long? ShipOrderId { get; set; }

        public string Name { get; set; }

        public NameDto PickOrder { get; set; }

        public CustomerLandedCostDto LandedCost { get; set; }

        public IList<long> ShipOrderItemIds { get; set; } = new List<long>();

        /// <summary>
        /// Whether the proposed pick order is kept when the split is saved.
        /// </summary>
        public bool Selected { get; set; } = true;
    }

    /// <summary>
    /// A pick order a split save made, with the server's message about it.
    /// </summary>
    public class SplitSavedOrderDto
    {
        public long? PickOrderId { get; set; }

        public string Number { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// A saved split of scheduled orders.
    /// </summary>
    public class SplitSaveContract
    {
        public IList<SplitScheduledOrderDto> Orders { get; set; }

        public long? WarehouseId { get; set; }

        public long? DriverId { get; set; }

        public bool DeleteExistingPickOrders { get; set; }

        public IList<NameDto> SelectedShipOrders { get; set; }
    }

    /// <summary>
    /// The landed cost a customer adds to its orders of a document type.
    /// </summary>
    public class CustomerLandedCostDto : NameDto
    {
        public decimal? Value { get; set; }
    }

    /// <summary>
    /// The messages the server has for orders it shipped.
    /// </summary>
    public class ShipOrderStatusMessageResult
    {
        public IList<long?> OrderIds { get; set; } = new List<long?>();

        public IList<string> Messages { get; set; } = new List<string>();
    }

    /// <summary>
    /// A bulk ship (or move into transit) of schedule rows, with the shipping lock to force on
    /// them when they ship without picking.
    /// </summary>
    public class ShipScheduleOrdersContract
    {
        public IList<ShipOrderReferenceModel> Orders { get; set; }

        public bool InTransit { get; set; }

        public bool PrintSalesReceipt { get; set; }

        public bool ReturnHiddenModel { get; set; }

        public bool ForceShippingLock { get; set; }

        public string TransferLockMode { get; set; }

        public string LockOwnerName { get; set; }

        public string LockMessage { get; set; }
    }

    /// <summary>
    /// The answer to a bulk ship: the save result of each order and the server's messages.
    /// </summary>
    public class ShipScheduleOrdersResult
    {
        public IList<ShipOrderSaveResult> SavedResults { get; set; } = new List<ShipOrderSaveResult>();

        public IList<ShipOrderStatusMessageResult> StatusMessages { get; set; } = new List<ShipOrderStatusMessageResult>();
    }

    /// <summary>
    /// A schedule row reduced to what the server needs to act on it.
    /// </summary>
    public class ShipOrderReferenceModel
    {
        public long? Id { get; set; }

        public long? ShipOrderId { get; set; }

        public long? SourceOrderId { get; set; }

        public BusinessObjectType SourceOrderType { get; set; }

        public long? CustomerId { get; set; }

        public long? WarehouseId { get; set; }
    }

    /// <summary>
    /// A ship order saved from the schedule: its id, its number and its subject.
    /// </summary>
    public class SaveShipOrderInModuleResult
    {
        public long? Id { get; set; }

        public NameDto ShipOrder { get; set; }

        public string Subject { get; set; }
    }

    /// <summary>
    /// What is left to pick of a ship order's pack list.
    /// </summary>
    public class OrderPackingListInfoStatusDto
    {
        public decimal ItemsToPick { get; set; }
    }

    /// <summary>
    /// A ship order's id and status, for status changes made from the schedule.
    /// </summary>
    public class ShipOrderStatusItemDto
    {
        public long? Id { get; set; }

        public ShipOrderStatus? ShipOrderStatus { get; set; }

        /// <summary>
        /// The raw status value the server sets (0 sets the order back to its first status).
        /// </summary>
        public int Status { get; set; }
    }

    /// <summary>
    /// How a status change is made.
    /// </summary>
    public class SetShipOrderStatusOptions
    {
        public bool AllowPickOrderDeletion { get; set; }
    }

    /// <summary>
    /// The usual ways a ship order's status is changed.
    /// </summary>
    public static class SetShipOrderStatusServiceParameters
    {
        /// <summary>
        /// A status change that may delete the order's pick orders.
        /// </summary>
        public static SetShipOrderStatusOptions DefaultWithAllowPickOrderDeletion => new SetShipOrderStatusOptions { AllowPickOrderDeletion = true };
    }

    /// <summary>
    /// The current PO saved for a ship order.
    /// </summary>
    public class ListCurrentSsPoDto : NameDto
    {
        public long? ShipOrderId { get; set; }
    }

    /// <summary>
    /// A packing label of an order.
    /// </summary>
    public class OrderPackingLabelInfoDto
    {
        public long Id { get; set; }

        public long? SaleOrderId { get; set; }

        public long? ShipOrderId { get; set; }
    }

    /// <summary>
    /// A line of an order's pack list, with what the user picked of it.
    /// </summary>
    public class OrderPackingListInfoDto
    {
        public long Id { get; set; }

        public long? ShipOrderId { get; set; }

        public decimal PickedQty { get; set; }
    }

    /// <summary>
    /// A line of a pick order's pick list: what is picked (in units and inches) and the totals to
    /// pick.
    /// </summary>
    public class OrderPickListInfoDto
    {
        public long Id { get; set; }

        public long? PickOrderId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? QtyInInches { get; set; }

        public decimal GetTotalPickQty { get; set; }

        public decimal GetTotalPickInch { get; set; }
    }

    /// <summary>
    /// How a product pick is imported.
    /// </summary>
    public enum ProductPickImportType
    {
        ByPickOrder = 0,
        ByPickOrderForFloorPlanner = 1,
    }
}
