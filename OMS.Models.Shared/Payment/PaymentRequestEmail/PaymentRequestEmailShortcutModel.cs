/*
 * Holds the text values for payment-request email shortcuts; each property is tagged with the
 * EmailShortcutType it fills. All values are strings, so totals, counts and dates must arrive
 * already formatted.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Payment.PaymentRequestEmail
{
    public class PaymentRequestEmailShortcutModel
    {
        /// <summary>
        /// The customer's display name fills the CompanyName shortcut; there is no separate company
        /// field.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CustomerDisplayName { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentRequestTotal)]
        public string PaymentRequestTotal { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentRequestCount)]
        public string PaymentRequestCount { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentRequestInvoices)]
        public string PaymentRequestInvoices { get; set; }

        /// <summary>
        /// Fills the MerchantPaymentLink shortcut even though the property is named PaymentLink.
        /// </summary>
        [EmailShortcut(EmailShortcutType.MerchantPaymentLink)]
        public string PaymentLink { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerFirstName)]
        public string CustomerFirstName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerLastName)]
        public string CustomerLastName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerPO)]
        public string CustomerPO { get; set; }

        [EmailShortcut(EmailShortcutType.InvoiceNumber)]
        public string InvoiceNumber { get; set; }

        [EmailShortcut(EmailShortcutType.InvoiceDate)]
        public string InvoiceDate { get; set; }

        /// <summary>
        /// The property is AmountDue, but it fills the InvoiceAmountDue shortcut.
        /// </summary>
        [EmailShortcut(EmailShortcutType.InvoiceAmountDue)]
        public string AmountDue { get; set; }
    }
}
