using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Customer
{
    /// <summary>
    /// What a child customer takes over from the parent it is given: the discounts the parent makes
    /// available and the parent's custom property values (copied only when the parent opts in).
    /// </summary>
    public class ParentCustomerInfoModel
    {
        public List<ParentCustomerDiscountModel> AvailableDiscounts { get; set; }

        public bool UseEcommerceCustomPropertyValues { get; set; }

        public Dictionary<string, string> EcommerceCustomPropertyValues { get; set; }

        public Dictionary<string, string> CustomPropertyValues { get; set; }
    }

    /// <summary>
    /// A discount of the parent customer that its children may use.
    /// </summary>
    public class ParentCustomerDiscountModel : IdModel
    {
        public string Name { get; set; }
    }
}
