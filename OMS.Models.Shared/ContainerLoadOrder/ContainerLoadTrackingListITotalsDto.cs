/*
 * Holds three decimal totals for a tracking list: landed cost, Cogs and cost.
 */
namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadTrackingListITotalsDto
{
    public decimal TotalLandedCost { get; set; }
    public decimal TotalCogs { get; set; }
    public decimal TotalCost  { get; set; }
}
