/*
 * A minimal customer reference with name, payment terms type and phone number.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class CustomerShortInfoDto : NameDto
    {
        public string PaymentTermsType { get; set; }

        public string PhoneNumber { get; set; }
    }
}
