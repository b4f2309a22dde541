/*
 * Groups short info lists of shipped, new and ready-to-ship orders, with update and create dates.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderStatisticsModel
{
    /// <summary>
    /// Stores the given list itself as Shipped, without copying it.
    /// </summary>
    public ShipOrderStatisticsModel(IList<ShipOrderShortInfoDto> shipped)
    {
        this.Shipped = shipped;
    }

    /// <summary>
    /// Starts Shipped as an empty list, like the other two lists, so none of them is null by
    /// default.
    /// </summary>
    public ShipOrderStatisticsModel()
    {
        this.Shipped = new List<ShipOrderShortInfoDto>();
    }

    public IList<ShipOrderShortInfoDto> Shipped { get; set; }

    // New (open) ship orders and those ready to ship.
    public IList<ShipOrderShortInfoDto> NewShipOrders { get; set; } = new List<ShipOrderShortInfoDto>();

    public IList<ShipOrderShortInfoDto> ReadyToShipOrders { get; set; } = new List<ShipOrderShortInfoDto>();

    public DateTime? UpdateDate { get; set; }

    public DateTime? CreateDate { get; set; }
}
