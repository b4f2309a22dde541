/*
 * One period of a customer's PO requirement. StartDate is required, while EndDate may be null.
 */
using System;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPoRequirementPeriodDto
    {
        public long CustomerId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
