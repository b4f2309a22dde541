/*
 * Carries the sale order ids whose items the status panel loads.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus.Models
{
    public class UpdateSaleOrderItemsStatusPanelModel
    {
        public IList<long> SaleOrderIds { get; set; }

    }
}
