/*
 * Models a vendor contact card in two layers. VendorContactCardShortModel holds the name, contact,
 * address, group and tag fields. VendorContactCardModel adds the vendor id, extra phone numbers,
 * document flags and the group entries. Each new full model gets a fresh Guid in IdForSave from
 * its constructor, so a card has a key even while Id is unset. Name is a second view of
 * ContactName, and ContactCardId mirrors Id.
 */
using System;
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Vendor.ContactCard
{
    public class VendorContactCardModel : VendorContactCardShortModel
    {
        public VendorContactCardModel() : base()
        {
            // Runs after base(), giving each instance its own key; a later assignment to IdForSave
            // replaces it.
            IdForSave = Guid.NewGuid();
        }

        public long? VendorId { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public bool ItemReceipt { get; set; }
        public bool PO { get; set; }
        public bool Credit { get; set; }
        public bool Bill { get; set; }
        public bool VendorReport { get; set; }
        public Guid? IdForSave { get; set; }
        public List<VendorContactCardGroupInfoModel> GroupInfos { get; set; }
    }

    public class VendorContactCardShortModel : IdModel, IContactCardShortModel
    {
        /// <summary>
        /// Read-only alias of Id; Newtonsoft.Json skips it, so only Id appears in the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long? ContactCardId => Id;

        public string ContactName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool CheckedByDefault { get; set; }
        public NameModel Group { get; set; }
        public long? OwnerId { get; set; }

        // The contact's address, from which the order's billing and shipping addresses are
        // built.

        /// <summary>
        /// The contact's name (ContactName).
        /// </summary>
        public string Name { get => ContactName; set => ContactName = value; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Phone2 { get; set; }
        public string FormattedAddress { get; set; }
        public long? ShippingTemplateId { get; set; }

        /// <summary>
        /// A short label the contact is marked with.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Returns ContactName, so a card without a name gives null.
        /// </summary>
        public override string ToString() => ContactName;
    }
}
