using OMS.Models.Shared.Base.Filter;
using Newtonsoft.Json;
using System;

namespace OMS.Models.Shared.Workspace
{
    /// <summary>
    /// Date bounds for each widget's range; the non-nullable DateTime fields default to
    /// DateTime.MinValue when not set.
    /// </summary>
    public class WorkspaceStatisticsFilter : BaseFilter
    {
        public long? WorkspaceId { get; set; }
        public long? UserId { get; set; }

        public DateTime TodoFrom { get; set; }
        public DateTime TodoTo { get; set; }
        public DateTime LateDate { get; set; }
        public DateTime UpdatedFrom { get; set; }
        public DateTime UpdatedTo { get; set; }
        public DateTime LastDaysFrom { get; set; }
        public DateTime LastDaysTo { get; set; }
        public string TrackingTaskName { get; set; }

        /// <summary>
        /// Can be set before sending request to get workspace statistics for a few users
        /// </summary>
        [JsonIgnore]
        public DateTime? DateFrom { get; set; }
        /// <summary>
        /// Can be set before sending request to get workspace statistics for a few users
        /// </summary>
        [JsonIgnore]
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Not serialized, so it, DateFrom and DateTo only take effect on the side that sets them.
        /// </summary>
        [JsonIgnore]
        public bool GroupByUsers { get; set; }
    }
}
