/*
 * Wraps a sales rep's daily payment summary rows with a total and the rep's id.
 */
using OMS.Models.Shared.Reports.Payment;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.SalesReps;

public class DashboardSalesRepDailyPaymentSummaryModel
{
    public IList<PaymentDailySummaryListItemDto> Items { get; set; }
    public decimal Total { get; set; }
    public long SalesRepId { get; set; }
}
