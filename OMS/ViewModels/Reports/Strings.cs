namespace OMS.ViewModels.Reports;

/// <summary>
/// Texts the report screens show around an export.
/// </summary>
public static class Strings
{
    public const string MsgConfirmExportToExcel = "The report was exported to Excel.";
    public const string TextVendorBalanceSummaryReport = "Vendor Balance Summary Report";
    public const string FileFilter = "Excel Files (*.xlsx)|*.xlsx";
}
