namespace OMS.ViewModels.Reports;

/// <summary>
/// Texts the report screens show around their file dialogs.
/// </summary>
public static class OmsResources
{
    public const string SaveExcelFileDialogText = "The Excel file was not saved.";
}
