/*
 * Pairs an optional customer information type with its text value.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;

namespace OMS.Domain.Models.Customer
{
    public class CustomerInformationModel : IdModel
    {
        public CustomerInfoType? Type { get; set; }
        public string Value { get; set; }
    }
}
