/*
 * Gives the inputs for working out allocation of sale order items. These are the items, the
 * warehouses, the customer, whether to check other stores, a purchase order to leave out, and a
 * filter for choosing existing purchase orders.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderAllocationInfo
    {
        public IList<ShortSaleOrderItemTypeDto> Ids { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public long? WarehouseId { get; set; }
        public long? CustomerId { get; set; }
        public bool CheckOtherStores { get; set; }
        public long? SkipPurchaseOrderId { get; set; }
        public SaleOrderAllocationInfoExistingPoFilter ExistingPoFilter { get; set; }
    }

    /// <summary>
    /// Narrows existing purchase orders by vendor, number and expected-date range. Each field is
    /// optional.
    /// </summary>
    public class SaleOrderAllocationInfoExistingPoFilter
    {
        public long? VendorId { get; set; }
        public string PoNumber { get; set; }
        public DateTime? ExpectedDateFrom { get; set; }
        public DateTime? ExpectedDateTo { get; set; }
    }
}
