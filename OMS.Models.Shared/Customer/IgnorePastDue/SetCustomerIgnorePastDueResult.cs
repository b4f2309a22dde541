/*
 * Result of the past-due change: a success flag, a message and the affected customers as NameDto
 * entries. The list starts empty.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.IgnorePastDue
{
    public class SetCustomerIgnorePastDueResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public IList<NameDto> AffectedCustomers { get; set; } = new List<NameDto>();
    }
}
