using System.Windows;

namespace OMS.ViewModels.WorkOrder;

/// <summary>
/// Questions the work order scan log asks, with their captions and buttons (worded from their names).
/// </summary>
public static class MessageResources
{
    public const string ResetScanLogs = "Do you want to reset all scan logs of this work order?";
    public const string ResetScanLogsTitle = "Reset Scan Logs";
    public const MessageBoxButton ResetScanLogsYesNo = MessageBoxButton.YesNo;

    public const string AddLogToWorkOrderQuestion = "Do you want to add the selected lots to the work order?";
    public const string AddLogToWorkOrderTitle = "Add Lots To Work Order";
    public const MessageBoxButton AddLogToWorkOrderButtons = MessageBoxButton.YesNo;
}
