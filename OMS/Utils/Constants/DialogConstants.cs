namespace OMS.Utils.Constants
{
    /// <summary>
    /// Texts of dialog titles, questions and buttons.
    /// </summary>
    public static class DialogConstants
    {
        public const string TITLE_PRINT = "Print";
        public const string QUESTION_PRINT_RECEIPT = " Do you want to print the receipt?";
        public const string BUTTON_EMAIL = "Email";
        public const string BUTTON_PRINT = "Print";
        public const string BUTTON_OK = "OK";
        public const string BUTTON_YES = "Yes";
    }
}
