using System.Collections.Generic;
using OMS.Models.Shared.Performer;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel
{
    /// <summary>
    /// Performers of a queue are the same when they have the same id (performers without an id are
    /// the same only as one instance).
    /// </summary>
    public class QueuePerformerEqualityComparer : IEqualityComparer<PerformerDto>
    {
        public bool Equals(PerformerDto x, PerformerDto y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x?.Id == null || y?.Id == null)
                return false;

            return x.Id == y.Id;
        }

        public int GetHashCode(PerformerDto obj)
        {
            return obj?.Id?.GetHashCode() ?? 0;
        }
    }
}
