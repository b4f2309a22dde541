/*
 * One payment method row: NameDto fields plus a dashboard payment type, an order count and an
 * amount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Dashboard;

public class PaymentMethodSalesReportModel : NameDto
{
    public DashboardPaymentType Type { get; set; }
    public int SaleOrdersCount { get; set; }
    public decimal SaleOrdersAmount { get; set; }
}
