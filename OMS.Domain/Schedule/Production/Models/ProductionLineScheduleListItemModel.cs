/*
 * Represents one row of a production line schedule list. It carries request, scheduling and work
 * order identifiers, item details, quantities, dates, warehouses and production statistics. Two
 * read-only properties build display text from the SaleOrders and Customers lists, and those lists
 * start empty rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Schedule.Production;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Schedule.Production.Models
{
    public class ProductionLineScheduleListItemModel : BaseDto
    {
        public long? RequestId { get; set; }
        public long? SchedulingId { get; set; }
        public string? SchedulingNumber { get; set; }
        public string? RequestNumber { get; set; }

        /// <summary>
        /// Joins the sale order names with "; " when there are any, so orders SO1 and SO2 give
        /// "SO1; SO2". With no orders, it falls back to RequestNumber, which may be null.
        /// </summary>
        public string? OrderNumbers
        {
            get
            {
                // The null check still matters because the setter can replace the list with null.
                if (SaleOrders != null && SaleOrders.Count > 0)
                {
                    return string.Join("; ", SaleOrders.Select(x => x.Name));
                }

                return RequestNumber;
            }
        }

        public long? WorkorderId { get; set; }
        public string? WorkorderNumber { get; set; }

        /// <summary>
        /// Joins names the same way as OrderNumbers but falls back to an empty string, not null,
        /// when there are no customers.
        /// </summary>
        public string? CustomerNames
        {
            get
            {
                if (Customers != null && Customers.Count > 0)
                {
                    return string.Join("; ", Customers.Select(x => x.Name));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string? CustomerPo { get; set; }
        public long? ItemId { get; set; }
        public string? ItemName { get; set; }
        public string? Description { get; set; }
        public string? SecondaryDescription { get; set; }
        public string? UnitOfMeasure { get; set; }
        public decimal? OrderedQty { get; set; }
        public decimal ShippedQty { get; set; }
        public decimal? SchedQty { get; set; }
        /// <summary>
        /// UnschedQty and ProdQty are not nullable, so they read 0 when unset, whereas OrderedQty
        /// and SchedQty can be null.
        /// </summary>
        public decimal UnschedQty { get; set; }
        public decimal ProdQty { get; set; }
        public System.DateTime? ShippingDate { get; set; }
        public string? StockStatus { get; set; }
        public string? PurchaseOrderNumber { get; set; }
        public string? ExpectedFromPo { get; set; }
        public bool UnRead { get; set; }
        public WorkOrderStatus WorkOrderStatus { get; set; }
        public IList<WorkOrderProductionFlowShortInfo> ProductionInfo { get; set; }
        public decimal InProduction { get; set; }
        public decimal ReadyToShip { get; set; }
        public string? SaleOrderItemDescription { get; set; }
        public System.DateTime? DateRequested { get; set; }
        public decimal? RequestedQty { get; set; }
        public string? RequestedUnitOfMeasure { get; set; }
        public string? WarehouseName { get; set; }
        public string? ProductionWarehouseName { get; set; }
        public bool CreatedBySaleOrder { get; set; }
        public IList<NameDto> ItemReceipts { get; set; }
        public IList<WorkOrderStatisticDto> NeedToProduceList { get; set; }
        public IList<WorkOrderStatisticDto> AvailableList { get; set; }
        /// <summary>
        /// These lists start empty, so the derived name properties return their fallbacks instead
        /// of failing before data is assigned.
        /// </summary>
        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
        public IList<long> SaleOrderItemIds { get; set; } = new List<long>();
    }
}
