/*
 * Values for a customer payment-link e-mail. Each tagged property is bound by its EmailShortcut
 * attribute to one shortcut type, while Customer holds the recipient and has no shortcut of its
 * own.
 */
using OMS.Models.Shared.BrandOpportunity;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Email
{
    public class CustomerPaymentLinkModel
    {
        public SendEmailCustomerModel Customer { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerDisplayName)]
        public string CustomerDisplayName { get; set; }

        [EmailShortcut(EmailShortcutType.PaymentLink)]
        public string PaymentLink { get; set; }

        [EmailShortcut(EmailShortcutType.BillingAddress)]
        public string BillingAddress { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set;}

        /// <summary>
        /// The second argument is a composite format: applied with string.Format, 1234.5 becomes
        /// "$1,234.50" under a culture with comma grouping, and a null amount gives just "$".
        /// </summary>
        [EmailShortcut(EmailShortcutType.AmountDue, "${0:N2}")]
        public decimal? AmountDue { get; set; }

        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CompanyName { get; set; }
    }
}
