/*
 * Extends NameModel with the customer's type and payment term, adding no logic.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.PaymentTerm;

namespace OMS.Domain.Models.Customer
{
    public class CustomerWithTypeShortInfoModel : NameModel
    {
        public CustomerType Type { get; set; }

        public PaymentTermDto PaymentTerm { get; set; }
    }
}
