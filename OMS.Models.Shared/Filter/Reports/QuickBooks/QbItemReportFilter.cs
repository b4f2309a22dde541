/*
 * Item sync report filter with an optional item id and item type, sync switches and a Copy method.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbItemReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }
        public bool ViewNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public ItemType? ItemType { get; set; }
        public bool ShowNeedReSync { get; set; }

        /// <summary>
        /// Ids, Skip and Take come from the base class; Ids is passed by reference, so the copy and
        /// the original share one list.
        /// </summary>
        public QbItemReportFilter Copy()
        {
            return new QbItemReportFilter
                   {
                       ItemId = ItemId,
                       ViewNotSynced = ViewNotSynced,
                       ViewSynced = ViewSynced,
                       ShowNeedReSync = ShowNeedReSync,
                       ItemType = ItemType,
                       Ids = Ids,
                       Skip = Skip,
                       Take = Take
                   };
        }
    }
}
