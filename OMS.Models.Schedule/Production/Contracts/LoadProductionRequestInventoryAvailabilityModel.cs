/*
 * Describes a production request in the IProductionRequest shape: the item and quantity, an
 * optional marker, id and number, links to an assembly-, sale- or purchase-order item, and a unit
 * id.
 */
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.Inventory;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Production.Contracts
{
    public class LoadProductionRequestInventoryAvailabilityModel : IProductionRequest
    {
        public long ItemId { get; set; }
        public decimal Qty { get; set; }
        public long? MarkerId { get; set; }
        /// <summary>
        /// Id and Number are optional; ItemId and Qty are the only non-nullable values.
        /// </summary>
        public long? Id { get; set; }
        public string Number { get; set; }
        public long? AssemblyOrderItemId { get; set; }
        public long? SaleOrderItemId { get; set; }
        public long? PurchaseOrderItemId { get; set; }
        public long? UnitOfMeasureId { get; set; }
    }
}
