/*
 * Holds a customer's full profile as plain settable properties: names, tax, balances, addresses,
 * contacts, email templates, payment, shipping, ecommerce and print options. ToEditModel turns it
 * into a CustomerEditModel. It copies scalars and flags directly. It reduces customer type, group,
 * sales rep and parent customer to their Ids through null-conditional access, so an unset
 * reference becomes a null Id. It passes lists, addresses and templates through as they are.
 * Balances, payment settings, number generation settings, payment term rules, lookup lists and
 * contact data stay only in this view, and the class needs no particular order of calls.
 */
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Customer.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Integrations;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Customer
{
    /// <summary>
    /// Full customer view used for display and as the source of an edit copy.
    /// </summary>
    public class CustomerFullInfo : IdModel, IBaseListItemModel, ICustomerPaymentSettings
    {
        /// <summary>
        /// OpeningBalance is copied into the edit model, whereas CurrentBalance and
        /// SaleOrderBalance below are not.
        /// </summary>
        public decimal OpeningBalance { get; set; }
        public bool IsInactive { get; set; }
        /// <summary>
        /// TaxItemId and TaxCodeId may be null and go to the edit model unchanged, while the
        /// Taxable flag further down is not copied at all.
        /// </summary>
        public long? TaxItemId { get; set; }
        public bool VariableTax { get; set; }
        public long? TaxCodeId { get; set; }

        /// <summary>
        /// Balances appear only in this view and the short view, not in the edit model.
        /// </summary>
        public decimal CurrentBalance { get; set; }
        public decimal SaleOrderBalance { get; set; }
        /// <summary>
        /// ToEditModel copies OnHold but leaves out IgnorePastDue on the next line, so the edit
        /// copy does not reflect that flag.
        /// </summary>
        public bool OnHold { get; set; }
        public bool IgnorePastDue { get; set; }
        public bool IsInternal { get; set; }
        public long? CompanyInfoSettingId { get; set; }
        /// <summary>
        /// Warehouse is handed to the edit model as the same object rather than reduced to an Id,
        /// unlike customer type, group and sales rep.
        /// </summary>
        public WarehouseDto Warehouse { get; set; }
        public CustomerSettingsInPdf UseCustomerMainSettingsInPdf { get; set; }
        /// <summary>
        /// The five email templates move into the edit model as the same instances, and a null
        /// template stays null there.
        /// </summary>
        public EmailTemplateDto EstimateEmailTemplate { get; set; }
        public EmailTemplateDto SaleOrderEmailTemplate { get; set; }
        public EmailTemplateDto ShipOrderEmailTemplate { get; set; }
        public EmailTemplateDto InvoiceEmailTemplate { get; set; }
        public EmailTemplateDto CustomerCreditEmailTemplate { get; set; }

        public string CustomerName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }

        /// <summary>
        /// ToEditModel assigns these addresses and the shipping list without creating new ones, so
        /// a null ShippingAddresses list is still null in the edit model.
        /// </summary>
        public CustomerAddressDto BillingAddress { get; set; }
        public CustomerAddressDto ThirdPartyShippingAddress { get; set; }
        public List<CustomerAddressDto> ShippingAddresses { get; set; }
        public List<CustomerInformationModel> InfoList { get; set; }
        /// <summary>
        /// PaymentSettings is not carried into the edit model by ToEditModel, although this class
        /// exposes it alongside the ICustomerPaymentSettings interface.
        /// </summary>
        public CustomerPaymentSettingModel PaymentSettings { get; set; }

        /// <summary>
        /// CustomerType, CustomerGroup and SalesRepresentative each reach the edit model only as an
        /// Id. For example, a null SalesRepresentative gives a null SalesRepresentativeId, and one
        /// whose Id is 7 gives 7.
        /// </summary>
        public CustomerTypeDto CustomerType { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        /// <summary>
        /// Unlike the primary rep, AltSalesReps goes to the edit model as the whole list, not as
        /// Ids.
        /// </summary>
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        public NameModel CustomerGroup { get; set; }

        /// <summary>
        /// Only its Id goes into the edit model.
        /// </summary>
        public ParentCustomerModel ParentCustomer { get; set; }

        /// <summary>
        /// Hierarchy depth values; ToEditModel does not carry them.
        /// </summary>
        public int NestedLevel { get; set; }
        public int MaxChildLevel { get; set; }

        /// <summary>
        /// The label print flags are copied unchanged, and nothing in this class makes
        /// PrintFromOnLabel or PrintToOnLabel depend on UseLabelPrintSettings.
        /// </summary>
        public bool UseLabelPrintSettings { get; set; }
        public bool PrintFromOnLabel { get; set; }
        public bool PrintToOnLabel { get; set; }
        public bool DoNotPrintExternalPackingSlip { get; set; }
        /// <summary>
        /// CompanySize is nullable, so an unset size reaches the edit model as null instead of a
        /// default enum value.
        /// </summary>
        public CompanySize? CompanySize { get; set; }

        /// <summary>
        /// Builds an edit copy. Lists, addresses, templates and other objects are assigned by
        /// reference, so changes to them through the edit model also show in this instance.
        /// </summary>
        public CustomerEditModel ToEditModel() => new CustomerEditModel
        {
            Id = Id,

            CustomerName = CustomerName,
            FirstName = FirstName,
            MiddleName = MiddleName,
            LastName = LastName,
            JobTitle = JobTitle,
            OpeningBalance = OpeningBalance,
            CompanyName = CompanyName,
            IsInactive = IsInactive,
            TaxCodeId = TaxCodeId,
            TaxItemId = TaxItemId,
            VariableTax = VariableTax,
            OnHold = OnHold,
            ParentCustomerId = ParentCustomer?.Id,
            IsInternal = IsInternal,
            Warehouse = Warehouse,

            CustomerTypeId = CustomerType?.Id,
            CustomerGroupId = CustomerGroup?.Id,
            SalesRepresentativeId = SalesRepresentative?.Id,
            AltSalesReps = AltSalesReps,

            EstimateEmailTemplate = EstimateEmailTemplate,
            SaleOrderEmailTemplate = SaleOrderEmailTemplate,
            ShipOrderEmailTemplate = ShipOrderEmailTemplate,
            InvoiceEmailTemplate = InvoiceEmailTemplate,
            CustomerCreditEmailTemplate = CustomerCreditEmailTemplate,

            InfoList = InfoList,
            BillingAddress = BillingAddress,
            ThirdPartyShippingAddress = ThirdPartyShippingAddress,
            ShippingAddresses = ShippingAddresses,

            UseLabelPrintSettings = UseLabelPrintSettings,
            PrintFromOnLabel = PrintFromOnLabel,
            PrintToOnLabel = PrintToOnLabel,
            DoNotPrintExternalPackingSlip = DoNotPrintExternalPackingSlip,
            CompanySize = CompanySize,
            UseCustomerMainSettingsInPdf = UseCustomerMainSettingsInPdf,
            IsAnonymous = IsAnonymous,
            CompanyInfoSettingId = CompanyInfoSettingId,

            DoNotDisplayOnShippingSchedule = DoNotDisplayOnShippingSchedule,
            EnableCarrierOverride = EnableCarrierOverride,
            CarrierOverrideMode = CarrierOverrideMode,
            DoNotDisplayOnEcommerceShippingSchedule = DoNotDisplayOnEcommerceShippingSchedule,
            DoNotDisplayInReviewInvoices = DoNotDisplayInReviewInvoices,
            SsccSetting = SsccSetting,
            AutoApproveInvoiceAfterShip = AutoApproveInvoiceAfterShip,
            AlwaysTreatedAsChannelOrder = AlwaysTreatedAsChannelOrder,
            OrderingEcommerceChannelId = OrderingEcommerceChannelId,
            ExcludeFromCostHistory = ExcludeFromCostHistory,
            ExcludeFromARAging = ExcludeFromARAging,
            DisplayListingDescriptionOnBol = DisplayListingDescriptionOnBol,
            DoNotSyncInvoicesToQb = DoNotSyncInvoicesToQb,
            MarkupPercent = MarkupPercent,
            CustomerNotes = CustomerNotes,
            CompanyType = CompanyType,
            ExcludeFromReportsAndDashboard = ExcludeFromReportsAndDashboard,
            ViewParentInTheBillToBlock = ViewParentInTheBillToBlock,
            Notes = Notes,
            RequiredCustomerNote = RequiredCustomerNote,
            RequireCustomerPo = RequireCustomerPo,
            RequireCustomerPoForOpenOrders = RequireCustomerPoForOpenOrders
        };

        #region ContactCards

        /// <summary>
        /// Contact, card and ACH lists are not copied by ToEditModel.
        /// </summary>
        public List<CustomerContactCardModel> ContactCards { get; set; }
        public List<CustomerContactGroupModel> ContactGroups { get; set; }
        public List<CustomerCreditCardModel> CreditCards { get; set; }

        /// <summary>
        /// AchAccounts is typed as IList while the other contact collections are List, so any IList
        /// implementation can be assigned here.
        /// </summary>
        public IList<CustomerAchAccountModel> AchAccounts { get; set; }

        public List<CustomerContactCardEmailSettingModel> ContactCardEmailSettings { get; set; }

        #endregion

        #region NumberGenerationSettings

        /// <summary>
        /// Gets or sets a value indicating whether this instance has overriden numbergenerations settings.
        /// </summary>
        /// <value>
        /// <c>true</c> if [override number generation settings]; otherwise, <c>false</c>.
        /// </value>
        public bool OverrideNumberGenerationSettings { get; set; }

        /// <summary>
        /// Gets or sets the number generations settings.
        /// </summary>
        /// <value>
        /// The number generations settings.
        /// </value>
        public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }

        #endregion

        /// <summary>
        /// IsAnonymous is copied into the edit model, while Taxable, Email and IsPayInAdvanceAsRoot
        /// that follow are not.
        /// </summary>
        public bool IsAnonymous { get; set; }
        /// <summary>
        /// Taxable is nullable, giving an unset state besides true and false.
        /// </summary>
        public bool? Taxable { get; set; }
        public string Email { get; set; }
        public bool IsPayInAdvanceAsRoot { get; set; }
        /// <summary>
        /// Notes is handed to the edit model as the same list of order notes, and it is separate
        /// from the free-text CustomerNotes string.
        /// </summary>
        public IList<OrderNoteDto> Notes { get; set; }

        #region Order PO Settings

        public bool RequiredCustomerNote { get; set; }

        /// <summary>
        /// Plain bools, while the edit model uses nullable ones.
        /// </summary>
        public bool RequireCustomerPo { get; set; }
        public bool RequireCustomerPoForOpenOrders { get; set; }

        #endregion

        #region Shipping Schedule

        public bool DoNotDisplayOnShippingSchedule { get; set; }

        /// <summary>
        /// ShippingScheduleSettings is not part of ToEditModel, so DoNotDisplayOnShippingSchedule
        /// is the only value from this region that reaches the edit copy.
        /// </summary>
        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }

        #endregion

        #region Shipping Carrier Override

        /// <summary>
        /// EnableCarrierOverride and CarrierOverrideMode are copied independently, so the mode
        /// keeps its value even while the override is disabled.
        /// </summary>
        public bool EnableCarrierOverride { get; set; }
        public CustomerCarrierOverrideMode CarrierOverrideMode { get; set; }

        #endregion

        #region Ecommerce Shipping Schedule

        public bool DoNotDisplayOnEcommerceShippingSchedule { get; set; }

        #endregion

        public bool DoNotDisplayInReviewInvoices { get; set; }

        #region SsccSetting

        /// <summary>
        /// The SSCC setting object is shared with the edit model by reference, so edits to it there
        /// also show here.
        /// </summary>
        public CustomerSsccSettingDto SsccSetting { get; set; }

        #endregion

        /// <summary>
        /// Nullable, so null passes into the edit model as null rather than false.
        /// </summary>
        public bool? AutoApproveInvoiceAfterShip { get; set; }

        #region Ecommerce

        /// <summary>
        /// Both ecommerce values are copied unchanged, and a null channel Id stays null.
        /// </summary>
        public bool AlwaysTreatedAsChannelOrder { get; set; }
        public long? OrderingEcommerceChannelId { get; set; }

        #endregion
        #region QB

        public bool DoNotSyncInvoicesToQb { get; set; }

        #endregion

        #region COST_OPTIONS

        /// <summary>
        /// ExcludeFromCostHistory, ExcludeFromARAging and DisplayListingDescriptionOnBol are
        /// independent flags, each copied as is.
        /// </summary>
        public bool ExcludeFromCostHistory { get; set; }

        #endregion

        #region AR AGING_OPTIONS

        public bool ExcludeFromARAging { get; set; }

        #endregion

        #region BOL settings

        public bool DisplayListingDescriptionOnBol { get; set; }

        #endregion

        #region OrderPaymentTermRules

        /// <summary>
        /// Gets or sets the order payment term rules.
        /// </summary>
        /// <value>
        /// The order payment term rules.
        /// </value>
        public IList<OrderPaymentTermRuleDto> OrderPaymentTermRules { get; set; }

        #endregion

        /// <summary>
        /// The preferred delivery and payment method lists are not copied by ToEditModel.
        /// </summary>
        public List<NameModel> PreferredDeliveryMethods { get; set; }
        public List<NameModel> PreferredPaymentMethods { get; set; }
        /// <summary>
        /// Lookup lists for choosing values, separate from the customer's chosen settings.
        /// </summary>
        public List<NameModel> PriceLevels { get; set; }

        /// <summary>
        /// This list is distinct from CustomerGroup above: only CustomerGroup's Id reaches the edit
        /// model, and this list is not copied.
        /// </summary>
        public List<NameModel> CustomerGroups { get; set; }

        /// <summary>
        /// Nullable, so a missing markup is copied as null rather than as zero.
        /// </summary>
        public decimal? MarkupPercent { get; set; }

        /// <summary>
        /// CustomerNotes and CompanyType are copied unchanged into the edit model.
        /// </summary>
        public string CustomerNotes { get; set; }
        public CompanyType CompanyType { get; set; }

        /// <summary>
        /// Copied unchanged with the other exclusion flags.
        /// </summary>
        public bool ExcludeFromReportsAndDashboard { get; set; }

        public bool ViewParentInTheBillToBlock { get; set; }
    }
}
