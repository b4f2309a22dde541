namespace OMS.Models.Shared.Item.Filters
{
    /// <summary>
    /// Implicit values: PDF is 0 and Excel is 1, so new members belong at the end.
    /// </summary>
    public enum ReportExportType
    {
        /// <summary>
        /// PDF
        /// </summary>
        PDF,

        /// <summary>
        /// Excel
        /// </summary>
        Excel,

        Csv = 2,
    }
}
