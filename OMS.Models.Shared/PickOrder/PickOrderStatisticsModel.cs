/*
 * Adds update and create dates to the short pick order statistics.
 */
namespace OMS.Models.Shared.PickOrder;

public class PickOrderStatisticsModel : ShortPickOrderStatisticsModel
{
    public DateTime? UpdateDate { get; set; }

    public DateTime? CreateDate { get; set; }
}
