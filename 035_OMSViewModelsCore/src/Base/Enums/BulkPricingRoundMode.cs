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

        CharmPriceEnding = 4,
        RoundToStep = 5,
        TwoDecimalPlaces = 6,
    }
}
