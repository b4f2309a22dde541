/*
 * Carries a short pick order summary through INotificationInfoModel. It adds an optional warehouse
 * id and name, the update time and the order's status to what NameDto holds.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.PickOrder;

public class ShortPickOrderInfoDto : NameDto, INotificationInfoModel
{
    public long? WarehouseId { get; set; } = null;

    public string WarehouseName { get; set; } = null;

    public DateTime UpdateDate { get; set; }

    /// <summary>
    /// The pick order's status.
    /// </summary>
    public OMS.Shared.Common.Enums.PickOrder.PickOrderStatus Type { get; set; }
}
