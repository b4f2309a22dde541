/*
 * Adds a payment to a receipt report request made by ids.
 */
using OMS.Models.Shared.Payment;

namespace OMS.Models.Shared.Reports.SaleOrder;

public class SaleOrderReceiptReportRequestByIdsModel : ReportRequestByIdsModel
{
    public PaymentDto Payment { get; set; }
}
