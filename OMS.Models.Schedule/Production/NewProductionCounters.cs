/*
 * Holds two counts: items in production and items completed.
 */
namespace OMS.Models.Schedule.Production;

public class NewProductionCounters
{
    public int InProductionCount { get; set; }
    public int CompletedCount { get; set; }
}
