/*
 * Adds a PrintByDeposit option to the by-ids report request for bills.
 */
namespace OMS.Models.Shared.Reports.Bill;

public class BillReportRequestByIdsModel : ReportRequestByIdsModel
{
    public bool PrintByDeposit { get; set; }
}
