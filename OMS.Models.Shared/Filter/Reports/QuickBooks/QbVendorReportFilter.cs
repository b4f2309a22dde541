/*
 * Vendor sync report filter on BaseFilter with an id list, an optional vendor and three sync
 * switches.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbVendorReportFilter : BaseFilter
    {
        public IList<long> Ids { get; set; }
        public long? VendorId { get; set; }
        public bool ViewNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public bool ShowNeedReSync { get; set; }

        /// <summary>
        /// Copies only the listed properties with Skip and Take; the Ids list stays shared between
        /// the copy and the original, so editing it changes both.
        /// </summary>
        public QbVendorReportFilter Copy()
        {
            return new QbVendorReportFilter
                   {
                       Ids = Ids,
                       VendorId = VendorId,
                       ViewNotSynced = ViewNotSynced,
                       ViewSynced = ViewSynced,
                       ShowNeedReSync = ShowNeedReSync,
                       Skip = Skip,
                       Take = Take
                   };
        }
    }
}
