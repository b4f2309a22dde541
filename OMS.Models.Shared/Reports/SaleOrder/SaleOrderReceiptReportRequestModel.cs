/*
 * Extends the generic report request over full sale orders and their items with a POS flag and an
 * optional receipt size.
 */
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.SaleOrder;

namespace OMS.Models.Shared.Reports.SaleOrder;

public class SaleOrderReceiptReportRequestModel : ReportRequestModel<SaleOrderFullEditDto, SaleOrderItemDto>
{
    public bool IsPos { get; set; }
    public OMS.Models.Shared.Enums.LabelSize.PaymentReceiptSize? ReceiptSize { get; set; }
}
