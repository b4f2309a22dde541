/*
 * Holds the bindable filter state, selection helpers and summary totals for the ship-order
 * schedule list. Filter and status properties store their value and raise a change notification.
 * CheckSelection turns the inventory and account status choices into all-selected flags. Each
 * total shows the server-side Counters value while nothing is selected, and a sum over the
 * selected rows once something is. InitViewParamsInternal reads the "OrderIds",
 * "InputFilterParams" and "OpenSplit" navigation parameters to set the initial filters before the
 * list is shown.
 */
using DevExpress.Xpf.Grid;
using OMS.Locators;
using OMS.Managers;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Item;
using System;
using OMS.ViewModels.ShipOrders;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.ScheduleList;
using Dictionary = OMS.Resources.Dictionary;

public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>,
	IListViewModelWithStatuses, IListViewModel
{
	/// <summary>
	/// Like the other field-backed properties here, the setter raises PropertyChanged on every
	/// assignment, even when the value is unchanged.
	/// </summary>
	public bool NoLabels { get => _noLabels; set { _noLabels = value; RaisePropertyChanged(() => NoLabels); } }

	public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }

	public CustomerTypeDto CustomerType { get => _customerType; set { _customerType = value; RaisePropertyChanged(() => CustomerType); } }

	public ObservableRangeCollection<CompanySize> SelectedCompanySizes { get => _selectedCompanySizes; set { _selectedCompanySizes = value; RaisePropertyChanged(() => SelectedCompanySizes); } }

	public ObservableRangeCollection<SalesRepresentativeDto> SalesReps { get => _salesReps; set { _salesReps = value; RaisePropertyChanged(() => SalesReps); } }

	public SalesRepresentativeDto SelectedSalesRep { get => _selectedSalesRep; set { _selectedSalesRep = value; RaisePropertyChanged(() => SelectedSalesRep); } }

	public SalesRepresentativeDto DefaultSalesRep { get; set; }

	public bool WithoutCompanySize { get => _withoutCompanySize; set { _withoutCompanySize = value; RaisePropertyChanged(() => WithoutCompanySize); } }

	public bool HasParentSalesOrder { get => _hasParentSalesOrder; set { _hasParentSalesOrder = value; RaisePropertyChanged(() => HasParentSalesOrder); } }

	public bool HasNoParent { get => _hasNoParent; set { _hasNoParent = value; RaisePropertyChanged(() => HasNoParent); } }

	public bool ExcludeChannels { get => _excludeChannels; set { _excludeChannels = value; RaisePropertyChanged(() => ExcludeChannels); } }

	public bool ShowFirstSoShipOrder { get => _showFirstSoShipOrder; set { _showFirstSoShipOrder = value; RaisePropertyChanged(() => ShowFirstSoShipOrder); } }

	/// <summary>
	/// True once at least one inventory status is selected, and false when the collection is null.
	/// Its change notification is raised from CheckSelection, not from a setter.
	/// </summary>
	public bool CanUnselectAllInventoryStatuses => InventoryStatuses?.Any((StatusViewModel x) => x.Selected) ?? false;

	public bool CanUnselectAllAccountStatuses => AccountStatuses?.Any((StatusViewModel x) => x.Selected) ?? false;

	/// <summary>
	/// The backing field is recomputed and announced only by CheckSelection, so this flag can be
	/// stale until CheckSelection runs.
	/// </summary>
	public bool AllInventoryStatusesSelected => _allInventoryStatusesSelected;

	public bool AllAccountStatusesSelected => _allAccountStatusesSelected;

	public ObservableRangeCollection<StatusViewModel> InventoryStatuses { get => _inventoryStatuses; set { _inventoryStatuses = value; RaisePropertyChanged(() => InventoryStatuses); } }

	public ObservableRangeCollection<StatusViewModel> AccountStatuses { get => _accountStatuses; set { _accountStatuses = value; RaisePropertyChanged(() => AccountStatuses); } }

	public ShippingScheduleCountDto Counters { get => _counters; set { _counters = value; RaisePropertyChanged(() => Counters); } }

	/// <summary>
	/// With no row selected, or Items null, this falls back to Counters.TotalShipOrders, or 0
	/// without Counters. Otherwise it counts the selected rows: 3 selected out of 50 loaded gives
	/// 3, whatever Counters says. Bindings refresh only through RaiseCounters.
	/// </summary>
	public int TotalShipOrders
	{
		get
		{
			if (!(Items?.Any((ShipOrderScheduleListItemViewModel x) => x.Selected) ?? false))
			{
				return Counters?.TotalShipOrders ?? 0;
			}
			return Items.Count((ShipOrderScheduleListItemViewModel x) => x.Selected);
		}
	}

	/// <summary>
	/// Same fallback rule as TotalShipOrders. Once rows are selected, it sums each selected row's
	/// Model.TotalQty: two selected rows with 10 and 5 give 15.
	/// </summary>
	public decimal TotalQty
	{
		get
		{
			if (!(Items?.Any((ShipOrderScheduleListItemViewModel x) => x.Selected) ?? false))
			{
				return Counters?.TotalQty ?? decimal.Zero;
			}
			return Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected).Sum((ShipOrderScheduleListItemViewModel x) => x.Model.TotalQty);
		}
	}

	/// <summary>
	/// Weight, pallets, cartons and CBM follow the same rule: Counters or zero with no selection,
	/// otherwise a sum over the selected rows' models.
	/// </summary>
	public decimal TotalWeight
	{
		get
		{
			if (!(Items?.Any((ShipOrderScheduleListItemViewModel x) => x.Selected) ?? false))
			{
				return Counters?.TotalWeight ?? decimal.Zero;
			}
			return Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected).Sum((ShipOrderScheduleListItemViewModel x) => x.Model.TotalWeight);
		}
	}

	public decimal TotalPallets
	{
		get
		{
			if (!(Items?.Any((ShipOrderScheduleListItemViewModel x) => x.Selected) ?? false))
			{
				return Counters?.TotalPallets ?? decimal.Zero;
			}
			return Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected).Sum((ShipOrderScheduleListItemViewModel x) => x.Model.TotalPallets);
		}
	}

	public decimal TotalCartons
	{
		get
		{
			if (!(Items?.Any((ShipOrderScheduleListItemViewModel x) => x.Selected) ?? false))
			{
				return Counters?.TotalCartons ?? decimal.Zero;
			}
			return Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected).Sum((ShipOrderScheduleListItemViewModel x) => x.Model.TotalCartons);
		}
	}

	public decimal TotalCBM
	{
		get
		{
			if (!(Items?.Any((ShipOrderScheduleListItemViewModel x) => x.Selected) ?? false))
			{
				return Counters?.TotalCBM ?? decimal.Zero;
			}
			return Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected).Sum((ShipOrderScheduleListItemViewModel x) => x.Model.TotalCBM);
		}
	}

	public override string NoItemsMessage => Dictionary.l_shipOrdersNotFound;

	public SearchItemViewModel SearchItemViewModel { get; }

	public bool UseBrands { get; set; }

	public bool UseCategories { get; set; }

	public bool UseLabels { get; set; }

	public bool UseCases { get; set; }

	public bool ShowAllCarriers { get; set; }

	public bool OpenPickOrderQuickViewByClickingOnPickOrderStatus { get; set; }

	public bool RouteToActivePickOrderFromShippingSchedule { get; set; }

	public IList<NumberDto> IdNumbers { get; set; }

	public IList<long> Ids { get; set; }

	/// <summary>
	/// Only this class sets it, and ChildSelectionChanged clears it as soon as a row changes while
	/// _selectAll is off.
	/// </summary>
	public bool AllSelected { get; private set; }

	public override bool SelectAll => _selectAll;

	/// <summary>
	/// Runs the base handling first, then drops AllSelected unless the select-all state is active,
	/// so clearing one row ends the all-selected state. Commands are then told to re-check whether
	/// they can execute.
	/// </summary>
	public override void ChildSelectionChanged()
	{
		base.ChildSelectionChanged();
		if (!_selectAll)
		{
			AllSelected = false;
		}
		RaiseCanExecuteChanged();
	}

	public bool ShowCustomerDisplayName { get; set; }

	public bool SupportVendorPickupFlow { get; set; }

	public string HoldName { get; set; }

	public string UnholdName { get; set; }

	public string PalletNumber { get => _palletNumber; set { _palletNumber = value; RaisePropertyChanged(() => PalletNumber); } }

	public BulkSendEmailViewModel SendEmailToTrackingCompaniesPanel { get; set; }

	public ObservableRangeCollection<CarrierDto> Carriers { get => _carriers; set { _carriers = value; RaisePropertyChanged(() => Carriers); } }

	public bool WithNoCarriers { get => _withNoCarriers; set { _withNoCarriers = value; RaisePropertyChanged(() => WithNoCarriers); } }

	public ObservableRangeCollection<CarrierDto> SelectedCarriers { get => _selectedCarriers; set { _selectedCarriers = value; RaisePropertyChanged(() => SelectedCarriers); } }

	public ObservableRangeCollection<DynamicDictionaryItemDto> ScacCodes { get => _scacCodes; set { _scacCodes = value; RaisePropertyChanged(() => ScacCodes); } }

	public ObservableRangeCollection<DynamicDictionaryItemDto> SelectedScacCodes { get => _selectedScacCodes; set { _selectedScacCodes = value; RaisePropertyChanged(() => SelectedScacCodes); } }

	public bool WithNoScacCode { get => _withNoScacCode; set { _withNoScacCode = value; RaisePropertyChanged(() => WithNoScacCode); } }

	public CustomerTypeDto DefaultFilterCustomerType { get; set; }

	protected IList<CompanySize> DefaultCompanySizes { get; set; }

	protected bool SupportNegativeInventory { get; set; }

	public bool ShowCreateInvoice { get; set; }

	public bool OpenSplit { get; set; }

	protected bool ExcludeSalesTypeInAllocationStores { get; set; }

	public OrderHoldDetailDto HoldDetail { get => _holdDetail; set { _holdDetail = value; RaisePropertyChanged(() => HoldDetail); } }

	public string HoldOverrideLabel => "Override Shipping";

	public bool HoldDetailLoading { get => _holdDetailLoading; set { _holdDetailLoading = value; RaisePropertyChanged(() => HoldDetailLoading); } }

	public bool HoldDetailError { get => _holdDetailError; set { _holdDetailError = value; RaisePropertyChanged(() => HoldDetailError); } }

	public bool IsHoldCardOpen { get => _isHoldCardOpen; set { _isHoldCardOpen = value; RaisePropertyChanged(() => IsHoldCardOpen); } }

	/// <summary>
	/// Raises notifications only for cartons, pallets and CBM. RaiseCounters refreshes all six
	/// totals.
	/// </summary>
	public void SelectionChanged()
	{
		RaisePropertyChanged(() => TotalCartons);
		RaisePropertyChanged(() => TotalPallets);
		RaisePropertyChanged(() => TotalCBM);
	}

	/// <summary>
	/// Returns an empty list when SelectionMayContainRoutingDocuments is true. Otherwise it returns
	/// the ShipOrderIds of the synchronous GetSelection().
	/// </summary>
	public List<long> GetSelectedOrderIds()
	{
		if (SelectionMayContainRoutingDocuments)
		{
			return new List<long>();
		}
		return GetSelection().ShipOrderIds;
	}

	/// <summary>
	/// In the Scheduler view it reads SelectedAppointments, otherwise the selected grid rows.
	/// Either way, entries without an Id are skipped. If SelectedAppointments is null, the trailing
	/// ?? yields an empty list instead of null.
	/// </summary>
	private List<ShipOrderScheduleListItemModel> GetSelectedModelsInternal()
	{
        return (SelectedListContentViewType == ListContentViewType.Scheduler ? SelectedAppointments?.Where((ShipOrderScheduleListAppointmentModel x) => ((Appointment)x).Id.HasValue).Select((ShipOrderScheduleListAppointmentModel x) => x.Model).ToList() : Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected && ((EditViewModel)x).Id.HasValue).Select((ShipOrderScheduleListItemViewModel x) => x.Model).ToList()) ?? new List<ShipOrderScheduleListItemModel>();
	}
    /// <summary>
    /// The async variant takes ShipOrderIds from ResolveSelectionAsync rather than GetSelection.
    /// </summary>
    public async Task<List<long>> ResolveSelectedOrderIdsAsync()
    {
        var selection = await ResolveSelectionAsync();

        return selection.ShipOrderIds;
    }

    public void ClearSelection()
    {
        // The selected rows are copied to a list before any Selected flag changes, so the deferred
        // Where is not re-evaluated while the loop is clearing flags.
        foreach (var item in Items.Where(x => x.Selected).ToList())
            item.Selected = false;
    }
    public void CheckSelection()
    {
        // Each status group is processed only when it has entries. An empty group leaves its flag
        // and notifications untouched.
        if (InventoryStatuses.Count > 0)
        {
            // True when every status or no status is selected. With four statuses, 0 or 4 selected
            // gives true and 2 selected gives false.
            _allInventoryStatusesSelected = InventoryStatuses.All(x => x.Selected) || InventoryStatuses.Count(x => x.Selected) == 0;
            RaisePropertyChanged(() => AllInventoryStatusesSelected);
            RaisePropertyChanged(() => CanUnselectAllInventoryStatuses);
        }
        if (AccountStatuses.Count > 0)
        {
            _allAccountStatusesSelected = AccountStatuses.All(x => x.Selected) || AccountStatuses.Count(x => x.Selected) == 0;
            RaisePropertyChanged(() => AllAccountStatusesSelected);
            RaisePropertyChanged(() => CanUnselectAllAccountStatuses);
        }
    }

	public void MarkSelectedAsRead()
	{
		// Clears UnRead on the selected rows only. Unselected rows keep their read state.
		foreach (ShipOrderScheduleListItemViewModel item in Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected))
		{
			item.UnRead = false;
		}
	}

	public void MarkSelectedAsPrinted()
	{
		SetPrintedOnSelectedShipOrderRows(printed: true);
	}

	public void MarkSelectedAsNotPrinted()
	{
		SetPrintedOnSelectedShipOrderRows(printed: false);
	}

	/// <summary>
	/// Affects only rows that are both selected and ship-order rows. Other selected rows keep their
	/// Printed value.
	/// </summary>
	private void SetPrintedOnSelectedShipOrderRows(bool printed)
	{
		foreach (ShipOrderScheduleListItemViewModel item in Items.Where((ShipOrderScheduleListItemViewModel x) => x.Selected && x.IsShipOrderRow))
		{
			item.Printed = printed;
		}
	}

	public void SetSelectedAppointments(IList<ShipOrderScheduleListAppointmentModel> selectedItems)
	{
		// Stores a new list sorted by ascending Date rather than the list passed in.
		SelectedAppointments = selectedItems.OrderBy((ShipOrderScheduleListAppointmentModel x) => x.Date).ToList();
	}


	/// <summary>
	/// Call after Counters or the row selection changes, so the bound totals re-run their selection
	/// check and fallback.
	/// </summary>
	public void RaiseCounters()
	{
		RaisePropertyChanged(() => TotalShipOrders);
		RaisePropertyChanged(() => TotalQty);
		RaisePropertyChanged(() => TotalWeight);
		RaisePropertyChanged(() => TotalPallets);
		RaisePropertyChanged(() => TotalCartons);
		RaisePropertyChanged(() => TotalCBM);
	}

	protected override void InitViewParamsInternal()
	{
		if (ViewParams.HasValue<IList<NumberDto>>("OrderIds"))
		{
			// The backing field is cleared without a notification before IdNumbers takes the order
			// numbers from "OrderIds".
			_shippingOrderNumber = null;
			IdNumbers = ViewParams.Get<IList<NumberDto>>("OrderIds");
		}
		if (ViewParams.HasValue<ShippingScheduleFilter>("InputFilterParams"))
		{
			ShippingScheduleFilter shippingScheduleFilter = ViewParams.Get<ShippingScheduleFilter>("InputFilterParams");
			if (shippingScheduleFilter != null)
			{
				// An incoming filter replaces ShippingOrderNumber only when it carries a non-empty
				// number.
				if (!string.IsNullOrEmpty(shippingScheduleFilter.ShipOrderNumber))
				{
					ShippingOrderNumber = shippingScheduleFilter.ShipOrderNumber;
				}
				// For any non-null incoming filter, the bucket is copied and ViewAll is turned on.
				SelectedBucket = shippingScheduleFilter.Bucket;
				ViewAll = true;
			}
		}
		if (ViewParams.HasValue<bool>("OpenSplit"))
		{
			OpenSplit = ViewParams.Get<bool>("OpenSplit");
			// Writes the backing field directly, bypassing the SelectedBucket setter, and then
			// raises the notification by hand.
			_selectedBucket = (ShipOrderSchedulingBucket)(-1);
			RaisePropertyChanged(() => SelectedBucket);
		}
	}

	private OutboundHandlingUnitType OutboundHandlingUnitTypeSetting
	{
		get
		{
			// Falls back to the enum's default value when Settings or CompanySettings is missing.
			return DependencyLocator.Settings?.CompanySettings?.OutboundHandlingUnitType ?? default(OutboundHandlingUnitType);
		}
	}
}
