/*
 * Assigns one sales rep id to a set of lead Guids; the constructor starts that list empty rather
 * than null.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class AssignSalesRepToLeadDto
    {
        public AssignSalesRepToLeadDto()
        {
            this.LeadIds = new List<Guid>();
        }

        public long SalesRepId { get; set; }
        public IList<Guid> LeadIds { get; set; }

    }
}
