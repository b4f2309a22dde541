/*
 * Carries a vendor's names and a user's name and email for email templates. Each text property is
 * tagged with an EmailShortcutAttribute naming the EmailShortcutType it matches, while the two ids
 * carry no such attribute.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Domain.Models
{
    public class VendorUserInfo
    {
        public long? VendorId { get; set; }

        [EmailShortcutAttribute(EmailShortcutType.VendorFirstName)]
        public string VendorFirstName { get; set; }
        
        [EmailShortcutAttribute(EmailShortcutType.VendorLastName)]
        public string VendorLastName { get; set; }
        
        [EmailShortcutAttribute(EmailShortcutType.VendorDisplayName)]
        public string VendorDisplayName { get; set; }
        
        [EmailShortcutAttribute(EmailShortcutType.VendorCompanyName)]
        public string VendorCompanyName { get; set; }

        public long? UserId { get; set; }

        [EmailShortcutAttribute(EmailShortcutType.UserName)]
        public string UserName { get; set; }
        
        [EmailShortcutAttribute(EmailShortcutType.UserEmail)]
        public string UserEmail { get; set; }
    }
}
