/*
 * Chart of account report filter built on NameFilter, with sync switches, an optional account type
 * and an id list.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbChartOfAccountReportFilter : NameFilter
    {
        public bool ViewNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public long? ChartOfAccountTypeId { get; set; }
        public IList<long> Ids { get; set; }
        public bool ShowNeedReSync { get; set; }

        /// <summary>
        /// Copies Name, the type id, the three flags, Skip and Take only; Ids is shared by
        /// reference, so editing that list through either filter changes both.
        /// </summary>
        public QbChartOfAccountReportFilter Copy()
        {
            return new QbChartOfAccountReportFilter
                   {
                       Name = Name,
                       ChartOfAccountTypeId = ChartOfAccountTypeId,
                       Ids = Ids,
                       ViewNotSynced = ViewNotSynced,
                       ViewSynced = ViewSynced,
                       ShowNeedReSync = ShowNeedReSync,
                       Skip = Skip,
                       Take = Take
                   };
        }
    }
}
