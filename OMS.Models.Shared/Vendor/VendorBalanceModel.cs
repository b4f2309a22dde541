/*
 * Open balance for one business object type, optionally tied to a vendor.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;


namespace OMS.Models.Shared.Vendor;

public class VendorBalanceModel : BaseDto
{
    public BusinessObjectType Type { get; set; }
    public decimal? OpenBalance { get; set; }
    public long? VendorId { get; set; }
}
