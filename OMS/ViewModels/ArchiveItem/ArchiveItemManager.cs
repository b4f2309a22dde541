/*
 * Offers a user whose search found nothing three ways on: create a new item, add it as a misc
 * item, or search the archive. The chosen item is not returned; it is handed to subscribers
 * through the AddSearchResultFromArchive event. OpenAddItemDialog shows the option dialog and
 * hands off to AddNewItem, AddAsMisc or SearchArchive. Each of those builds an
 * AddItemFromArchiveResult and raises the event. Dialog inputs travel through shared ViewParams
 * keys, so each key is written just before its dialog opens. _isDialogOpened is the state they
 * share.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Enums;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

namespace OMS.ViewModels.ArchiveItem;
using Dictionary = OMS.Resources.Dictionary;

public class ArchiveItemManager : IArchiveItemManager
{
	/// <summary>
	/// Raised once for each item the user ends up choosing; handlers read the result from the event
	/// args.
	/// </summary>
	public FastSmartWeakEvent<EventHandler<AddItemFromArchiveResultEventArgs>> AddSearchResultFromArchive { get; } = new();
	private readonly ViewParams _viewParams;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly ItemService _itemService;
	private readonly MessageDialog _messageDialog;
	/// <summary>
	/// Set after the option dialog returns and cleared when handling ends; while it is true,
	/// OpenAddItemDialog returns true without showing anything.
	/// </summary>
	private bool _isDialogOpened;

	public ArchiveItemManager(ViewParams viewParams, NavigationExplorer navigationExplorer, ItemService itemService, MessageDialog messageDialog)
	{
		_viewParams = viewParams;
		_navigationExplorer = navigationExplorer;
		_itemService = itemService;
		_messageDialog = messageDialog;
	}

	/// <summary>
	/// Opens dialog with list of actions
	/// </summary>
	/// <returns> true - loop descendant for search, false - finish processing</returns>
	public async Task<bool> OpenAddItemDialog(ArchiveItemOpenDialogParam param)
	{
		// With no search text there is nothing to offer, so true lets the caller go on with its
		// own search.
		if (string.IsNullOrEmpty(param.Search))
		{
			return true;
		}

		if (_isDialogOpened)
		{
			return true;
		}

		_viewParams["InputParameter"] = new AddItemOptionsModel
		{
			ItemName = param.Search,
			Options = new List<AddItemOptionModel>
			{
				new()
				{
					OptionDescription = AttributeHelper.GetName(AddItemOption.AddNewItem), Option = AddItemOption.AddNewItem
				},
				new()
				{
					OptionDescription = AttributeHelper.GetName(AddItemOption.AddAsMiscItem), Option = AddItemOption.AddAsMiscItem
				},
				new()
				{
					OptionDescription = AttributeHelper.GetName(AddItemOption.SearchInArchive), Option =  AddItemOption.SearchInArchive
				}
			}
		};

		// A result matching none of the three cases skips the switch and ends with true.
		var addItemOptionResult = await new DialogControl<AddItemOption>(typeof(AddItemOptionsDialog)).ShowDialog();
		
		// The misc item is fetched whatever the choice, but only an AddAsMiscItem choice is
		// stopped when it is missing; false tells the caller to finish processing.
		var miscItem = await _itemService.GetMiscSellingItem();
		if (miscItem is null && addItemOptionResult == AddItemOption.AddAsMiscItem)
		{
			_messageDialog.Show(Dictionary.e_miscItemNotFound, MessageType.Error, MessageBoxButton.OK);
			return false;
		}
		
		_isDialogOpened = true;

		switch (addItemOptionResult)
		{
			case AddItemOption.AddNewItem:
				await AddNewItem(param);
				break;
			case AddItemOption.AddAsMiscItem:
				await AddAsMisc(param);
				break;
			case AddItemOption.SearchInArchive:
				// SearchArchive clears _isDialogOpened itself, so its result is returned directly.
				return await SearchArchive(param);
		}

		_isDialogOpened = false;
		return true;
	}
	
	public async Task<bool> AddNewItem(ArchiveItemOpenDialogParam param)
	{
		// Cleared so an Id left by an earlier dialog is not passed to the quick edit.
		_viewParams["Id"] = null;
		_viewParams["AddNewSearch"] = new AddItemDialogModel
		{
			Name = param.Search, 
			ItemType = param.ItemType, 
			CustomFields = param.CustomFields, 
			CustomDictionaries = param.CustomDictionaries
		};
		
		// The output is read once the quick edit has closed; null means no item came back, and
		// then no event is raised.
		var itemDto = _navigationExplorer.ShowQuickItemEdit()
			.GetOutputResult<ItemDto>();
		if (itemDto != null)
		{
			// The new item is reloaded as a selling item in the caller's context (customer,
			// vendor, warehouse, unit-of-measure type); a missing Id becomes 0.
			var newItemFromArchive = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
			{
				Ids = new List<long>{ itemDto.Id.GetValueOrDefault(0) }, 
				UomType = param.UnitOfMeasureBusinessObjectType,
				CustomerId = param.CustomerId,
				WarehouseId = param.WarehouseId,
				VendorId = param.VendorId
			});
				
			// AddAsNewLine false puts the item into the row being edited, and SelectItemInSearch
			// also shows it in the search box.
			RaiseAddSearchResultFromArchive(new AddItemFromArchiveResult
			{
				Item = newItemFromArchive, 
				AddAsNewLine = false,
				SkipPriceUpdate = true,
				SelectItemInSearch = true
			});
		}

		return true;
	}

	private async Task<bool> AddAsMisc(ArchiveItemOpenDialogParam param)
	{
		var dialogControl = new DialogControl<AddMiscItemDialogModel>(typeof(PosAddMiscItemDialog));
		var miscItem = await dialogControl.ShowDialog(param.Search, "Misc Item");
		if (miscItem?.Item == null)
		{
			return true;
		}

		// The description is replaced with the resource text, formatted with the barcode entered
		// in the dialog.
		miscItem.Item.Description = string.Format(Dictionary.m_NotFountByBarcode, miscItem.Barcode);

		RaiseAddSearchResultFromArchive(new AddItemFromArchiveResult
		{
			Item = miscItem.Item,
			Rate = miscItem.Item.Rate,
			AddAsNewLine = true,
			SkipPriceUpdate = true
		});
		return true;
	}

	private async Task<bool> SearchArchive(ArchiveItemOpenDialogParam param)
	{
		// The same key that held the options model now carries the plain search string for the
		// archive search.
		_viewParams["InputParameter"] = param.Search;
		var resultValue = _navigationExplorer.ShowArchiveItemSearch()
			.GetOutputResult<object>();

		// A selling item is added as is, with its own rate, on a new line. An ItemDto is reloaded
		// and put into the edited row. False returns to the option dialog, and true adds nothing.
		switch (resultValue)
		{
			case SellingItemModel sellingItem:
				RaiseAddSearchResultFromArchive(new AddItemFromArchiveResult
				{
					Item = sellingItem,
					Rate = sellingItem.Rate,
					AddAsNewLine = true,
					SkipPriceUpdate = true
				});
				break;
			case ItemDto itemDto:
				var newLookup = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
				{
					Ids = new List<long>{ itemDto.Id.GetValueOrDefault(0) },
					UomType = param.UnitOfMeasureBusinessObjectType,
					CustomerId = param.CustomerId,
					WarehouseId = param.WarehouseId,
					VendorId = param.VendorId
				});
				
				RaiseAddSearchResultFromArchive(new AddItemFromArchiveResult
				{
					Item = newLookup, 
					AddAsNewLine = false,
					SkipPriceUpdate = true,
					SelectItemInSearch = true
				});
				break;
			case bool createNew:
				if (!createNew)
				{
					_isDialogOpened = false;
					// The flag is cleared first so the re-entered call is not blocked. The call is
					// not awaited, so this method returns true before the user chooses again.
					OpenAddItemDialog(param).Forget();
					return true;
				}

				break;
		}

		_isDialogOpened = false;
		return true;
	}

	private void RaiseAddSearchResultFromArchive(AddItemFromArchiveResult result)
	{
		AddSearchResultFromArchive?.Raise(this, new AddItemFromArchiveResultEventArgs(result));
	}
}
