/*
 * Represents one customer address together with its phones, note, default flag, linked contact
 * card, zone, truck type and classification. FormattedAddress builds a display string from these
 * fields on every read through AddressHelper. GetModel copies the editable fields into a new
 * CustomerAddressDto. CustomerId, ShipContactId and ZoneId are hidden from Newtonsoft JSON, so
 * serialized output carries the Zone object but not these ids.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Customer;

public class CustomerAddress : BaseDto, IAddress, IContainsZone, IContainsShipContact
{
    /// <summary>
    /// Excluded from Newtonsoft JSON in both directions, so a deserialized address keeps its
    /// default CustomerId of 0 until code sets it.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }

    /// <summary>
    /// Nothing is cached: each get calls FormatAddressEx with the current values. Country, customer
    /// name, both phones, the extra lines and the note are passed in a fixed argument order,
    /// followed by five false flags.
    /// </summary>
    public string FormattedAddress
    {
        get
        {
            return AddressHelper.FormatAddressEx(Address, City, State, Zip, Country, CustomerName, Phone, Phone2, Address2, Address3, Note, false, false, false, false, false);
        }
    }
    public string Name { get; set; }
    public string Country { get; set; }
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string Address3 { get; set; }
    public string State { get; set; }
    public string City { get; set; }
    public string Zip { get; set; }
    public string Note { get; set; }
    public bool IsDefault { get; set; }
    public AddressType Type { get; set; }
    public string Phone { get; set; }
    public string Phone2 { get; set; }

    public long? CustomerContactCardId { get; set; }

    /// <summary>
    /// Read-only mirror of CustomerContactCardId and kept out of JSON, so only the card id itself
    /// is serialized.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public long? ShipContactId => CustomerContactCardId;
    public ShipContactDto ShipContact { get; set; }

    public Guid? CustomerContactCardIdForSave { get; set; }

    public DateTime? UpdateDate { get; set; }

    /// <summary>
    /// Not serialized; the Zone name object is what travels in JSON.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public long? ZoneId { get; set; }
    public NameDto Zone { get; set; }

    public long? TruckTypeId { get; set; }
    public NameDto TruckType { get; set; }

    public AddressClassificationType ClassificationType { get; set; }

    /// <summary>
    /// Builds a fresh CustomerAddressDto field by field. CustomerId, CustomerName, UpdateDate,
    /// ZoneId and TruckTypeId are not copied, and any new property reaches the dto only if it is
    /// added here. The reference-type members ShipContact, Zone and TruckType are assigned, so both
    /// objects share those instances.
    /// </summary>
    public CustomerAddressDto GetModel()
    {
        return new CustomerAddressDto
        {
            Id = Id,
            Name = Name,
            Country = Country,
            Address = Address,
            Address2 = Address2,
            Address3 = Address3,
            State = State,
            City = City,
            Zip = Zip,
            Note = Note,
            IsDefault = IsDefault,
            Type = Type,
            Phone = Phone,
            Phone2 = Phone2,
            CustomerContactCardId = CustomerContactCardId,
            ShipContact = ShipContact,
            CustomerContactCardIdForSave = CustomerContactCardIdForSave,
            Zone = Zone,
            TruckType = TruckType,
            ClassificationType = ClassificationType
        };
    }
}
