/*
 * Supplies the values for an item shipping order notification email. Each property tagged with
 * EmailShortcut is bound to one EmailShortcutType. The untagged members carry the user, the
 * customer email addresses, a template id, prefill switches, the sale order id and a
 * print-by-deposit flag.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.ItemShipping;

public class ItemShippingOrderNotificationInfo : IdModel
{
    /// <summary>
    /// Each tag maps its property to a shortcut type, and the type's name need not match the
    /// property's name, as SODate on SalesOrderDate shows.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CustomerDisplayName)]
    public string CustomerDisplayName { get; set; }

    [EmailShortcut(EmailShortcutType.VendorDisplayName)]
    public string VendorDisplayName { get; set; }

    [EmailShortcut(EmailShortcutType.ItemShippingOrderNumber)]
    public string Number { get; set; }

    [EmailShortcut(EmailShortcutType.ItemShippingOrderExpectedShipDate)]
    public DateTime? ActualShipDate { get; set; }

    [EmailShortcut(EmailShortcutType.UserName)]
    public string UserName { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerFirstName)]
    public string CustomerFirstName { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerLastName)]
    public string CustomerLastName { get; set; }

    [EmailShortcut(EmailShortcutType.TrackingNumber)]
    public string TrackingNumber { get; set; }

    [EmailShortcut(EmailShortcutType.SONumber)]
    public string SONumber { get; set; }

    [EmailShortcut(EmailShortcutType.SODate)]
    public DateTime? SalesOrderDate { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerPONumber)]
    public string CustomerPO { get; set; }

    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string CompanyName { get; set; }

    /// <summary>
    /// These members have no EmailShortcut: CustomerEmails is one string rather than a list, and
    /// UserId and EmailTemplateId may be null.
    /// </summary>
    public long? UserId { get; set; }
    public string CustomerEmails { get; set; }
    public long? EmailTemplateId { get; set; }

    public bool PrefillOrderInfo { get; set; }
    public bool PrefillSendToByCustomer { get; set; }

    public long? SaleOrderId { get; set; }
    public bool PrintByDeposit { get; set; }
}
