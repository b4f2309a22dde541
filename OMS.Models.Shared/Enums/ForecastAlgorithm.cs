using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

/// <summary>
/// Forecasting algorithms; Statistical alone has no Description attribute.
/// </summary>
public enum ForecastAlgorithm
{
    Statistical,
    [Description("Prophet")] Prophet,
    [Description("SARIMA")] Sarima
}
