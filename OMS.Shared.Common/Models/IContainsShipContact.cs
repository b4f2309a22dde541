/*
 * Model that gives an optional ship contact id and a settable ship contact object.
 */
using OMS.Shared.Common.Models.Address;

namespace OMS.Shared.Common.Models;

public interface IContainsShipContact
{
    long? ShipContactId { get; }

    ShipContactDto ShipContact { get; set; }
}
