namespace OMS.ViewModels.CrmInventoryOverview.Models;

// What one catalog row would change, computed once so the preview and the save agree.
public readonly struct PricingComputation
{
    public PricingComputation(decimal sourceValue, decimal? newRate, bool skipWhenSourceEmpty)
    {
        this.SourceValue = sourceValue;
        this.NewRate = newRate;
        this.SkipWhenSourceEmpty = skipWhenSourceEmpty;
    }

    public decimal SourceValue { get; }

    public decimal? NewRate { get; }

    public bool SkipWhenSourceEmpty { get; }

    /// <summary>
    /// An empty source means zero or negative, and it only blocks the row when the caller asked for
    /// that check.
    /// </summary>
    public bool IsSkipped => this.SkipWhenSourceEmpty && this.SourceValue <= 0m;

    /// <summary>
    /// A row with no new rate can't be applied even if it isn't skipped.
    /// </summary>
    public bool CanApply => !this.IsSkipped && this.NewRate.HasValue;
}
