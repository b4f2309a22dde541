/*
 * Edit model for the short customer form: names, notes, type, company type, sales reps, tax ids,
 * info list, the short payment settings, and billing and shipping addresses as OrderAddressDto.
 * Several members are virtual, so a derived class can override them; the rest cannot be
 * overridden.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Customer
{
    public class CustomerShortEditDto : BaseDto
    {
        public long? ParentCustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public virtual string JobTitle { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string MiddleName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string CustomerNotes { get; set; }

        public virtual CustomerTypeDto CustomerType { get; set; }
        public virtual CompanyType CompanyType { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
        /// <summary>
        /// Tax item and tax code travel as ids only. CustomerListAdditionalInfoDto, by contrast,
        /// carries the full TaxItemDto and TaxCodeDto.
        /// </summary>
        public long? TaxItemId { get; set; }
        public long? TaxCodeId { get; set; }
        public IList<CustomerInfoDto> InfoList { get; set; }
        public CustomerPaymentSettingShortEditDto PaymentModel { get; set; }
        public OrderAddressDto BillingAddress { get; set; }
        public OrderAddressDto ShippingAddress { get; set; }
    }
}
