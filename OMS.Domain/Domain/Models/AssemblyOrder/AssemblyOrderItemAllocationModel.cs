/*
 * Holds one item's stock and allocation figures for an assembly order. It carries the item's
 * identity and type, the allocation type and two reservation flags, and stock quantities: on hand,
 * on assembly order, available, reserved, incoming and on purchase orders. It also carries four
 * summary totals: ordered, allocated, existing purchase orders and new purchase orders. ToString
 * returns ItemName, so lists and debug views show the item's name.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.AssemblyOrder
{
    public class AssemblyOrderItemAllocationModel : IdModel
    {
        public string ItemName { get; set; }

        public long ItemId { get; set; }

        public ItemType ItemType { get; set; }

        /// <summary>
        /// Nullable, so a row can exist with no linked assembly order item.
        /// </summary>
        public long? AssemblyOrderItemId { get; set; }
         
        public AllocationType AllocationType { get; set; }
        
        public bool CanReserved { get; set; }
        
        public bool CanAllocateAndReserved { get; set; }
        
        public string UnitOfMeasureName { get; set; }
        
        public decimal QuantityOnHand { get; set; }
        public decimal QuantityOnAssemblyOrder { get; set; }
        
        public decimal? IncreasedQty { get; set; }
        
        public decimal QuantityAvailable { get; set; }
        
        public decimal QuantityOnPurchaseOrders { get; set; }
        
        public decimal QuantityReserved { get; set; }
        
        public decimal QuantityIncoming { get; set; }

        public decimal SummaryOrdered { get; set; }
        public decimal SummaryAllocated { get; set; }
        public decimal SummaryExistingPO { get; set; }
        public decimal SummaryNewPO { get; set; }

        public override string ToString()
        {
            return this.ItemName;
        }
    }
}
