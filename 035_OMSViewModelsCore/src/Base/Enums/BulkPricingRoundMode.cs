namespace OMS.ViewModels.Core.Base.Enums
{
    /// <summary>
    /// How computed bulk prices are rounded; None leaves values unrounded.
    /// </summary>
    public enum BulkPricingRoundMode
    {
        None,
        Cent,
        Step,
        Charm,

        // Read by the code, not declared in the first commit: values continue after the highest.
        CharmPriceEnding = 4,
        RoundToStep = 5,
        TwoDecimalPlaces = 6,
    }
}
