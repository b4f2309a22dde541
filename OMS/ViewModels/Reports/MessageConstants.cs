namespace OMS.ViewModels.Reports;

/// <summary>
/// Texts the report screens show around an export and the check before it (texts read from the
/// key names).
/// </summary>
public static class MessageConstants
{
    public const string CheckAccessForExportingFilesTitle = "Check access for exporting files";
    public const string ShortDescriptionForExportingFileSubscription = "Exporting files is part of your subscription.";
    public const string CheckSubscriptionForExportingFilesTitle = "Check subscription for exporting files";
    public const string DescriptionForExportingFileTitle = "An administrator can allow the export for this user.";
    public const string ExportCompleted = "Export completed.";
}

/// <summary>
/// Captions of the report screens' message boxes.
/// </summary>
public static class StringResources
{
    public const string Information = "Information";
}
