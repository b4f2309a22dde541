/*
 * Supplies the values for an inventory offer email. Each property carries an EmailShortcut
 * attribute that names the shortcut it fills; for example, CustomerDisplayName fills CustomerName.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared
{
    public class InventoryOfferEmailDto : BaseDto
    {
        [EmailShortcut(EmailShortcutType.CustomerName)]
        public string CustomerDisplayName { get; set; }

        [EmailShortcut(EmailShortcutType.BillingAddress)]
        public string BillingAddress { get; set; }

        [EmailShortcut(EmailShortcutType.SalesRepresentatives)]
        public string SalesRepresentatives { get; set; }

        /// <summary>
        /// The property name and the shortcut name differ here (ShipToAddress fills
        /// ShippingAddress), so match by the attribute, not by the name.
        /// </summary>
        [EmailShortcut(EmailShortcutType.ShippingAddress)]
        public string ShipToAddress { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }
    }
}
