/*
 * Adds a sale order's number, customer text and amount to the BaseDto fields.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dashboard;

public class DashboardSaleOrderInfoModel : BaseDto
{
    public string Number { get; set; }
    public string Customer { get; set; }
    public decimal Amount { get; set; }
}
