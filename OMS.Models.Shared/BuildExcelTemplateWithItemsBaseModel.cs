/*
 * Input for building an Excel template: column headers, the item ids to include, and a filter
 * whose type must derive from BaseFilter.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Models.ExcelModels;

namespace OMS.Models.Shared
{
    public class BuildExcelTemplateWithItemsBaseModel<TFilter> where TFilter : BaseFilter
    {
        public IList<BuildExcelPropertyModel> Headers { get; set; }
        public IList<long> ItemIds { get; set; }
        public TFilter Filter { get; set; }
        
    }
}
