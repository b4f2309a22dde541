/*
 * Customer address record with phones, contact card link, zone, truck type and classification. It
 * can render itself as text in three ways. FullAddress is built once from the street, city, state,
 * zip and note and then cached. FullAddressPhone appends the phone to it, and ToString prefers the
 * name, then the street, then FullAddress. IsEmpty reports whether the id, the main text fields
 * and the contact card id are all unset.
 */
using System;
using System.Text;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Customer;

public class CustomerAddressDto : BaseDto, IAddress
{
    private const string Space = " ";

    /// <summary>
    /// Caches the built FullAddress. Nothing resets it, so edits to Address, City, State, Zip or
    /// Note made after the first non-blank read do not appear in FullAddress, FullAddressPhone or
    /// the ToString fallback.
    /// </summary>
    private string _fullAddress;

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
    public ShipContactDto ShipContact { get; set; }

    public Guid? CustomerContactCardIdForSave { get; set; }

    public long? CustomerId { get; set; }

    public NameDto Zone { get; set; }
    public NameDto TruckType { get; set; }
    public AddressClassificationType ClassificationType { get; set; }

    public string FullAddress
    {
        get
        {
            // A null or blank cache triggers a rebuild. An address with none of the five fields
            // set produces an empty string, which stays blank, so it is rebuilt on every read.
            if (string.IsNullOrWhiteSpace(_fullAddress))
            {
                var fullAddress = new StringBuilder();
                // The street goes on its own line, ending in CRLF, and city, state, zip and note
                // follow on one line, each with a trailing space. For example, street 12 Main St,
                // city Springfield, state IL and zip 62701 give "12 Main St\r\nSpringfield IL
                // 62701 ". Address2, Address3 and Country are never included.
                if (!string.IsNullOrWhiteSpace(Address))
                {
                    fullAddress.Append(Address);
                    fullAddress.Append("\r\n");
                }
                AddIfNotNull(fullAddress, City);
                AddIfNotNull(fullAddress, State);
                AddIfNotNull(fullAddress, Zip);
                AddIfNotNull(fullAddress, Note);
                _fullAddress = fullAddress.ToString();
            }

            return _fullAddress;
        }
    }

    public string FullAddressPhone
    {
        get
        {
            // A blank or whitespace-only phone leaves just FullAddress; otherwise the phone goes
            // on a new line after it.
            if (!string.IsNullOrWhiteSpace(Phone))
            {
                return FullAddress + "\r\n" + Phone;
            }
            return FullAddress;
        }
    }

    /// <summary>
    /// True only when Id and CustomerContactCardId have no value and every listed text field is
    /// null or empty. A whitespace-only value counts as set. Address2, Address3, Type, IsDefault,
    /// ShipContact, Zone, TruckType and CustomerId are not checked.
    /// </summary>
    public bool IsEmpty()
    {
        return !Id.HasValue && 
               string.IsNullOrEmpty(Name) &&
               string.IsNullOrEmpty(Country) &&
               string.IsNullOrEmpty(Address) &&
               string.IsNullOrEmpty(State) &&
               string.IsNullOrEmpty(City) &&
               string.IsNullOrEmpty(Zip) &&
               string.IsNullOrEmpty(Note) &&
               string.IsNullOrEmpty(Phone) &&
               string.IsNullOrEmpty(Phone2) &&
               !CustomerContactCardId.HasValue;
    }

    /// <summary>
    /// Skips null, empty and whitespace-only values alike, and appends a single space after each
    /// value it keeps.
    /// </summary>
    private void AddIfNotNull(StringBuilder stringBuilder, string value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            stringBuilder.Append(value);
            stringBuilder.Append(Space);
        }
    }

    /// <summary>
    /// Falls back in order: a non-empty Name, then a non-empty Address, then FullAddress, which
    /// then holds only city, state, zip and note text, or an empty string.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(Name))
        {
            return Name;
        }

        if (!string.IsNullOrEmpty(Address))
        {
            return Address;
        }

        return FullAddress;
    }
}
