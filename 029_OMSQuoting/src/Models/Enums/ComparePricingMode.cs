namespace OMS.Quoting.Models.Enums;

/// <summary>
/// Selects between the two pricing comparison layouts.
/// </summary>
public enum ComparePricingMode
{
    Old,
    New,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Set = 2,
}
