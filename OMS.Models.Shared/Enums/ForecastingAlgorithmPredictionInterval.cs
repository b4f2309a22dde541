/*
 * Which prediction-interval value a forecast uses: the average or the upper bound.
 */
namespace OMS.Models.Shared.Enums;

public enum ForecastingAlgorithmPredictionInterval
{
    Avg,
    Upper
}
