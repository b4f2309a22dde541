/*
 * Holds a list of scores and reduces it to a mean.
 */
namespace OMS.Models.Shared.SaleOrder.Scoring;

public class SalesShippingScoreResultDto
{
    public IList<decimal> Score { get; set; }

    /// <summary>
    /// Returns null for a null or empty list; for example, 0.2 and 0.4 give 0.3.
    /// </summary>
    public decimal? CalculateAvg()
    {
        if (Score is null || !Score.Any())
            return null;

        return Score.Average();
    }

    /// <summary>
    /// Gives one minus the mean, so 0.3 becomes 0.7; null on a null or empty list.
    /// </summary>
    public decimal? CalculateInvertedAvg()
    {
        if (Score is null || !Score.Any())
            return null;

        return decimal.One - Score.Average();
    }
}
