using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.PurchaseOrders;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.UserControls.ContainerLoadTracking;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Warehouse;

namespace OMS.ViewModels.ContainerLoadTracking.Edit;

#nullable enable
public partial class ContainerLoadTrackingViewModel
: EditWithCustomDataViewModel<ContainerLoadTrackingModel>, IOrderViewModel, IHandleEscOrder,
    IAskAndQuickSaveViewModel<ContainerLoadTrackingModel>
{
	private bool _applyPoItemsForOverFilled;
	private bool _canHaveExtraMaterial;
	private bool _inSelectPoItemOperation;
	private bool _showItemProductSizeInformer;
	private bool _showContainerSizeApprovedInformer;
	private bool _showGeneralContainerSizeApprovedInformer;
	private bool _containerSizeCategoryApproved;
	private bool _viewDoubleItems = true;
	private bool _viewDoubleItemsExpenses = true;
	private BaseChildControl? _currentOpenWindow;
	private ContainerLoadOrderStatus? _behaviorBeforeSave;
	private bool _keepDownloadHistory;
	private bool _orderWindowCannotCloseByEsc;

	/// <summary>
	/// Set once the purchase order rows are applied to an over-filled load.
	/// </summary>
	public bool ApplyPoItemsForOverFilled
	{
		get => _applyPoItemsForOverFilled;
		set => SetProperty(ref _applyPoItemsForOverFilled, value);
	}

	/// <summary>
	/// Whether the load may carry more material than its purchase orders hold.
	/// </summary>
	public bool CanHaveExtraMaterial
	{
		get => _canHaveExtraMaterial;
		set => SetProperty(ref _canHaveExtraMaterial, value);
	}

	/// <summary>
	/// True while a SKU assignment dialog is open.
	/// </summary>
	public bool InSelectPoItemOperation
	{
		get => _inSelectPoItemOperation;
		set => SetProperty(ref _inSelectPoItemOperation, value);
	}

	public bool ShowItemProductSizeInformer
	{
		get => _showItemProductSizeInformer;
		set => SetProperty(ref _showItemProductSizeInformer, value);
	}

	public bool ShowContainerSizeApprovedInformer
	{
		get => _showContainerSizeApprovedInformer;
		set => SetProperty(ref _showContainerSizeApprovedInformer, value);
	}

	public bool ShowGeneralContainerSizeApprovedInformer
	{
		get => _showGeneralContainerSizeApprovedInformer;
		set => SetProperty(ref _showGeneralContainerSizeApprovedInformer, value);
	}

	public bool ContainerSizeCategoryApproved
	{
		get => _containerSizeCategoryApproved;
		set => SetProperty(ref _containerSizeCategoryApproved, value);
	}

	/// <summary>
	/// Whether the item grid shows its double-item columns.
	/// </summary>
	public bool ViewDoubleItems
	{
		get => _viewDoubleItems;
		set => SetProperty(ref _viewDoubleItems, value);
	}

	/// <summary>
	/// Whether the expense grid shows its double-item columns.
	/// </summary>
	public bool ViewDoubleItemsExpenses
	{
		get => _viewDoubleItemsExpenses;
		set => SetProperty(ref _viewDoubleItemsExpenses, value);
	}

	/// <summary>
	/// The status the load moves to with the next save, chosen just before saving.
	/// </summary>
	public ContainerLoadOrderStatus? BehaviorBeforeSave
	{
		get => _behaviorBeforeSave;
		set => SetProperty(ref _behaviorBeforeSave, value);
	}

	/// <summary>
	/// Whether the screen keeps a history of downloaded documents.
	/// </summary>
	public bool KeepDownloadHistory
	{
		get => _keepDownloadHistory;
		set => SetProperty(ref _keepDownloadHistory, value);
	}

	/// <summary>
	/// The child window this screen has opened, if any.
	/// </summary>
	public BaseChildControl? CurrentOpenWindow
	{
		get => _currentOpenWindow;
		set => SetProperty(ref _currentOpenWindow, value);
	}

	/// <summary>
	/// The open child window can be closed unless it is the order window that Esc may not close.
	/// </summary>
	public bool CanCloseCurrentOpenedWindow => CurrentOpenWindow != null && !_orderWindowCannotCloseByEsc;

	/// <summary>
	/// Position of the selected row in the item grid; null when no row is selected.
	/// </summary>
	public int? SelectedContainerLoadTrackingIndex =>
		SelectedItem == null || Items == null ? null : Items.IndexOf(SelectedItem);

	public string PurchaseOrderTitle { get; set; } = nameof(Model.PurchaseOrderFullTitle);
	public string PoItemsSku { get; set; } = nameof(PoItemsSku);

	/// <summary>
	/// The purchase order tab of the selected row: the purchase order rows it is filled from.
	/// </summary>
	public ContainerLoadTrackingPurchaseOrderTabViewModel SelectedItempPurchaseOrderTab { get; } = new();

	private string? _approvedContainerSizeCategory;
	private string? _generalContainerSizeCategory;

	/// <summary>
	/// The container size category (its dictionary value id) approved for this load.
	/// </summary>
	public string? ApprovedContainerSizeCategory
	{
		get => _approvedContainerSizeCategory;
		set => SetProperty(ref _approvedContainerSizeCategory, value);
	}

	/// <summary>
	/// The general container size category (its dictionary value id) of this load.
	/// </summary>
	public string? GeneralContainerSizeCategory
	{
		get => _generalContainerSizeCategory;
		set => SetProperty(ref _generalContainerSizeCategory, value);
	}

	/// <summary>
	/// The type code of the load's warehouse.
	/// </summary>
	public string? WarehouseTypeCode => Warehouse?.Type.ToString();

	/// <summary>
	/// Set when this screen runs as a closable child; it then keeps its child-window subscription
	/// when it is destroyed.
	/// </summary>
	public bool IsClosable { get; set; }

	#region Public methods

	/// <summary>
	/// Posts the edited load through the screen's save, with the status chosen before saving.
	/// </summary>
	protected Task<bool> EditModelAction(BaseChildControl? window)
	{
		return SaveInternal(window!, BehaviorBeforeSave);
	}

	public void SelectAllRows(bool value)
	{
		// Blank trailing rows are never selected or deselected.
		Items.Where(x => !x.IsEmptyItem).ToList()
			.ForEach(x => x.SetSelection(value));
	}

	public void SelectAllRowsExpenses(bool value)
	{
		Expenses.Where(x => !x.IsEmptyItem).ToList()
			.ForEach(x => x.SetSelection(value));
	}

	public async Task<bool> CheckVendorExist(string vendorName)
	{
		// A blank name returns false without calling the server. Only active vendors whose name
		// is the given one count as existing.
		if (string.IsNullOrWhiteSpace(vendorName))
		{
			return false;
		}

		var filter = new VendorFilter
		{
			Name = vendorName,
			ActiveState = ActiveState.Active
		};

		var vendors = await _vendorService.Search(filter);

		return vendors.Any(x => string.Equals(x.Name?.Trim(), vendorName.Trim(), StringComparison.OrdinalIgnoreCase));
	}

	public async Task<bool> CheckFirstLastNameVendorExist(string vendorName)
	{
		// This matches the name against the vendors' whole search text (names, company, contact)
		// and applies the same active rule as `CheckVendorExist`.
		if (string.IsNullOrWhiteSpace(vendorName))
		{
			return false;
		}

		var filter = new VendorFilter
		{
			SearchQuery = vendorName,
			IsCommonSearch = true,
			ActiveState = ActiveState.Active
		};

		var vendors = await _vendorService.Search(filter);

		return vendors.Any();
	}

	#endregion

	private void CloseCurrentOpenedWindow()
	{
		// When the window cannot be closed, nothing is released, including the `ChildClosed`
		// subscription.
		if (CanCloseCurrentOpenedWindow == false)
		{
			return;
		}
		var openWindow = CurrentOpenWindow;
		if (openWindow != null)
		{
			NavigationManager.CloseWindow(openWindow);
		}
		CurrentOpenWindow = default(BaseChildControl?);
		if (openWindow != null)
		{
			openWindow.Unloaded -= ChildClosed;
		}
	}

	/// <summary>
	/// Appends the given number of blank expense rows, in one batch, after the filled ones.
	/// </summary>
	private void AppendEmptyRowsExpense(int count)
	{
		var rows = new List<ContainerLoadTrackingExpenseViewModel>();
		for (var i = 0; i < count; i++)
		{
			rows.Add(AddNewEmptyExpense(false));
		}

		Expenses.AddRange(rows);
	}

	/// <summary>
	/// Appends the given number of blank item rows, in one batch, after the filled ones.
	/// </summary>
	private void AppendEmptyRows(int count)
	{
		var rows = new List<ContainerLoadTrackingItemViewModel>();
		for (var i = 0; i < count; i++)
		{
			var row = DependencyContainer.Resolve<ContainerLoadTrackingItemViewModel>();
			row.ParentViewModel = this;
			row.IsEmptyItem = true;
			_ = row.Initialize();
			rows.Add(row);
		}

		Items.AddRange(rows);
	}

	public void ClearPreviousContainersNumbers()
	{
		if (Model != null)
		{
			Model.PreviousContainersNumbers = null;
		}
	}

	#region Append/Convert items from PO

	public async Task AddContainerLoadTrackingExpenseFromPo(
		IList<
				PurchaseOrderExpenseModel>?
			lineExpenses)
	{
		var expensesViewModels = new List<ContainerLoadTrackingExpenseViewModel>();

		foreach (var model in lineExpenses)
		{
			var viewModel = DependencyContainer.Resolve<ContainerLoadTrackingExpenseViewModel>();
			viewModel.ParentViewModel = this;
			viewModel.Model = new ContainerLoadTrackingExpenseModel
			{
				ChartOfAccount = model.ChartOfAccount,
				Amount = model.Amount
			};
			expensesViewModels.Add(viewModel);
		}

		await AddContainerLoadTrackingExpenseFromPo(expensesViewModels);
	}

	public async Task AddContainerLoadTrackingExpenseFromPo(
		IList<PurchaseOrderExpenseViewModel>? lineExpenses)
	{
		var expensesViewModels = new List<ContainerLoadTrackingExpenseViewModel>();

		foreach (var viewLineExpense in lineExpenses)
		{
			var viewModel = DependencyContainer.Resolve<ContainerLoadTrackingExpenseViewModel>();
			viewModel.ParentViewModel = this;
			viewModel.Model = new ContainerLoadTrackingExpenseModel
			{
				ChartOfAccount = viewLineExpense.Model.ChartOfAccount,
				Amount = viewLineExpense.Model.Amount
			};
			expensesViewModels.Add(viewModel);
		}

		await AddContainerLoadTrackingExpenseFromPo(expensesViewModels);
	}

	public async Task AddContainerLoadTrackingExpenseFromPo(
		IList<ContainerLoadTrackingExpenseViewModel> lineExpenses)
	{
		// The merge runs on a thread-pool thread through `Task.Run`, so everything it touches is
		// reached off the caller's thread.
		await Task.Run(() =>
		{
			// The incoming list replaces the current expense set by expense type id. Types that
			// are missing from it are removed, new types are appended, and types on both sides
			// keep their existing row and amount. Incoming rows without an expense type are never
			// added.
			var existExpenses = Expenses.Where(x => !x.IsEmptyItem).ToList();
			var ids = existExpenses.Any()
				? existExpenses
					.Where(x => x.Model.ChartOfAccount != null).Select(x => x.Model.ChartOfAccount!.Id)
					.ToList()
				: new List<long?>();

			var unionIds = lineExpenses.Where(x => x.Model.ChartOfAccount != null)
				.Select(x => x.Model.ChartOfAccount!.Id).ToList();
			// `deletedIds` and `newIds` are deferred queries. They are evaluated against `ids` and
			// `unionIds`, which are not changed after they are built here.
			var deletedIds = ids.Where(x => !unionIds.Contains(x));

			var deleted = existExpenses
				.Where(x =>
					x.Model.ChartOfAccount is not null &&
					deletedIds.Contains(x.Model.ChartOfAccount.Id)).ToList();
			Expenses.RemoveRange(deleted);

			var newIds = unionIds.Where(x => !ids.Contains(x));
			var added = lineExpenses.Where(x =>
				x.Model.ChartOfAccount is not null &&
				newIds.Contains(x.Model.ChartOfAccount.Id));
			Expenses.AddRange(added);
			// Five blank rows are appended after the merge so the grid keeps editable trailing
			// rows.
			AppendEmptyRowsExpense(5);

			UpdateTotal();
			// The property is assigned to itself, presumably so its setter runs again after the
			// totals above are recalculated.
			TotalExpenses = TotalExpenses;
		});
	}

	public async Task AddCustomValuesEntitiesInContainerLoadTrackingFromPO(
		PurchaseOrderModel purchaseOrderModel)
	{
		var results = new List<CustomValuesEntityModel>();
		// When the purchase order has no custom field values, `CustomValuesEntities` is set to an
		// empty list, which clears any values taken over earlier.
		if (purchaseOrderModel.CustomFields != null &&
			purchaseOrderModel.CustomFields.Any())
		{
			foreach (var field in purchaseOrderModel.CustomFields)
			{
				var resultRows =
					await _customFieldService.LoadValues(field.CustomFieldId);

				if (resultRows.Any())
				{
					// `First` throws when the fetched value list does not contain the purchase
					// order's value id.
					var customFieldValue = resultRows.First(x => x.Id == field.Id);
					results.Add(new CustomValuesEntityModel
					{
						CustomField = resultRows.First(x => x.CustomFieldId == field.CustomFieldId)
							.CustomField,
						CustomFieldValue = customFieldValue
					});
				}
			}

			// A company or warehouse value is added only when the first pass did not already
			// produce one. In that case the first fetched row is used as the value, not the
			// purchase order's own value.
			if (!results.Any(x => x.CustomFieldValue?.Code == CustomFieldIds.CompanyCode))
			{
				var purchaseOrderCompanyResults =
					purchaseOrderModel.CustomFields.Where(x =>
						x.CustomField!.Code == CustomFieldIds.CompanyCode);
				if (purchaseOrderCompanyResults.Any())
				{
					var resultRows =
						await _customFieldService.LoadValues(purchaseOrderCompanyResults.First().CustomFieldId);
					if (resultRows.Any())
					{
						var customFieldValue =
							resultRows.First(x => x.Id == resultRows.First().Id);
						results.Add(new CustomValuesEntityModel
						{
							CustomField = purchaseOrderCompanyResults.First().CustomField,
							CustomFieldValue = customFieldValue
						});
					}
				}
			}

			if (!results.Any(x => x.CustomFieldValue?.Code == CustomFieldIds.WarehouseCode))
			{
				var purchaseOrderCompanyResults =
					purchaseOrderModel.CustomFields.Where(x =>
						x.CustomField!.Code == CustomFieldIds.WarehouseCode);
				if (purchaseOrderCompanyResults.Any())
				{
					var resultRows =
						await _customFieldService.LoadValues(purchaseOrderCompanyResults.First().CustomFieldId);
					if (resultRows.Any())
					{
						var customFieldValue =
							resultRows.First(x => x.Id == resultRows.First().Id);
						results.Add(new CustomValuesEntityModel
						{
							CustomField = purchaseOrderCompanyResults.First().CustomField,
							CustomFieldValue = customFieldValue
						});
					}
				}
			}
		}

		Model.CustomValuesEntities = results;

		InitializeCustomFieldValues();
	}

	/// <summary>
	/// Puts the taken-over custom field values on the load's own custom fields and builds their
	/// selectors again, so the screen shows them.
	/// </summary>
	private void InitializeCustomFieldValues()
	{
		if (Model.CustomFields == null)
		{
			return;
		}

		foreach (var entry in Model.CustomValuesEntities ?? new List<CustomValuesEntityModel>())
		{
			var field = Model.CustomFields.FirstOrDefault(x => x.Id == entry.CustomField?.Id);
			if (field != null)
			{
				field.Value = entry.CustomFieldValue?.Name;
			}
		}

		_ = InitCustomFields();
	}

	/// <summary>
	/// Makes sure the load has its item list.
	/// </summary>
	private void InitializeContainerLoadItems()
	{
		Items ??= new OMS.Utils.ObservableRangeCollection<ContainerLoadTrackingItemViewModel>();
	}

	/// <summary>
	/// The item custom field columns of the load, each with the custom field selectors of its field.
	/// </summary>
	public IList<ItemCustomFieldCaption> ItemsCustomFieldCaptions =>
		(CustomOrderData?.ItemsCustomFields ?? new List<OMS.Models.Shared.Base.NameIndexDto>())
		.Select(column => new ItemCustomFieldCaption(column,
			(CustomFields ?? new System.Collections.ObjectModel.ObservableCollection<ICustomFieldOrderSelectorViewModel>())
			.Where(x => x.Model?.CustomFieldId == column.Id).ToList()))
		.ToList();

	/// <summary>
	/// The item custom dictionary columns of the load, each with the dictionary selectors of its dictionary.
	/// </summary>
	public IList<ItemCustomDictionaryCaption> ItemsCustomDictionaryCaptions =>
		(CustomOrderData?.ItemsCustomDictionaries ?? new List<OMS.Models.Shared.Base.NameIndexDto>())
		.Select(column => new ItemCustomDictionaryCaption(column,
			(CustomDictionaries ?? new System.Collections.ObjectModel.ObservableCollection<ICustomDictionaryOrderSelectorViewModel>())
			.Where(x => x.Model?.Dictionary?.Id == column.Id).ToList()))
		.ToList();

	/// <summary>
	/// The column orders of the item form: dictionary columns and field columns by name and code.
	/// </summary>
	public ItemFormBuilderCaptionOrders FormBuilders => new(
		ItemsCustomDictionaryCaptions.SelectMany(caption => caption.CustomDictionaryValues
			.Select(x => new ItemFormBuilderCaptionOrder(caption.Name, x.Model?.CustomDictionaryType?.Code))).ToList(),
		ItemsCustomFieldCaptions.SelectMany(caption => caption.CustomFieldValues
			.Select(x => new ItemFormBuilderCaptionOrder(caption.Name, x.Model?.CustomField?.Code))).ToList());

	/// <summary>
	/// The selectors of the item form, one container of dictionary selectors and one of field selectors,
	/// each selector under its column caption.
	/// </summary>
	public IList<IList<ItemFormBuilderSelector>?> ItemsFormBuilderSelectors => new List<IList<ItemFormBuilderSelector>?>
	{
		ItemsCustomDictionaryCaptions.SelectMany(caption => caption.CustomDictionaryValues
			.Select(x => new ItemFormBuilderSelector(caption.Column, x, null))).ToList(),
		ItemsCustomFieldCaptions.SelectMany(caption => caption.CustomFieldValues
			.Select(x => new ItemFormBuilderSelector(caption.Column, null, x))).ToList()
	};

	public async Task ConvertBackItemsFromPo(IList<ContainerLoadTrackingItemViewModel> items)
	{
		InitializeContainerLoadItems();

		var availableCategories = CustomOrderData?.ItemsCustomDictionaries;

		var addedItems = new List<ContainerLoadTrackingItemViewModel>();

		foreach (var addedItem in items)
		{
			var itemModel = addedItem.Model;
			// Without over-filled application, and when extra material is allowed, each row's
			// quantity is reset to its remaining quantity before it is inserted.
			if (!ApplyPoItemsForOverFilled && CanHaveExtraMaterial)
			{
				/////// Overfilled
				itemModel.CltQty = itemModel.RemainingQty;
			}

			if (itemModel.CustomValuesEntities != null &&
				itemModel.CustomValuesEntities.Any())
			{
				var availableCustomFields =
					ItemsCustomFieldCaptions.SelectMany(x => x.CustomFieldValues).ToList();

				foreach (var entry in itemModel.CustomValuesEntities)
				{
					var selectedField = entry.CustomField;
					var selectedFieldValue = entry.CustomFieldValue;
					if (availableCustomFields.Any(x => x.Model?.CustomFieldId == selectedField!.Id))
					{
						var selectorField = ItemsCustomFieldCaptions.SelectMany(x =>
												x.CustomFieldValues).ToList()
											.FirstOrDefault(x => x.Model?.CustomFieldId == selectedField!.Id)!;
						await selectorField.EditSelectedOrderItemCommand(
							selectedFieldValue);
					}
				}
			}

			if (itemModel.CustomDictionaryInstances != null &&
				itemModel.CustomDictionaryInstances.Any())
			{
				var availableCustomDictionaries = ItemsCustomDictionaryCaptions
					.Where(x => x.CustomDictionaryValues.Any()).Select(x =>
						x.CustomDictionaryValues.First().Model.CustomDictionaryType)
					.ToList();

				foreach (var entry in itemModel.CustomDictionaryInstances)
				{
					var selectedDictionary = entry.CustomDictionaryType;
					var selectedDictionaryValue = entry;
					if (availableCustomDictionaries.Any(x =>
						x?.Id == selectedDictionary!.Id))
					{
						var selectorDictionary = ItemsCustomDictionaryCaptions.Where(x =>
								x.CustomDictionaryValues.Any()).Select(x =>
								x.CustomDictionaryValues.First())
							.ToList().FirstOrDefault(x => x.Model.CustomDictionaryType!.Id == selectedDictionary!.Id)!;
						await selectorDictionary.EditSelectedCustomDictionaryOrderItemCommand(selectedDictionaryValue);
					}
				}
			}

			var captionOrders = FormBuilders.ItemCaptionOrders;
			foreach (var container in ItemsFormBuilderSelectors.Where(x => x != null))
			foreach (var orderSelector in container!)
			{
				var caption = orderSelector.ContainerCaption!.Name;
				var capsOrders = captionOrders.Where(x => x.ColumnName == caption).ToList();
				if (capsOrders.GroupBy(x => x.ColumnName).Any())
				{
					var orderSelectors =
						ItemsCustomDictionaryCaptions.SelectMany(x => x.CustomDictionaryValues);
					var filteredOrderSelectorsByCaps = new List<ICustomDictionaryOrderSelectorViewModel>();

					if (orderSelectors != null)
					{
						captionOrders.ForEach(z =>
						{
							var list = orderSelectors
								.Where(x => x.Model.CustomDictionaryType.Code == z.ColumnCode)
								.ToList();
							filteredOrderSelectorsByCaps.AddRange(list);
						});
					}

					var availableOrderSelectorsAll =
						filteredOrderSelectorsByCaps.Where(x => x.Model != null && x.Model.CustomDictionaryType != null)
							.Select(x => x.Model.CustomDictionaryType.Code)
							.ToList();

					if (availableOrderSelectorsAll.Contains(orderSelector.Model.CustomDictionaryType
						.Code))
					{
						await orderSelector.EditSelectedCustomDictionaryOrderItemCommand(
							itemModel.CustomDictionaryInstances!.Where(x =>
								x.CustomDictionaryType!.Code ==
								orderSelector.Model.CustomDictionaryType.Code).ToList().First()
						);
					}
				}
			}

			var fieldsCaptionOrders = FormBuilders.FieldsCaptionOrders;
			foreach (var container in ItemsFormBuilderSelectors.Where(x => x != null))
			foreach (var orderSelector in container!)
			{
				var caption = orderSelector.ContainerCaption!.Name;
				var capsOrders = fieldsCaptionOrders.Where(x => x.ColumnName == caption).ToList();
				if (capsOrders.GroupBy(x => x.ColumnName).Any())
				{
					var orderSelectors =
						ItemsCustomFieldCaptions.SelectMany(x => x.CustomFieldValues).ToList();
					var filteredOrderSelectorsByCaps = new List<ICustomFieldOrderSelectorViewModel>();

					if (orderSelectors != null)
					{
						fieldsCaptionOrders.ForEach(z =>
						{
							var list = orderSelectors
								.Where(x => x.Model.CustomField!.Code == z.ColumnCode).ToList();
							filteredOrderSelectorsByCaps.AddRange(list);
						});
					}

					var availableOrderSelectorsAll =
						filteredOrderSelectorsByCaps
							.Where(x => x.Model != null && x.Model.CustomField != null)
							.Select(x => x.Model.CustomField!.Code)
							.ToList();
					if (availableOrderSelectorsAll.Contains(orderSelector.Model.CustomField!.Code))
					{
						await orderSelector.EditSelectedOrderItemCommand(
							itemModel.ProductCustomFieldValues!.Where(x =>
								x.CustomField.Code ==
								orderSelector.Model.CustomField.Code).ToList().First());
					}
				}
			}

			// A null or negative selected index inserts at the top. Otherwise each item goes in at
			// the same index, so a batch ends up in reverse order.
			if (SelectedContainerLoadTrackingIndex == null ||
				SelectedContainerLoadTrackingIndex < 0)
			{
				Items.Insert(0, addedItem);
			}
			else
			{
				Items.Insert(SelectedContainerLoadTrackingIndex.Value, addedItem);
			}

			if (itemModel.PoItemQtys != null && itemModel.PoItemQtys.Any())
			{
				var converter = new ContainerLoadPurchaseOrderItemConverter();
				var poItemQtys = new List<ContainerLoadTrackingPurchaseOrderItemViewModel>();
				foreach (var pair in itemModel.PoItemQtys)
				{
					var model = (await _containerLoadOrderService.LoadPurchaseOrders(new List<long> { pair.Key }))
						.FirstOrDefault();
					if (model != null)
					{
						poItemQtys.Add(new ContainerLoadTrackingPurchaseOrderItemViewModel(
							converter.ConvertBack(model)!));
					}
				}
				SelectedItempPurchaseOrderTab.PoItems.AddRange(poItemQtys);
			}

			addedItems.Add(addedItem);
		}

		AppendEmptyRows(5);

		if (ApplyPoItemsForOverFilled && CanHaveExtraMaterial)
		{
			_messageDialog.Show(Resources.Dictionary.ContainerLoadInOverfilled, MessageType.Info);
			// The loop walks rows in their current order and stops at the first row with no
			// unfilled quantity. Rows after that point are not marked as over-filled, even if they
			// still have an unfilled amount.
			foreach (var item in Items)
			{
				if (item.NotFillQty > 0M)
					item.OverFilledQty = item.NotFillQty;
				else
					break;
			}
		}

		// The product-size informer is only ever switched on here, never off. It turns on once any
		// non-empty row has a non-blank product size value.
		if (Items.Where(x => !x.IsEmptyItem).ToList().Any(x =>
			x.Model.CustomValuesEntities!.Where(y =>
				y.CustomField!.Code == CustomFieldIds.ProductSizeCode).ToList().Any(y =>
				!string.IsNullOrWhiteSpace(y.CustomFieldValue!.Name))))
		{
			ShowItemProductSizeInformer = true;
		}

		var assignedPoItems =
			(Model.PoItems ?? new List<ContainerLoadTrackingPurchaseOrderItemModel>()).ToList();

		// Purchase orders that are not yet among the assigned items are fetched and appended.
		// Existing assignments are kept. Nothing is fetched when no items were added.
		if (addedItems.Any())
		{
			var unionIds = Model.PurchaseOrderIds.ToList();
			var currentIds = assignedPoItems.Select(x => x.Id).ToList();
			var newIds = unionIds.Where(x => !currentIds.Contains(x));

			var newPoItems = await _containerLoadOrderService.LoadPurchaseOrders(newIds.ToList());
			assignedPoItems.AddRange(newPoItems);
		}

		Model.PoItems = assignedPoItems;
	}
	#endregion

	#region Behaviors

	public bool NeedToExecuteQuickSaveBeforeApply()
	{
		return false;
	}

	#region Containers

	public void ContainerSizeAssignClickMethod()
	{
		// An error shows only when both categories are unset. Approval then requires the model's
		// shipping container size to match the approved category's value id.
		if (ApprovedContainerSizeCategory == default &&
			GeneralContainerSizeCategory == default)
		{
			_messageDialog.Show(Resources.Dictionary.CannotApproveOrDisaproveSelectedData, MessageType.Error);
		}
		else
		{
			var converter = new ItemCategoryOrderSelectorConverter();
			var container =
				converter.ConvertBack(
					Model.ShippingContainerSizeCategoryId.ToString());
			var result = converter.ConvertBack(ApprovedContainerSizeCategory);
			if (
				container?.CustomDictionaryValueId == result.CustomDictionaryValueId
			)
			{
				ShowContainerSizeApprovedInformer = false;
				ContainerSizeCategoryApproved = true;
			}
		}
	}

	public void GeneralContainerSizeAssignClickMethod()
	{
		// Unlike the method above, this one requires both categories to be set.
		if (ApprovedContainerSizeCategory == null ||
			GeneralContainerSizeCategory == null)
		{
			_messageDialog.Show(Resources.Dictionary.CannotApproveOrDisaproveSelectedData, MessageType.Error);
		}
		else
		{
			var converter = new ItemCategoryOrderSelectorConverter();
			var container =
				converter.ConvertBack(
					Model.ShippingContainerSizeCategoryId.ToString());
			var result = converter.ConvertBack(ApprovedContainerSizeCategory);
			if (
				container?.CustomDictionaryValueId == result.CustomDictionaryValueId
			)
			{
				ShowGeneralContainerSizeApprovedInformer = false;
				ContainerSizeCategoryApproved = true;
			}
		}
	}
	#endregion

	#region Item SKU

	public void ChangeSelectItemSkuPo(string value)
	{
		// "def_Yes" opens the SKU assignment dialog only when the PO-linked rows form more than
		// one group. Grouping uses the key sequence itself, so rows with equal keys can still land
		// in different groups.
		if (value == "def_Yes")
		{
			var itemGroups = Items
				.Where(x => !x.IsEmptyItem && x.Model.PoItemQtys is not null &&
							x.Model.PoItemQtys.Any())
				.GroupBy(x => x.Model.PoItemQtys!.Select(c => c.Key))
				.ToList();

			if (itemGroups.Count > 1)
			{
				// `InSelectPoItemOperation` stays true only while the modal dialog is open.
				InSelectPoItemOperation = true;

				using var context = new ReportContext()
				{
					FormType = FormType
				};

				var view = new AssignSkuDialog(context, this);
				view.ShowDialog();

				InSelectPoItemOperation = false;

				var resultItems = view.GetResult()?.OfType<ContainerLoadTrackingItemModel>().ToList();

				if (resultItems != null && resultItems.Any())
				{
					foreach (var item in Model!.PoItems!.ToList())
					{
						if (resultItems.All(x => x.Id != item.Id))
						{
							Model.PoItems!.Remove(item);
						}
					}

					foreach (var item in Model!.PoItems!.ToList())
					{
						Model.PoItems!.Remove(item);
					}
				}

			}
		}
		else if (value == "def_No")
		{
			InSelectPoItemOperation = true;
			// The purchase order rows are assigned to the load's items in the link panel.
			LinkPurchaseOrderItemsToContainerLoadOrder.Show(new DetailedPanels.LinkPurchaseOrderItemsToContainerLoadOrderInputModel
			{
				Warehouse = Warehouse
			});
			InSelectPoItemOperation = false;
		}
	}
	#endregion

	#endregion Behaviors

	private void ChildClosed(object? sender, EventArgs e)
	{
		CurrentOpenWindow = default(BaseChildControl?);
		// The child that raised this is closed through the navigation manager, which closes the
		// window hosting it.
		if (sender is BaseChildControl child)
		{
			child.Unloaded -= ChildClosed;
			NavigationManager.CloseWindow(child);
		}
	}

	#region Save  methods

	/// <summary>
	/// Raised when a save run through a saver has finished without success.
	/// </summary>
	public event EventHandler? SavingFinished;

	/// <summary>
	/// Saves through the screen's save; the window is left open when skipClose is set. Validation
	/// messages come back in the result.
	/// </summary>
	private async Task<(bool IsValid, string? Errors)> Save(Saver saver, bool skipClose)
	{
		var validation = await ValidateValues();
		if (!validation.IsValid)
		{
			return (false, validation.Message);
		}

		var saved = await SaveInternal(null!, BehaviorBeforeSave, skipClose);
		return (saved, null);
	}

	private async Task<bool> SaveAction(Saver saver)
	{
		// Previous container numbers are cleared before every save attempt, including attempts
		// that fail validation.
		ClearPreviousContainersNumbers();
		// The handler is detached before it is attached, so repeated saves on the same saver do
		// not subscribe it twice.
		if (SavingFinished != null)
		{
			saver.SavingFinished -= SavingFinished!;
		}

		saver.SavingFinished += SavingFinished!;
		var saveResult = await Save(saver, true);
		// On success, the delete permission is fetched again from the server, because a saved
		// container may no longer be deletable.
		if (saveResult.IsValid)
		{
			// Lists showing this load reload it.
			Messenger.Send(EventMessageTypes.ContainerLoadOrderChanged, Model.Id);

			if (saver.ActivateNumerator)
			{
				_soundManager.PlayPosBeepSound();
			}

			Model.CanDelete = await _containerLoadOrderService.IsCanDeleteByContainerLoadId(Model.Id!.Value);
			if (saver.CloseOnSave)
			{
				CloseCommand.Execute(false);
			}

			Changed = false;
			return true;
		}

		// The failed save result is raised only on the failure path. Validator errors show in a
		// dialog when present.
		saver.RaiseSavingFinished(this);
		if (saveResult.Errors != null)
		{
			_messageDialog.Show(saveResult.Errors, MessageType.Warning);
		}

		return false;
	}

	public void UserControlAttached()
	{
		if (CurrentOpenWindow != null)
		{
			CurrentOpenWindow.Unloaded += ChildClosed;
		}
	}

	protected override void DestroyInternal()
	{
		base.DestroyInternal();
		TagAttention?.Destroy();
		if (UserTasks != null)
		{
			UserTasks.PropertyChanged -= OnUserTasksPropertyChanged;
			UserTasks.Destroy();
		}

		// Closable view models return after the cleanup above and keep their `ChildClosed`
		// subscription.
		if (IsClosable)
		{
			return;
		}

		if (CurrentOpenWindow != null)
		{
			CurrentOpenWindow.Unloaded -= ChildClosed;
		}
	}

	/// <summary>
	/// Told when the edited load has been posted, so its owner can take the new model in.
	/// </summary>
	public Action<ContainerLoadTrackingViewModel>? IncomingWhenEditModelChanged { get; set; }

	public bool CanCommitSave(string reason)
	{
		switch (reason)
		{
			case nameof(EditModelAction):
				return CanHandleInnerPostAction(EditModelAction,
					IncomingWhenEditModelChanged);
			default:
				return false;
		}

		static bool CanHandleInnerPostAction(
			Func<BaseChildControl?, Task<bool>> post,
			Action<ContainerLoadTrackingViewModel>? saved)
		{
			// Commit is allowed only for the `EditModel` reason, and only when both the post
			// delegate and the incoming-change handler are set.
			return post != null && saved != null;
		}
	}

	public void CommitSave(string reason)
	{
		switch (reason)
		{
			case nameof(EditModelAction):
				IncomingWhenEditModelChanged?.Invoke(this);
				break;
			default:
				break;
		}
	}

	public void HandleSaveSuccess(string reason)
	{
		switch (reason)
		{
			case nameof(EditModelAction):
				break;
			default:
				break;
		}
	}

	public void HandleSaveFail(string reason)
	{
	}

	public async Task<bool> PreSaveAction()
	{
		// A purchase order has to be selected before any other pre-save step runs.
		if (Model.PurchaseOrderFullTitle.IsNullOrEmpty())
		{
			_messageDialog.Show(Resources.Dictionary.SelectPurchaseOrderError, MessageType.Error);
			return false;
		}

		// The short title is built before the duplicate tracking number check, and it stays set
		// even when saving stops.
		Model.ContainerShortTitle = await CreateTitleSelector.ContainerShortTitle(this);

		if (CreateTitleSelector.ThereAreDuplicatedTrackingNumbers(this))
		{
			_messageDialog.Show(Resources.Dictionary.CannotSave_SameTrackingNumbers, MessageType.Error);
			return false;
		}

		// fill Po item with 0, apply when overfilled
		if (Items.Where(x => !x.IsEmptyItem).GroupBy(x => x.RemainingQty)
				.ToList().Count > 1 && CanHaveExtraMaterial && !ApplyPoItemsForOverFilled)
		{
			ApplyPoItemsForOverFilled = true;

			_messageDialog.Show(Resources.Dictionary.ContainerLoadInOverfilled, MessageType.Info);
			return false;
		}

		// The bin check runs only for bin-location warehouses. For any other warehouse type, a
		// false result from it does not block the save.
		if (!await PurchaseOrderHaveBinItems(Model.PoItems) && WarehouseTypeCode == WarehouseTypeId.BinLocationCode)
		{
			// The screen goes back to editing its input before the save.
			IsEdit = true;
			return false;
		}

		// The status is set after the blocking checks above, so a save rejected earlier leaves
		// `CenterStatus` unchanged.
		SetBehaviorOrder();

		if (Model.CustomValuesEntities != null &&
			Model.CustomValuesEntities.Any())
		{
			foreach (var entry in Model.CustomValuesEntities)
			{
				var selectedField = entry.CustomField;
				var selectedFieldValue = entry.CustomFieldValue;
				if (CustomFields.Any(x => x.Model?.CustomFieldId == selectedField!.Id))
				{
					var selectorField = CustomFields.FirstOrDefault(x =>
						x.Model?.CustomFieldId == selectedField!.Id)!;
					selectorField.Value = selectedFieldValue?.Value!;
				}
			}
		}

		// `DivideBySelectedBatches(true)` runs inside `IsExists`. If it reports a split on any
		// row, the save stops so the user can review the refreshed summary first.
		if (Items.Where(x => !x.IsEmptyItem && x.HasItemWithBatches && CanUseBatchControl)
				.ToList().Any(x => x.DivideBySelectedBatches(true)))
		{
			RefreshItemSummary(Items.Where(x => !x.IsEmptyItem)
				.FirstOrDefault(x => x.HasItemWithBatches)!);
			return false;
		}

		// This rejects the save when a non-empty row holds a UOM-converted status with a negative
		// quantity, unless the row is still pending.
		if (Items.Where(x => !x.IsEmptyItem &&
			x.SelectedItem?.AdditionalInfo is { IsUomConversion: true } &&
			x.CltQty < 0).ToList().Any(x => x.PurchaseItemStatus != OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderItemStatus.Pending))
		{
			_messageDialog.Show(Resources.Dictionary.CannotSave_EditUomConversion, MessageType.Error);
			return false;
		}

		if (Items.Where(x => !x.IsEmptyItem).Any(x =>
			x.CustomFields.Any(y => y.Code == "CW_PRODUCT_BLOCK_GROUP")))
		{
			var sex = Items.Where(x => !x.IsEmptyItem).Select(x =>
				x.CustomFields.Where(y => y.Code == "CW_PRODUCT_BLOCK_GROUP")).Distinct()
				.ToList();
			// Rows are grouped by the first block-group field title. The save is rejected when
			// non-empty rows carry more than one distinct title. A row without the field groups
			// under null, so it counts as one more distinct value.
			if (sex.GroupBy(x => x.FirstOrDefault()?.Name).Count() > 1)
			{
				_messageDialog.Show(Resources.Dictionary.SelectedDifferentSex, MessageType.Error);
				return false;
			}
		}

		// Set Lot Info
		await SetLotInfo();

		// Set Bin location Info
		await GetWarehouseBinAssignDictionaryData();

		// COST PRICE CONTROL
		var hasItemDifferentFromSand =
			Items.Where(x => !x.IsEmptyItem).ToList().FindAll(
				x => x.SelectedItem?.AdditionalInfo is
				{
					IsMaterial: true,
					MaterialTypeCode: not MaterialTypeId.SandCode
				});

		// A material item that is not sand, with both cost prices at zero, triggers the continue
		// question. Whatever the user answers becomes the save result, and the weight check below
		// is then skipped.
		if (hasItemDifferentFromSand.Any(x => x.Model.ItemCost == 0 && x.TotalItem == 0))
		{
			return await ShowCountinueQuestion();
		}

		// WEIGHT CONTROL
		var hasItemDifferentFromSandAndUom =
			Items.Where(x => !x.IsEmptyItem).ToList().FindAll(
				x => x.SelectedItem?.AdditionalInfo is
				{
					IsMaterial: true,
					MaterialTypeCode: not MaterialTypeId.SandCode,
					IsUomConversion: false
				});

		// Weight is checked only for material items that are not sand and have no UOM conversion.
		// A zero weight triggers the continue question.
		if (hasItemDifferentFromSandAndUom.Any(x => x.Model.ItemWeight == 0))
		{
			return await ShowCountinueQuestion();
		}

		return true;
	}

	/// <summary>
	/// Builds titles of the load and checks its tracking numbers.
	/// </summary>
	private static class CreateTitleSelector
	{
		/// <summary>
		/// The load's short title: its container number, else its shipment container, else its number.
		/// </summary>
		public static Task<string?> ContainerShortTitle(ContainerLoadTrackingViewModel viewModel)
		{
			var model = viewModel.Model;
			var title = !string.IsNullOrWhiteSpace(model?.ContainerNumber)
				? model!.ContainerNumber.Trim()
				: !string.IsNullOrWhiteSpace(model?.ShipmentContainer?.Name)
					? model!.ShipmentContainer.Name.Trim()
					: model?.Number?.Trim();
			return Task.FromResult(title);
		}

		/// <summary>
		/// True when the container number and the previous container numbers (separated by commas or
		/// semicolons) hold the same number twice, ignoring case.
		/// </summary>
		public static bool ThereAreDuplicatedTrackingNumbers(ContainerLoadTrackingViewModel viewModel)
		{
			var model = viewModel.Model;
			if (model == null)
			{
				return false;
			}

			var numbers = (model.PreviousContainersNumbers ?? string.Empty)
				.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Append(model.ContainerNumber ?? string.Empty)
				.Select(x => x.Trim())
				.Where(x => x.Length > 0)
				.ToList();

			return numbers.Count != numbers.Distinct(StringComparer.OrdinalIgnoreCase).Count();
		}
	}

	/// <summary>
	/// Asks whether to go on with the save; true when the user answers Yes.
	/// </summary>
	private Task<bool> ShowCountinueQuestion()
	{
		return Task.FromResult(_messageDialog.Show(Resources.Dictionary.confirmContinue, MessageType.Question,
			System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes);
	}

	private async Task<bool> PurchaseOrderHaveBinItems(IList<ContainerLoadTrackingPurchaseOrderItemModel>? poItems)
	{
		// When no row has a positive quantity, or no purchase order items are linked, there is
		// nothing to check and the method returns true.
		if (Items.Where(x => !x.IsEmptyItem).ToList().Any(x => x.CltQty > 0)
			&& poItems != null && poItems.Any())
		{
			var poIds = poItems.Select(x => x.PurchaseOrderId).ToList();
			var purchaseOrders = (await _purchaseOrderService.GetListById(poIds))
				.Where(x => x != null).ToList();
			var itemCodes = Items.Where(x => !x.IsEmptyItem && x.CltQty > 0)
				.Select(x => x.SelectedItem?.Code).ToList();

			var bBinItems = purchaseOrders
				.Select(x => x?.OrderItems?.Where(c => c.Item != null && c.Qty > 0)
					.Select(c => c.Item.Code).ToList() ?? new List<string>()).SelectMany(x => x)
				.Where(x => itemCodes.Contains(x)).ToList();

			// At least two matching item codes must be found across the linked purchase orders,
			// not just one. A code that appears on two orders counts twice. Example: item codes
			// {A, B}, where order 1 has A and order 2 has A. That gives [A, A], a count of 2, so
			// the check passes.
			var bBinItemsEnough = bBinItems.Count >= 2;

			return await Task.Factory.StartNew(() =>
			{
				if (bBinItems.Any() && bBinItemsEnough)
				{
					return true;
				}

				_messageDialog.Show(Resources.Dictionary.SomeItemsShouldBeLocatedInTheBin, MessageType.Warning);
				return false;
			});
		}

		return true;
	}

	private readonly CycleGuardian _enterForwardCycleGuardian = new();
	private CancellationScope? _ctSearching;
	private readonly CancellationScope _ctSaving = new();

	public async Task CommitOrderAction()
	{
		// The guardian covers the search cancellation and the save together. Any running search is
		// cancelled before the save starts.
		using (_enterForwardCycleGuardian.Start())
		{
			if (_ctSearching != null)
			{
				await _ctSearching.Cancel();
			}
			try
			{
				await _ctSaving.ResetAwait();
				// The saver saves without the numerator, without confirmation, and closes the
				// window once the save succeeds.
				var saver = new Saver()
				{
					ActivateNumerator = false,
					ApproveSave = true,
					CloseOnSave = true,
					ShowConfirm = false
				};
				await SaveAction(saver);
			}
			catch (Flurl.Http.FlurlHttpException e)
			{
				switch (e.StatusCode)
				{
					default:
						_messageDialog.Show(e.Message, MessageType.Error);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Closes this screen through its close-order flow, which asks to save unsaved changes first.
	/// </summary>
	public SimpleAsyncDelegateCommand TryCloseOrderCommand => GetAsyncCommand(() => TryCloseOrderCommand, CloseOwnOrderWindow);

	private async Task CloseOwnOrderWindow()
	{
		if (NavigationManager.FindMdiChildByViewModel(this)?.Content is IBaseChildControl window)
		{
			await CloseOrder(window, false);
		}
	}

	/// <summary>
	/// Esc on an open child list closes the order only when its close command can run.
	/// </summary>
	private bool CanTryCloseOrder(bool fromEscape)
	{
		return fromEscape && CanExecuteTryCloseOrder();
	}

	public bool CanExecuteTryCloseOrder()
	{
		return TryCloseOrderCommand != null &&
			   TryCloseOrderCommand.CanExecute();
	}

	public Task TryCloseOrder()
	{
		if (CanExecuteTryCloseOrder())
		{
			TryCloseOrderCommand.Execute();
			return Task.CompletedTask;
		}

		return Task.CompletedTask;
	}

	public bool CanCloseModalWindowOnCancel()
	{
		if (CurrentOpenWindow != default(BaseChildControl) &&
			_orderWindowCannotCloseByEsc == false)
		{
			// When the open child window is the checklist dictionary list, closing on cancel is
			// left to the close-order check.
			if ((string)CurrentOpenWindow?.Tag! ==
				nameof(OMS.ViewModels.Dictionary.CustomDictionary.CustomDictionaryListViewModel))
			{
				return CanTryCloseOrder(true);
			}

			return true;
		}

		return false;
	}
	#endregion Save methods

	#region Set Data

	/// <summary>
	/// The form type the screen was opened with.
	/// </summary>
	public string? FormType { get; set; }

	/// <summary>
	/// Whether the screen may update the name of a linked vendor.
	/// </summary>
	public bool CanUpdateLinkedVendorName { get; set; } = true;

	/// <summary>
	/// Which warehouses the warehouse selector offers.
	/// </summary>
	public GetAvailableWarehouseListParam? WarehouseSelectorFilter { get; set; }

	/// <summary>
	/// Whether the load is saved as soon as it is opened.
	/// </summary>
	public bool ImmediatelySaved { get; set; }

	/// <summary>
	/// Whether the screen runs in an order window of its own.
	/// </summary>
	public bool IsOrderWindow { get; set; }

	public void SetOrderInitialData(SalesOrderOpenParam salesOrderOpenParam)
	{
		CanUpdateLinkedVendorName = false;
		WarehouseSelectorFilter = new GetAvailableWarehouseListParam
		{
			OnlyEditors = true,
			AccessBaseFunctionIds = new List<UserRoles>
			{
				UserRoles.ContainerLoadTrackingPermission_Edit
			}
		};
		FormType = salesOrderOpenParam.Type;
		IsEdit = !salesOrderOpenParam.IsReadOnly;
		KeepDownloadHistory = false;
		ImmediatelySaved = salesOrderOpenParam.ImmadiatelySave;

		IsOrderWindow = salesOrderOpenParam.IsOrderWindow;

		// The modal CRM view hides the double-item columns for both items and expenses.
		if (salesOrderOpenParam.WindowActionType ==
			WindowActionType.CrmOrderViewModalOpenAction.ToString())
		{
			ViewDoubleItems = false;
			ViewDoubleItemsExpenses = false;
		}

		// The load is read again with the settings above.
		_ = RefreshData();
	}

	private async Task SetLotInfo()
	{
		if (Items.Where(x => !x.IsEmptyItem).Any(x =>
			!x.IsEmptyItem && x.SelectedItem!.AdditionalInfo is
			{
				IsMaterial: true,
				Trackable: true,
				LotNumberedItem: true
			}))
		{
			foreach (var item in Items.Where(x => !x.IsEmptyItem).Where(x =>
						 !x.IsEmptyItem && x.SelectedItem!.AdditionalInfo is
						 {
							 IsMaterial: true,
							 Trackable: true,
							 LotNumberedItem: true
						 }))
			{
				// `??=` keeps a lot id that is already on the row, so the default-lot call runs
				// only for rows that have none yet.
				item.Model.CustomItemLotId ??=
					(await _itemService.GetIdAndPersistDefaultItemLot(item.SelectedItem?.Id)).Id;
			}
		}
	}

	private async Task GetWarehouseBinAssignDictionaryData()
	{
		if (Items.Where(x => !x.IsEmptyItem).Any(x =>
			!x.IsEmptyItem && x.SelectedItem?.AdditionalInfo is
			{
				IsMaterial: true,
				Trackable: true
			}))
		{
			var converter = new ContainerLoadPurchaseOrderItemConverter();
			var result = Model.PoItems?.Where(x => x.PurchaseOrderItem != null)
				 .Select(x => converter.ConvertBack(x)!).ToList();

			Model.WarehouseBinAssigns = result is null
				? new List<BaseItemLotWarehouseBinAssignModel>()
				: await _containerLoadOrderService.GetOrCreateWarehouseBinAssigns(result, Model.ShippingContainerSizeCategory!.Id, Model.IgnoreShippingContainerSizeInBin, null, Model.ScaleContainer!.Id);
		}
	}

	/// <summary>
	/// Saves the load as arrived; open while it is booked, departed, in transit or at the port.
	/// </summary>
	public AsyncDelegateCommand<BaseChildControl> IsArrivedCommand =>
		GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => IsArrivedCommand,
			SaveArrived, _ => Status is ContainerLoadOrderStatus.Booked or ContainerLoadOrderStatus.Departed
				or ContainerLoadOrderStatus.InTransit or ContainerLoadOrderStatus.ArrivedAtPort);

	/// <summary>
	/// Saves the load as put away; open once it has arrived or been received.
	/// </summary>
	public AsyncDelegateCommand<BaseChildControl> IsPutawayDoneCommand =>
		GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => IsPutawayDoneCommand,
			window => SaveInternal(window, ContainerLoadOrderStatus.PutawayDone),
			_ => Status is ContainerLoadOrderStatus.Arrived or ContainerLoadOrderStatus.Received);

	/// <summary>
	/// Saves the load as collected; open once it is put away.
	/// </summary>
	public AsyncDelegateCommand<BaseChildControl> IsCollectedCommand =>
		GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => IsCollectedCommand,
			window => SaveInternal(window, ContainerLoadOrderStatus.Collected),
			_ => Status == ContainerLoadOrderStatus.PutawayDone);

	/// <summary>
	/// Whether the company divides rows over their selected lots (batch control).
	/// </summary>
	public bool CanUseBatchControl => _companySettingsProvider.GetCached()?.UseBatchControl == true;

	/// <summary>
	/// Selects the given row and recalculates the load's totals.
	/// </summary>
	private void RefreshItemSummary(ContainerLoadTrackingItemViewModel item)
	{
		SelectedItem = item;
		UpdateTotal();
	}

	private void SetBehaviorOrder()
	{
		// Put-away done takes priority. Arrived applies only when put-away done cannot run and
		// arrived can.
		if (!IsCollectedCommand.CanExecute() && IsPutawayDoneCommand.CanExecute())
		{
			BehaviorBeforeSave = ContainerLoadOrderStatus.PutawayDone;
			Model.CenterStatus = ContainerLoadOrderStatus.PutawayDone.ToString();
		}
		else if (!IsPutawayDoneCommand.CanExecute() && IsArrivedCommand.CanExecute())
		{
			BehaviorBeforeSave = ContainerLoadOrderStatus.Arrived;
			Model.CenterStatus = ContainerLoadOrderStatus.Arrived.ToString();
		}
	}

	public Task<bool> AskModelBeforeSave(
		ContainerLoadTrackingModel beforeSaveModel)
	{
		return Task.FromResult(default(bool));
	}

	public void AfterModelForceSaved()
	{
	}

	public bool ContainerSkuItemValidation(ContainerLoadTrackingItemModel item)
	{
		var colorRication = item.CltQty;
		// A zero quantity is reset to 1, the edit model is reloaded, and false is returned.
		if (colorRication == 0)
		{
			_messageDialog.Show("Qty cannot be zero", MessageType.Error);
			item.CltQty = 1;
			_ = RefreshData();
			return false;
		}
		return true;
	}

	public void UpdateItemCustomFieldList()
	{
	}

	#endregion Set Data
}

/// <summary>
/// Codes of the custom fields the container load screen looks for; the server owns the values.
/// </summary>
public static class CustomFieldIds
{
	public const string CompanyCode = nameof(CompanyCode);
	public const string WarehouseCode = nameof(WarehouseCode);
	public const string ProductSizeCode = nameof(ProductSizeCode);
}

/// <summary>
/// Codes of the material types; the server owns the values.
/// </summary>
public static class MaterialTypeId
{
	public const string SandCode = nameof(SandCode);
}

/// <summary>
/// Codes of the warehouse types; the server owns the values.
/// </summary>
public static class WarehouseTypeId
{
	public const string BinLocationCode = nameof(BinLocationCode);
}

/// <summary>
/// Reads a category selector value (the dictionary value id as text) back into its selection.
/// </summary>
public class ItemCategoryOrderSelectorConverter
{
	public ItemCategoryOrderSelection? ConvertBack(string? value)
	{
		return long.TryParse(value, out var id)
			? new ItemCategoryOrderSelection { CustomDictionaryValueId = id }
			: null;
	}
}

/// <summary>
/// A selected category: the custom dictionary value it points at.
/// </summary>
public class ItemCategoryOrderSelection
{
	public long? CustomDictionaryValueId { get; set; }
}

/// <summary>
/// How a save runs: whether it beeps, is approved, closes the window and asks first.
/// </summary>
public class Saver
{
	public bool ActivateNumerator { get; set; }
	public bool ApproveSave { get; set; }
	public bool CloseOnSave { get; set; }
	public bool ShowConfirm { get; set; }

	/// <summary>
	/// Raised when a save run with this saver has finished.
	/// </summary>
	public event EventHandler? SavingFinished;

	public void RaiseSavingFinished(object sender)
	{
		SavingFinished?.Invoke(sender, EventArgs.Empty);
	}
}

/// <summary>
/// Marks a run of the enter-forward cycle; the scope Start returns ends it when disposed.
/// </summary>
public sealed class CycleGuardian
{
	public bool IsRunning { get; private set; }

	public IDisposable Start()
	{
		IsRunning = true;
		return new Scope(this);
	}

	private sealed class Scope(CycleGuardian owner) : IDisposable
	{
		public void Dispose() => owner.IsRunning = false;
	}
}

/// <summary>
/// Cancellation of a running operation: Cancel stops it, ResetAwait stops it, waits for it to end
/// and starts a fresh token.
/// </summary>
public sealed class CancellationScope
{
	private System.Threading.CancellationTokenSource _source = new();

	public System.Threading.CancellationToken Token => _source.Token;

	public Task Running { get; set; } = Task.CompletedTask;

	public async Task Cancel()
	{
		_source.Cancel();
		try
		{
			await Running;
		}
		catch (OperationCanceledException)
		{
			// The cancelled run has ended; that is what was asked for.
		}
	}

	public async Task ResetAwait()
	{
		await Cancel();
		_source.Dispose();
		_source = new System.Threading.CancellationTokenSource();
	}
}

/// <summary>
/// What an order screen is opened with.
/// </summary>
public class SalesOrderOpenParam
{
	public string? Type { get; set; }
	public bool IsReadOnly { get; set; }
	public bool ImmadiatelySave { get; set; }
	public bool IsOrderWindow { get; set; }
	public string? WindowActionType { get; set; }
}

/// <summary>
/// Which warehouses a warehouse selector offers: those the user edits, with the given permissions.
/// </summary>
public class GetAvailableWarehouseListParam
{
	public bool OnlyEditors { get; set; }
	public IList<UserRoles> AccessBaseFunctionIds { get; set; } = new List<UserRoles>();
}

/// <summary>
/// How a window was opened.
/// </summary>
public enum WindowActionType
{
	CrmOrderViewModalOpenAction
}

/// <summary>
/// Reads a purchase order row assigned to a container load back into the purchase order row itself.
/// </summary>
public class ContainerLoadPurchaseOrderItemConverter
{
	public OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto? ConvertBack(ContainerLoadTrackingPurchaseOrderItemModel? model)
	{
		return model?.PurchaseOrderItem;
	}
}

/// <summary>
/// A purchase order row shown on the purchase order tab of a container load row.
/// </summary>
public class ContainerLoadTrackingPurchaseOrderItemViewModel(OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto model)
{
	public OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto Model { get; } = model;
}

/// <summary>
/// The purchase order tab of a container load row.
/// </summary>
public class ContainerLoadTrackingPurchaseOrderTabViewModel
{
	public OMS.Utils.ObservableRangeCollection<ContainerLoadTrackingPurchaseOrderItemViewModel> PoItems { get; } = new();
}

/// <summary>
/// An item custom field column with the selectors of its field.
/// </summary>
public class ItemCustomFieldCaption(OMS.Models.Shared.Base.NameIndexDto column, IList<ICustomFieldOrderSelectorViewModel> customFieldValues)
{
	public OMS.Models.Shared.Base.NameIndexDto Column { get; } = column;
	public string? Name => Column.Name;
	public IList<ICustomFieldOrderSelectorViewModel> CustomFieldValues { get; } = customFieldValues;
}

/// <summary>
/// An item custom dictionary column with the selectors of its dictionary.
/// </summary>
public class ItemCustomDictionaryCaption(OMS.Models.Shared.Base.NameIndexDto column, IList<ICustomDictionaryOrderSelectorViewModel> customDictionaryValues)
{
	public OMS.Models.Shared.Base.NameIndexDto Column { get; } = column;
	public string? Name => Column.Name;
	public IList<ICustomDictionaryOrderSelectorViewModel> CustomDictionaryValues { get; } = customDictionaryValues;
}

/// <summary>
/// A column of the item form: its caption and the code of its dictionary or field.
/// </summary>
public record ItemFormBuilderCaptionOrder(string? ColumnName, string? ColumnCode);

/// <summary>
/// The column orders of the item form.
/// </summary>
public record ItemFormBuilderCaptionOrders(List<ItemFormBuilderCaptionOrder> ItemCaptionOrders, List<ItemFormBuilderCaptionOrder> FieldsCaptionOrders);

/// <summary>
/// A selector of the item form under its column caption: a dictionary selector or a field selector.
/// </summary>
public class ItemFormBuilderSelector(
	OMS.Models.Shared.Base.NameIndexDto containerCaption,
	ICustomDictionaryOrderSelectorViewModel? dictionarySelector,
	ICustomFieldOrderSelectorViewModel? fieldSelector)
{
	public OMS.Models.Shared.Base.NameIndexDto? ContainerCaption { get; } = containerCaption;

	public ItemFormBuilderSelectorModel Model { get; } = new(
		dictionarySelector?.Model?.CustomDictionaryType, fieldSelector?.Model?.CustomField);

	public Task EditSelectedCustomDictionaryOrderItemCommand(OMS.Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryOrderValueModel value)
	{
		return dictionarySelector?.EditSelectedCustomDictionaryOrderItemCommand(value) ?? Task.CompletedTask;
	}

	public Task EditSelectedOrderItemCommand(OMS.Models.Shared.Dictionaries.CustomField.CustomFieldValueModel value)
	{
		return fieldSelector?.EditSelectedOrderItemCommand(value) ?? Task.CompletedTask;
	}
}

/// <summary>
/// What a selector of the item form edits: its dictionary or its field.
/// </summary>
public record ItemFormBuilderSelectorModel(
	OMS.Models.Shared.Dictionaries.CustomDictionary.AvailableCustomDictionaryDto? CustomDictionaryType,
	OMS.Models.Shared.Dictionaries.CustomField.CustomFieldListItemDto? CustomField);
#nullable disable
