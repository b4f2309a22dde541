/*
 * Modes for updating customer prices, as plain values with no display attributes.
 */
namespace OMS.Shared.Common.Enums.Customer;

public enum UpdateCustomerPriceType
{
    None = 0,
    UpdateCorresponding = 1,
    UpdateAllWithoutCustom = 2,

    UpdatePriceNotOverride = 3,
    UpdatePriceOverride = 4,
}
