namespace OMS.Models.Shared.Reports.SaleOrder;

/// <summary>
/// Forecast result; one entry per forecast date.
/// </summary>
public class SalesForecastingResultDto
{
    public IList<ForecastEntryDto> Forecast { get; set; }
}

public class ForecastEntryDto
{
    public DateTime Ds { get; set; }             // forecast date
    /// <summary>
    /// Double, not decimal like the sales amounts.
    /// </summary>
    public double Yhat { get; set; }             // predicted value
    public double Yhat_Lower { get; set; }      // lower confidence bound
    public double Yhat_Upper { get; set; }      // upper confidence bound
}
