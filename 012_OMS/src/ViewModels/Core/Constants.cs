namespace OMS.ViewModels.Core
{
    /// <summary>
    /// Fixed values the view models read by name.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Default extension and save-file dialog filter of Excel exports.
        /// </summary>
        public const string ExcelFileExtension = ".xlsx";
        public const string ExcelFileFilter = "Excel Files|*.xlsx";

        public static class UI
        {
            /// <summary>
            /// Save-file dialog filter for Excel exports.
            /// </summary>
            public const string ExportExcelDialogFilter = "Excel Files|*.xlsx";
        }
    }
}
