/*
 * Input for the split panel: the ship orders to split, plus the chosen split mode and actual ship
 * date that the panel binds to and later clears.
 */
using OMS.ViewModels.ShipOrders.DetailedPanels.Enums;

namespace OMS.ViewModels.ShipOrders.DetailedPanels.Models;

public class SplitShipOrderListByItemsPanelModel
{
    public ShipOrderSplitMode? ShipOrderSplitMode { get; set; }
    public DateTime? ActualShipDate { get; set; }
    public IList<long> ShipOrderIds { get; set; } 
}
