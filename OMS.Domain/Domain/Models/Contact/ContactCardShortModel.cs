/*
 * Short form of a contact card for IContactCardShortModel: an optional card id, name, title,
 * email, phone, group and owner id.
 */
using OMS.Domain.Base;

namespace OMS.Domain.Models.Contact
{
    public class ContactCardShortModel: IContactCardShortModel
    {
        public long? ContactCardId { get; set; }

        public string ContactName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public NameModel Group { get; set; }
        public long? OwnerId { get; set; }
    }
}
