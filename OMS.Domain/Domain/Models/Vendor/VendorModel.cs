/*
 * Holds a vendor's full record as a flat set of settable properties. It covers names and contact
 * details, billing and shipping address parts with ready-made display strings, and payment, credit
 * and balance figures. It also holds email templates, number-generation overrides, rate margins
 * and a set of behaviour flags. Nothing here computes or checks values, and the display strings
 * and balances are stored as given rather than rebuilt from their parts.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Vendor
{
	public class VendorModel : IdModel, IBaseListItemModel
	{
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		/// <summary>
		/// All CC addresses sit in one string; nothing here splits or checks it.
		/// </summary>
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
		/// <summary>
		/// The billing zone is kept both as a bare id and as a NameDto; nothing here keeps the two
		/// in step.
		/// </summary>
		public long? BillingAddressZoneId { get; set; }
		public NameDto BillingAddressZone { get; set; }
		/// <summary>
		/// A stored display string; changing the billing parts above does not update it.
		/// </summary>
		public string DisplayBillingAddress { get; set; }
		public string ShippingAddressCountry { get; set; }
		public string ShippingAddressState { get; set; }
		public string ShippingAddressCity { get; set; }
		public string ShippingAddressStreet { get; set; }
		public string ShippingAddressStreet2 { get; set; }
		public string ShippingAddressStreet3 { get; set; }
		public string ShippingAddressZip { get; set; }
		public string ShippingAddressNote { get; set; }
		/// <summary>
		/// Stored as given, like DisplayBillingAddress; the shipping parts above do not rebuild it.
		/// </summary>
		public string DisplayShippingAddress { get; set; }
		/// <summary>
		/// Only a flag: the shipping fields are not copied from billing here, so both sets may hold
		/// different values while it is true.
		/// </summary>
		public bool UseBillingAddressAsShippingAddress { get; set; }
		public PaymentTermDto PaymentTerm { get; set; }
		public NameDto VendorType { get; set; }
		public VendorSettingsInPdf UseVendorMainSettingsInPdf { get; set; }
		public AcknowledgementType AcknowledgementType { get; set; }
		public long? CompanyInfoSettingId { get; set; }
		public long? PaymentTermsTypeId { get; set; }
		public string Notes { get; set; }
		/// <summary>
		/// Balance and AvailableCredit are non-nullable and read 0 until set, while OpeningBalance
		/// and ItemDiscountDefault are nullable, so null can mark them as unset.
		/// </summary>
		public decimal Balance { get; set; }
		public decimal? OpeningBalance { get; set; }
		public decimal AvailableCredit { get; set; }
		public decimal? ItemDiscountDefault { get; set; }
		public bool Consignment { get; set; }
		public IList<VendorRateMarginModel> RateMargins { get; set; }
		public EmailTemplateDto PurchaseOrderEmailTemplate { get; set; }
		public EmailTemplateDto QuoteRateTemplate { get; set; }
		public EmailTemplateDto AvailableOrderTemplate { get; set; }
		/// <summary>
		/// Switch that goes with NumberGenerationSettings below; the list is kept whatever the
		/// flag's value.
		/// </summary>
		public bool OverrideNumberGenerationSettings { get; set; }
		public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }
		public bool IsInactive { get; set; }
		public bool IsInternal { get; set; }
		public WarehouseDto Warehouse { get; set; }
		public bool DisplayCustomerNameOnPurchaseOrderNote { get; set; }
		public bool ExcludeFromCostHistory { get; set; }
		public bool FreightVendor { get; set; }
		public bool CashPayoutVendor { get; set; }
		public NameDto SystemToSystemWarehouse { get; set; }
		public string FulfillmentColorValue { get; set; }

		/// <summary>
		/// Shows DisplayName, which gives null when it is not set.
		/// </summary>
		public override string ToString() => DisplayName;
	}
}
