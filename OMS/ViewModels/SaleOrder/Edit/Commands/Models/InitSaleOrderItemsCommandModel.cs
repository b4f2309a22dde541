/*
 * Input for the item view-model builder: the owning order view model and the item models to
 * convert, in order.
 */
using System.Collections.Generic;
using OMS.Domain.Models.SaleOrders;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Models
{
    public class InitSaleOrderItemsCommandModel
    {
        public SaleOrderViewModel SaleOrder { get; set; }

        public IList<SaleOrderItemModel> SaleOrderItems { get; set; }
    }
}
