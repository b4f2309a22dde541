/*
 * Saves one ship order item quantity; the base type serves unassigned rows, while the subclass
 * adds the pallet id for assigned ones.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;

public class SaveAssignPalletItemContract
{
    public long ShipOrderItemId { get; set; }
    public long ShipOrderId { get; set; }
    public long ItemId { get; set; }
    public decimal Qty { get; set; }
    
    public bool IsLinkedOrder { get; set; }
}

public class SaveAssignItemToPalletContract : SaveAssignPalletItemContract
{
    public long PalletId { get; set; }
}
