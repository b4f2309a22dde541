/*
 * A full invoice report request with item sorting options and a print-two setting check.
 */
using OMS.Models.Shared.Invoice;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.Reports.Invoice;

public class InvoiceReportRequestModel : ReportRequestModel<InvoiceDto, InvoiceItemDto>
{
    public bool SortItems { get; set; }
    public bool CheckPrintTwoInvoicesAndPackingSlipsSetting { get; set; }
    public InvoiceItemSortField? ItemSortField { get; set; }
}
