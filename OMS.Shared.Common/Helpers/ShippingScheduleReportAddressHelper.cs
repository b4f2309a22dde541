using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Pure rule for which address the Shipping Schedule report prints:
/// Purchase/Vendor Credit documents prefer the Billing address, everything else the
/// ShippingAddress. Picks by AddressType rather than AddressKey.
/// </summary>
public class ShippingScheduleReportAddressHelper
{
    /// <summary>
    /// Purchase and VendorCredit use the billing address. Every other document type uses the
    /// shipping address.
    /// </summary>
    public AddressType AddressTypeFor(BusinessObjectType documentType) =>
        documentType == BusinessObjectType.PurchaseOrder || documentType == BusinessObjectType.VendorCredit
            ? AddressType.Billing
            : AddressType.ShippingAddress;

    public OrderAddressDto SelectReportAddress(
        BusinessObjectType documentType,
        IList<OrderAddressDto> addresses)
    {
        if (addresses == null || addresses.Count == 0)
        {
            return null;
        }

        var addressType = AddressTypeFor(documentType);

        // The first matching address wins, and null entries are skipped. If none matches, null is
        // returned and there is no fallback to another type.
        return addresses.FirstOrDefault(x => x != null && x.AddressType == addressType);
    }
}
