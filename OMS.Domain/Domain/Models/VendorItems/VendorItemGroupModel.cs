/*
 * Named vendor item group with an optional group type.
 */
using OMS.Domain.Base;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Domain.Models.VendorItems;

public class VendorItemGroupModel : NameModel
{
    public VendorItemGroupType? Type { get; set; }
}
