namespace OMS.Models.Shared.Filter
{
    using OMS.Models.Shared.Base.Filter;

    /// <summary>
    /// The store valuation report filter.
    /// </summary>
    public class StoreValuationReportFilter : BaseReportFilter
    {
        #region data

        /// <summary>
        /// Gets or sets a value indicating whether need don't show 0 qty
        /// </summary>
        public bool DontShowZeroQty { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether need include inactive
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether need show cost
        /// </summary>
        public bool ShowCost { get; set; }

        #endregion
    }
}
