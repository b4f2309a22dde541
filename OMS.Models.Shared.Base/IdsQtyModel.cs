/*
 * Id list with one decimal quantity attached.
 */
namespace OMS.Models.Shared.Base
{
    public class IdsQtyModel : IdsModel
    {
        public decimal Qty { get; set; }
    }
}
