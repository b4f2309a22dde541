/*
 * Names one order by its id and order type.
 */
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class UserOrderActivityDto
    {
        public BusinessObjectType OrderType { get; set; }
        public long OrderId { get; set; }
    }
}
