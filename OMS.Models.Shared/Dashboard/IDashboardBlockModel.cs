/*
 * Gives a dashboard block its parameter model through one property.
 */
namespace OMS.Models.Shared.Dashboard
{
    public interface IDashboardBlockModel
    {
        DashboardBlockParamsModel Model { get; set; }
    }
}
