/*
 * Names a lead by Guid and a nullable customer id to link it to.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class LinkLeadToCustomerContract
    {
        public Guid LeadId { get; set; }
        public long? CustomerId { get; set; }
    }
}
