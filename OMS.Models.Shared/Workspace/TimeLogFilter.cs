/*
 * Time log filter adding optional user, source id and source type to NameFilter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace
{
    public class TimeLogFilter : NameFilter
    {
        public long? UserId { get; set; }

        public long? SourceId { get; set; }

        public BusinessObjectType? SourceType { get; set; }
    }
}
