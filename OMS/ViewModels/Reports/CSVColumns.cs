namespace OMS.ViewModels.Reports;

/// <summary>
/// File dialog settings the report screens use when they export to Excel.
/// </summary>
public static class CSVColumns
{
    public const string ExcelFileFilter = "Excel files (*.xlsx)|*.xlsx";
    public const string ExcelFileExtension = ".xlsx";
}
