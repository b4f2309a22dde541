namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Short pick order summaries grouped into five lists. Each list starts empty, so code can add to
/// it without a null check.
/// </summary>
public class ShortPickOrderStatisticsModel
{
    public List<ShortPickOrderInfoDto> DraftPickOrders { get; set; } = new();

    public List<ShortPickOrderInfoDto> PickedPickOrders { get; set; } = new();

    public List<ShortPickOrderInfoDto> NotFoundPickedPickOrders { get; set; } = new();

    public List<ShortPickOrderInfoDto> NotInStockPickedPickOrders { get; set; } = new();

    public List<ShortPickOrderInfoDto> PoRequestedPickedPickOrders { get; set; } = new();
}
