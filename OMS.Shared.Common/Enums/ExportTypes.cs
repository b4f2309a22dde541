namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The file format an export is made in.
    /// </summary>
    public enum ExportTypes
    {
        /// <summary>
        /// Excel's XML spreadsheet format.
        /// </summary>
        ExcelXml
    }
}
