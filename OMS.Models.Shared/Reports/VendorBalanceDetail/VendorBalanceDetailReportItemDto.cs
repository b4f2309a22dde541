/*
 * One row of the vendor balance detail report, extending NumberDto with document type, vendor,
 * date, due date, amount, open balance and an integer Aging value.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.VendorBalanceDetail;

public class VendorBalanceDetailReportItemDto : NumberDto
{
    public BusinessObjectType Type { get; set; }
    public long VendorId { get; set; }
    public string VendorName { get; set; }
    public DateTime? Date { get; set; }
    public DateTime? DueDate { get; set; }
    public decimal Amount { get; set; }
    public decimal OpenBalance { get; set; }
    public int Aging { get; set; }
}
