/*
 * Drives a paged, filterable list of ship-order item rows, gathering customer, warehouse, item,
 * status, date-range, order number, PO and description inputs and copying them into the base
 * list's Filter before each search. Initialization first sets up the date-range child and reads
 * company settings that control the warehouse lookup, and only then runs the base initialization.
 * Each result row is resolved as its own view model pointing back to this list. After a fresh load
 * the select-all flag is recomputed, and the parent is asked to re-check its commands. The
 * customer and warehouse lookups replace their collections on the first page and append on later
 * pages.
 */
using OMS.Domain.Helpers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Settings;
using OMS.Core.Providers;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.List;

public class ShipOrderItemsListViewModel : ListViewModel<ShipOrderItemListDto, ShipOrderItemFilter, ShipOrderItemListViewModel>
{
	private readonly CustomerService _customerService;
	private readonly WarehouseService _warehouseService;
	private readonly CompanySettingsProvider _companySettingsProvider;
	/// <summary>
	/// Held through a weak-reference wrapper, so ParentViewModel reads Target and can yield null;
	/// callers use ?. for that reason.
	/// </summary>
	private WeakReferenceEx<BaseViewModel> _parentViewModel;
	/// <summary>
	/// Has no public setter and changes only after a non-appending load or when the filter is
	/// cleared.
	/// </summary>
	private bool _selectAll;
	private CustomerShortDto _selectedCustomer;
	private ObservableRangeCollection<CustomerShortDto> _customers;
	private string _itemDescription;
	private string _customerPo;
	private ShipOrderStatus? _status;
	private WarehouseDto _selectedWarehouse;
	private ObservableRangeCollection<WarehouseDto> _warehouses;
	private string _orderNumber;

	public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName, null);
	public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses, null);
	public ObservableRangeCollection<CustomerShortDto> Customers { get => this._customers; set { this._customers = value; RaisePropertyChanged(() => Customers); } }
	public SearchItemViewModel SearchItemViewModel { get; }
	public CustomerShortDto SelectedCustomer { get => this._selectedCustomer; set { this._selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }
	public ShipOrderStatus? Status { get => this._status; set { this._status = value; RaisePropertyChanged(() => Status); } }
	public WarehouseDto SelectedWarehouse { get => this._selectedWarehouse; set { this._selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }
	public ObservableRangeCollection<WarehouseDto> Warehouses { get => this._warehouses; set { this._warehouses = value; RaisePropertyChanged(() => Warehouses); } }
	public string ItemDescription { get => this._itemDescription; set { this._itemDescription = value; RaisePropertyChanged(() => ItemDescription); } }
	public string OrderNumber { get => this._orderNumber; set { this._orderNumber = value; RaisePropertyChanged(() => OrderNumber); } }
	public string CustomerPO { get => this._customerPo; set { this._customerPo = value; RaisePropertyChanged(() => CustomerPO); } }
	public bool SelectAll => this._selectAll;

	public BaseViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
	}

	public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
	public IList<ItemType> ExternalItemTypes { get; set; }
	public bool ExcludeNotLandedCostItems { get; set; }
	public bool DateRangeRequired { get; set; }
	/// <summary>
	/// Page size used by the base list: each request asks for up to 100 rows.
	/// </summary>
	protected override long Take => 100;
	protected bool ExcludeWarehouseTypeStores { get; set; }

	public ShipOrderItemsListViewModel(ViewParams viewParams, ShipOrderItemService service, NavigationManager navigationManager, Messenger messenger, CustomerService customerService, SearchItemViewModel searchItemViewModel, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, WarehouseService warehouseService, CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager, messenger)
	{
		_customerService = customerService;
		_warehouseService = warehouseService;

		SearchItemViewModel = searchItemViewModel;
		// The item picker's SelectedItem later supplies Filter.ItemId in ApplySearchParams.
		SearchItemViewModel.IsNotNeedRefresh = true;
		SearchItemViewModel.ParentViewModel = this;

		ListFilterDateRange = listFilterDateRangeRequiredViewModel;
		ListFilterDateRange.ParentViewModel = this;

		_companySettingsProvider = companySettingsProvider;
	}

	protected override async Task<bool> InitializeInternal()
	{
		// Paired with Wait(false) in finally, so the busy state is cleared even if any awaited
		// step throws.
		this.Wait();
		try
		{

			// A date range is validated only when DateRangeRequired is true; this is set before
			// the child initializes.
			this.ListFilterDateRange.DisabledValidation = !DateRangeRequired;
			await this.ListFilterDateRange.Initialize();

			var companySettings = await _companySettingsProvider.Get();
			// When the setting is false, SearchWarehouses passes true here, and store-type
			// warehouses are excluded from the warehouse dropdown results.
			ExcludeWarehouseTypeStores = !companySettings.ShowWarehouseTypeStoreInStoreDropdown;

			await base.InitializeInternal();

			// Re-announces Status so that bound controls read it again after base initialization.
			this.RaisePropertyChanged(() => Status);

		}
		finally
		{
			this.Wait(false);
		}

		return true;
	}

	protected override void ApplySearchParams()
	{
		base.ApplySearchParams();
		// The null-conditionals leave both dates null when there is no date-range child or no
		// range has been chosen.
		Filter.OrderDateFrom = ListFilterDateRange?.DateRange?.StartDate;
		Filter.OrderDateTo = ListFilterDateRange?.DateRange?.EndDate;
		Filter.RequiredOrderDate = DateRangeRequired;
		Filter.CustomerId = SelectedCustomer?.Id;
		Filter.CustomerPO = CustomerPO;
		Filter.ItemDescription = ItemDescription;
		Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
		Filter.WarehouseId = SelectedWarehouse?.Id;
		Filter.OrderNumber = OrderNumber;
		Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;
		// A new list is built on every search. Empty means no status constraint, and with Status
		// set it holds exactly that one value.
		Filter.Statuses = new List<ShipOrderStatus>();
		if (Status.HasValue)
		{
			Filter.Statuses.Add(Status.Value);
		}

		// ItemTypes is overwritten only when external types are supplied; a null or empty list
		// leaves the existing Filter.ItemTypes untouched.
		if (ExternalItemTypes != null && ExternalItemTypes.Count > 0)
		{
			Filter.ItemTypes = ExternalItemTypes;
		}
	}

	protected override async Task ActionAfterLoad(bool concat)
	{
		await base.ActionAfterLoad(concat);

		if (!concat)
		{
			// All returns true for an empty list, so the Count check keeps SelectAll false when
			// nothing loaded. Appended pages skip this recompute.
			_selectAll = Items.All(x => x.Selected) && Items.Count > 0;
			RaisePropertyChanged(() => SelectAll);
		}
		// Runs for both fresh and appended loads, so the parent's commands see the current rows.
		ParentViewModel?.RaiseCanExecuteChanged();
	}

	protected override IEnumerable<ShipOrderItemListViewModel> MapSearchResultToItems(IEnumerable<ShipOrderItemListDto> items)
	{
		// Select is lazy, so rows are resolved and initialized only when the result is enumerated.
		// Enumerating it again would create new view models.
		return items.Select(x =>
			{
				var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderItemListViewModel>();
				viewModel.ParentViewModel = this;
				viewModel.Model = x;

				// Row initialization is started but not awaited, so the row is returned before it
				// finishes.
				viewModel.Initialize().Forget();

				return viewModel;
			});
	}

	protected override async Task ClearFilter()
	{
		Status = null;
		SelectedWarehouse = null;
		SelectedCustomer = null;
		SearchItemViewModel.Clear();
		ItemDescription = null;
		CustomerPO = null;
		OrderNumber = null;
		ListFilterDateRange?.Clear();
		// Select-all is reset directly because it has no setter, and it is raised so bindings see
		// false before the new search.
		_selectAll = false;
		RaisePropertyChanged(() => SelectAll);

		await Search(true);
	}

	private bool CanSearch()
	{
		// Delegates to the date-range child; with no child, searching is not allowed.
		return ListFilterDateRange?.CanSearch() ?? false;
	}

	private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
	{
		var result = await _customerService.SearchCustomersByName(filter);

		// Skip of 0 marks a first page: the collection is replaced. Later pages are appended to
		// the existing one.
		if (filter.Skip == 0)
		{
			Customers = new ObservableRangeCollection<CustomerShortDto>(result);
		}
		else
		{
			// Appending relies on an earlier first-page call having created Customers.
			Customers.AddRange(result);
		}

		// Reports whether this page returned any customers.
		return result.Any();
	}

	private async Task<bool> SearchWarehouses(SearchFilterModel filter)
	{
		// The exclusion flag comes from company settings read during InitializeInternal.
		var result = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores, false, true);

		if (filter.Skip == 0)
		{
			Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
		}
		else
		{
			// Like Customers, this relies on a prior first-page search having created Warehouses.
			Warehouses.AddRange(result);
		}

		return result.Any();
	}
}
