/*
 * Input for a dialog that assigns an item to a pallet, with an optional quantity, a cases switch
 * and a read-only flag.
 */
namespace OMS.Models.Shared.Pallet;

public class AssignItemToPalletDialogInputModel
{
    public string ItemName { get; set; }
    public string PalletName { get; set; }
    public bool UseCases { get; set; }
    public decimal? Qty { get; set; }
    public bool IsReadOnly { get; set; }
}
