/*
 * Describes one recipient of customer order updates: its recipient type, how often it receives
 * updates, and an optional user id and email address.
 */
using OMS.Shared.Common.Enums.Notifications;

namespace OMS.Models.Shared.Settings
{
    public class CustomerOrderUpdatesRecipientDto
    {
        public CustomerOrderUpdatesRecipientType RecipientType { get; set; }
        public CustomerOrderUpdatesFrequency Frequency { get; set; }
        public long? UserId { get; set; }
        public string Email { get; set; }
    }
}
