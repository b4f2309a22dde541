/*
 * Item receipt screen tabs; Description gives each tab's caption, so ContainerLoadTracking
 * displays as Shipment Load Tracking.
 */
using System.ComponentModel;

namespace OMS.ViewModels.ItemReceipt;

public enum ItemReceiptTabType
{
    [Description("Open PO")]
    OpenPO = 0,

    [Description("Shipment Load Tracking")]
    ContainerLoadTracking = 1,

    [Description("Receive")]
    Receive = 2,

    [Description("Return")]
    Return = 3,

    [Description("Open Transfers")]
    OpenTransfers = 4
}
