using OMS.Models.Shared.Enums.ItemReceipt;

namespace OMS.Client.Data.Enums;

public static class NotificationHistoryTypeExtensions
{
    /// <summary>
    /// The notification kind of an item receipt in the given status: a receipt that is received
    /// (completed, confirmed, processed or closed) notifies as received, any other as created.
    /// </summary>
    public static NotificationHistoryType ToNotificationHistoryType(this ItemReceiptStatus status)
    {
        return status switch
        {
            ItemReceiptStatus.Received or ItemReceiptStatus.Completed or ItemReceiptStatus.Complete
                or ItemReceiptStatus.Confirmed or ItemReceiptStatus.Processed or ItemReceiptStatus.Closed
                => NotificationHistoryType.ItemReceiptWasReceived,
            _ => NotificationHistoryType.ItemReceiptWasCreated
        };
    }
}
