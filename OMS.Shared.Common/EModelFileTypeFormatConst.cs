namespace OMS.Shared.Common;

/// <summary>
/// File extensions and save-dialog filters of the export file types.
/// </summary>
public static class EModelFileTypeFormatConst
{
    public const string CsvFileFormat = ".csv";

    public const string ExcelFileFormat = ".xlsx";

    public const string CsvFileFormatStr = "CSV files (*.csv)|*.csv";

    public const string ExcelFileFormatStr = "Excel files (*.xlsx)|*.xlsx";
}
