/*
 * Adds a business object type and an optional e-commerce channel id to the base DTO.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
namespace OMS.Models.Shared
{
	public class IdEntityTypeDto : BaseDto
    {
        public BusinessObjectType BusinessObjectType { get; set; }
        public long? ECommerceChannelId { get; set; }
    }
}
