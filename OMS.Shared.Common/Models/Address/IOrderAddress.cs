/*
 * Full address of an order-related entity, keyed by Guid and tied to its owner by business object
 * type and id. It holds three street lines, two phones, notes, a formatted form, a classification
 * and optional coordinates.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models.Address;

public interface IOrderAddress : IUIdModel
{
    BusinessObjectType EntityType { get; set; }

    string Country { get; set; }

    AddressType AddressType { get; set; }

    string Address1 { get; set; }

    string Address2 { get; set; }

    string Address3 { get; set; }

    string State { get; set; }

    string City { get; set; }

    string Zip { get; set; }

    string Phone { get; set; }

    string Phone2 { get; set; }

    string Notes { get; set; }

    string Name { get; set; }

    long EntityId { get; set; }

    /// <summary>
    /// Optional ship contact id; IOrderAddressWithContact adds the contact object itself.
    /// </summary>
    long? ShipContactId { get; set; }

    string FormattedAddress { get; set; }

    AddressClassificationType ClassificationType { get; set; }

    decimal? Latitude { get; set; }

    decimal? Longitude { get; set; }
}
