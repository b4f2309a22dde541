/*
 * Fixes the filter type to ItemFilter and adds the kind of Excel upload.
 */
using OMS.Models.Shared.Item.Filters;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class BuildExcelTemplateWithItemsModel : BuildExcelTemplateWithItemsBaseModel<ItemFilter>
    {
        public ExcelUploadObjectType ExcelType { get; set; }
    }
}
