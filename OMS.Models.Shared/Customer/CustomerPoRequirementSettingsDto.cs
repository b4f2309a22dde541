/*
 * Holds a customer's PO requirement flags and periods. Periods starts as an empty list, so a new
 * instance can be added to without a null check.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPoRequirementSettingsDto : BaseDto
    {
        public bool RequireCustomerPo { get; set; }
        public bool RequireCustomerPoForOpenOrders { get; set; }
        public IList<CustomerPoRequirementPeriodDto> Periods { get; set; } = new List<CustomerPoRequirementPeriodDto>();
        public bool IsAnonymous { get; set; }
    }
}
