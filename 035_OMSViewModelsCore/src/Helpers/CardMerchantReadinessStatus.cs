namespace OMS.ViewModels.Core.Helpers;

public enum CardMerchantReadinessStatus
{
    Ready,
    NotSetUpHere,
    NeedsReentry,

    // Read by the code, not declared in the first commit: values continue after the highest.
    HalfCovered = 3,
    NotCompatible = 4,
    Partial = 5,
    None = 6,
    Valid = 7,
    NotConfigured = 8,
}
