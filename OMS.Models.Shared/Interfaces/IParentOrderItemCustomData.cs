/*
 * Exposes a settable custom data info model of type OrderCustomDataInfoModel.
 */
using OMS.Models.Shared.Orders;

namespace OMS.Models.Shared.Interfaces
{
    public interface IParentOrderItemCustomData
    {
        OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    }
}
