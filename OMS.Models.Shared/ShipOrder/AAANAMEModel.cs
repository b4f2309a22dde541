using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

/// <summary>
/// A ship order whose grouped labels are printed: its id and name, taken from the ship order link.
/// </summary>
public class AAANAMEModel : NameDto
{
    public AAANAMEModel()
    {
    }

    public AAANAMEModel(NameDto origin) : base(origin.Id, origin.Name, origin.BusinessObjectType)
    {
    }

    public static explicit operator AAANAMEModel(ShipOrderRouteDto shipOrder) => new(shipOrder);
}
