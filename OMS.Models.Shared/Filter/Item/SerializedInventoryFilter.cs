/*
 * Serialized inventory criteria that match on serial, ship order and item receipt numbers.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Item
{
    public class SerializedInventoryFilter : BaseFilter
    {
        public string SerialNumber { get; set; }

        public string ShipOrderNumber { get; set; }

        public string ItemReceiptNumber { get; set; }
    }
}
