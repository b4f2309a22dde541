/*
 * Customer and user details for filling e-mail templates; the name and e-mail properties map to
 * shortcut types through attributes, while the two ids carry none.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Email
{
    public class CustomerUserInfo
    {
        public long? CustomerId { get; set; }
        [EmailShortcut(EmailShortcutType.CustomerFirstName)]
        public string CustomerFirstName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerLastName)]
        public string CustomerLastName { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerDisplayName)]        
        public string CustomerDisplayName { get; set; }


        /// <summary>
        /// The customer's company name fills the CompanyName shortcut, the same shortcut type that
        /// other models use for their own company name.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CustomerCompanyName { get; set; }

        public long? UserId { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }

        [EmailShortcut(EmailShortcutType.UserEmail)]
        public string UserEmail { get; set; }
    }
}
