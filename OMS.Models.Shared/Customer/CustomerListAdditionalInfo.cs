/*
 * Holds the extra per-customer data shown in customer lists and converts it to
 * CustomerListAdditionalInfoDto through GetModel. Raw foreign-key ids sit beside their resolved
 * objects, and the ids are kept out of JSON. GetModel copies the objects rather than the ids, with
 * the default shipping address id as the one exception. The raw shipping schedule JSON stays out
 * of both serialization and GetModel.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using OMS.Models.Shared.Customer.SpecialOrder;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// Customer data used by customer lists. Several id properties are ignored in JSON because the
    /// related objects beside them are serialized instead.
    /// </summary>
    public class CustomerListAdditionalInfo : BaseDto, IContainsZone, IAltSalesRepRelation, IHasScheduleShippingSettings
    {

        public long? PaymentTermId { get; set; }

        public string PaymentTermsType { get; set; }

        public PaymentTermDto PaymentTerm { get; set; }

        public PriceLevelType PriceLevelType { get; set; }

        public decimal? DiscountPercent { get; set; }

        public bool Consignment { get; set; }

        public string Email { get; set; }

        public bool HasSaleOrderContactCards { get; set; }

        /// <summary>
        /// With Newtonsoft.Json, JsonIgnore also skips the property when reading JSON, so these ids
        /// stay null after deserialization unless code sets them.
        /// </summary>
        [JsonIgnore]
        public long? DefaultShippingAddressId { get; set; }
        
        
        /// <summary>
        /// Two address strings kept separately; GetModel puts both, with the ignored id above, into
        /// one FormattedAddressDto.
        /// </summary>
        public string DefaultShippingAddress { get; set; }
        
        public string DefaultShippingFormattedAddress { get; set; }




        [JsonIgnore]
        public long? TaxItemId { get; set; }

        public TaxItemDto TaxItem { get; set; }

        [JsonIgnore]
        public long? TaxCodeId { get; set; }

        public TaxCodeDto TaxCode { get; set; }

        [JsonIgnore]
        public long? WarehouseId { get; set; }

        public WarehouseDto Warehouse { get; set; }

        public bool OnHold { get; set; }

        [JsonIgnore]
        public long? SalesRepresentativeId { get; set; }

        public SalesRepresentativeDto SalesRepresentative { get; set; }


        /// <summary>
        /// A full address object, separate from the strings above; GetModel converts it through its
        /// own GetModel rather than copying it.
        /// </summary>
        public CustomerAddress DefaultShippingAddressModel { get; set; }

        [JsonIgnore]
        public long? ZoneId { get; set; }

        public NameDto Zone { get; set; }

        public bool ChargeCC { get; set; }

        public bool DoNotSyncDocumentsToQb { get; set; }

        public bool RequireCustomerPo { get; set; }

        /// <summary>
        /// Unlike DefaultShippingAddressModel, BillingAddress is assigned to the transfer model
        /// without conversion.
        /// </summary>
        public CustomerAddress BillingAddress { get; set; }

        /// <summary>
        /// Copies these fields into the transfer model. The three default-shipping fields,
        /// including the Id that is ignored in JSON, are packed into a single FormattedAddressDto,
        /// and the default shipping address model is converted through its own GetModel, giving
        /// null when it is null.
        /// </summary>
        public CustomerListAdditionalInfoDto GetModel()
        {
            // The FormattedAddressDto is built on every call, so the result's
            // DefaultShippingAddress is never null: for a customer with no default address it is
            // an object whose Id, Address and FormattedAddress are all null. TaxItemId, TaxCodeId,
            // WarehouseId, SalesRepresentativeId, ZoneId and ShippingScheduleSettingsJson are not
            // passed on.
            return new CustomerListAdditionalInfoDto
            {
                Id = Id,
                PaymentTerm = this.PaymentTerm,
                PaymentTermId = PaymentTermId,
                PaymentTermsType = PaymentTermsType,
                PriceLevelType = PriceLevelType,
                DiscountPercent = DiscountPercent,
                Consignment = this.Consignment,
                Email = this.Email,
                HasSaleOrderContactCards = HasSaleOrderContactCards,
                TaxItem = TaxItem,
                Warehouse = this.Warehouse,
                TaxCode = TaxCode,
                VariableTax = VariableTax,
                OnHold = OnHold,
                DefaultShippingAddressModel = DefaultShippingAddressModel?.GetModel(),
                Zone = Zone,
                ChargeCC = ChargeCC,
                SalesRepresentative = this.SalesRepresentative,
                BillingAddress = BillingAddress,
                DoNotSyncDocumentsToQb = DoNotSyncDocumentsToQb,
                RequireCustomerPo = RequireCustomerPo,
                DefaultShippingAddress = new FormattedAddressDto
                {
                    Id = DefaultShippingAddressId,
                    Address = DefaultShippingAddress,
                    FormattedAddress = DefaultShippingFormattedAddress
                },
                CustomerTaxId = CustomerTaxId,
                CompanyInfoSettingId = CompanyInfoSettingId,
                CreditLimit = CreditLimit,
                OpenSpecialOrdersCount = OpenSpecialOrdersCount,
                AltSalesReps = AltSalesReps,
                ParentName = ParentName,
                ShippingScheduleSettings = ShippingScheduleSettings
            };
        }

        /// <summary>
        /// Declared after GetModel but still copied by it, as are all members below except
        /// ShippingScheduleSettingsJson.
        /// </summary>
        public bool VariableTax { get; set; }

        public string CustomerTaxId { get; set; }
        
        public long? CompanyInfoSettingId { get; set; }
        
        /// <summary>
        /// Null means no limit value is held, which is distinct from a limit of 0.
        /// </summary>
        public decimal? CreditLimit { get; set; }

        /// <summary>
        /// Not serialized. Only the ShippingScheduleSettings object is sent.
        /// </summary>
        [JsonIgnore]
        public string ShippingScheduleSettingsJson { get; set; }

        /// <summary>
        /// Nothing in this type parses ShippingScheduleSettingsJson into this object; the two are
        /// set independently.
        /// </summary>
        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }

        public CustomerSpecialOrderCounters OpenSpecialOrdersCount { get; set; }

        public List<SalesRepresentativeDto> AltSalesReps { get; set; }

        public string ParentName { get; set; }
    }
}
