/*
 * Allocation view of one assembly order line's item. It carries the quantities on hand, reserved,
 * incoming, on assembly orders and on purchase orders, and the summary ordered, allocated and
 * purchase order figures. It also has flags for whether reserving, or allocating and reserving, is
 * allowed.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderItemAllocationInfoDto : BaseDto
    {
        public string ItemName { get; set; }

        public decimal? IncreasedQty { get; set; }

        public ItemType ItemType { get; set; }

        public long? AssemblyOrderItemId { get; set; }

        public bool CanReserved { get; set; }

        public bool CanAllocateAndReserved { get; set; }

        public string UnitOfMeasureName { get; set; }

        public decimal QuantityOnHand { get; set; }

        public decimal QuantityOnAssemblyOrder { get; set; }

        public decimal QuantityOnPurchaseOrders { get; set; }

        public decimal QuantityReserved { get; set; }

        public decimal QuantityIncoming { get; set; }

        public decimal SummaryOrdered { get; set; }

        public decimal SummaryAllocated { get; set; }

        public decimal SummaryExistingPO { get; set; }

        public decimal SummaryNewPO { get; set; }

        /// <summary>
        /// Returns ItemName, so the object shows as its item name, and the result is null when
        /// ItemName is unset.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
    }
}
