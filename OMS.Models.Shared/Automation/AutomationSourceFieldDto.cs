/*
 * One field of an entity type: its path, label and data type, an operator bitmask, an enum source
 * key, the backing view column name and a sort order.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Automation;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Automation
{
    public class AutomationSourceFieldDto : BaseUidDto
    {
        public BusinessObjectType EntityType { get; set; }

        public string FieldPath { get; set; }

        public string DisplayLabel { get; set; }

        public AutomationFieldDataType DataType { get; set; }

        public int OperatorBitmask { get; set; }

        public string EnumSourceKey { get; set; }

        public string ViewColumnName { get; set; }

        public int SortOrder { get; set; }
    }
}
