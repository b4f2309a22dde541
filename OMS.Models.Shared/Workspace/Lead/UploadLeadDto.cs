/*
 * One lead for upload. Status, source, engagement level, sales rep, type and zone are plain
 * strings rather than ids, and contact fields and a nested address follow.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using System;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class UploadLeadDto
    {
        public string LeadStatus { get; set; }
        public string LeadSource { get; set; }
        public string EngagementLevel { get; set; }
        public string SalesRep { get; set; }
        public string Type { get; set; }
        public string ShippingZone { get; set; }

        public string Company { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public OrderAddressDto Address { get; set; }
    }
}
