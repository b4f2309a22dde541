namespace OMS.Shared.Common.Enums;

public enum GoogleAddressSearchFieldType
{
    /// <summary>
    /// None is 0, meaning no address field is targeted.
    /// </summary>
    None = 0,
    AddressLine1 = 1,
    AddressLine2 = 2,

    // Read by the code under other names.
    Line1 = AddressLine1,
    Line2 = AddressLine2,
}
