namespace OMS.Quoting.Models.Enums;

/// <summary>
/// How the customer price is derived from the vendor cost.
/// </summary>
public enum UseCustomerPriceType
{
    Default,
    ApplyMargin,
    ApplyMarkup,
    LastCustomerPrice,

    // Read by the code, not declared in the first commit: values continue after the highest.
    ApplyMarkupByPriceLevel = 4,
}
