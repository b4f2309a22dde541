/*
 * A named vendor type carrying its class enum and two flags that restrict the vendor or hide it
 * from purchasing.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.VendorType
{
    public class VendorTypeDto : NameDto
    {
        public VendorClassType ClassType { get; set; }

        public bool RestrictedVendor { get; set; }

        public bool HideFromPurchasing { get; set; }
    }
}
