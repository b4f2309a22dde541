/*
 * Id entry with an OrderId and a decimal quantity.
 */
namespace OMS.Models.Shared.Base
{
    public class IdQtyDto : IdModel
    {
        public long OrderId { get; set; }
        public decimal Qty { get; set; }
    }
}
