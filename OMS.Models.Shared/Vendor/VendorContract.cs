/*
 * Full vendor record: name and contact details, billing and shipping addresses, payment term and
 * template ids, warehouse and consignment flags, number generation settings, rate margins, contact
 * cards and item links. Every collection is null until assigned, and non-nullable fields such as
 * OpeningBalance and the boolean flags start at 0 or false.
 */
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Shared.Common.Enums.Vendor;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Vendor
{
    public class VendorContract : IdModel
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CCEmails { get; set; }
        public string WorkPhone { get; set; }
        public string MobilePhone { get; set; }
        public string Website { get; set; }
        public string DisplayName { get; set; }
        public string VendorCode { get; set; }
        public string CompanyName { get; set; }
        public string AccountNumber { get; set; }
        public string BillingAddressCountry { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressStreet { get; set; }
        public string BillingAddressStreet2 { get; set; }
        public string BillingAddressStreet3 { get; set; }
        public string BillingAddressZip { get; set; }
        public string BillingAddressNote { get; set; }
        public long? BillingAddressZoneId { get; set; }
        public string ShippingAddressCountry { get; set; }
        public string ShippingAddressState { get; set; }
        public string ShippingAddressCity { get; set; }
        public string ShippingAddressStreet { get; set; }
        public string ShippingAddressStreet2 { get; set; }
        public string ShippingAddressStreet3 { get; set; }
        public string ShippingAddressZip { get; set; }
        public string ShippingAddressNote { get; set; }
        /// <summary>
        /// Flag only; the shipping address fields are held separately and are not copied or cleared
        /// by this class.
        /// </summary>
        public bool UseBillingAddressAsShippingAddress { get; set; }
        public long? PaymentTermId { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Non-nullable, so an unset balance reads as 0 rather than null.
        /// </summary>
        public decimal OpeningBalance { get; set; }
        public long? PurchaseOrderTemplateId { get; set; }
        public long? VendorTypeId { get; set; }
        public VendorSettingsInPdf UseVendorMainSettingsInPdf { get; set; }
        public long? QuoteRateTemplateId { get; set; }
        public long? AvailableOrderTemplateId { get; set; }
        public bool Consignment { get; set; }
        /// <summary>
        /// Both the Warehouse name object and WarehouseId are serialized here, with no JsonIgnore
        /// on the id, so the two can disagree if only one is set.
        /// </summary>
        public NameDto Warehouse { get; set; }
        public bool IsInternal { get; set; }
        public long? WarehouseId { get; set; }
        public long? CompanyInfoSettingId { get; set; }
        public bool CashPayoutVendor { get; set; }
        public bool DisplayCustomerNameOnPurchaseOrderNote { get; set; }
        /// <summary>
        /// No default is given, so a new contract holds the enum's zero value.
        /// </summary>
        public AcknowledgementType AcknowledgementType { get; set; }
        public string FulfillmentColorValue { get; set; }
        public IList<VendorRateMargin> RateMargins { get; set; }
        public IList<VendorContactCardDto> ContactCards { get; set; }
        public IList<VendorContactGroupDto> ContactGroups { get; set; }
        public IList<VendorContactCardEmailSettingDto> ContactCardEmailSettings { get; set; }
        public LinkVendorToItemsModel VendorToItemsModel { get; set; }
        /// <summary>
        /// The flag and the NumberGenerationSettings list are independent properties; the list is
        /// kept whatever the flag holds.
        /// </summary>
        public bool OverrideNumberGenerationSettings { get; set; }
        public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }
        public bool IsInactive { get; set; }
        
        public bool ExcludeFromCostHistory { get; set; }
        public bool FreightVendor { get; set; }
        /// <summary>
        /// A second warehouse reference, held only as a name object with no separate id property.
        /// </summary>
        public NameDto SystemToSystemWarehouse { get; set; }
    }
}
