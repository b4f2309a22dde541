/*
 * Ways to price for a customer; the values are 0, 1 and 3, with no member for 2.
 */
namespace OMS.Models.Shared.Enums;

public enum ApplyCustomerPriceType
{
    ApplyMargin,
    ApplyMarkup,
    LastCustomerPrice = 3,

}
