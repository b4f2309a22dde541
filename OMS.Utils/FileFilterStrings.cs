namespace OMS.Utils
{
    /// <summary>
    /// Save-dialog filters: Reports takes the extension, e.g. string.Format(Reports, Xlsx).
    /// </summary>
    public static class FileFilterStrings
    {
        public const string Reports = "Report (*.{0})|*.{0}";
        public const string Xlsx = "xlsx";
    }

    /// <summary>
    /// Texts of exported workbooks: ReportsFile_Name takes the report and what it covers.
    /// </summary>
    public static class ExcelTexts
    {
        public const string ReportsFile_Name = "{0} - {1}";
        public const string AllCustomer = "All Customers";
    }
}
