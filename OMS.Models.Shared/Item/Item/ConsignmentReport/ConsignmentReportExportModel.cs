/*
 * Groups consignment report rows for export into one list per section: nine lists of
 * ConsignmentReportDto rows and two lists of sales rows, one for consignment sales and one for
 * sales without consignment. No list has an initializer, so each stays null until assigned.
 */
namespace OMS.Models.Shared.Item.Item.ConsignmentReport;

public class ConsignmentReportExportModel
{
    public List<ConsignmentReportDto> ItemReceiptsList { get; set; }
    public List<ConsignmentReportDto> OpenVendorConsignmentsList { get; set; }
    public List<ConsignmentReportDto> BillsInReviewList { get; set; }
    public List<ConsignmentReportDto> BillsApprovedList { get; set; }
    public List<ConsignmentReportDto> BillsLinkedExpensesList { get; set; }
    public List<ConsignmentReportDto> CustomerReturnsList { get; set; }
    public List<ConsignmentReportDto> InventoryAdjustedList { get; set; }
    public List<ConsignmentReportDto> VendorCreditsList { get; set; }
    public List<ConsignmentReportDto> VendorCreditLinkedExpensesList { get; set; }

    public List<ConsignmentReportSalesItemModel> SalesConsignmentsList { get; set; }
    public List<ConsignmentReportSalesItemModel> SalesNoConsignmentsList { get; set; }
}
