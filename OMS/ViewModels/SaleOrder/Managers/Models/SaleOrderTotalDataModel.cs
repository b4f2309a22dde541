/*
 * Data holder for a sale order's totals: amounts, tax, weight, cases, quantity and SKU count.
 * Pallets, freight and discount are nullable, so a missing value stays distinct from zero.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Managers.Models
{
    public class SaleOrderTotalDataModel
    {
        public decimal SubTotalAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal? TotalPallets { get; set; }
        public decimal? TotalFreightAmount { get; set; }
        public decimal NumOfCases { get; set; }
        public decimal Qty { get; set; }
        public int TotalSku { get; set; }
        public decimal? DiscountAmount { get; set; }
    }
}
