/*
 * Serial number criteria: item name, serial and receipt numbers, plus an optional entity id and a
 * nullable business object type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Item
{
    public class SerialFilter : BaseFilter
    {
        public string ItemName { get; set; }

        public string SerialNumber { get; set; }

        public string ItemReceiptNumber { get; set; }

        public long? EntityId { get; set; }

        public BusinessObjectType? EntityType { get; set; }
    }
}
