/*
 * Carries one sale order's item rows, an optional warehouse id and two switches for updating the
 * items' allocation.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.ReserveInfo;

public class SaleOrderItemsUpdateAllocationContract
{
    public long SaleOrderId { get; set; }
    
    public long? WarehouseId { get; set; }
    
    public bool CheckOtherStores { get; set; }

    public bool SkipCalculateAllocationType { get; set; }
    
    public IList<SaleOrderItemDto> OrderItems { get; set; }
}
