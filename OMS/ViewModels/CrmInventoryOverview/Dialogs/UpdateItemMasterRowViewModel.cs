/*
 * One preview row pairing an item's catalog value for a field with its Item Master value.
 */
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class UpdateItemMasterRowViewModel : NotificationObject
{
    public string ItemName { get; set; } = null!;
    public string Field { get; set; } = null!;
    public decimal? CatalogValue { get; set; }
    public decimal? MasterValue { get; set; }
}
