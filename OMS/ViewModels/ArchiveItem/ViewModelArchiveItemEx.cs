/*
 * Applies an AddItemFromArchiveResult to an order view model or to a single order item row. Each
 * method returns false when there is nothing to apply.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Reports;

namespace OMS.ViewModels.ArchiveItem;

public static class ViewModelArchiveItemEx
{
	/// <typeparam name="TOrderViewModel">Order where need to append</typeparam>
	/// <typeparam name="TChildViewModel">Order Child item where need to append</typeparam>
	/// <returns>false - archive item was not found</returns>
	public static async Task<bool> AddSearchResultFromArchiveToOrder<TOrderViewModel, TChildViewModel>(this TOrderViewModel viewModel, AddItemFromArchiveResult result)
		where TOrderViewModel : IBaseOrderViewModel
		where TChildViewModel : IBaseOrderItemViewModel
	{
		TChildViewModel newItemFromArchive;
		var search = viewModel.Search.Search;
		// For a new line, a row is inserted and the search text is dropped, so the lookup code is
		// not stored on it. Otherwise the row currently in edit mode receives the item.
		if (result.AddAsNewLine)
		{
			newItemFromArchive = (TChildViewModel)await viewModel.InsertItemAfter(null);
			search = null;
		}
		else
		{
			newItemFromArchive = (TChildViewModel)viewModel.ItemsView.Cast<IBaseOrderItemViewModel>().FirstOrDefault(x => x.IsInEditMode);
		}

		// False when no row was found in edit mode or the result has no item.
		if (newItemFromArchive == null || result.Item == null)
		{
			return false;
		}

		var addToOrderModel = new SetItemModel
		{
			Item = result.Item,
			SkipPriceLevelInfoUpdate = result.SkipPriceUpdate,
			ItemLookupCodeSearch = search,
			SkipViewOnItemSet = true,
			AddAsNewLine = result.AddAsNewLine
		};
		
		await newItemFromArchive.SetItem(addToOrderModel);

		if (result.SelectItemInSearch)
		{
			// The item type picks the search kind: SingleItem gives Selling, KitBundle gives
			// Bundle, and any other type gives Assembly.
			await viewModel.SetItemLookUpValue(result.Item.Id.GetValueOrDefault(0), 
				result.Item.Name, result.Item.Type == ItemType.SingleItem ? ItemSearchType.Selling : 
				result.Item.Type == ItemType.KitBundle ? ItemSearchType.Bundle : ItemSearchType.Assembly);
		}

		// The row leaves edit mode only after the item, and any search selection, has been set.
		newItemFromArchive.IsInEditMode = false;
		return true;
	}

	public static async Task<bool> AddSearchResultFromArchiveToOrderItem<TChildViewModel>(this TChildViewModel orderItem, AddItemFromArchiveResult result) 
		where TChildViewModel : IBaseOrderItemViewModel
	{
		if (result.Item == null)
		{
			return false;
		}
		
		var addToOrderModel = new SetItemModel
		{
			Item = result.Item,
			SkipPriceLevelInfoUpdate = result.SkipPriceUpdate,
			AddAsNewLine = result.AddAsNewLine
		};
		
		await orderItem.SetItem(addToOrderModel);
		// The rate applied is the item's own Rate, not result.Rate.
		await orderItem.SetRate(result.Item.Rate);
		
		return true;
	}
}
