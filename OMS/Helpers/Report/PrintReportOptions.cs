namespace OMS.Helpers.Report;

/// <summary>
/// How a report is shown when printed from a panel: whether its layout may be edited and its printer
/// kept, and the name and title of its window.
/// </summary>
public class PrintReportOptions
{
    public bool CanEditReport { get; set; }

    public bool CanSavePrinterSettings { get; set; }

    public string WindowName { get; set; }

    public string WindowTitle { get; set; }
}
