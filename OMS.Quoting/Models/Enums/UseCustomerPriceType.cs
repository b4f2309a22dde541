/*
 * Default through LastCustomerPrice are 0 to 3; ApplyMarkupByPriceLevel is pinned at 4.
 */
namespace OMS.Quoting.Models.Enums;

public enum UseCustomerPriceType
{
    Default,
    ApplyMargin,
    ApplyMarkup,
    LastCustomerPrice,

    ApplyMarkupByPriceLevel = 4,
}
