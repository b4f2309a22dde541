/*
 * Report parameters for a sale order, which add a profit-and-loss model and two flags,
 * ShowItemCost and CombineToInvoice, to the base order report parameters.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.ViewModels.Core.Report;
namespace OMS.Helpers.Report.Models
{
    public class SaleOrderReportParam : BaseOrderReportParam<SaleOrderModel, SaleOrderItemModel>
    {
        public SaleOrderProfitAndLossModel ProfitAndLossModel { get; set; }
        public bool ShowItemCost { get; set; }
        public bool CombineToInvoice { get; set; }
    }
}
