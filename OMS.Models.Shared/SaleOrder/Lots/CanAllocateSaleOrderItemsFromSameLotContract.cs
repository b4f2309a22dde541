/*
 * Request and result shapes for checking whether sale order items can be allocated from one lot.
 * The contract names the order, the customer, an optional warehouse and the items, plus two
 * switches. The result lists failing items, whether a previous lot exists, and per-item detail:
 * the ordered quantity, the lot needed and what is available in it.
 */
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Lots
{
    public class CanAllocateSaleOrderItemsFromSameLotContract
    {
        public long SaleOrderId { get; set; }
        public long CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public bool CheckOtherStores { get; set; }
        public bool CalculateAllocationType { get; set; }
        public IList<SaleOrderItemDto> SaleOrderItems { get; set; } = new List<SaleOrderItemDto>();
    }

    public class CanAllocateSaleOrderItemsFromSameLotItemResult
    {
        public long? SaleOrderItemId { get; set; }
        public long Index { get; set; }
        public string ItemName { get; set; }
        public decimal Ordered { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public string LotNeeded { get; set; }
        public decimal AvailInLot { get; set; }
    }

    public class CanAllocateSaleOrderItemsFromSameLotResult
    {
        /// <summary>
        /// Both result lists, like SaleOrderItems in the contract, start empty rather than null.
        /// </summary>
        public IList<SaleOrderItemDto> ErrorSaleOrderItems { get; set; } = new List<SaleOrderItemDto>();
        public bool HasPreviousLot { get; set; }

        public IList<CanAllocateSaleOrderItemsFromSameLotItemResult> DetailedInfo { get; set; } =
            new List<CanAllocateSaleOrderItemsFromSameLotItemResult>();
    }
}
