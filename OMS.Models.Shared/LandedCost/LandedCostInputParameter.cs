/*
 * Groups the lists used as input for landed cost work: candidate source orders, item lists for
 * sale orders, invoices, purchase orders, bills, container load orders, ship orders and production
 * requests, and target entities. Every list starts empty rather than null, so callers can
 * enumerate or add to any of them without null checks.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Models.Shared.LandedCost
{
    public class LandedCostInputParameter
    {
        public List<NameDto> SourceOrders { get; set; } = new();

        public List<SaleOrderItemListDto> SaleOrderItems { get; set; } = new();

        public List<InvoiceItemListDto> InvoiceItems { get; set; } = new();
        public List<PurchaseOrderItemListItemDto> PurchaseItems { get; set; } = new();
        public List<BillItemListItemDto> BillItems { get; set; } = new();
        public List<ContainerLoadOrderItemListItemModel> ContainerLoadOrderItems { get; set; } = new();
        public List<ShipOrderItemListDto> ShipOrderItems { get; set; } = new();
        public List<ProductionRequestListDto> ProductionRequests { get; set; } = new();

        public List<NameDto> Entities { get; set; } = new();
    }
}
