/*
 * Holds one named expense amount keyed by a sales rep id.
 */
namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DashboardCommissionExpensesModel
{
    public long SalesRepId { get; set; }
    public decimal ExpenseAmount { get; set; }
    public string ExpenseName { get; set; }
}
