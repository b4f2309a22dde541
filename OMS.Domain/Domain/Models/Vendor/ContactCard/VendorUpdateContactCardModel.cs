/*
 * Request that carries an edited contact card together with a list of contact groups.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Settings;

namespace OMS.Domain.Models.Vendor.ContactCard
{    
    public class VendorUpdateContactCardModel
    {
        public VendorContactCardModel ContactCard { get; set; }
        public IList<VendorContactGroupModel> Groups { get; set; }
    }
}
