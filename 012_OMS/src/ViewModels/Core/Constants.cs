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

        /// <summary>
        /// Key of a window's parameters under which the window hands its own save method
        /// (a Func&lt;BaseChildControl, Task&lt;bool&gt;&gt;) to the order it edits.
        /// </summary>
        public const string WindowSavingMethod = "WindowSavingMethod";

        public static class UI
        {
            /// <summary>
            /// Save-file dialog filter for Excel exports.
            /// </summary>
            public const string ExportExcelDialogFilter = "Excel Files|*.xlsx";
        }
    }
}
