/*
 * One bill-of-material line as seen for allocation: item, type and unit, whether it can be
 * reserved or allocated and reserved, stock and order quantities, and summary totals.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderBillOfMaterialAllocationInfoDto : BaseDto
    {
        public String? ItemName {get;set;}
        public Decimal? IncreasedQty {get;set;}
        public ItemType ItemType {get;set;}
        public Int64? WorkOrderBillOfMaterialId {get;set;}
        public Boolean CanReserved {get;set;}
        public Boolean CanAllocateAndReserved {get;set;}
        public String? UnitOfMeasureName {get;set;}
        public Decimal QuantityOnHand {get;set;}
        public Decimal QuantityOnWorkOrder {get;set;}
        public Decimal QuantityOnPurchaseOrders {get;set;}
        public Decimal QuantityReserved {get;set;}
        public Decimal QuantityIncoming {get;set;}
        public Decimal SummaryOrdered {get;set;}
        public Decimal SummaryAllocated {get;set;}
        public Decimal SummaryExistingPO {get;set;}
        public Decimal SummaryNewPO {get;set;}

        /// <summary>
        /// Displays the line by item name; the ! only silences the nullable warning, so an unset
        /// name yields null.
        /// </summary>
        public override string ToString()
        {
            return this.ItemName!;
        }
    }
}
