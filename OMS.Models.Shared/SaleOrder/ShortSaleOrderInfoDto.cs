using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.SaleOrder;

/// <summary>
/// Short order info for notification lists.
/// </summary>
public class ShortSaleOrderInfoDto : NameDto, INotificationInfoModel
{
    /// <summary>
    /// Склад
    /// </summary>
    public string WarehouseName { get; set; }
    /// <summary>
    /// Рекомендуется использовать вместо <see cref="NameDto.Name" /> 
    /// </summary>
    public string CustomerName { get; set; }
    /// <summary>
    /// Кто вносил изменения
    /// </summary>
    public string UserName { get; set; }
    /// <summary>
    /// Дата изменения
    /// </summary>
    public DateTime UpdateDate { get; set; }
}
