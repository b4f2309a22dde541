/*
 * Carries one address of an order: its location lines, phones, zone and truck data, coordinates,
 * an optional ship contact, and flags on where it came from and what role it plays. Also provides
 * a copy constructor and a field-by-field comparison of the address lines. FormattedAddress is a
 * plain stored string that ToString returns, and nothing here builds it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;

namespace OMS.Shared.Common.Models.Address
{
    public class OrderAddressDto : IDefaultOrderAddress, IOrderAddressWithContact
    {
        public OrderAddressDto()
        {
        }

        /// <summary>
        /// A copy of the given address, its source and flags included.
        /// </summary>
        public OrderAddressDto(OrderAddressDto source)
        {
            // FormattedAddress, NeedAddToCustomer and SaveAsDefault are not copied and keep their
            // defaults. ShipContact is assigned by reference, so both objects share one
            // ShipContactDto. A null source throws on this first read.
            Id = source.Id;
            Country = source.Country;
            Address1 = source.Address1;
            Address2 = source.Address2;
            Address3 = source.Address3;
            State = source.State;
            City = source.City;
            Zip = source.Zip;
            Phone = source.Phone;
            Phone2 = source.Phone2;
            Notes = source.Notes;
            EntityType = source.EntityType;
            AddressType = source.AddressType;
            Name = source.Name;
            EntityId = source.EntityId;
            ClassificationType = source.ClassificationType;
            PartnerPersonPlaceId = source.PartnerPersonPlaceId;
            ZoneId = source.ZoneId;
            ZoneName = source.ZoneName;
            TruckTypeId = source.TruckTypeId;
            TruckTypeName = source.TruckTypeName;
            Latitude = source.Latitude;
            Longitude = source.Longitude;
            ShipContactId = source.ShipContactId;
            ShipContact = source.ShipContact;
            CustomerAddressId = source.CustomerAddressId;
            Email = source.Email;
            SourceId = source.SourceId;
            SourceType = source.SourceType;
            SourceName = source.SourceName;
            SiteId = source.SiteId;
            IsFormatted = source.IsFormatted;
            IsBillingAddress = source.IsBillingAddress;
            IsShippingAddress = source.IsShippingAddress;
            IsDefaultShippingAddress = source.IsDefaultShippingAddress;
            IsBillToCompanyAddress = source.IsBillToCompanyAddress;
            ShippingTemplateId = source.ShippingTemplateId;
        }

        // Where the address comes from and how the order uses it.

        public string Email { get; set; }

        /// <summary>
        /// The id of the record the address was taken from (a contact card, a site).
        /// </summary>
        public long SourceId { get; set; }

        public AddressSourceType SourceType { get; set; }

        public string SourceName { get; set; }

        public long? SiteId { get; set; }

        /// <summary>
        /// The address is already in its display form.
        /// </summary>
        public bool IsFormatted { get; set; }

        public bool IsBillingAddress { get; set; }

        public bool IsShippingAddress { get; set; }

        public bool IsDefaultShippingAddress { get; set; }

        /// <summary>
        /// The order is billed to the company's own address.
        /// </summary>
        public bool IsBillToCompanyAddress { get; set; }

        public long? ShippingTemplateId { get; set; }


        public Guid? Id { get; set; }

        public string Country { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string State { get; set; }

        public string City { get; set; }

        public string Zip { get; set; }

        public string Phone { get; set; }

        public string Phone2 { get; set; }

        public string Notes { get; set; }

        public BusinessObjectType EntityType { get; set; }

        public AddressType AddressType { get; set; }

        public string Name { get; set; }

        public long EntityId { get; set; }

        public AddressClassificationType ClassificationType { get; set; }

        public string PartnerPersonPlaceId { get; set; }

        /// <summary>
        /// Holds whatever text was assigned, with no formatting done here, so it stays null until a
        /// caller sets it.
        /// </summary>
        private string _formattedAddress;

        public string FormattedAddress
        {
            get => this._formattedAddress;
            set => this._formattedAddress = value;
        }

        public bool NeedAddToCustomer { get; set; }

        public bool SaveAsDefault { get; set; }

        public long? ZoneId { get; set; }

        public string ZoneName { get; set; }

        public long? TruckTypeId { get; set; }

        public string TruckTypeName { get; set; }

        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips this property when reading and writing, so in JSON only
        /// ShipContact travels; the copy constructor still copies it.
        /// </summary>
        [JsonIgnore]
        public long? ShipContactId { get; set; }

        public ShipContactDto ShipContact { get; set; }

        public long? CustomerAddressId { get; set; }

        /// <summary>
        /// Returns null when FormattedAddress was never set.
        /// </summary>
        public override string ToString()
        {
            return FormattedAddress;
        }

        /// <summary>
        /// Compares only the nine text fields below and ClassificationType. Id, Name, Notes, Email,
        /// zone, coordinates, contact and flags are ignored, and a null other gives false.
        /// </summary>
        public bool AddressEquals(OrderAddressDto other)
        {
            if (other == null)
            {
                return false;
            }
            // Each text pair matches when the strings are equal (case-sensitive) or when both are
            // null, empty or whitespace. So null against "  " matches, while "Main" against "main"
            // does not.
            if ((Country == other.Country || (string.IsNullOrWhiteSpace(Country) && string.IsNullOrWhiteSpace(other.Country))) &&
                (Address1 == other.Address1 || (string.IsNullOrWhiteSpace(Address1) && string.IsNullOrWhiteSpace(other.Address1))) &&
                (Address2 == other.Address2 || (string.IsNullOrWhiteSpace(Address2) && string.IsNullOrWhiteSpace(other.Address2))) &&
                (Address3 == other.Address3 || (string.IsNullOrWhiteSpace(Address3) && string.IsNullOrWhiteSpace(other.Address3))) &&
                (State == other.State || (string.IsNullOrWhiteSpace(State) && string.IsNullOrWhiteSpace(other.State))) &&
                (City == other.City || (string.IsNullOrWhiteSpace(City) && string.IsNullOrWhiteSpace(other.City))) &&
                (Zip == other.Zip || (string.IsNullOrWhiteSpace(Zip) && string.IsNullOrWhiteSpace(other.Zip))) &&
                (Phone == other.Phone || (string.IsNullOrWhiteSpace(Phone) && string.IsNullOrWhiteSpace(other.Phone))) &&
                (Phone2 == other.Phone2 || (string.IsNullOrWhiteSpace(Phone2) && string.IsNullOrWhiteSpace(other.Phone2))) &&
                ClassificationType == other.ClassificationType
                )
            {
                return true;
            }
            return false;
        }
    }

    public class SaveCustomerAddressDto
    {
        public OrderAddressDto Address { get; set; }

        public long CustomerId { get; set; }
    }
}
