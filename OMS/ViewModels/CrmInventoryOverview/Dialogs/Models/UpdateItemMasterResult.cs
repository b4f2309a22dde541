/*
 * Splits item field updates into rate and Msrp lists, each starting empty rather than null.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class UpdateItemMasterResult
{
    public IList<ItemMasterFieldUpdate> RateUpdates { get; set; } = new List<ItemMasterFieldUpdate>();
    public IList<ItemMasterFieldUpdate> MsrpUpdates { get; set; } = new List<ItemMasterFieldUpdate>();
}
