/*
 * Backs the ship order edit screen with bindable properties, most of which read and write the ship
 * order model and raise change notifications. Validation attributes on the SCAC code and shipping
 * zone report errors under the "Info Tab" group, and GroupValidationStateChanged turns group
 * results into tab error flags. InitializeInternal sets up the detail panels and column pickers,
 * then hands the view model and Id to the init manager. Helper methods recount rows, renumber
 * items, set up delivery totals, load one matching order checklist and route landed cost panel
 * results back to the matching item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;

namespace OMS.ViewModels.ShipOrders.Edit;

public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel, IBaseOrderViewModel,
    IHandleEscOrder, IAskAndQuickSaveViewModel<ShipOrderModel>
{
	#region [Prop]

	public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses { get => _shippingAddresses; set => SetProperty(() => ShippingAddresses, ref _shippingAddresses, value); }

	/// <summary>
	/// Plain auto-property with no change notification, so bound controls don't update when it is
	/// set in code.
	/// </summary>
	public bool TakeCustomerNameFromShipTo { get; set; }

	public string TrackingNumber { get => Model.TrackingNumber; set { Model.TrackingNumber = value; RaisePropertyChanged(() => TrackingNumber); } }

	public string PickupNumber { get => Model.PickupNumber; set { Model.PickupNumber = value; RaisePropertyChanged(() => PickupNumber); } }

	public ObservableRangeCollection<DynamicDictionaryItemDto> SCACNumbers { get => _scacNumbers; set => SetProperty(() => SCACNumbers, ref _scacNumbers, value); }

	/// <summary>
	/// The required check is skipped whenever IsDisableScacCodeValidation is true, and its result
	/// is reported under the "Info Tab" group.
	/// </summary>
	[RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsDisableScacCodeValidation), RuleGroup = "Info Tab")]
	public DynamicDictionaryItemDto ScacCode { get => Model.ScacCode; set => SetProperty(() => ScacCode, () => Model.ScacCode, Model, value); }

	public bool IsDisableScacCodeValidation { get => _isDisableScacCodeValidation; set => SetProperty(() => IsDisableScacCodeValidation, ref _isDisableScacCodeValidation, value); }
	/// <summary>
	/// Reads the backing field without raising a notification, so bindings only see its value at
	/// the time they read it.
	/// </summary>
	public bool ScacCodeIsRequired => _scacCodeIsRequired;
	public decimal? LtlNumOfPallets { get => Model.LtlNumOfPallets; set { Model.LtlNumOfPallets = value; RaisePropertyChanged(() => LtlNumOfPallets); } }
	public bool AddOn => Model.AddOn;

	/// <summary>
	/// Either condition disables the field: an add-on order stays locked even when the model allows
	/// pallet edits.
	/// </summary>
	public bool IsPalletsDisabled =>
		!Model.CanEditLtlNumOfPallets || AddOn;

	public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

	public OMS.Models.Shared.Settings.AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

	public bool ContactCardRequiredOnAddressPopup { get; set; }

	public IList<OMS.Models.Shared.Workspace.Project.ProjectShortDto> Projects
	{
		get { return _projects; }
		set { SetProperty(() => Projects, ref _projects, value); }
	}

	public ObservableCollection<OMS.Domain.Models.Note.OrderNoteModel> Notes { get => Model.Notes; set => Model.Notes = value; }

	public OMS.Shared.Common.Models.Address.OrderAddressDto OrderShippingAddress => Model.OrderShippingAddress;

	public string ShippingAddress
	{
		get => Model.ShippingAddress;
		set { Model.ShippingAddress = value; RaisePropertyChanged(() => ShippingAddress); }
	}

	public ShipOrderExpenseItemViewModel SelectedExpense
	{
		get => _selectedExpense;
		set => SetProperty(() => SelectedExpense, ref _selectedExpense, value);
	}

	public bool CanEditUnitPerCaseOnShipOrder { get => _canEditUnitPerCaseOnShipOrder; set => SetProperty(() => CanEditUnitPerCaseOnShipOrder, ref _canEditUnitPerCaseOnShipOrder, value); }

	public bool CanIncreaseMoreThanOrderQty { get => _canIncreaseMoreThanOrderQty; set => SetProperty(() => CanIncreaseMoreThanOrderQty, ref _canIncreaseMoreThanOrderQty, value); }

	/// <summary>
	/// The setter starts UpdateSelectedShippingAddressAsync with the new address and true and does
	/// not await it. The getter returns whatever that method has written to
	/// Model.CustomerShippingAddress so far.
	/// </summary>
	public CustomerAddressDto SelectedShippingAddress
	{
		get => Model.CustomerShippingAddress;
		set => UpdateSelectedShippingAddressAsync(value, true);
	}

	public NameDto Warehouse =>
		Model.Warehouse;

	public ObservableCollection<BrandDto> Brands => _brands;

	public ObservableCollection<NameDescriptionDto> Categories => _categories;

	public List<BrandDto> SelectedBrands => Model.Brands;

	public OrderChecklistDto OrderChecklist => Model.OrderChecklist;

	public ObservableRangeCollection<OrderChecklistDto> Checklists { get => _checklists; set => SetProperty(() => Checklists, ref _checklists, value); }

	public List<NameDescriptionDto> SelectedCategories => Model.Categories;

	public string FormattedBillingAddress { get => _formattedBillingAddress; set => SetProperty(() => FormattedBillingAddress, ref _formattedBillingAddress, value); }

	public ObservableRangeCollection<NameDto> Zones { get => _zones; set => SetProperty(() => Zones, ref _zones, value); }

	/// <summary>
	/// ValidateNullValue makes the check run even when the zone is null, which is the case
	/// ValidateShippingZone rejects.
	/// </summary>
	[ActionRule(Action = nameof(ValidateShippingZone), ErrorMessage = "“Shipping Zone” field is required",
		RuleGroup = "Info Tab", ValidateNullValue = true)]
	public NameDto ShippingZone { get => Model.ShippingZone; set => SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value); }

	public bool HoldOrder => Model.HoldOrder;

	public bool UseBrands { get; set; }

	public bool UseCategories { get; set; }

	public bool UseConsignment { get; set; }

	public bool SupportNegativeInventory { get; set; }

	public bool HidePackageInfoOnShipOrderTotal { get; set; }

	public SalesRepresentativeDto SalesRepresentative => Model.SalesRepresentative;

	/// <summary>
	/// True only if at least one non-empty row has a positive Available. A null or zero Available
	/// doesn't count, and a null item list gives false.
	/// </summary>
	public bool IsReadyToShip
	{
		get
		{
			if (ShipOrderItems != null)
			{
				return ShipOrderItems.Any(x =>
					!x.IsEmptyItem
					&& x.Available is > 0);
			}

			return false;
		}
	}

	public bool PickOrderAddNotProcessedShipOrderItems { get; set; }
	public long? InternalShipToId { get; set; }
	public bool UsePallets { get; set; }
	public string HoldName { get; set; }

	/// <summary>
	/// Falls back to the fixed label when HoldName is null, empty or only whitespace.
	/// </summary>
	public string HoldOrderPillLabel
	{
		get
		{
			if (!string.IsNullOrWhiteSpace(HoldName))
			{
				return HoldName;
			}

			return "Hold Order";
		}
	}

	public bool ShippingZoneRequired { get; set; }

	/// <summary>
	/// The zone is only demanded when ShippingZoneRequired is set. For example, not required with a
	/// null zone gives true, while required with a null zone gives false.
	/// </summary>
	private bool ValidateShippingZone()
	{
		return !ShippingZoneRequired || ShippingZone != null;
	}


	public bool UseExpenses { get; set; }

	public bool ShowArea { get; set; }

	public string AreaDictionaryName { get; set; }
	public bool AllowEditSoIfDocumentsPrintOnRoutes { get; set; }

	public UnitOfMeasureDto WeightUnitOfMeasure => _weightUnitOfMeasure;

	public bool ItemsRadioButtonIsChecked { get => _itemsRadioButtonIsChecked; set => SetProperty(() => ItemsRadioButtonIsChecked, ref _itemsRadioButtonIsChecked, value); }

	public bool ExpensesRadioButtonIsChecked => _expensesRadioButtonIsChecked;

	/// <summary>
	/// Filled by UpdateCounts, which raises no notification, so callers must refresh the binding
	/// themselves.
	/// </summary>
	public long ItemsCount => _itemsCount;

	public long ExpensesCount => _expensesCount;

	#endregion [Prop]

	/// <summary>
	/// Placeholder rows are excluded from both counts. Both ShipOrderItems and Expenses must be
	/// non-null, because Count throws on a null source.
	/// </summary>
	public void UpdateCounts()
	{
		_itemsCount = ShipOrderItems.Count(x => !x.IsEmptyItem);

		_expensesCount = Expenses.Count(x => !x.IsEmptyItem);
	}

	/// <summary>
	/// Renumbers every item in the list, placeholder rows included. A missing item list is skipped.
	/// </summary>
	public void UpdateRowNumbers()
	{
		if (ShipOrderItems == null)
		{
			return;
		}

		_updateOrderItemRowNumberHelper.Recalculate(ShipOrderItems.Cast<IOrderItemRowNumber>().ToList());
	}

	/// <summary>
	/// For "Info Tab" the reported flag is taken as is. For "Items Tab" the reported value is
	/// ignored and the flag is recomputed from non-empty items first, then from expenses. For
	/// example, clean items plus one expense with errors gives true.
	/// </summary>
	public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
	{
		if ("Info Tab" == e.EventData.Key)
		{
			InfoTabHasErrors = e.EventData.Value;
		}

		if ("Items Tab" == e.EventData.Key)
		{
			if (ShipOrderItems.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors))
			{
				ItemsTabHasErrors = true;
			}
			else
			{
				var hasExpenseErrors = Expenses.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
				ItemsTabHasErrors = hasExpenseErrors;
			}
		}
	}

	/// <summary>
	/// Returns without changes when the panel or its totals are missing. The display flags and the
	/// company's outbound handling unit type are set before Initialize, then the totals are filled.
	/// </summary>
	public async Task InitDeliveryTotals()
	{
		if (TransactionPanel?.DeliveryTotals == null)
		{
			return;
		}

		TransactionPanel.ShowDeliveryTotals = true;
		TransactionPanel.DeliveryTotals.IsExpanded = true;
		TransactionPanel.DeliveryTotals.HideTotalAmount = true;
		TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
		TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();
		TransactionPanel.DeliveryTotals.ShowTotalCBM = true;

		var companySettings = await _companySettingsProvider.Get();
		TransactionPanel.DeliveryTotals.OutboundHandlingUnitType = companySettings.OutboundHandlingUnitType;

		await TransactionPanel.DeliveryTotals.Initialize();

		// The totals are filled once set up, as the sale order's InitDeliveryTotals does.
		RefreshDeliveryTotals();
	}

	/// <summary>
	/// Gathers distinct category ids from non-empty items. For example, rows with categories {3,5}
	/// and {5} give [3,5]. Brand ids are null when SelectedBrands is null. The search asks for one
	/// sale-order checklist, and the model's checklist becomes null when nothing matches.
	/// </summary>
	public async Task LoadOrderChecklistAsync()
	{
		var categoryIds = ShipOrderItems
			.Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
			.SelectMany(x => x.SelectedCategories)
			.Where(x => x.Id != null)
			.Select(x => x.Id.Value)
			.Distinct()
			.ToList();

		var filter = new OrderChecklistFilter
		{
			Type = BusinessObjectType.SaleOrder,
			RequiredSearchByBrands = true,
			RequiredSearchByCategories = true,
			BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList(),
			CategoryIds = categoryIds,
			Skip = 0,
			Take = 1
		};

		var orderChecklists = await _orderChecklistService.Search(filter);
		Model.OrderChecklist = orderChecklists.FirstOrDefault();
	}

	/// <summary>
	/// The base setup runs first, then the panels and both column pickers, then the init manager
	/// loads the order by Id. Location tags and past-due details are started with Forget, so they
	/// may finish after this returns true. The shipping lock banner is awaited.
	/// </summary>
	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();
		await ScanItemsDetailedPanelViewModel.Initialize();
		await LandedCostInfoDetailedPanelViewModel.Initialize();
		await TrackingInfoPanel.Initialize();
		await CustomerQuickViewDetailedPanel.Initialize();
		await ItemQuickViewDetailedPanel.Initialize();
		await InitColumnPicker();
		await InitExpensesColumnPicker();
		await _shipOrderInitManager.Init(this, Id);
		InitLocationTags().Forget();
		await LoadShippingLockBannerAsync();
		LoadPastDueDetails().Forget();

		return true;
	}

	protected override async Task RefreshDataInternal(bool externalRefresh = false)
	{
		await RefreshInternal();
	}

	protected override void AttachEvents()
	{
		base.AttachEvents();
		// Subscribes to the landed cost panel's Saved event so that edits made there reach the
		// matching item.
		LandedCostInfoDetailedPanelViewModel.Saved.Add(new EventHandler<EventArgs>(LandedCostInfoDetailedPanelViewModel_Saved));
	}

	/// <summary>
	/// Copies the item's Id, display name, first description text (null when there are no
	/// descriptions) and linked landed cost documents into the panel model.
	/// </summary>
	private void ShowLandedCostInfoDetailedPanel(ShipOrderItemViewModel item)
	{
		var model = new LandedCostInfoDetailedPanelModel
		{
			Id = item.Model.Id,
			ItemName = item.Model.Item.DisplayName,
			Description = item.Model.Descriptions.FirstOrDefault()?.Text,
			LinkedLandedCostDocuments = item.Model.LandedCostDocuments,
		};

		LandedCostInfoDetailedPanelViewModel.Show(model);
	}

	/// <summary>
	/// Reads the panel's result from the "OutputParameter" view parameter and matches it to an item
	/// by model Id. When no item matches, nothing is updated, but LandedCostWasAdded is still
	/// re-raised.
	/// </summary>
	private void LandedCostInfoDetailedPanelViewModel_Saved(object sender, EventArgs e)
	{
		if (ViewParams.HasValue<LandedCostInfoDetailedPanelModel>("OutputParameter"))
		{
			var item =
				ViewParams.Get<LandedCostInfoDetailedPanelModel>("OutputParameter");

			var shipOrderItem = ShipOrderItems.FirstOrDefault(x => x.Model.Id == item?.Id);
			shipOrderItem?.UpdateLandedCostDocuments(item.LinkedLandedCostDocuments);

			RaisePropertyChanged(() => LandedCostWasAdded);
		}
	}

	/// <summary>
	/// An order without an Id has nothing to track, so the panel is not opened.
	/// </summary>
	private void ShowTrackingInfo()
	{
		if (Model.Id == null)
		{
			return;
		}

		TrackingInfoPanel.Show([Model.Id.Value]);
	}

	/// <summary>
	/// Id is only overwritten when the "Id" parameter is present, so an existing value survives a
	/// missing parameter.
	/// </summary>
	protected override void InitViewParamsInternal()
	{
		if (ViewParams.HasValue<long?>("Id"))
		{
			Id = ViewParams.Get<long?>("Id");
		}
	}
}
