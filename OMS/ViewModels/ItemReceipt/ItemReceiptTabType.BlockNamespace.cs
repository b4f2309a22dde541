/*
 * Item receipt tabs with explicit values 0 to 4, in display order; ContainerLoadTracking is
 * labelled Shipment Load Tracking.
 */
namespace OMS.ViewModels.ItemReceipt
{
    using System.ComponentModel;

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
}
