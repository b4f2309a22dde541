/*
 * Carries the full editable state of one customer: name parts, classification and sales rep ids,
 * tax, document templates, contact entries and addresses, label printing, number generation,
 * notes, PO rules, carrier override and flags for schedules, reports, costing and syncing. It has
 * no constructor, so none of its lists (AltSalesReps, InfoList, AddressList,
 * NumberGenerationSettings, Notes) are created here. Each of them stays null until a caller
 * assigns it. ToString returns CustomerName, so the object displays as that value, or as null when
 * the name is unset.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Models.Shared.Settings;
using System.Collections.Generic;

using OMS.Models.Shared.Customer.Integrations;

using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Warehouse;

namespace OMS.Models.Shared.Customer
{
    public class CustomerEditDto : BaseDto, ITargetNotes, IAltSalesRepRelation
    {
        public string CustomerName { get; set; }
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string CompanyName { get; set; }

        /// <summary>
        /// These four properties are virtual, so a derived class can override how they are stored
        /// or read; the other properties cannot be overridden.
        /// </summary>
        public virtual string JobTitle { get; set; }

        public virtual long? CustomerTypeId { get; set; }
        
        public virtual long? SalesRepresentativeId { get; set; }

        public List<SalesRepresentativeDto> AltSalesReps { get; set; }

        public virtual long? CustomerGroupId { get; set; }

        /// <summary>
        /// Nullable, so a customer with no parent set holds no value here rather than an id.
        /// </summary>
        public long? ParentCustomerId { get; set; }

        public bool IsInactive { get; set; }

        public decimal OpeningBalance { get; set; }

        public long? TaxItemId { get; set; }

        public long? TaxCodeId { get; set; }

        public bool VariableTax { get; set; }

        public bool OnHold { get; set; }
        
        public long? EstimateTemplateId { get; set; }
        
        public long? SaleOrderTemplateId { get; set; }
        
        public long? ShipOrderTemplateId { get; set; }
        
        public long? InvoiceTemplateId { get; set; }
        
        public long? CustomerCreditTemplateId { get; set; }
        public long? CompanyInfoSettingId { get; set; }

        /// <summary>
        /// Each CustomerInfoDto entry carries its own type and value, so several entries of the
        /// same kind can sit in this list.
        /// </summary>
        public IList<CustomerInfoDto> InfoList { get; set; }
        public IList<CustomerAddressDto> AddressList { get; set; }

        public bool UseLabelPrintSettings { get; set; }
        public bool PrintFromOnLabel { get; set; }

        public bool PrintToOnLabel { get; set; }
        public bool DoNotPrintExternalPackingSlip { get; set; }

        /// <summary>
        /// Nullable enum, so an unset size is distinct from any named CompanySize value.
        /// </summary>
        public CompanySize? CompanySize { get; set; }

        public bool IsInternal { get; set; }
        
        public WarehouseDto Warehouse { get; set; }

        public CustomerSettingsInPdf UseCustomerMainSettingsInPdf { get; set; }
        
        public bool OverrideNumberGenerationSettings { get; set; }
        public IList<NumberGenerationSettingDto> NumberGenerationSettings { get; set; }

        public bool IsAnonymous { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }
        
        public bool RequiredCustomerNote { get; set; }

        /// <summary>
        /// Both PO flags are nullable bools, so each can be true, false or hold no value, and code
        /// reading them must handle the third state.
        /// </summary>
        public bool? RequireCustomerPo { get; set; }

        public bool? RequireCustomerPoForOpenOrders { get; set; }

        public bool EnableCarrierOverride { get; set; }
        public CustomerCarrierOverrideMode CarrierOverrideMode { get; set; }

        public bool DoNotDisplayOnShippingSchedule { get; set; }

        public bool DoNotDisplayOnEcommerceShippingSchedule { get; set; }

        public bool DoNotDisplayInReviewInvoices { get; set; }

        public CustomerSsccSettingDto SsccSetting { get; set; }

        /// <summary>
        /// Like the PO flags, this is a nullable bool, so an unset value is distinct from false.
        /// </summary>
        public bool? AutoApproveInvoiceAfterShip { get; set; }

        public bool AlwaysTreatedAsChannelOrder { get; set; }

        public long? OrderingEcommerceChannelId { get; set; }

        public bool ExcludeFromCostHistory { get; set; }

        public bool ExcludeFromARAging { get; set; }

        public bool DisplayListingDescriptionOnBol { get; set; }

        public bool DoNotSyncInvoicesToQb { get; set; }

        public decimal? MarkupPercent { get; set; }

        public string CustomerNotes { get; set; }

        public bool ExcludeFromReportsAndDashboard { get; set; }

        public bool ViewParentInTheBillToBlock { get; set; }

        public CompanyType CompanyType { get; set; }

        public override string ToString()
        {
            return CustomerName;
        }
    }
}
