/*
 * Builds sale order items from a list of info rows, with optional customer, warehouse and
 * allocation warehouse ids shared by the whole list.
 */
using OMS.Models.Shared.ExcelModels;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.CreateNewSaleOrderItem
{
    public class CreateSaleOrderItemsByInfoModel
    {
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public IList<SaleOrderItemInfo> Info { get; set; }
    }
}
