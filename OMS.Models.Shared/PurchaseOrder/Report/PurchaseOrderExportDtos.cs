namespace OMS.Models.Shared.PurchaseOrder.Report;

/// <summary>
/// An export the server built as text in the requested format.
/// </summary>
public class ExportDataDto
{
    public string Data { get; set; }
}

/// <summary>
/// The orders a report batch covers: those the filter matched when the batch was made.
/// </summary>
public class PurchaseOrderReportBatchModel
{
    public IList<long> PurchaseOrderIds { get; set; } = new List<long>();
}
