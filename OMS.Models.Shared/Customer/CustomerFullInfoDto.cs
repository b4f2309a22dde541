/*
 * Carries one customer's full state for reading. It holds flat scalar settings and flags,
 * id/object pairs such as the warehouse or sales rep id with its resolved DTO, lists of addresses,
 * contacts, payment means and rules, and one email template per document kind. The type has no
 * logic and every member is an auto-property, so all lists and object references start as null and
 * each consumer must treat null as not loaded or none. Value-type flags and enums fall back to
 * false or their zero value when a mapper leaves them unset.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Pricing;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Customer.Integrations;
using OMS.Models.Shared.Dictionaries.Zones;

using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// Read model for a customer. It carries resolved related objects such as the type, sales rep,
    /// templates and parent, along with balances and the hierarchy depth.
    /// </summary>
    public class CustomerFullInfoDto : BaseDto, ITargetNotes, IAltSalesRepRelation
    {
        /// <summary>
        /// OpeningBalance, CurrentBalance and SaleOrderBalance are three independent decimals;
        /// nothing in this type derives one from another, so whichever code fills them must keep
        /// them consistent.
        /// </summary>
        public decimal OpeningBalance { get; set; }
        
      
        public bool IsInactive { get; set; }

        public long? TaxItemId { get; set; }

        public long? TaxCodeId { get; set; }

        public bool VariableTax { get; set; }


        public decimal CurrentBalance { get; set; }

        public decimal SaleOrderBalance { get; set; }

        public bool OnHold { get; set; }

        public bool IsInternal { get; set; }

        /// <summary>
        /// WarehouseId and Warehouse are set separately, so the id can hold a value while the
        /// object is still null; this type does not check that the two agree.
        /// </summary>
        public long? WarehouseId { get; set; }

        public WarehouseDto Warehouse { get; set; }
        /// <summary>
        /// CustomerName and the name parts are separate strings; none of them is composed from the
        /// others here.
        /// </summary>
        public string CustomerName { get; set; }
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }
        public string JobTitle { get; set; }

        public string CompanyName { get; set; }

        public IList<CustomerAddressDto> ShippingAddresses { get; set; }

        public IList<CustomerInfoDto> InfoList { get; set; }

        public CustomerPaymentSettingDto PaymentSettings { get; set; }

        public CustomerTypeDto CustomerType { get; set; }

        /// <summary>
        /// Same id/object split as the warehouse: SalesRepresentative may be null even when this id
        /// has a value.
        /// </summary>
        public long? SalesRepresentativeId { get; set; }
        
        public SalesRepresentativeDto SalesRepresentative { get; set; }

        /// <summary>
        /// Declared as a List rather than the IList used by the other collections, and null until
        /// assigned.
        /// </summary>
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        
        public long? CustomerGroupId { get; set; }

        /// <summary>
        /// ParentCustomer holds the details of the customer this id refers to.
        /// </summary>
        public long? ParentId { get; set; }

        /// <summary>
        /// MaxChildLevel and NestedLevel are depth counts in the parent/child hierarchy.
        /// </summary>
        public int MaxChildLevel { get; set; }

        public ParentCustomerDto ParentCustomer { get; set; }

        public int NestedLevel { get; set; }
        /// <summary>
        /// These label and packing-slip flags are plain booleans; this type does not make the other
        /// three depend on UseLabelPrintSettings.
        /// </summary>
        public bool UseLabelPrintSettings { get; set; }
        public bool PrintFromOnLabel { get; set; }
        public bool PrintToOnLabel { get; set; }
        public bool DoNotPrintExternalPackingSlip { get; set; }

        /// <summary>
        /// Nullable, so null means no size was recorded, unlike CompanyType, which falls back to
        /// its zero enum value when unset.
        /// </summary>
        public CompanySize? CompanySize { get; set; }

        public IList<NameDto> PreferredDeliveryMethods { get; set; }

        public IList<NameDto> PreferredPaymentMethods { get; set; }

        public IList<NameDto> PriceLevels { get; set; }
        public IList<NameDto> CustomerGroups { get; set; }

        public IList<CustomerContactCardDto> ContactCards { get; set; }
        public IList<NameDto> ContactGroups { get; set; }
        public IList<CustomerContactCardEmailSettingDto> ContactCardEmailSettings { get; set; }

        public IList<CustomerCreditCardDto> CreditCards { get; set; }

        public IList<CustomerAchAccountModel> AchAccounts { get; set; }
        
        public long? CompanyInfoSettingId { get; set; }
        
        public EmailTemplateDto EstimateTemplate { get; set; }
        
        public EmailTemplateDto SaleOrderEmailTemplate { get; set; }
        
        public EmailTemplateDto ShipOrderEmailTemplate { get; set; }
        
        public EmailTemplateDto InvoiceEmailTemplate { get; set; }
        
        public EmailTemplateDto CustomerCreditEmailTemplate { get; set; }
        public CustomerSettingsInPdf UseCustomerMainSettingsInPdf { get; set; }
        /// <summary>
        /// The flag and the list are independent properties that readers must check together, since
        /// the list can hold entries while the flag is false.
        /// </summary>
        public bool OverrideNumberGenerationSettings { get; set; }
        public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }

        public bool IsAnonymous { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public bool RequiredCustomerNote { get; set; }

        /// <summary>
        /// Non-nullable here, while the edit model allows null.
        /// </summary>
        public bool RequireCustomerPo { get; set; }

        /// <summary>
        /// Nothing here links this flag, RequireCustomerPo and the effective date below; a null
        /// date means no date was set.
        /// </summary>
        public bool RequireCustomerPoForOpenOrders { get; set; }
        /// <summary>
        /// RequireCustomerPoEffectiveDate exists only on this type.
        /// </summary>
        public DateTime? RequireCustomerPoEffectiveDate { get; set; }

        /// <summary>
        /// CarrierOverrideMode always holds some value, even when EnableCarrierOverride is false,
        /// because an enum property cannot be empty.
        /// </summary>
        public bool EnableCarrierOverride { get; set; }
        public CustomerCarrierOverrideMode CarrierOverrideMode { get; set; }
 
        public bool DoNotDisplayOnShippingSchedule { get; set; }
     
        public bool DoNotDisplayOnEcommerceShippingSchedule { get; set; }

        public bool DoNotDisplayInReviewInvoices { get; set; }

        public CustomerSsccSettingDto SsccSetting { get; set; }

        public IList<OrderPaymentTermRuleDto> OrderPaymentTermRules { get; set; }

        /// <summary>
        /// Null is a separate state from false, so callers must not read a missing value as false.
        /// </summary>
        public bool? AutoApproveInvoiceAfterShip { get; set; }

        public bool AlwaysTreatedAsChannelOrder { get; set; }

        public long? OrderingEcommerceChannelId { get; set; }

        public bool ExcludeFromCostHistory { get; set; }

        public bool ExcludeFromARAging { get; set; }

        public bool DisplayListingDescriptionOnBol { get; set; }

        public bool DoNotSyncInvoicesToQb { get; set; }

        /// <summary>
        /// Null means no markup was given, which differs from a markup of 0.
        /// </summary>
        public decimal? MarkupPercent { get; set; }

        public string CustomerNotes { get; set; }

        public bool ExcludeFromReportsAndDashboard { get; set; }

        public bool ViewParentInTheBillToBlock { get; set; }

        public CompanyType CompanyType { get; set; }

        /// <summary>
        /// A display label that sits beside the UseCustomerMainSettingsInPdf enum value.
        /// </summary>
        public string UseCustomerMainSettingsInPdfLabel { get; set; }
        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }

        /// <summary>
        /// The customer's own ID shown to users.
        /// </summary>
        public string CustomerNumber { get; set; }

        /// <summary>
        /// Ship-to zone chosen for the customer, null when none.
        /// </summary>
        public NameDto ShipToZone { get; set; }

        /// <summary>
        /// True when the customer uses its parent's payment settings.
        /// </summary>
        public bool ShareParentCustomerPaymentSettings { get; set; }
        
    }
}
