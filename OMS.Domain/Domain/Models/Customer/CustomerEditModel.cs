/*
 * Holds the editable state of one customer as a flat set of properties: identity and name parts,
 * sales-rep links, tax, hold and internal flags, addresses, per-document email templates, label
 * and PDF print options, notes, and shipping, invoicing and reporting switches. It has no logic
 * beyond ToString, so any rule between fields, such as which address serves for billing, is left
 * to the code that fills or reads it. Several properties are nullable so that an unset value can
 * be told apart from a chosen one.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Integrations;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Domain.Models.Customer
{
    public class CustomerEditModel : IdModel, IAltSalesRepRelation
    {
        public string CustomerName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// JobTitle and the three ids after it are virtual, so a derived class can override them;
        /// the other properties here cannot be overridden.
        /// </summary>
        public virtual string JobTitle { get; set; }
        public virtual long? CustomerTypeId { get; set; }
        public virtual long? CustomerGroupId { get; set; }
        public virtual long? SalesRepresentativeId { get; set; }
        /// <summary>
        /// Extra sales representatives beside SalesRepresentativeId.
        /// </summary>
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        public bool IsInactive { get; set; }

        /// <summary>
        /// Plain decimal, so an unset opening balance reads as zero.
        /// </summary>
        public decimal OpeningBalance { get; set; }

        public long? TaxCodeId { get; set; }
        public long? TaxItemId { get; set; }
        public bool VariableTax { get; set; }

        public long? ParentCustomerId { get; set; }

        public long? CompanyInfoSettingId { get; set; }

        public bool OnHold { get; set; }
        public bool IsInternal { get; set; }
        public WarehouseDto Warehouse { get; set; }

        /// <summary>
        /// This list and the other lists here have no initializer and stay null until set, so
        /// readers should check before iterating.
        /// </summary>
        public List<CustomerInformationModel> InfoList { get; set; }
        public List<CustomerAddressDto> AddressList { get; set; }

        public CustomerAddressDto BillingAddress { get; set; }
        public CustomerAddressDto ThirdPartyShippingAddress { get; set; }
        public List<CustomerAddressDto> ShippingAddresses { get; set; }

        public EmailTemplateDto EstimateEmailTemplate { get; set; }
        public EmailTemplateDto SaleOrderEmailTemplate { get; set; }
        public EmailTemplateDto ShipOrderEmailTemplate { get; set; }
        public EmailTemplateDto InvoiceEmailTemplate { get; set; }
        public EmailTemplateDto CustomerCreditEmailTemplate { get; set; }
        public bool UseLabelPrintSettings { get; set; }
        public bool PrintFromOnLabel { get; set; }
        public bool PrintToOnLabel { get; set; }
        public bool DoNotPrintExternalPackingSlip { get; set; }
        /// <summary>
        /// Nullable enum, while non-nullable enums here, such as CarrierOverrideMode, fall back to
        /// their zero member when unset.
        /// </summary>
        public CompanySize? CompanySize { get; set; }
        public CustomerSettingsInPdf UseCustomerMainSettingsInPdf { get; set; }

        public bool IsAnonymous { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }

        public bool RequiredCustomerNote { get; set; }
        /// <summary>
        /// Nullable flags: null leaves the choice unset, which is distinct from an explicit false.
        /// </summary>
        public bool? RequireCustomerPo { get; set; }
        public bool? RequireCustomerPoForOpenOrders { get; set; }

        public bool DoNotDisplayOnShippingSchedule { get; set; }
        public bool EnableCarrierOverride { get; set; }
        public CustomerCarrierOverrideMode CarrierOverrideMode { get; set; }
        public bool DoNotDisplayOnEcommerceShippingSchedule { get; set; }
        public bool DoNotDisplayInReviewInvoices { get; set; }
        public CustomerSsccSettingDto SsccSetting { get; set; }
        public bool? AutoApproveInvoiceAfterShip { get; set; }
        public bool AlwaysTreatedAsChannelOrder { get; set; }
        public long? OrderingEcommerceChannelId { get; set; }
        public bool ExcludeFromCostHistory { get; set; }
        public bool ExcludeFromARAging { get; set; }
        public bool DisplayListingDescriptionOnBol { get; set; }
        public bool ExcludeFromReportsAndDashboard { get; set; }
        public bool ViewParentInTheBillToBlock { get; set; }
        public bool DoNotSyncInvoicesToQb { get; set; }
        /// <summary>
        /// Null means no markup was given, which differs from zero.
        /// </summary>
        public decimal? MarkupPercent { get; set; }
        public string CustomerNotes { get; set; }
        public CompanyType CompanyType { get; set; }

        /// <summary>
        /// Uses the customer name as display text, so an unset name yields null.
        /// </summary>
        public override string ToString() => CustomerName;
    }
}
