/*
 * Pairs one block's parameter set with an int period count and a time zone string.
 */
namespace OMS.Models.Shared.Dashboard;

public class DashboardGroupBlockParamDetailModel
{
    public DashboardBlockParamsModel Param { get; set; }
    public int PeriodBefore { get; set; }
    public string TimeZone { get; set; }
}
