/*
 * Tells which address line an address search fills, or None for neither.
 */
namespace OMS.Shared.Common.Enums;

public enum GoogleAddressSearchFieldType
{
    None = 0,
    AddressLine1 = 1,
    AddressLine2 = 2,
}
