/*
 * Pairs the shipping charged to customers with the actual shipping cost.
 */
namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DashboardShippingCostsModel
{
    public decimal ShippingPaidByCustomer { get; set; }
    public decimal ActualShippingCost { get; set; }
}
