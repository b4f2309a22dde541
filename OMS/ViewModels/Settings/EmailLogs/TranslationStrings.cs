namespace OMS.ViewModels.Settings.EmailLogs
{
    /// <summary>
    /// Texts of the e-mail log screen (worded from their names).
    /// </summary>
    public static class TranslationStrings
    {
        public const string DefaultEmailLogsReportFileName = "Email_Logs_Report.csv";

        public const string CompletedStopSendRetriesFormat0 = "Send retries were stopped for {0} e-mail(s).";
    }
}
