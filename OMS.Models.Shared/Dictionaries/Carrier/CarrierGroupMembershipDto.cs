/*
 * Links one carrier, by id and name, to one carrier group by its Guid.
 */
using System;

namespace OMS.Models.Shared.Dictionaries.Carrier
{
    public class CarrierGroupMembershipDto
    {
        public long CarrierId { get; set; }
        public Guid CarrierGroupId { get; set; }
        public string CarrierName { get; set; }
    }
}
