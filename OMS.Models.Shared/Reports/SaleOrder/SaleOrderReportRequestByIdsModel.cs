/*
 * Adds print options to a report request made by ids: item cost, no rate, POS draft and proposal,
 * all false by default.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class SaleOrderReportRequestByIdsModel : ReportRequestByIdsModel
{
    public bool ShowItemCost { get; set; } = false;
    public bool PrintWithoutRate { get; set; } = false;
    public bool IsPosDraft { get; set; } = false;

    public bool IsProposal { get; set; }
}
