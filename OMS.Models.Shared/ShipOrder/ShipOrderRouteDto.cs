/*
 * Extends NameDto with the shipping route a ship order is on, plus split and additional-ship
 * flags. RouteShortDto adds a stop value and always tags itself as a shipping route.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderRouteDto : NameDto
{
    public ShipOrderRouteDto() { }

    /// <summary>
    /// Copies Id, Name and BusinessObjectType from origin through the base constructor, while Route
    /// and both flags keep their defaults.
    /// </summary>
    public ShipOrderRouteDto(NameDto origin) : base(origin.Id, origin.Name, origin.BusinessObjectType)
    {
    }

    public RouteShortDto? Route { get; set; }

    public bool IsSplitted { get; set; }

    public bool AdditionalShip { get; set; }
}

public class RouteShortDto : NameDto
{
    public RouteShortDto() { }

    /// <summary>
    /// Fixes BusinessObjectType to ShippingRoute, so only the id, name and stop vary.
    /// </summary>
    public RouteShortDto(long? id, string name, decimal? stop)
        : base(id, name, BusinessObjectType.ShippingRoute)
    {
        this.Stop = stop;
    }

    public decimal? Stop { get; set; }
}
