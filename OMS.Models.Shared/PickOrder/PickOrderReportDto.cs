/*
 * Data for a pick order report: the order, its lines, the order ids it covers, and display
 * switches.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder;

public class PickOrderReportDto
{
    public PickOrderDto Model { get; set; }

    public IList<PickOrderItemDto> Items { get; set; }

    public IList<long> OrderIds { get; set; }

    public bool Merged { get; set; }

    public bool SuppressRouteStopNumbers { get; set; }
}
