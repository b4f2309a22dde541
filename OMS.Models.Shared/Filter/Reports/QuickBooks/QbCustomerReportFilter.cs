/*
 * Customer sync report filter on BaseFilter, with an id list, an optional customer and three sync
 * switches.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbCustomerReportFilter : BaseFilter
    {
        public IList<long> Ids { get; set; }
        public long? CustomerId { get; set; }
        public bool ViewNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public bool ShowNeedReSync { get; set; }

        /// <summary>
        /// Carries only these properties plus Skip and Take; Ids is the same list instance, so
        /// edits through the copy reach the original.
        /// </summary>
        public QbCustomerReportFilter Copy()
        {
            return new QbCustomerReportFilter
                   {
                       Ids = Ids,
                       CustomerId = CustomerId,
                       ViewNotSynced = ViewNotSynced,
                       ViewSynced = ViewSynced,
                       ShowNeedReSync = ShowNeedReSync,
                       Skip = Skip,
                       Take = Take
                   };
        }
    }
}
