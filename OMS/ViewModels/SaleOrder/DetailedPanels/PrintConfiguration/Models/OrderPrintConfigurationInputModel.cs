/*
 * Input for the print configuration panel: the order lines, plus the tax and discount percentages
 * and payments used for its totals. An empty Items list leaves the panel unchanged.
 */
using System.Collections.Generic;
using OMS.Domain.Models.SaleOrders;

namespace OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration.Models
{
    public class OrderPrintConfigurationInputModel
    {
        public IList<PrintOrderItemConfigModel> Items { get; set; }
        public decimal TaxRate { get; set; }
        public decimal TotalPayments { get; set; }
        public decimal? DiscountRate { get; set; }
    }
}
