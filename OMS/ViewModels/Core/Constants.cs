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

        /// <summary>
        /// Pause, in milliseconds, before a new order number is asked for, so a number asked for
        /// right after the previous order is not handed out twice.
        /// </summary>
        public const int m_NumberGenerationDelay = 300;

        /// <summary>
        /// Messages shown after the customer editor saved an existing or a new customer.
        /// </summary>
        public const string MESSAGE_CUSTOMER_SAVE_SUCCESSFULLY = "The customer was saved successfully.";
        public const string MESSAGE_NEW_CUSTOMER_SAVED_SUCCESSFULLY = "The new customer was saved successfully.";

        /// <summary>
        /// The view-parameter keys under which a window gets its input parameter and its input
        /// model, and the input parameter that opens an editor in edit mode.
        /// </summary>
        public const string InputParameterKey = "InputParameter";
        public const string InputModelKey = "InputModel";
        public const string EditModeKey = "Edit";

        public static class UI
        {
            /// <summary>
            /// Save-file dialog filter for Excel exports.
            /// </summary>
            public const string ExportExcelDialogFilter = "Excel Files|*.xlsx";
        }
    }
}
