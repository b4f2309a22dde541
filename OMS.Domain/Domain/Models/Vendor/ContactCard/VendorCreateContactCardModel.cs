/*
 * Request to create a contact card for a vendor by name, with a flag to save at once and a list of
 * contact groups.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Settings;

namespace OMS.Domain.Models.Vendor.ContactCard
{
    public class VendorCreateContactCardModel
    {
        public long VendorId { get; set; }
        public string Name { get; set; }
        public bool SaveImmediately { get; set; }
        public IList<VendorContactGroupModel> Groups { get; set; }
        public override string ToString() => Name;
    }
}
