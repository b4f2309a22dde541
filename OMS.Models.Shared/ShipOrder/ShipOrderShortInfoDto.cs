/*
 * Extends a NameDto with a warehouse name and update date, and implements INotificationInfoModel.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderShortInfoDto: NameDto, INotificationInfoModel
{
    public string? WarehouseName { get; set; }

    public DateTime UpdateDate { get; set; }
}
