namespace OMS.ViewModels.Deposit
{
    /// <summary>
    /// Texts of the question shown once an export file is written.
    /// </summary>
    public static class StringExportLocalizer
    {
        public static class ExportLabels
        {
            /// <summary>{0}: file title, {1}: extension, {2}: full file path.</summary>
            public const string ExportedToQuestion = "The {0} ({1}) was exported to {2}. Open the file or the folder?";
            public const string ExportOpenFile = "Open file";
            public const string ExportOpenFolder = "Open folder";
        }
    }
}
