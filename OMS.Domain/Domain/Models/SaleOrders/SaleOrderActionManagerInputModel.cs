/*
 * Plain data types for the sale order actions manager. SaleOrderActionManagerInputModel adds
 * several groups of data to the order and item status info: the chosen action and next action,
 * quantity values, and the allocation type and sub-type. It also carries reservation details for
 * each source: in-stock, purchase order, transfer request, production line request and an existing
 * purchase order. SaleOrderActionsManagerModel holds a reason, whether to keep the item in the
 * order, the actions on offer and the selected one.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using System.Collections.Generic;

namespace OMS.Domain.Models.SaleOrders
{
    public class SaleOrderActionManagerInputModel : SOOrderAndItemStatusInfoModel
    {
        public ActionType Action { get; set; }

        /// <summary>
        /// All three quantities are nullable, so callers have to handle an absent value before
        /// comparing or subtracting them.
        /// </summary>
        public decimal? OriginalQty { get; set; }

        public decimal? Qty { get; set; }

        public decimal? IncreasedQty { get; set; }

        public AllocationType AllocationType { get; set; }

        public NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }

        public bool AllInventoriesAvaliable { get; set; }

        public string ActionDisplayName { get; set; }

        public ActionsManagerNextAction NextAction { get; set; }

        public IList<InStockReservationModel> InStockReservations { get; set; }
        public IList<QtyModel> PurchaseOrderReservationInfo { get; set; }
        public IList<WarehouseQtyModel> TransferRequestReservationInfo { get; set; }
        public IList<QtyModel> ProductionLineRequestReservationInfo { get; set; }
        public AddIntoExistingPurchaseOrderModel AddIntoExistingPurchaseOrder { get; set; }

        public bool DeleteLinkedBillItem { get; set; }

        public string Reason { get; set; }

        public string SaleOrderNumber { get; set; }

        public bool ExplainedByRelatedOrderWarning { get; set; }

        /// <summary>Ids of the sale order lines the action applies to.</summary>
        public IList<long> SaleOrderItemIds { get; set; }
    }
    public class SaleOrderActionsManagerModel
    {
        public string Reason { get; set; }
        public bool KeepItemInOrder { get; set; }
        public List<KeyValuePair<int, string>> Actions { get; set; }
        /// <summary>
        /// KeyValuePair is a struct, so an unset SelectedAction holds key 0 and a null name rather
        /// than being null.
        /// </summary>
        public KeyValuePair<int, string> SelectedAction { get; set; }
    }
}
