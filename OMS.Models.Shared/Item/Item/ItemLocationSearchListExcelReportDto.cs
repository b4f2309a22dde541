/*
 * Carries the input for an Excel export of an item location search: the rows the user picked and
 * the report filter.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;

namespace OMS.Models.Shared.Item.Item
{
    public class ItemLocationSearchListExcelReportDto
    {
        public IList<ItemLocationSearchDto> SelectedItems { get; set; }
        public ReportFilter<ItemLocationSearchFilter> Filter { get; set; }
    }
}
