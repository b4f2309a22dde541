/*
 * Classifies allocation types into three groups: production (creates an assembly order), partial
 * allocation, and allocation from available stock. It also converts between the three partial
 * allocation types and their not-reserve subtype. Each production and partial check has a nullable
 * overload that returns false on null. Those two checks are repeated for the sale-order allocation
 * management enum, over the same member names. GetPartialAllocationNotReservedSubType and
 * GetPartialAllocationType are inverses for the three partial types only.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Extensions
{
    public static class AllocationTypeExtension
    {
        public static bool IsProduction(this AllocationType allocationType)
        {
            // True for the two values that create a new assembly order.
            // AllocateAvailableAndCreateNewAssemblyOrder also passes IsAllocateInStock, so one
            // value can belong to both groups.
            return allocationType is AllocationType.NewAssemblyOrder or AllocationType.AllocateAvailableAndCreateNewAssemblyOrder;
        }

        public static bool IsProduction(this AllocationType? allocationType)
        {
            // Null counts as not production rather than throwing, so callers can pass unset values
            // directly.
            return allocationType.HasValue && allocationType.Value.IsProduction();
        }

        public static bool IsProduction(this SaleOrderAllocationManagementAllocationType allocationType)
        {
            return allocationType is SaleOrderAllocationManagementAllocationType.NewAssemblyOrder or 
                SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewAssemblyOrder;
        }

        public static bool IsProduction(this SaleOrderAllocationManagementAllocationType? allocationType)
        {
            return allocationType.HasValue && allocationType.Value.IsProduction();
        }


        public static NotReserveAllocationSubType GetPartialAllocationNotReservedSubType(this AllocationType allocationType)
        {
            // Only the three partial types map to a subtype; every other value, such as
            // AutoAllocate or NewAssemblyOrder, gives None.
            return allocationType switch
            {
                AllocationType.AutoAllocateAndNotReserve => NotReserveAllocationSubType.NotReserve,
                AllocationType.AutoAllocateAndBackOrder => NotReserveAllocationSubType.BackOrder,
                AllocationType.AutoAllocateAndCheckStock => NotReserveAllocationSubType.CheckStock,
                _ => NotReserveAllocationSubType.None
            };
        }

        public static NotReserveAllocationSubType GetPartialAllocationNotReservedSubType(this AllocationType? allocationType)
        {
            if(!allocationType.HasValue)
            {
                return NotReserveAllocationSubType.None;
            }

            return allocationType.Value.GetPartialAllocationNotReservedSubType();
        }

        public static bool IsPartialAllocation(this AllocationType allocationType)
        {
            // Matches exactly the three values that GetPartialAllocationNotReservedSubType maps to
            // something other than None, so a new partial type has to be added in both places.
            return allocationType is AllocationType.AutoAllocateAndNotReserve or AllocationType.AutoAllocateAndBackOrder or AllocationType.AutoAllocateAndCheckStock;
        }

        public static bool IsPartialAllocation(this AllocationType? allocationType)
        {
            if(allocationType is null)
            {
                return false;
            }

            return allocationType.Value.IsPartialAllocation();
        }

        public static bool IsPartialAllocation(this SaleOrderAllocationManagementAllocationType allocationType)
        {
            return allocationType is SaleOrderAllocationManagementAllocationType.AutoAllocateAndNotReserve
                or SaleOrderAllocationManagementAllocationType.AutoAllocateAndBackOrder
                or SaleOrderAllocationManagementAllocationType.AutoAllocateAndCheckStock;
        }

        public static bool IsPartialAllocation(this SaleOrderAllocationManagementAllocationType? allocationType)
        {
            if (allocationType is null)
            {
                return false;
            }

            return allocationType.Value.IsPartialAllocation();
        }

        /// <summary>
        /// Covers AutoAllocate, the three partial types and the allocate-available values.
        /// NewAssemblyOrder is excluded, unlike AllocateAvailableAndCreateNewAssemblyOrder. There
        /// is no nullable overload.
        /// </summary>
        public static bool IsAllocateInStock(this AllocationType allocation)
        {
            return allocation
                is AllocationType.AutoAllocate
                or AllocationType.AllocateAvailableAndReservePO
                or AllocationType.AllocateAvailableAndCreateNewPO
                or AllocationType.AutoAllocateAndNotReserve
                or AllocationType.AutoAllocateAndCheckStock
                or AllocationType.AutoAllocateAndBackOrder
                or AllocationType.AllocateAvailableAndCreateNewAssemblyOrder;
        }

        public static AllocationType GetPartialAllocationType(this NotReserveAllocationSubType notReserveAllocationSubType)
        {
            // Inverse of GetPartialAllocationNotReservedSubType for the partial types:
            // AutoAllocateAndBackOrder gives BackOrder, and BackOrder gives it back. None and any
            // other subtype fall back to AutoAllocate, so NewAssemblyOrder round-trips to
            // AutoAllocate, not to itself.
            return notReserveAllocationSubType switch
            {
                NotReserveAllocationSubType.NotReserve => AllocationType.AutoAllocateAndNotReserve,
                NotReserveAllocationSubType.BackOrder => AllocationType.AutoAllocateAndBackOrder,
                NotReserveAllocationSubType.CheckStock => AllocationType.AutoAllocateAndCheckStock,
                _ => AllocationType.AutoAllocate
            };
        }
    }
}
