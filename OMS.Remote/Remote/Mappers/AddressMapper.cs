/*
 * Builds OrderAddressDto values from company settings, from two shapes of customer address, from
 * warehouses and from vendor lists, and converts order addresses to and from a clipboard form.
 * Every path that fills an order address from a source object ends by passing the filled DTO to
 * AddressHelper.FormatOrderAddress, so FormattedAddress reflects the fields set just before. Null
 * sources are handled in three ways: some methods map an empty source instead, one returns null,
 * and the copy methods return a bare DTO holding only entity and address type. The class holds no
 * state, so its methods can be called in any order.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Mappers;

public class AddressMapper
{
    /// <summary>
    /// Reads the company's shipping fields into a shipping address for the given entity type;
    /// ShippingAddressName lands in Address1 and the street in Address2.
    /// </summary>
    public OrderAddressDto MapVendorShippingAddress(CompanyInfoSettingDto settings, BusinessObjectType entityType)
    {
        var address = new OrderAddressDto
        {
            Name = settings.CompanyName,
            AddressType = AddressType.ShippingAddress,
            Address1 = settings.ShippingAddressName,
            Address2 = settings.ShippingAddress,
            City = settings.ShippingAddressCity,
            Country = settings.ShippingAddressCountry,
            Zip = settings.ShippingAddressZipCode,
            State = settings.ShippingAddressState,
            EntityType = entityType
        };
        // Formatting must come after the initializer, because the helper reads the finished
        // fields; fields changed later on the returned object are not reflected in
        // FormattedAddress.
        address.FormattedAddress = AddressHelper.FormatOrderAddress(address);
        return address;
    }

    /// <summary>
    /// Non-null phone arguments override the stored phones, and Address1 takes the name argument
    /// rather than the stored street.
    /// </summary>
    public OrderAddressDto Map(CustomerAddressDto customerAddress, string phone, string phone2, string name, AddressType addressType)
    {
        // A null address becomes an empty one of the requested type, so the mapping below still
        // runs and the result carries only the passed name, phones and address type.
        if (customerAddress == null)
        {
            customerAddress = new CustomerAddressDto { Type = addressType };
        }

        var address = new OrderAddressDto
        {
            Name = customerAddress.Name,
            AddressType = addressType,
            Address1 = name,
            Address2 = customerAddress.Address2,
            Address3 = customerAddress.Address3,
            City = customerAddress.City,
            Zip = customerAddress.Zip,
            Phone = phone ?? customerAddress.Phone,
            Phone2 = phone2 ?? customerAddress.Phone2,
            Country = customerAddress.Country,
            State = customerAddress.State,
            Notes = customerAddress.Note,
            ZoneId = customerAddress.Zone?.Id,
            ZoneName = customerAddress.Zone?.Name,
            TruckTypeId = customerAddress.TruckType?.Id,
            TruckTypeName = customerAddress.TruckType?.Name,
            SaveAsDefault = customerAddress.IsDefault,
            ShipContact = customerAddress.ShipContact?.DeepClone()
        };
        address.FormattedAddress = AddressHelper.FormatOrderAddress(address);
        return address;
    }

    /// <summary>
    /// Unlike the overload above, the address type comes from the address itself, Address1 from its
    /// street, phones from the stored values only, and ClassificationType is copied.
    /// </summary>
    public OrderAddressDto Map(CustomerAddressDto customerAddress)
    {
        if (customerAddress == null)
        {
            return null;
        }

        var address = new OrderAddressDto
        {
            Name = customerAddress.Name,
            AddressType = customerAddress.Type,
            Address1 = customerAddress.Address,
            Address2 = customerAddress.Address2,
            Address3 = customerAddress.Address3,
            City = customerAddress.City,
            Zip = customerAddress.Zip,
            Phone = customerAddress.Phone,
            Phone2 = customerAddress.Phone2,
            Country = customerAddress.Country,
            State = customerAddress.State,
            Notes = customerAddress.Note,
            ZoneId = customerAddress.Zone?.Id,
            ZoneName = customerAddress.Zone?.Name,
            TruckTypeId = customerAddress.TruckType?.Id,
            TruckTypeName = customerAddress.TruckType?.Name,
            ClassificationType = customerAddress.ClassificationType
        };
        address.FormattedAddress = AddressHelper.FormatOrderAddress(address);
        return address;
    }

    /// <summary>
    /// Maps the CustomerAddress shape; the name argument fills Name, and the address type is taken
    /// from the source's Type.
    /// </summary>
    public OrderAddressDto Map(CustomerAddress customerAddress, string name, AddressType addressType)
    {
        // A null source is replaced by an empty CustomerAddress, giving a result with only the
        // name and that default Type.
        if (customerAddress == null)
        {
            customerAddress = new CustomerAddress();
        }

        var address = new OrderAddressDto
        {
            Name = name,
            AddressType = customerAddress.Type,
            Address1 = customerAddress.Address,
            Address2 = customerAddress.Address2,
            Address3 = customerAddress.Address3,
            City = customerAddress.City,
            Zip = customerAddress.Zip,
            Phone = customerAddress.Phone,
            Phone2 = customerAddress.Phone2,
            Country = customerAddress.Country,
            State = customerAddress.State,
            Notes = customerAddress.Note,
            ZoneId = customerAddress.Zone?.Id,
            ZoneName = customerAddress.Zone?.Name,
            TruckTypeId = customerAddress.TruckType?.Id,
            TruckTypeName = customerAddress.TruckType?.Name
        };
        address.FormattedAddress = AddressHelper.FormatOrderAddress(address);
        return address;
    }

    /// <summary>
    /// Turns the warehouse's billing fields into a shipping address, while notes, phones,
    /// classification, truck type and zone carry over from origin when it is given.
    /// </summary>
    public OrderAddressDto CopyFromWarehouse(WarehouseDto warehouse, BusinessObjectType entityType, OrderAddressDto origin)
    {
        // No warehouse yields a blank shipping address that is returned without formatting.
        if (warehouse == null)
        {
            return new OrderAddressDto { EntityType = entityType, AddressType = AddressType.ShippingAddress };
        }

        // With origin null, every carried-over field stays null and ClassificationType falls back
        // to None.
        var returnAddress = new OrderAddressDto
        {
            Name = warehouse.CompanyName,
            Address1 = warehouse.BillingAddress,
            City = warehouse.BillingAddressCity,
            Country = warehouse.BillingAddressCountry,
            State = warehouse.BillingAddressState,
            Zip = warehouse.BillingAddressZipCode,
            AddressType = AddressType.ShippingAddress,
            EntityType = entityType,
            Notes = origin?.Notes,
            Phone = origin?.Phone,
            Phone2 = origin?.Phone2,
            ClassificationType = origin?.ClassificationType ?? AddressClassificationType.None,
            TruckTypeId = origin?.TruckTypeId,
            TruckTypeName = origin?.TruckTypeName,
            ZoneId = origin?.ZoneId,
            ZoneName = origin?.ZoneName
        };
        returnAddress.FormattedAddress = AddressHelper.FormatOrderAddress(returnAddress);
        return returnAddress;
    }

    /// <summary>
    /// Copies the vendor's billing street lines, city, country, state, zip and note; a null vendor
    /// gives a blank, unformatted Billing address.
    /// </summary>
    public OrderAddressDto CopyFromVendor(VendorListDto vendor, BusinessObjectType entityType)
    {
        if (vendor == null)
        {
            return new OrderAddressDto { EntityType = entityType, AddressType = AddressType.Billing };
        }

        var returnAddress = new OrderAddressDto
        {
            Address1 = vendor.BillingAddressStreet,
            Address2 = vendor.BillingAddressStreet2,
            Address3 = vendor.BillingAddressStreet3,
            City = vendor.BillingAddressCity,
            Country = vendor.BillingAddressCountry,
            State = vendor.BillingAddressState,
            Zip = vendor.BillingAddressZip,
            Notes = vendor.BillingAddressNote,
            EntityType = entityType
        };
        returnAddress.FormattedAddress = AddressHelper.FormatOrderAddress(returnAddress);
        return returnAddress;
    }

    /// <summary>
    /// Only name, street, place, phone and note fields go to the clipboard; ids, types, zone, truck
    /// type and FormattedAddress stay behind.
    /// </summary>
    public ClipboardAddressDto MapToClipboard(OrderAddressDto address) =>
        new ClipboardAddressDto
        {
            Name = address.Name,
            Address1 = address.Address1,
            Address2 = address.Address2,
            Address3 = address.Address3,
            City = address.City,
            Country = address.Country,
            State = address.State,
            Phone = address.Phone,
            Phone2 = address.Phone2,
            Notes = address.Notes,
            Zip = address.Zip
        };

    /// <summary>
    /// The entity id, address type and entity type dropped by MapToClipboard come from the
    /// parameters here, and FormattedAddress is left unset.
    /// </summary>
    public OrderAddressDto MapFromClipboard(ClipboardAddressDto address, AddressType addressType,
        BusinessObjectType entityType, long entityId)
    {
        return new OrderAddressDto
        {
            Name = address.Name,
            Address1 = address.Address1,
            Address2 = address.Address2,
            Address3 = address.Address3,
            City = address.City,
            Country = address.Country,
            State = address.State,
            Phone = address.Phone,
            Phone2 = address.Phone2,
            Notes = address.Notes,
            Zip = address.Zip,
            EntityId = entityId,
            AddressType = addressType,
            EntityType = entityType
        };
    }
}
