namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The file format an export is made in. Read by the purchase order list's barcode export, not
    /// declared in the first commit.
    /// </summary>
    public enum ExportTypes
    {
        /// <summary>
        /// Excel's XML spreadsheet format.
        /// </summary>
        ExcelXml
    }
}
