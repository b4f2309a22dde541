/*
 * An invoice print request by ids, with item sorting, a check for the print-two setting and a
 * PrintTwo value hidden from JSON.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.Reports.Invoice;

public class InvoiceReportRequestByIdsModel : ReportRequestByIdsModel
{
    public bool SortItems { get; set; }
    public bool CheckPrintTwoInvoicesAndPackingSlipsSetting { get; set; }
    /// <summary>
    /// Never read from or written to JSON, so it keeps its value only within a process and is null
    /// when deserialized.
    /// </summary>
    [JsonIgnore] 
    public bool? PrintTwo { get; set; }

    public InvoiceItemSortField? ItemSortField { get; set; }
}
