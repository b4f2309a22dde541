/*
 * Bundles a sales-by-item summary filter, the ordered item rows and a list of id pairs into one
 * object. Its properties are set only by the constructor, which stores the lists as given, so
 * later changes to those lists show through.
 */
using OMS.Models.Shared.Reports.Item;

namespace OMS.Models.Shared.Filter.Reports.Item
{
    public class CustomerItemsBuildReportContract
    {
        public CustomerItemsBuildReportContract(SalesByItemSummaryFilter filter, 
            IList<SalesByItemSummaryListItemDto> orderedItems, 
            IList<KeyValuePair<long, long?>> selectedIds)
        {
            Filter = filter;
            OrderedItems = orderedItems;
            SelectedIds = selectedIds;
        }
        public SalesByItemSummaryFilter Filter { get; }
        public IList<SalesByItemSummaryListItemDto> OrderedItems { get; }
        public IList<KeyValuePair<long, long?>> SelectedIds { get; }
    }
}
