/*
 * Email setting kinds on a vendor contact card, numbered 0 through 2.
 */
namespace OMS.Shared.Common.Enums.Vendor;

public enum VendorContactCardEmailSettingType
{
    PurchaseOrder = 0,

    RateQuote = 1,

    Confirmation = 2,
}
