/*
 * Unreserve outcome on a NumberDto: a success flag and a count blocked by production.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

public class OrderUnReserveResult : NumberDto
{
    public bool UnReserved { get; set; }
    
    public int BlockedByProductionCount { get; set; }
}
