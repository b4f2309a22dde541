/*
 * Id with an optional business object type and an optional item id.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class ItemOrderTypeModel : IdModel
    {
        public BusinessObjectType? Type { get; set; }
        public long? ItemId { get; set; }
    }
}
