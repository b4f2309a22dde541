/*
 * Pairs one item id with a nullable decimal field value.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class ItemMasterFieldUpdate
{
    public long ItemId { get; set; }
    public decimal? Value { get; set; }
}
