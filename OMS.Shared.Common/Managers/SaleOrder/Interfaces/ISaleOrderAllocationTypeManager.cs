/*
 * Contract for sale order allocation choices. It checks whether a line's allocation type is
 * available and lists the types that are available. It also maps an allocation type, its
 * not-reserve subtype and the item type to an allocation management type.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Models;

namespace OMS.Shared.Common.Managers.SaleOrder.Interfaces;

public interface ISaleOrderAllocationTypeManager
{
    bool IsAvailableAllocationType(SaleOrderItemAvailAllocationModel model);

    IList<SaleOrderAllocationManagementAllocationType> GetAvailableAllocations(SaleOrderItemAvailAllocationModel model);

    SaleOrderAllocationManagementAllocationType ConvertAllocationType(AllocationType allocationType,
        NotReserveAllocationSubType notReserveAllocationSubType, ItemType itemType);
}
