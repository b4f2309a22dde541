/*
 * Inputs for creating a vendor order number: business object type and state, an optional vendor id
 * and the previous number.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Vendor;

public class CreateVendorOrderNumberModel
{
    public BusinessObjectType BusinessObjectType { get; set; }
    public BusinessObjectState BusinessObjectState { get; set; }
    public long? VendorId { get; set; }
    public string PreviousNumber { get; set; }
}
