/*
 * A named vendor contact group with an optional Guid key used for saving.
 */
using System;
using OMS.Domain.Base;

namespace OMS.Domain.Models.Vendor.ContactCard
{
    public class VendorContactGroupModel : NameModel
    {
        public Guid? IdForSave { get; set; }
    }
}
