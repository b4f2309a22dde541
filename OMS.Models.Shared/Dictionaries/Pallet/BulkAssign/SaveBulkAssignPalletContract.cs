/*
 * Bulk pallet assignment save: items with a target pallet, items without one, the pallet ids
 * involved, and an empty-pallet part.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;

public class SaveBulkAssignPalletContract
{
    public IList<SaveAssignItemToPalletContract> AssignedItems { get; set; }
    public IList<SaveAssignPalletItemContract> UnassignedItems { get; set; }
    
    public IList<long> PalletIds { get; set; }
    
    public SaveBulkAssignEmptyPalletContract EmptyPallet { get; set; }
}

public class SaveBulkAssignEmptyPalletContract
{
    /// <summary>
    /// Both lists start empty rather than null.
    /// </summary>
    public SaveBulkAssignEmptyPalletContract()
    {
        this.PalletIds = new List<long>();
        this.ShipOrderIds = new List<long>();
    }
    
    public IList<long> PalletIds { get; set; }
    public IList<long> ShipOrderIds { get; set; }
}
