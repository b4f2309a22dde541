/*
 * Carries the values used to fill pick order notification emails. Each property marked
 * EmailShortcut is linked to one EmailShortcutType value. The properties without the attribute,
 * such as ids, line counts, quantities and user id strings, carry data for other handling.
 * SubtitleUserName has the attribute twice, which compiles only if the attribute allows multiple
 * uses.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderNotificationContextDto
    {
        public long PickOrderId { get; set; }

        [EmailShortcut(EmailShortcutType.PickOrderNumber)]
        public string PickOrderNumber { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerName)]
        public string CustomerName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerPhoneNumber)]
        public string CustomerPhone { get; set; }

        /// <summary>
        /// Tagged with the SignleShipOrderNumber shortcut although the property holds ship order
        /// numbers. Search by the shortcut name as it is spelled.
        /// </summary>
        [EmailShortcut(EmailShortcutType.SignleShipOrderNumber)]
        public string ShipOrderNumbers { get; set; }

        public string ShipOrderIdsString { get; set; }

        [EmailShortcut(EmailShortcutType.SignleSaleOrderNumber)]
        public string SaleOrderNumbers { get; set; }

        public string ZoneName { get; set; }

        [EmailShortcut(EmailShortcutType.WarehouseName)]
        public string WarehouseName { get; set; }

        [EmailShortcut(EmailShortcutType.PickOrderPickerUserNames)]
        public string PickerNames { get; set; }

        [EmailShortcut(EmailShortcutType.PickDate)]
        public DateTime? PickDate { get; set; }

        [EmailShortcut(EmailShortcutType.RequestedShipDate)]
        public DateTime? RequestedShipDate { get; set; }

        /// <summary>
        /// The property is named Note but is linked to the PickOrderMemo shortcut.
        /// </summary>
        [EmailShortcut(EmailShortcutType.PickOrderMemo)]
        public string Note { get; set; }

        public int TotalLineCount { get; set; }

        public int PickerPickedLineCount { get; set; }

        public int CheckerVerifiedLineCount { get; set; }

        public int NotFoundLineCount { get; set; }

        public int ShortPickedLineCount { get; set; }

        public decimal TotalQty { get; set; }

        public decimal PickedQty { get; set; }

        public int LinesPendingPoRequestCount { get; set; }

        public decimal TotalPallets { get; set; }

        public long WarehouseId { get; set; }

        public long? DocumentCreatorUserId { get; set; }

        public string SalesRepUserIdsString { get; set; }

        public string PickerUserIdsString { get; set; }

        public string CheckerUserIdsString { get; set; }

        /// <summary>
        /// Two shortcuts, UserName and SubtitleUserName, both take their value from this one
        /// property.
        /// </summary>
        [EmailShortcut(EmailShortcutType.UserName)]
        [EmailShortcut(EmailShortcutType.SubtitleUserName)]
        public string SubtitleUserName { get; set; }
    }
}
