/*
 * Extends the generic sale order report request with an invoice-combining flag and a
 * profit-and-loss model.
 */
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ProfitAndLoss;

namespace OMS.Models.Shared.Reports.SaleOrder;

public class SaleOrderReportRequestModel : ReportRequestModel<SaleOrderFullEditDto, SaleOrderItemDto>
{
    public bool CombineToInvoice { get; set; } = false;
    public SaleOrderProfitAndLossDto SaleOrderProfitAndLossModel { get; set; }
}
