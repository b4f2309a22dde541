/*
 * For one warehouse notification event, sets which user or mode outgoing email is sent from and
 * which addresses receive blind copies.
 */
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Warehouse
{
    public class WarehouseNotificationSenderSettingDto
    {
        public WarehouseNotificationEvent EventType { get; set; }

        public long? SendFromUserId { get; set; }

        public OutgoingEmailSendFromMode? SendFromMode { get; set; }

        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check.
        /// </summary>
        public List<string> BccEmails { get; set; } = [];
    }
}
