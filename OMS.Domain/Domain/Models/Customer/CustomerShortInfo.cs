/*
 * Carries a reduced customer profile: names, sales reps, parent and hierarchy depth, tax Ids,
 * payment settings, contacts, order addresses, balances and a ship-to zone. It shares
 * ICustomerPaymentSettings and many property names with the full view, but it has no conversion
 * method, and values are only set and read. It adds CustomerNumber, ShipToZone and
 * ShareParentCustomerPaymentSettings, which the full view lacks.
 */
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Customer.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Models.Address;

namespace OMS.Domain.Models.Customer
{
    /// <summary>
    /// Reduced customer view with payment settings, contacts and order addresses.
    /// </summary>
    public class CustomerShortInfo : IdModel, ICustomerPaymentSettings
    {
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string CustomerNotes { get; set; }
        public CompanyType CompanyType { get; set; }

        public SalesRepresentativeDto SalesRepresentative { get; set; }
        /// <summary>
        /// AltSalesReps holds further reps beside the single SalesRepresentative, and nothing here
        /// keeps the primary rep out of this list.
        /// </summary>
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }

        public ParentCustomerModel ParentCustomer { get; set; }
        public long? TaxItemId { get; set; }
        public long? TaxCodeId { get; set; }
        public List<CustomerInformationModel> InfoList { get; set; }
        public List<NameModel> PriceLevels { get; set; }
        public CustomerPaymentSettingModel PaymentSettings { get; set; }
        public List<CustomerContactCardModel> ContactCards { get; set; }
        /// <summary>
        /// Uses order address types, unlike the full view's customer addresses.
        /// </summary>
        public OrderAddressDto BillingAddress { get; set; }
        /// <summary>
        /// Holds one shipping address, where the full view holds a list of them.
        /// </summary>
        public OrderAddressDto ShippingAddress { get; set; }
        public List<NameModel> PreferredDeliveryMethods { get; set; }
        public List<NameModel> PreferredPaymentMethods { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal SaleOrderBalance { get; set; }
        public bool IsInternal { get; set; }
        /// <summary>
        /// MaxChildLevel and NestedLevel are plain ints that stay 0 when not set.
        /// </summary>
        public int MaxChildLevel { get; set; }
        public int NestedLevel { get; set; }
        public CustomerTypeDto CustomerType { get; set; }
        public string CustomerNumber { get; set; }
        public NameDto ShipToZone { get; set; }
        /// <summary>
        /// The flag sits beside PaymentSettings and ParentCustomer, and this class does not itself
        /// link them.
        /// </summary>
        public bool ShareParentCustomerPaymentSettings { get; set; }
    }
}
