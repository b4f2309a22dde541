/*
 * Named vendor item group with its group type enum.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Models.Shared.VendorItem;

public class VendorItemGroupDto : NameDto
{
    public VendorItemGroupType Type { get; set; }
}
