/*
 * Vendor transaction sync report filter; CloneWithNullFilters returns a clone in which the pair
 * list and five inherited lists are set to null when they hold no items.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbVendorTransactionReportFilter : BaseReportFilter
    {
        public IList<KeyValuePair<long, int>> IdPairs { get; set; }
        public BusinessObjectType? Type { get; set; }
        public long? VendorId { get; set; }
        public bool ViewNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public bool ExcludeZeroAmount { get; set; }
        public bool ShowNeedReSync { get; set; }

        /// <summary>
        /// A copy of the filter in which lists left empty are null, so the server reads them as
        /// not set.
        /// </summary>
        public QbVendorTransactionReportFilter CloneWithNullFilters()
        {
            var clone = OMS.Shared.Common.Extensions.ObjectExtensions.DeepClone(this);
            // For a null list, ?.Count == 0 is false, so null stays null; for example an empty
            // IdPairs becomes null, while one with two pairs is kept as is.
            if (clone.IdPairs?.Count == 0) clone.IdPairs = null;
            if (clone.Ids?.Count == 0) clone.Ids = null;
            if (clone.WarehouseIds?.Count == 0) clone.WarehouseIds = null;
            if (clone.CustomerIds?.Count == 0) clone.CustomerIds = null;
            if (clone.SizeIds?.Count == 0) clone.SizeIds = null;
            if (clone.ColorIds?.Count == 0) clone.ColorIds = null;
            return clone;
        }
    }
}
