/*
 * Wraps per-method sales rows with order totals and a separate pair of payment totals, amount and
 * count.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard;

public class PaymentMethodListSalesReportModel
{
    public IList<PaymentMethodSalesReportModel> PaymentMethods { get; set; }
    public decimal TotalAmount { get; set; }
    public int TotalCount { get; set; }
    public decimal TotalPaymentsAmount { get; set; }
    public int TotalPaymentsCount { get; set; }
}
