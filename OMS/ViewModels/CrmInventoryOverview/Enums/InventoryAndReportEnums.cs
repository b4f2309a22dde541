namespace OMS.ViewModels.CrmInventoryOverview.Enums
{
    /// <summary>
    /// Shared UI outcome values for Catalog creation diagnostics.
    /// </summary>
    public enum CreateCatalogRateOutcome
    {
        /// <summary>
        /// None is the unset default; the other values record how a catalog rate was filled.
        /// </summary>
        None,
        PreservedExistingRate,
        FilledFromCurrentPrice,
        RemainsUnpriced
    }

    /// <summary>
    /// Shared UI outcome values for Item Master sync diagnostics.
    /// </summary>
    public enum ItemMasterPhaseOutcome
    {
        /// <summary>
        /// NotRequested differs from Failed: no write was tried.
        /// </summary>
        None,
        NotRequested,
        Written,
        Failed,
        Unknown,

        Unconfirmed = 5,
    }
}
