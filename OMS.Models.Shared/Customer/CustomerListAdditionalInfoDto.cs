/*
 * Carries extra per-customer details shown next to a customer list entry: payment term, pricing,
 * tax, warehouse, sales reps, addresses, shipping schedule and order flags. It holds data only.
 * Its one computed member is IsTaxable, which reads TaxCode, so setting TaxCode alone changes it.
 * CustomerShortDto carries it as AdditionalInfo.
 */
using System.Collections.Generic;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Customer.SpecialOrder;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Warehouse;

namespace OMS.Models.Shared.Customer
{
    public class CustomerListAdditionalInfoDto : BaseDto, IAltSalesRepRelation
    {
        public PaymentTermDto PaymentTerm { get; set; }
        public long? PaymentTermId { get; set; }
        public string PaymentTermsType { get; set; }
        public bool ChargeCC { get; set; }
        public PriceLevelType PriceLevelType { get; set; }
        public decimal? DiscountPercent { get; set; }
        public bool Consignment { get; set; }
        public string Email { get; set; }
        public bool HasSaleOrderContactCards { get; set; }
        /// <summary>
        /// DefaultShippingAddress holds a formatted address, and DefaultShippingAddressModel holds
        /// a CustomerAddressDto. Nothing here keeps the two in step, so code that changes one must
        /// set the other itself.
        /// </summary>
        public FormattedAddressDto DefaultShippingAddress { get; set; }
        public TaxItemDto TaxItem { get; set; }
        public TaxCodeDto TaxCode { get; set; }
        public WarehouseDto Warehouse { get; set; }
        public bool VariableTax { get; set; }
        /// <summary>
        /// Worked out on each read, not stored. It is true only when TaxCode is set and its Type is
        /// Taxable. A null TaxCode gives false instead of throwing, and a code of any other type
        /// also gives false.
        /// </summary>
        public bool IsTaxable => TaxCode != null && TaxCode.Type == TaxCodeType.Taxable;
        public bool OnHold { get; set; }
        public bool DoNotSyncDocumentsToQb { get; set; }
        public bool RequireCustomerPo { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        public CustomerAddressDto DefaultShippingAddressModel { get; set; }
        public NameDto Zone { get; set; }
        public CustomerAddress BillingAddress { get; set; }
        public string CustomerTaxId { get; set; }
        public long? CompanyInfoSettingId { get; set; }
        public decimal? CreditLimit { get; set; }
        public CustomerSpecialOrderCounters OpenSpecialOrdersCount { get; set; }
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }

        public string ParentName { get; set; }

        public long? EffectiveOrderingChannelId { get; set; }
        public long? OrderingEcommerceChannelId { get; set; }

        /// <summary>
        /// Whether the customer's sale orders may carry lines at a zero rate.
        /// </summary>
        public bool SaleOrderAllowZeroRate { get; set; }

        /// <summary>
        /// Whether the order labels of the customer are printed as soon as an order is started.
        /// </summary>
        public bool PrintLabelAtOnce { get; set; }
    }
}
