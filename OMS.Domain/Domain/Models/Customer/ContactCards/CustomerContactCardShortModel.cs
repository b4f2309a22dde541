using Newtonsoft.Json;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using System.Text;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerContactCardShortModel : IdModel, IContactCardShortModel
    {
        private string _availableFormattedPhoneNumbers;
        private const string Tel = "tel:";
        private const string Mob = "mob:";

        public long? CustomerId { get; set; }
        public string ContactName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Worked out on read and left out of JSON.
        /// </summary>
        [JsonIgnore] public string DisplayName => GetDisplayName();

        public bool SaleOrder { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public NameModel Group { get; set; }
        public int NestedLevel { get; set; }
        public bool IsParent { get; set; }
        public bool IsGroup { get; set; }
        /// <summary>
        /// Cheap key over card and group: Id hash plus group Id hash, or 0 without a group. Sums
        /// can collide, e.g. ids 1+2 and 2+1.
        /// </summary>
        [JsonIgnore] public int Hash => Id.GetHashCode() + (Group != null ? Group.Id.GetHashCode() : 0);

        public bool CheckedByDefault { get; set; }

        /// <summary>
        /// The card's id under the name the contact lists read it by.
        /// </summary>
        [JsonIgnore]
        public long? ContactCardId
        {
            get => Id;
            set => Id = value;
        }

        /// <summary>
        /// Second free field of the card.
        /// </summary>
        public string Field2 { get; set; }

        /// <summary>
        /// Drops the contact data of a card that is thrown away, so nothing can be sent to it.
        /// </summary>
        public void Dispose()
        {
            Email = null;
            Phone = null;
            Phone2 = null;
            Mobile = null;
            Fax = null;
        }

        [JsonIgnore]
        public string AvailableFormattedPhoneNumbers
        {
            get
            {
                // Built once and cached. A blank result is rebuilt on every read, and later
                // changes to Phone or Mobile are not picked up once a non-blank value is cached.
                if (string.IsNullOrWhiteSpace(_availableFormattedPhoneNumbers))
                {
                    var sb = new StringBuilder();
                    var hasPhone = !string.IsNullOrWhiteSpace(Phone);
                    if (hasPhone)
                    {
                        sb.Append($"{Tel} {Phone}");
                    }

                    if (!string.IsNullOrWhiteSpace(Mobile))
                    {
                        // The separator goes in only when both numbers exist, e.g. "tel: 555, mob:
                        // 777", or just "mob: 777".
                        if (hasPhone)
                        {
                            sb.Append(", ");
                        }

                        sb.Append($"{Mob} {Mobile}");
                    }

                    _availableFormattedPhoneNumbers = sb.ToString();
                }

                return _availableFormattedPhoneNumbers;
            }
        }

        public long? OwnerId { get; set; }

        /// <summary>
        /// The two-letter code of the country of the card's phone number.
        /// </summary>
        public string Iso2 { get; set; }

        /// <summary>
        /// The calling code of the country of the card's phone number.
        /// </summary>
        public string PhoneNumberCountryCode { get; set; }

        public bool DefaultForSaleOrder { get; set; }

        public bool DefaultForSendDocument { get; set; }

        public bool DefaultForDefaultAppointment { get; set; }

        public override string ToString()
        {
            // A null Group gives an empty prefix, because null concatenates as empty.
            return Group?.Name + " \t " + GetDisplayName();
        }

        private string GetDisplayName()
        {
            // With no ContactName only the Email is shown; otherwise name and email are split by a
            // tab.
            return string.IsNullOrEmpty(ContactName) ? Email : ContactName + " \t " + Email;
        }
    }
}
