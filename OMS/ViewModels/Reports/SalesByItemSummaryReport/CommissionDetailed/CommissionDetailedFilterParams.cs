/*
 * These are item ids that select which commission details the panel loads.
 */
namespace OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

public class CommissionDetailedFilterParams
{
    public IList<long> SaleOrderItemIds { get; set; }
    public IList<long> CustomerCreditItemIds { get; set; }
}
