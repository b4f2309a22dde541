/*
 * Lead fields to save. They include the BaseUidDto key and contact fields, with plain nullable ids
 * for rep, status, engagement, type, source, zone and project in place of nested objects.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class SaveLeadContract : BaseUidDto
    {
        public string Company { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        public long? SalesRepId { get; set; }
        
        
        
        /// <summary>
        /// Every reference id is nullable, so any of them may be left unset.
        /// </summary>
        public long? LeadStatusId { get; set; }
        public long? EngagementLevelId { get; set; }
        public long? TypeId { get; set; }
        public long? LeadSourceId { get; set; }
        public decimal? LeadValue { get; set; }
        public long? ShippingZoneId { get; set; }
        public string Memo { get; set; }
        public long? ProjectId { get; set; }

        /// <summary>
        /// The address is one nested OrderAddressDto, whereas LeadDto splits it into
        /// BillingAddressId and BillingAddress.
        /// </summary>
        public OrderAddressDto Address { get; set; }
    }
}
