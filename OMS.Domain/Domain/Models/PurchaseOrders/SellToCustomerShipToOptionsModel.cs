using OMS.Shared.Common.Models.Address;

namespace OMS.Domain.Models.PurchaseOrders;

/// <summary>
/// The ship-to address chosen among a customer's addresses for a drop-ship purchase order.
/// </summary>
public class SellToCustomerShipToOptionsModel
{
    public OrderAddressDto? SelectedShipTo { get; set; }
}
