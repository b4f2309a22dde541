/*
 * An order line reduced to its optional amount and item id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public class GeneralOrderItemModel : BaseDto
    {
        public decimal? Amount { get; set; }
        public long? ItemId { get; set; }
    }
}
