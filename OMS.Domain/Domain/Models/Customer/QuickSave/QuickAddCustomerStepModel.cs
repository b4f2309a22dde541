/*
 * Records one step of a quick customer add: a field type with its untyped value, plus optional
 * name, phones, email, discount, sales representative and customer type.
 */
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums;
using System;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Domain.Models.Customer.QuickSave
{
    public class QuickAddCustomerStepModel
    {
        public AddCustomerFieldType Type { get; set; }
        /// <summary>
        /// Typed as object, so any value fits and readers have to cast it.
        /// </summary>
        public object Value{ get; set; }
        public string DisplayName { get; set; }
        public string MainPhone { get; set; }
        public string MobilePhone { get; set; }
        public string MainEmail { get; set; }
        public decimal? DiscountPrice { get; set; }
        public DiscountType DiscountPriceType { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        public CustomerTypeDto CustomerType { get; set; }
    }
}
