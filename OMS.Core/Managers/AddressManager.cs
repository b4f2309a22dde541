/*
 * Fills in and checks order addresses for sale orders, invoices, ship orders and other entities.
 * When no address is given, the Check...Address methods substitute an empty one tied to the entity
 * and pass it to CheckAddressInternal. That method splits a free-text FormattedAddress into
 * street, city, state, zip and country through GeoCodeManager.ParseAddress, but only when no
 * structured part is set yet. ValidateAddress and GetValidationErrorsAddress apply the same
 * required-field rules from AddressValidationSettingsRuleDto: the first stops at the first
 * failure, and the second collects a message for every failure. Company settings are read only for
 * the default shipping address.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;

namespace OMS.Core.Managers
{
    public class AddressManager
    {
        private readonly GeoCodeManager _geoCodeManager;
        private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;

        public AddressManager(GeoCodeManager geoCodeManager, OMS.Core.Providers.CompanySettingsProvider companySettingsProvider)
        {
            _geoCodeManager = geoCodeManager;
            _companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// The company's default shipping address from its settings; its fields are empty when the
        /// settings hold none.
        /// </summary>
        public async Task<OrderAddressDto> GetDefaultShippingAddressAsync()
        {
            var settings = await _companySettingsProvider.Get();

            return new OrderAddressDto
            {
                Address1 = settings?.ShippingAddress,
                City = settings?.ShippingAddressCity,
                State = settings?.ShippingAddressState,
                Zip = settings?.ShippingAddressZipCode,
                Country = settings?.ShippingAddressCountry,
                AddressType = AddressType.ShippingAddress
            };
        }

        /// <summary>
        /// Returns true whatever CheckAddressInternal decides; the useful outcome is the set of
        /// fields it fills on address. A substituted address has no FormattedAddress, so it passes
        /// through unchanged.
        /// </summary>
        public async Task<bool> CheckSaleOrderAddress(OrderAddressDto address, SaleOrderModel saleOrderModel, AddressType addressType)
        {
            if (address == null)
            {
                address = new OrderAddressDto
                {
                    Name = saleOrderModel.Customer?.Name,
                    AddressType = addressType,
                    EntityId = saleOrderModel.Id.Value,
                    EntityType = BusinessObjectType.SaleOrder
                };
            }

            await CheckAddressInternal(address);
            return true;
        }

        public async Task<bool> CheckInvoiceAddress(OrderAddressDto address, InvoiceModel invoiceModel, AddressType addressType)
        {
            // False is returned only when the invoice or its Id is missing; in every other case
            // the result is true, as in the other Check methods.
            if (invoiceModel?.Id == null)
            {
                return false;
            }

            if (address == null)
            {
                address = new OrderAddressDto
                {
                    Name = invoiceModel.Customer?.Name,
                    AddressType = addressType,
                    EntityId = invoiceModel.Id.Value,
                    EntityType = BusinessObjectType.Invoice
                };
            }

            await CheckAddressInternal(address);
            return true;
        }

        /// <summary>
        /// Checks the ship order's ship-to address.
        /// </summary>
        public Task<bool> CheckShipOrderAddress(OrderAddressDto address, ShipOrderModel shipOrderModel)
            => CheckShipOrderAddress(address, shipOrderModel, AddressType.ShippingAddress);

        public async Task<bool> CheckShipOrderAddress(OrderAddressDto address, ShipOrderModel shipOrderModel, AddressType addressType)
        {
            if (address == null)
            {
                address = new OrderAddressDto
                {
                    Name = shipOrderModel.CustomerName,
                    AddressType = addressType,
                    EntityId = shipOrderModel.Id.Value,
                    EntityType = BusinessObjectType.ShipOrder
                };
            }

            await CheckAddressInternal(address);
            return true;
        }

        /// <summary>
        /// Unlike the entity-specific methods, this one also rebuilds FormattedAddress from the
        /// structured fields after the check, so a geocoded address ends up with a text form built
        /// from its parsed parts.
        /// </summary>
        public async Task<bool> CheckAddress(OrderAddressDto address, long entityId, BusinessObjectType entityType, AddressType addressType, string name)
        {
            if (address == null)
            {
                address = new OrderAddressDto
                {
                    Name = name,
                    AddressType = addressType,
                    EntityId = entityId,
                    EntityType = entityType
                };
            }

            await CheckAddressInternal(address);
            address.FormattedAddress = AddressHelper.FormatOrderAddress(address);
            return true;
        }

        /// <summary>
        /// Returns false without a lookup when the text is empty, equals Address1 after trimming,
        /// or any structured field is already set, so existing components are never overwritten.
        /// Returns true without a lookup when the text is just the Name. Otherwise the geocoded
        /// parts replace Address1, City, State, Zip and Country.
        /// </summary>
        private async Task<bool> CheckAddressInternal(OrderAddressDto address)
        {
            if (string.IsNullOrEmpty(address.FormattedAddress))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(address.FormattedAddress) && !string.IsNullOrEmpty(address.Address1) &&
                address.FormattedAddress.Trim() == address.Address1.Trim())
            {
                return false;
            }

            if (!string.IsNullOrEmpty(address.City) || !string.IsNullOrEmpty(address.State) ||
                !string.IsNullOrEmpty(address.Country) || !string.IsNullOrEmpty(address.Zip) ||
                !string.IsNullOrEmpty(address.Address1))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(address.FormattedAddress) && !string.IsNullOrEmpty(address.Name))
            {
                // Line breaks are removed before comparing. A FormattedAddress of "Acme Corp"
                // followed by a carriage return and line feed therefore matches a Name of "Acme
                // Corp" and is not sent for geocoding.
                var formatted = address.FormattedAddress.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
                if (address.Name.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim() == formatted)
                {
                    return true;
                }
            }

            var geoCode = await _geoCodeManager.ParseAddress(address.FormattedAddress);
            if (geoCode == null)
            {
                return false;
            }

            // Address2, Name and FormattedAddress are left as they were; only the five parsed
            // parts are written.
            address.Address1 = geoCode.AddressLine;
            address.Country = geoCode.Country;
            address.City = geoCode.City;
            address.State = geoCode.State;
            address.Zip = geoCode.PostalCode;
            return true;
        }

        /// <summary>
        /// Returns true when rules is null. The checks run in a fixed order and the first unmet
        /// requirement returns false, so the result does not say which field failed;
        /// GetValidationErrorsAddress gives that.
        /// </summary>
        public bool ValidateAddress(AddressValidationSettingsRuleDto rules, OrderAddressDto address, bool hideCustomerNameSetting = false, bool contactCardRequired = false)
        {
            if (rules == null)
            {
                return true;
            }

            if (rules.RequiredShipToAddressName && string.IsNullOrEmpty(address.Name))
            {
                return false;
            }

            // Which field satisfies RequiredShipToLine1 depends on hideCustomerNameSetting:
            // Address2 when it is false, Address1 when it is true.
            if (!hideCustomerNameSetting)
            {
                if (rules.RequiredShipToLine1 && string.IsNullOrEmpty(address.Address2))
                {
                    return false;
                }
            }
            else if (rules.RequiredShipToLine1 && string.IsNullOrEmpty(address.Address1))
            {
                return false;
            }

            if (rules.RequiredShipToCity && string.IsNullOrEmpty(address.City))
            {
                return false;
            }

            if (rules.RequiredShipToState && string.IsNullOrEmpty(address.State))
            {
                return false;
            }

            if (rules.RequiredShipToZip && string.IsNullOrEmpty(address.Zip))
            {
                return false;
            }

            if (rules.RequiredShipToCountry && string.IsNullOrEmpty(address.Country))
            {
                return false;
            }

            if (rules.RequiredShipToPhone && string.IsNullOrEmpty(address.Phone))
            {
                return false;
            }

            // The contact requirement comes from the caller's flag, not from rules.
            if (contactCardRequired && address.ShipContact == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors ValidateAddress condition for condition but keeps going, adding one resource
        /// message per unmet requirement. An empty list corresponds to ValidateAddress returning
        /// true for the same arguments, so a change to either rule set has to be made in both.
        /// </summary>
        public List<string> GetValidationErrorsAddress(AddressValidationSettingsRuleDto rules, OrderAddressDto address, bool hideCustomerNameSetting, bool contactCardIsRequired)
        {
            var errors = new List<string>();
            if (rules == null)
            {
                return errors;
            }

            if (rules.RequiredShipToAddressName && string.IsNullOrEmpty(address.Name))
            {
                errors.Add(Dictionary.AddressNameRequiedErrorMessage);
            }

            if (!hideCustomerNameSetting)
            {
                if (rules.RequiredShipToLine1 && string.IsNullOrEmpty(address.Address2))
                {
                    errors.Add(Dictionary.AddressLine1RequiedErrorMessage);
                }
            }
            else if (rules.RequiredShipToLine1 && string.IsNullOrEmpty(address.Address1))
            {
                errors.Add(Dictionary.AddressLine1RequiedErrorMessage);
            }

            if (rules.RequiredShipToCity && string.IsNullOrEmpty(address.City))
            {
                errors.Add(Dictionary.CityRequiedErrorMessage);
            }

            if (rules.RequiredShipToState && string.IsNullOrEmpty(address.State))
            {
                errors.Add(Dictionary.StateRequiedErrorMessage);
            }

            if (rules.RequiredShipToZip && string.IsNullOrEmpty(address.Zip))
            {
                errors.Add(Dictionary.ZipRequiedErrorMessage);
            }

            if (rules.RequiredShipToCountry && string.IsNullOrEmpty(address.Country))
            {
                errors.Add(Dictionary.CountryRequiedErrorMessage);
            }

            if (rules.RequiredShipToPhone && string.IsNullOrEmpty(address.Phone))
            {
                errors.Add(Dictionary.PhoneRequiedErrorMessage);
            }

            if (contactCardIsRequired && address.ShipContact == null)
            {
                errors.Add(Dictionary.ShipContactRequiedErrorMessage);
            }

            return errors;
        }
    }
}
