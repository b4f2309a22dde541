/*
 * Flat row for one inventory location with its type, stock and available quantities, where pallet
 * ids, names, available quantities and quantities arrive as four separate strings that nothing
 * here parses.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LocationMovement;

public class MvtPalletLocationDto
{
    public long InventoryLocationId { get; set; }
    public string InventoryLocationName { get; set; }
    public InventoryLocationType InventoryLocationType { get; set; }
    public decimal LocationStockQty { get; set; }
    public decimal LocationStockAvailableQty { get; set; }
    public string PalletIdsString { get; set; }
    public string PalletNamesString { get; set; }
    public string PalletAvailableQtysString { get; set; }
    public string PalletQtysString { get; set; }
}
