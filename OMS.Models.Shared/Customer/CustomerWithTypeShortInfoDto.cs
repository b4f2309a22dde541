/*
 * A customer reference with type and payment term. PaymentTermId is marked JsonIgnore, so
 * Newtonsoft.Json neither writes nor reads it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.PaymentTerm;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Customer
{
    public class CustomerWithTypeShortInfoDto : NameDto
    {
        /// <summary>
        /// should not store value in this property
        /// </summary>
        [JsonIgnore]
        public long? PaymentTermId { get; set; }
        public CustomerType Type { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
    }
}
