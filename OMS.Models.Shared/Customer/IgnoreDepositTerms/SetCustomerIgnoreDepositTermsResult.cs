/*
 * Result of the deposit-terms change: a success flag, a message and the affected customers as
 * NameDto entries. The list starts empty.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.IgnoreDepositTerms
{
    public class SetCustomerIgnoreDepositTermsResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public IList<NameDto> AffectedCustomers { get; set; } = new List<NameDto>();
    }
}
