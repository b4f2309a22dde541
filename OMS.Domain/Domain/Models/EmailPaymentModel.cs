/*
 * Holds payment details for building an email. Each text property carries an EmailShortcut
 * attribute that names the template shortcut it fills. Every tagged value is a string, so amounts
 * and dates must already be formatted when they are set.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;


namespace OMS.Domain.Models
{
    public class EmailPaymentModel
    {
        /// <summary>
        /// Unlike the name fields below, this identifier carries no EmailShortcut attribute.
        /// </summary>
        public long? CustomerId { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerFirstName)]
        public string CustomerFirstName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerLastName)]
        public string CustomerLastName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerDisplayName)]
        public string CustomerDisplayName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerCompanyName)]
        public string CustomerCompanyName { get; set; }

        /// <summary>
        /// Like CustomerId, this identifier carries no shortcut attribute.
        /// </summary>
        public long? UserId { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }

        [EmailShortcut(EmailShortcutType.UserEmail)]
        public string UserEmail { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentNumber)]
        public string PaymentNumber { get; set; }
        
        /// <summary>
        /// The amount is stored as a string, so any currency formatting happens before it is
        /// assigned.
        /// </summary>
        [EmailShortcut(EmailShortcutType.AmountPaid)]
        public string AmountPaid { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentDate)]
        public string PaymentDate { get; set; }

        [EmailShortcut(EmailShortcutType.InvoiceNumber)]
        public string InvoiceNumber { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentMethod)]
        public string PaymentMethod { get; set; }
    }
}
