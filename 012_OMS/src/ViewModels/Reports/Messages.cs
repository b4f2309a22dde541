namespace OMS.ViewModels.Reports;

/// <summary>
/// Prompts the report screens show in their file dialogs.
/// </summary>
public static class Messages
{
    public const string GiveNameForFile = "Give a name for the file";
}
