/*
 * Carries a vendor contact card together with a list of contact groups, as the result of an edit.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.Vendor.ContactCard
{
    public class VendorContactCardEditResult
    {
        public VendorContactCardModel ContactCard { get; set; }
        public IList<VendorContactGroupModel> NewGroups { get; set; }
    }
}
