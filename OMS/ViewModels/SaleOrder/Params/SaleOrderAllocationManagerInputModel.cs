/*
 * Carries the inputs for one sale order allocation step: the order's id, status and type, its item
 * lines and selected line, warehouse and customer context, flags, and a callback that creates a
 * work order for a single line. The properties have no defaults or checks, so the reference-typed
 * ones stay null until a caller assigns them.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Params
{
    public class SaleOrderAllocationManagerInputModel
    {
        public bool ContinueToActionsManager { get; set; }

        public SaleOrderStatus SaleOrderStatus { get; set; }

        public long? OrderId { get; set; }

        public SaleOrderType SaleOrderType { get; set; }

        public IList<SaleOrderItemModel> Items { get; set; }

        public SaleOrderItemModel SelectedItem { get; set; }

        public long? WarehouseId { get; set; }

        public long? DefaultAllocationWarehouseId  { get; set; }

        public bool CheckOtherStores { get; set; }

        public long? CustomerId { get; set; }

        public bool IsWalkInCustomer { get; set; }

        public bool IsExternalModifySaleOrder { get; set; }

        public WarehouseDto DefaultDeliveryWarehouse { get; set; }

        public Func<SaleOrderItemModel, Task> CreateWorkOrderForLineAsync { get; set; }
    }
}
