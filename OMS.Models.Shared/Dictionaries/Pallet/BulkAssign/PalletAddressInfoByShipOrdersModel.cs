/*
 * Holds two id lists, one of pallets and one of ship orders.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;

public class PalletAddressInfoByShipOrdersModel
{
    public IList<long> PalletIds { get; set; } 
    public IList<long> ShipOrderIds { get; set; }
}
