/*
 * Repeats rows as whole sets in order, so A,B with 3 copies gives A,B,A',B',A',B'. The first set
 * reuses the given objects, the later sets are DeepClone results, and counts below 1 give one set.
 */
using OMS.Shared.Common.Extensions;

namespace OMS.Reports.DataSources.Label
{
    public class LabelCopyHelper
    {
        public IList<T> RepeatAsCompleteSets<T>(IList<T> rows, int copiesCount)
        {
            var copies = copiesCount < 1 ? 1 : copiesCount;
            var expanded = new List<T>(rows.Count * copies);
            for (int i = 0; i < copies; i++)
            {
                foreach (var r in rows)
                {
                    expanded.Add(i == 0 ? r : r.DeepClone());
                }
            }
            return expanded;
        }
    }
}
