/*
 * One step of the quick add customer flow. Type, an AddCustomerFieldType, marks the step, and
 * Value and DisplayName hold its text. The other properties hold typed inputs: phones and email,
 * parent customer, customer type, company type, address, discount amount and discount type, lead
 * and sales representative. The nullable ids and discount stay null when not given.
 */
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums.Customer;
using System;

namespace OMS.Models.Shared.Customer.QuickAdd
{
    public class QuickAddCustomerStepDto
    {
        public AddCustomerFieldType Type { get; set; }
        public string Value { get; set; }
        public string DisplayName { get; set; }
        public string MainPhone { get; set; }
        public string MobilePhone { get; set; }
        public string MainEmail { get; set; }

        public long? ParentCustomerId { get; set; }
        public long? CustomerTypeId { get; set; }
        public CompanyType CompanyType { get; set; }
        public CustomerAddressDto AddressValue { get; set; }

        public decimal? DiscountPrice { get; set; }
        public DiscountType DiscountPriceType { get; set; }

        public Guid? LeadId { get; set; }
        public long? SalesRepresentativeId { get; set; }
    }
}
