/*
 * Task criteria by user, statuses, entity ids and one entity type; EntityType is virtual, so a
 * derived filter can override it.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.Filter
{
    public class UserTaskShortFilter : BaseFilter
    {
        public long? UserId { get; set; }
        public IList<UserTaskStatus> Statuses { get; set; }
        public IList<long> EntityIds { get; set; }
        public virtual UserTaskEntityType EntityType { get; set; }

        public bool ViewAll { get; set; }
    }
}
