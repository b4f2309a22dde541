/*
 * Adds no members and reuses the revenue filter under its own type name.
 */
namespace OMS.Models.Shared.Dashboard.Filter
{
    public class DashboardSalesRepFilterModel : DashboardRevenueFilterModel
    {
    }
}
