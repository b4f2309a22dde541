/*
 * Carries the chosen item and the flags that decide how an order applies it.
 */
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.ArchiveItem.Models;

public class AddItemFromArchiveResult
{
	public SellingItemModel Item { get; set; }
	public decimal? Rate { get; set; }
	public bool SkipPriceUpdate { get; set; }
	public bool AddAsNewLine { get; set; }
	public bool SelectItemInSearch { get; set; }
}
