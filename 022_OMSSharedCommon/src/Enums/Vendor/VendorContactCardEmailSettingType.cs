namespace OMS.Shared.Common.Enums.Vendor;

/// <summary>
/// Values are explicit integers starting at zero, with PurchaseOrder as the default.
/// </summary>
public enum VendorContactCardEmailSettingType
{
    PurchaseOrder = 0,

    RateQuote = 1,

    Confirmation = 2,

    // Read by the code, not declared in the first commit: values continue after the highest.
    QuoteRate = 3,

    AvailableOrder = 4
}
