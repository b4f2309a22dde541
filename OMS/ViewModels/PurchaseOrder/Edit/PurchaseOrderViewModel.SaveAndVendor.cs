/*
 * Handles cancelling the purchase order editor, the save variants that go on to a receipt, an
 * assembly, processing or a draft, and what follows from picking a vendor. Picking a vendor runs
 * SetVendor, then UpdateVendorInfo, then SetOrderShippingAddress, which refresh prices, terms,
 * addresses, the order number and contact cards. Processing checks validation, packs the item and
 * expense view models into models through GerOrderItems and AssignIndexes, sends them in one call,
 * opens any landed-cost bills and saves custom data. Values for the next screen are written into
 * the shared ViewParams right before each navigation call. The screen that opens reads them from
 * there.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Reports;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.PurchaseOrder.Edit;

/// <summary>
/// Purchase order view model.
/// </summary>
public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel

{
	/// <summary>
	/// Cancels change.
	/// </summary>
	/// <param name="window">Opened window.</param>
	protected override void Cancel(BaseChildControl window)
	{
		// The close is flagged as a cancel so the caller can tell it apart from a saved close, and
		// the model goes back to view mode before the window closes.
		var closeParameter = new CloseParameter
		{
			IsCancel = true
		};

		IsView = true;
		_navigationExplorer.CloseWindow(window, closeParameter);
	}

	private async Task<bool> SaveAndRunAssembly(BaseChildControl window)
	{
		// The save result is passed straight through to the caller.
		var res = await SaveInternal(false, true, false);
		return res;
	}

	private async Task<bool> SaveAndDropShipReceipt(BaseChildControl window)
	{
		// Reports true even when the save fails; in that case the receipt screen is simply not
		// opened.
		await SaveAndReceiptInternal(window, true);
		return true;
	}

	private async Task SaveAndReceiptInternal(BaseChildControl window, bool isDropShipMode = false)
	{
		// The two flags are window-is-null and its negation, so exactly one of them is true. A
		// failed save returns before any receipt lookup.
		var isSuccess = await SaveInternal(false, Equals(window, null), !Equals(window, null));
		if (!isSuccess) return;

		try
		{
			// The busy state is cleared in finally, so a failed lookup or navigation doesn't leave
			// the screen busy.
			Wait(true);

			// The receipt screen opens the order's draft receipt when there is one; otherwise it
			// starts a receipt for this order, in drop-ship mode when asked.
			var receiptId = await _purchaseOrderService.LoadDraftReceiptIdByPurchaseOrderId(Id.GetValueOrDefault());

			if (receiptId.HasValue)
			{
				ViewParams["Id"] = receiptId;
			}
			else
			{
				// Clearing Id stops an Id left in the shared ViewParams from an earlier navigation
				// from opening that receipt.
				ViewParams["Id"] = null;
				ViewParams["InputParameter"] = new OMS.Domain.Models.ItemReceipt.ItemReceiptParamModel
				{
					PurchaseOrderIds = new List<long> { Id.GetValueOrDefault() },
					IsDropShipMode = isDropShipMode
				};
			}

			_navigationExplorer.ShowItemReceipt();
		}
		finally
		{
			Wait(false);
		}
	}

	/// <summary>
	/// Opens one bill window per pair, with the bill Id as the key and the landed-cost item ids as
	/// the value. ViewParams is overwritten on each pass, so each ShowBill call must read it before
	/// the next pass. An empty list opens nothing.
	/// </summary>
	private void ShowBillWindow(IList<KeyValuePair<long, IList<long>>> landedCostBillInfo)
	{
		foreach (var billIds in landedCostBillInfo)
		{
			ViewParams["Id"] = billIds.Key;
			ViewParams["LandedCostPurchaseOrderItemIds"] = billIds.Value;
			_navigationExplorer.ShowBill();
		}
	}

	private async Task SetVendor(VendorListDto value)
	{
		// UpdateVendorInfo always returns true. So when the current vendor has an Id, this
		// refreshes that vendor and returns without applying value.
		if (SelectedVendor?.Id is not null && await UpdateVendorInfo())
			return;

		// Drops the company info cached for the previous vendor.
		_selectedVendorCompanyInfo = null;

		if (value != null)
		{
			// The new vendor's contact cards marked for purchase orders by default become the
			// recipients.
			var contactCards = await _vendorService.SearchShortContactCards(new OMS.Domain.Models.Filter.VendorContactCardFilterModel
			{
				VendorIds = new List<long> { value.Id.GetValueOrDefault() },
				Name = string.Empty,
				PurchaseOrder = true
			});
			// Only cards flagged CheckedByDefault are preselected. An empty result leaves an empty
			// selection.
			SelectedContactCard = new ObservableCollection<VendorContactCardShortModel>(contactCards.Where(x => x.CheckedByDefault));

			SelectedVendor = value;

			// ForRequestApproval turns acknowledgment on. NotForApproval turns it off along with
			// emailing prices. Any other type leaves both as they were.
			if (SelectedVendor.AcknowledgementType == AcknowledgementType.ForRequestApproval)
			{ 
				RequireVendorAcknowledgment = true;
			}
			if (SelectedVendor.AcknowledgementType == AcknowledgementType.NotForApproval)
			{
				RequireVendorAcknowledgment = false;
				SendEmailWithPrices = false;
			}
		}
		else
		{
			SelectedVendor = null;
		}

		// Also runs when the vendor was cleared, so the billing address is rebuilt from a null
		// vendor.
		OrderBillingAddress = _addressMapper.CopyFromVendor(SelectedVendor, BusinessObjectType.PurchaseOrder);

	}

	internal async Task<bool> UpdateVendorInfo()
	{
		if (SelectedVendor?.Id != null)
		{
			if (SelectedVendor.AcknowledgementType == AcknowledgementType.ForRequestApproval)
			{
				RequireVendorAcknowledgment = true;
			}
			if (SelectedVendor.AcknowledgementType == AcknowledgementType.NotForApproval)
			{
				RequireVendorAcknowledgment = false;
				SendEmailWithPrices = false;
			}

			var settings = await _companySettingsProvider.Get();

			var selectedVendorData = await _companySettingsProvider.LoadCompanyDataByVendor(SelectedVendor.Id, BusinessObjectType.PurchaseOrder);

			_selectedVendorCompanyInfo = selectedVendorData;

			// Lines without a chosen item are left out of repricing and of the request lookup
			// below.
			var notEmptyItems = OrderItems.Where(x => x.SelectedItem is not null).ToList();

			if (settings.ShowUseVendorPricingPopup)
			{
				var wantUsePrices = notEmptyItems.Any();
				var hasLinkedVendor = LinkedItemVendor is not null;

				// The pricing question only comes up when the setting is on, at least one item is
				// chosen, the vendor differs from the last one seen (_savedVendor), and no linked
				// item vendor is set.
				if (wantUsePrices && SelectedVendor is not null && SelectedVendor.Id != _savedVendor?.Id && !hasLinkedVendor)
					if (_messageDialog.Show(Resources.Dictionary.m_wantUseVendorPricing, MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						// Costs are loaded for each item and unit-of-measure pair at the new
						// vendor.
						var changeVendorItems = await _itemService.LoadItemCosts(notEmptyItems.Where(x => x.SelectedItem?.Id != null).Select(x => new ItemUomParamDto
						{
							ItemId = x.SelectedItem.Id.Value,
							UnitOfMeasureId = x.SelectedUnitOfMeasure?.Id
						}).ToArray(), SelectedVendor.Id);

						foreach (var item in notEmptyItems)
						{
							// A cost is matched on both the item Id and the unit of measure. For
							// example, item 5 in boxes keeps its current cost if the new vendor
							// only has a cost for item 5 in pieces.
							var fixedPrice = changeVendorItems.FirstOrDefault(x => x.Id == item.SelectedItem.Id && x.UnitOfMeasureId == item.SelectedUnitOfMeasure?.Id);

							item.ItemCost = fixedPrice?.ItemCost ?? item.ItemCost;

							// The new cost becomes the baseline that later changes are measured
							// against.
							item.OriginalItemCost = item.ItemCost;
						}
					}

			}
			// Recorded whether or not the user accepted, so choosing the same vendor again doesn't
			// ask again.
			_savedVendor = SelectedVendor;

			if (_selectedVendorCompanyInfo is not null)
			{
				// Gathers the distinct purchase order request ids behind the chosen items'
				// warehouse lines.
				var warehouseListIds = notEmptyItems.Where(x => x.Model.WarehouseInfos is not null).SelectMany(x => x.Model.WarehouseInfos).Where(x => x.PurchaseOrderRequestIds is not null).SelectMany(x => x.PurchaseOrderRequestIds).Distinct().ToList();

				var connectedSalesOrderIds = (await _purchaseOrderRequestService.LoadConnectedObjects(warehouseListIds, ActionType.CreateSalesOrder)).Where(x => x.BusinessObjectType == BusinessObjectType.SaleOrder).ToList();


				// The vendor's terms replace the current ones only if they are non-empty and none
				// of those requests is tied to a sales order.
				if (!string.IsNullOrEmpty(_selectedVendorCompanyInfo.TermsAndConditions) && !connectedSalesOrderIds.Any())
					TermsAndConditions = _selectedVendorCompanyInfo.TermsAndConditions;

				await SetOrderShippingAddress();

			}

			OrderBillingAddress = _addressMapper.CopyFromVendor(SelectedVendor, BusinessObjectType.PurchaseOrder);
		}

		// A replacement number is kept. Otherwise a new number is generated for this vendor, with
		// the current number passed in.
		if (!NumberGeneratorHelper.IsReplacementNumber(Number))
		{
			var generatedNumber = await _vendorService.GenerateNumber(OMS.Shared.Common.Enums.BusinessObjectType.PurchaseOrder, BusinessObjectState.New, SelectedVendor?.Id, Number);
			Number = generatedNumber;
		}

		// Contact cards are searched again for the current vendor, and the selection is then
		// validated.
		await SearchVendorContactCards(true);
		Validate(() => SelectedContactCard);
		return true;
	}

	private async Task SetOrderShippingAddress()
	{
		var settings = await _companySettingsProvider.Get();

		// The shipping address changes only on a non-drop-ship order whose vendor info uses the
		// shipping address in the PDF or has no Id. The setting must also ask, and the user must
		// answer Yes. With the setting off, the address is left as it is.
		if (IsDropShip == false)
		{
			if (_selectedVendorCompanyInfo.UseShippingAddressInPdf || !_selectedVendorCompanyInfo.Id.HasValue)
			{
				if (settings.POAskAboutChangeAddressOnPOVendorChange)
				{
					if (_messageDialog.Show(Resources.Dictionary.YouWantToChangeTheAddressToTheAddressOfTheVendor, MessageType.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
						return;

					OrderShippingAddress = _addressMapper.MapVendorShippingAddress(_selectedVendorCompanyInfo, OMS.Shared.Common.Enums.BusinessObjectType.PurchaseOrder);
				}
			}
		}
	}

	private void InitializeEmptyItem(PurchaseOrderItemViewModel item)
	{
		item.ParentViewModel = this;
		item.IsEmptyItem = true;
		// Quantity can only be edited while the order is a draft.
		item.CanChangeQty = PurchaseOrderStatus == PurchaseOrderStatus.Draft;
		item.ValidateGreaterThanReceivedQty = false;

		// Initialization is started without being awaited.
		item.Initialize().Forget();
	}

	private async Task<bool> SaveAndProcessAndRunAssembly(BaseChildControl window) => await SaveAndProcessInternal(window, skipEmail: false, createProductionRequest: true);

	private async Task<bool> SaveAndProcessInternal(BaseChildControl window, bool skipEmail = false, bool createProductionRequest = false)
	{
		try
		{
			// The first order-level validation message is shown, and nothing is sent.
			if (ValidationMessages.Items.Count != 0)
			{
				_messageDialog.Show(ValidationMessages.Items[0].Message, MessageType.Warning, MessageBoxButton.OK);
				return false;
			}

			if (OrderItems.Any(x => x.ValidationMessages.Items.Count != 0))
			{
				_messageDialog.Show("Stock item can't be tagged with a purchase category item.", MessageType.Warning, MessageBoxButton.OK);
				return false;
			}

			// Wait(true) comes after the checks, but because it sits inside the try, finally still
			// calls Wait(false) on the early returns.
			Wait(true);

			var settings = await _companySettingsProvider.Get();

			var data = await _purchaseOrderService.SaveAndProcess(Model, GerOrderItems(), GetExpenses(), DraftPurchaseOrdersToMergeIds,
				createProductionRequest, settings.AutomateLinkingItemDescriptionToVendor, CheckAssignVendorItems(settings));

			// Taking the Id from the response marks the order as saved, which SaveCustomData
			// relies on.
			Id = data.Id;
			Model.Id = data.Id;
			IsNew = false;

			// A null landed-cost list is treated as empty, so no bills open.
			ShowBillWindow(data.LandedCostBillInfo ?? new List<KeyValuePair<long, IList<long>>>());

			await _companySettingsProvider.RefreshAsync();
		}
		finally
		{
			Wait(false);
		}

		// Runs only after a successful call; an exception from the service skips it.
		IsChanged = false;
		await SaveCustomData();

		return true;
	}

	/// <summary>
	/// Stores the values of the order's custom dictionaries and custom fields for the saved order.
	/// </summary>
	private async Task SaveCustomData()
	{
		// An order that has never been saved has no Id to attach custom data to.
		if (Model.Id == null)
		{
			return;
		}

		// A null collection on the view model leaves the matching model list null.
		Model.CustomDictionaries = CustomDictionaries?.Select(x => x.Model).ToList();
		Model.CustomFields = CustomFields?.Select(x => x.Model).ToList();

		await _purchaseOrderService.SaveCustomData(Model.Id.Value, Model.CustomFields, Model.CustomDictionaries);
	}

	private List<PurchaseOrderItemShortModel> GerOrderItems()
	{
		// Empty rows and group footer rows are never sent.
		var itemsToSave = this.OrderItems
			.Where(x => x.IsEmptyItem is false && x is not PurchaseOrderGroupFooterItemViewModel)
			.ToList();

		var target = new List<PurchaseOrderItemShortModel>();

		foreach (var itemViewModel in itemsToSave)
		{
			CustomOrderDataManager.MapCustomOrderDataToModel(itemViewModel.Model, itemViewModel);

			// A group is sent with its sub-items nested in ChildItems. Sub-items are not added at
			// the top level, because they travel under their group.
			if (itemViewModel is PurchaseOrderGroupItemViewModel groupItemViewModel)
			{
				var childItems = new List<PurchaseOrderItemShortModel>();
				foreach (var campaignGroupSubItemViewModel in groupItemViewModel.GroupItems)
				{
					CustomOrderDataManager.MapCustomOrderDataToModel(campaignGroupSubItemViewModel.Model, campaignGroupSubItemViewModel);

					childItems.Add(campaignGroupSubItemViewModel.Model);
				}

				groupItemViewModel.Model.ChildItems = childItems;

				target.Add(groupItemViewModel.Model);
			}
			else if (itemViewModel is not PurchaseOrderGroupSubItemViewModel)
				target.Add(itemViewModel.Model);
		}

		foreach (var model in target)
		{
			// Each model lists the ids of the filtered items whose ParentItemId equals its Id.
			model.MergedItemIds = this.FilteredItems.Where(x => x.Id != null && x.ParentItemId == model.Id)
				.Select(x => x.Id.Value).ToArray();
		}

		AssignIndexes(target);

		return target;
	}

	private IList<PurchaseOrderExpenseModel> GetExpenses()
	{
		return this.Expenses.Where(x => x.IsEmptyItem is false).Select(x => x.Model).ToList();
	}

	private IList<PurchaseOrderExpenseModel> GetExpensesOnPdf()
	{
		// Same as GetExpenses, but keeps only expenses marked to show on the PDF.
		return this.Expenses.Where(x => x.IsEmptyItem is false && x.ShowOnPdf).Select(x => x.Model).ToList();
	}

	/// <summary>
	/// Numbers top-level items and their children in one running sequence, in display order. A
	/// group at 0 with two children gives the children 1 and 2, and the next item gets 3.
	/// </summary>
	private void AssignIndexes(List<PurchaseOrderItemShortModel> target)
	{
		var idx = 0;

		foreach (var child in target)
		{
			child.Index = idx++;

			if (child.ChildItems is not null && child.ChildItems.Any())
			{
				child.ChildItems.ForEach(s => s.Index = idx++);
			}
		}
	}

	private async Task<bool> DraftSave(IBaseChildControl window)
	{
		// Always reports true, whatever the draft save does.
		await DraftSaveAsync(window, true, false);
		return true;
	}

	public bool FilterExpenses(object obj)
	{
		// With no search text, every row is shown.
		if (string.IsNullOrEmpty(SearchQuery)) return true;

		if (obj is PurchaseOrderExpenseViewModel expenseViewModel)
		{
			// Empty rows and rows with no chart of account stay visible while filtering.
			if (expenseViewModel.IsEmptyItem)
				return true;

			if (expenseViewModel.ChartOfAccount is null)
				return true;

			if (string.IsNullOrEmpty(SearchQuery))
				return true;

			// Case-insensitive substring match on the chart of account name. Objects that are not
			// expense rows are hidden while a query is set.
			var query = SearchQuery.ToUpperInvariant();

			return expenseViewModel.ChartOfAccount.Name.ToUpperInvariant().Contains(query);
		}
		return false;
	}
}
