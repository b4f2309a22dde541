/*
 * Settings choices for handling a partially received purchase order, each with Description text
 * for display.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ItemReceipt;

public enum ItemReceiptPartialReceiveActionSettingsType
{
    [Description("Manual Receive")]
    ManualReceive = 0,
    [Description("Keep PO Open")]
    KeepOpenPO = 1,
    [Description("Close PO")]
    ClosePO = 2,
}
