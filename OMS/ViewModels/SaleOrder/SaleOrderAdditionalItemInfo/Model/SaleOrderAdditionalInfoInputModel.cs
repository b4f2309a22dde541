/*
 * Bundles the order context passed into the additional item info screens: customer, warehouse,
 * price level, order status and type, and order id. It also carries the order's items, the
 * selected subset and bill-of-material items, plus a flag for whether the order may be updated. It
 * holds data only, with no behavior.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model
{
    public class SaleOrderAdditionalInfoInputModel
    {
        public CustomerShortDto Customer { get; set; }

        public NameDto Warehouse { get; set; }

        public PriceLevelType? PriceLevelType { get; set; }

        public SaleOrderStatus SaleOrderStatus { get; set; }

        public SaleOrderType SaleOrderType { get; set; }

        public long OrderId { get; set; }

        public IList<SaleOrderItemModel> OrderItems { get; set; }

        public IList<SaleOrderItemModel> SelectedOrderItems { get; set; }

        public IList<BillOfMaterialItemInfoDto> BillOfMaterialItems { get; set; }

        public bool IsAllowUpdateOrder { get; set; }
    }
}
