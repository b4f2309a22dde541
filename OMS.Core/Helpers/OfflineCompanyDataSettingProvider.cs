/*
 * Works out which company identity to print on a document and copies it onto an ICompanyData row.
 * That identity covers the name, contact details, headquarters address and warehouse address.
 * FillCustomerCompanyData calls LoadForCustomer, which uses a CompanyInfoSettingDto found through
 * the sales representative or the customer by LoadInfo, or otherwise builds one from the general
 * company settings. Warehouse data then fills gaps: Map only supplies a missing phone or website,
 * while MapWarehouseAddress replaces the billing address on the fallback object. The chosen values
 * are formatted into two address strings and, when the settings ask for it, upper-cased.
 */
using OMS.Models;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using System.Linq;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;

namespace OMS.Core.Helpers
{
    public class OfflineCompanyDataSettingProvider
    {
        public void FillCustomerCompanyData(
            ICompanyData row,
            CustomerShortDto customer,
            SalesRepresentativeDto salesRepresentative,
            bool forSalesReceipt = false,
            WarehouseDto warehouse = null,
            bool skipShippingAddressCountry = false,
            BusinessObjectType? businessObjectType = null,
            CompanySettingsDto companySettings = null)
        {
            // Every row field below is read from this single resolved settings object, so the
            // choice made by LoadForCustomer decides all of them at once.
            var companyInfoSetting = LoadForCustomer(customer, salesRepresentative, companySettings, businessObjectType, forSalesReceipt, warehouse);

            row.CompanyEmail = companyInfoSetting.Email;
            row.CompanyFax = companyInfoSetting.Fax;
            row.CompanyPhone = companyInfoSetting.Phone;
            row.CompanyName = companyInfoSetting.CompanyName;
            row.CompanySlogan = companyInfoSetting.Slogan;
            row.CompanyWebsite = companyInfoSetting.Website;
            // The billing parts of the setting become the headquarters line and the shipping parts
            // become the warehouse line, each joined by AddressHelper.FormatAddress.
            row.CompanyHeadquatersAddress = AddressHelper.FormatAddress(
                companyInfoSetting.BillingAddress,
                companyInfoSetting.BillingAddressCity,
                companyInfoSetting.BillingAddressState,
                companyInfoSetting.BillingAddressZipCode,
                companyInfoSetting.BillingAddressCountry
                );

            // With skipShippingAddressCountry set, the country is passed as null, so the warehouse
            // line is built without a country part.
            row.CompanyWharehouseAddress = AddressHelper.FormatAddress(
                companyInfoSetting.ShippingAddress,
                companyInfoSetting.ShippingAddressCity,
                companyInfoSetting.ShippingAddressState,
                companyInfoSetting.ShippingAddressZipCode,
                skipShippingAddressCountry ? null : companyInfoSetting.ShippingAddressCountry
                );

            // Upper-casing runs last so that it acts on the already formatted address strings
            // rather than on the raw setting fields.
            TryGetUpperCaseAddress(row, companySettings.ShowAddressCapsOnPDF);
        }

        /// <summary>
        /// Returns the per-representative or per-customer company info when one is found and not
        /// switched off for the document type. Otherwise it returns a new object built from the
        /// general company settings, with the warehouse billing address laid over it.
        /// </summary>
        public CompanyInfoSettingDto LoadForCustomer(
            CustomerShortDto customer,
            SalesRepresentativeDto salesRepresentative,
            CompanySettingsDto companySettings,
            BusinessObjectType? businessObjectType,
            bool forSalesReceipt = false,
            WarehouseDto warehouse = null
        )
        {
            var companyInfoSettingDto = LoadInfo(customer, salesRepresentative, companySettings);

            // Only an explicit false in the flag that matches the document type rejects the found
            // setting. Example: businessObjectType Invoice with UseInInvoicePdf false falls
            // through to the fallback below. A null businessObjectType, or any type other than
            // these three, keeps the setting whatever its flags say.
            if (companyInfoSettingDto != null && !(businessObjectType == BusinessObjectType.Invoice && companyInfoSettingDto?.UseInInvoicePdf == false ||
                    businessObjectType == BusinessObjectType.ShipOrder && companyInfoSettingDto?.UseInPackingSlipPdf == false ||
                    businessObjectType == BusinessObjectType.CustomerCredit && companyInfoSettingDto?.UseInCustomerCreditPdf == false))
            {
                return Map(companyInfoSettingDto, warehouse);
            }

            // For sales receipts the phone and website come from the warehouse instead of the
            // company, and they are null when no warehouse is passed.
            return MapWarehouseAddress(new CompanyInfoSettingDto
            {
                CompanyName = companySettings.CompanyName,
                Email = companySettings.Email,
                Slogan = companySettings.Slogan,
                Phone = forSalesReceipt ? warehouse?.Phone : companySettings.Phone,
                Fax = companySettings.Fax,
                Website = forSalesReceipt ? warehouse?.Website : companySettings.Website,
                ShippingAddress = companySettings.ShippingAddress,
                ShippingAddressCity = companySettings.ShippingAddressCity,
                ShippingAddressCountry = companySettings.ShippingAddressCountry,
                ShippingAddressState = companySettings.ShippingAddressState,
                ShippingAddressZipCode = companySettings.ShippingAddressZipCode,
                BillingAddress = companySettings.BillingAddress,
                BillingAddressCity = companySettings.BillingAddressCity,
                BillingAddressCountry = companySettings.BillingAddressCountry,
                BillingAddressState = companySettings.BillingAddressState,
                BillingAddressZipCode = companySettings.BillingAddressZipCode,
                TermsAndConditions = companySettings.SalesTermsAndConditionsTemplate,
            }, warehouse);
        }

        /// <summary>
        /// The sales representative's setting takes precedence over the customer's. If the
        /// representative names an id that is not in CompanyInfoSettings, null is returned without
        /// trying the customer's id, so the caller falls back to the general settings.
        /// </summary>
        private CompanyInfoSettingDto LoadInfo(CustomerShortDto customer, SalesRepresentativeDto salesRepresentative,
            CompanySettingsDto companySettings)
        {
            if (salesRepresentative?.CompanyInfoSettingId != null)
            {
                return companySettings.CompanyInfoSettings?.FirstOrDefault(x => x.Id == salesRepresentative.CompanyInfoSettingId);
            }

            if (customer?.AdditionalInfo?.CompanyInfoSettingId != null)
            {
                return companySettings.CompanyInfoSettings?.FirstOrDefault(x => x.Id == customer.AdditionalInfo.CompanyInfoSettingId);
            }

            return null;
        }

        /// <summary>
        /// Fills only an empty phone or website from the warehouse; the address fields of the found
        /// setting are kept. It writes into the same object held in
        /// CompanySettingsDto.CompanyInfoSettings, so the filled values are visible there as well.
        /// </summary>
        private CompanyInfoSettingDto Map(CompanyInfoSettingDto info, WarehouseDto warehouse)
        {
            if (warehouse == null)
            {
                return info;
            }

            if (string.IsNullOrEmpty(info.Phone))
            {
                info.Phone = warehouse.Phone;
            }

            if (string.IsNullOrEmpty(info.Website))
            {
                info.Website = warehouse.Website;
            }

            return info;
        }

        private CompanyInfoSettingDto MapWarehouseAddress(CompanyInfoSettingDto info, WarehouseDto warehouse)
        {
            if (warehouse == null)
            {
                return info;
            }

            // Only the billing address is replaced. On the fallback, the headquarters line
            // therefore shows the warehouse address, while the warehouse line keeps the company's
            // shipping address.
            info.BillingAddress = warehouse.BillingAddress;
            info.BillingAddressCity = warehouse.BillingAddressCity;
            info.BillingAddressCountry = warehouse.BillingAddressCountry;
            info.BillingAddressState = warehouse.BillingAddressState;
            info.BillingAddressZipCode = warehouse.BillingAddressZipCode;

            return info;
        }

        /// <summary>
        /// Upper-cases the two address lines, the company name and the phone; email, fax, slogan
        /// and website are left unchanged.
        /// </summary>
        private void TryGetUpperCaseAddress(ICompanyData row, bool showAddressCapsOnPDF)
        {
            if (showAddressCapsOnPDF)
            {
                row.CompanyHeadquatersAddress = row.CompanyHeadquatersAddress?.ToUpper();
                row.CompanyWharehouseAddress = row.CompanyWharehouseAddress?.ToUpper();
                row.CompanyName = row.CompanyName?.ToUpper();
                row.CompanyWharehouseAddress = row.CompanyWharehouseAddress?.ToUpper();
                row.CompanyHeadquatersAddress = row.CompanyHeadquatersAddress?.ToUpper();
                row.CompanyPhone = row.CompanyPhone?.ToUpper();
            }
        }
    }
}
