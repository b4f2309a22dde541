/*
 * Extends the base list filter with an optional business object type and two flags for including
 * inactive and general templates.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    public class UserTaskFormTemplateFilter : BaseFilter
    {
        public BusinessObjectType? BusinessObjectType { get; set; }
        public bool ShowInactive { get; set; }
        public bool IncludeGeneral { get; set; }
    }
}
