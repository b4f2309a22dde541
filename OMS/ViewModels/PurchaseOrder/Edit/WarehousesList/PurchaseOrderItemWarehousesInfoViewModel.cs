/*
 * View model for one row of a purchase order item's split across warehouses or customers, edited
 * inside a parent list view model. Setting Qty recomputes the row's carton count from
 * QtyPerCarton, and for non-default rows asks the parent to recalculate the default row. The
 * warehouse and customer lookups page their results: a filter with Skip 0 replaces the list, and
 * any later page is appended. The row validates only when a customer or a warehouse is set.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.WarehousesList; 

public class PurchaseOrderItemWarehousesInfoViewModel : EditViewModel<PurchaseOrderItemWarehousesInfo>
{
	#region Fields

	private readonly NavigationExplorer _navigationExplorer;
	private readonly WarehouseService _warehouseService; 
	private readonly CustomerService _customerService;
	/// <summary>
	/// Held weakly, so ParentViewModel returns null if it was never assigned or its target has been
	/// collected.
	/// </summary>
	private WeakReferenceEx<PurchaseOrderItemWarehousesListViewModel> _parentViewModel;
	private ObservableRangeCollection<NameDto> _warehouses;
	private ObservableRangeCollection<CustomerShortDto> _customers;
	private decimal? _qtyPerCarton;
	private decimal? _numberOfCartons;
	#endregion Fields

	public PurchaseOrderItemWarehousesInfoViewModel(
		IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger,
		NavigationExplorer navigationExplorer,
		WarehouseService warehouseService,
		CustomerService customerService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_navigationExplorer = navigationExplorer;
		_warehouseService = warehouseService;
		_customerService = customerService;
	}

	#region Properties

	public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand { get => GetAsyncCommand(() => SearchWarehousesByNameCommand, SearchWarehousesByName); }
	public AsyncDelegateCommand<SearchFilterModel> SearchCustomerByNameCommand { get => GetAsyncCommand(() => SearchCustomerByNameCommand, SearchCustomerByName); }
	public DelegateCommand AddNewWarehouseCommand { get => GetCommand(() => AddNewWarehouseCommand, AddNewWarehouse); }
	/// <summary>
	/// The command cannot execute on the default row, so that row can't be removed this way.
	/// </summary>
	public DelegateCommand RemoveCommand { get => GetCommand(() => RemoveCommand, () => ParentViewModel.Remove(this), () => !IsDefault); }

	public PurchaseOrderItemWarehousesListViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<PurchaseOrderItemWarehousesListViewModel>(value);
	}

	public bool IsDefault { get; set; }

	[RequiredRule]
	public decimal? Qty
	{
		get => Model.Qty;
		set
		{
			// A typed quantity works out its cartons, and the default row takes what is left of the line.
			if (!SetProperty(() => Qty, () => Model.Qty, Model, value)) return;
			RecalculateCartons();
			// The default row does not notify the parent, since its quantity is the one the parent
			// recalculates.
			if (!IsDefault) ParentViewModel?.RecalculateDefaultWarehouseQty();
		}
	}

	public decimal? QtyPerCarton { get => _qtyPerCarton; set { _qtyPerCarton = value; RaisePropertyChanged(() => QtyPerCarton); } }

	/// <summary>
	/// There is no setter, so the value changes only through SetNumberOfCartons or
	/// RecalculateCartons, and the rule flags a negative result.
	/// </summary>
	[NotNegativeRule]
	public decimal? NumberOfCartons { get => _numberOfCartons; }

	/// <summary>
	/// Warehouse and Customer share this rule, so setting either one clears the error on both.
	/// </summary>
	[ActionRule(Action =nameof(ValidateCustomerAndWarehouse), ErrorMessage = "Customer or Store is required", ValidateNullValue=true)]
	public NameDto? Warehouse
	{
		get => Model.Warehouse;
		set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
	}
	public ObservableRangeCollection<NameDto> Warehouses
	{
		get => _warehouses;
		set
		{
			_warehouses = value;
			RaisePropertyChanged(() => Warehouses);
		}
	}

	[ActionRule(Action = nameof(ValidateCustomerAndWarehouse), ErrorMessage = "Customer or Store is required", ValidateNullValue = true)]
	public CustomerShortDto? Customer { get => Model.Customer; }
	public ObservableRangeCollection<CustomerShortDto> Customers
	{
		get => _customers;
		set
		{
			_customers = value;
			RaisePropertyChanged(() => Customers);
		}
	}

	#endregion Properties
	#region Methods

	public void SetNumberOfCartons(decimal? value)
	{
		_numberOfCartons = value;
		RaisePropertyChanged(() => NumberOfCartons);
	}

	/// <summary>
	/// Example: Qty 120 with QtyPerCarton 12 gives 10 cartons, and Qty 100 gives a fractional
	/// 8.333…. When QtyPerCarton is null or not positive, the earlier carton count is kept. A null
	/// Qty yields null.
	/// </summary>
	public void RecalculateCartons()
	{
		if (QtyPerCarton != null && QtyPerCarton > decimal.Zero)
		{
			_numberOfCartons = Model.Qty / QtyPerCarton.Value;
			RaisePropertyChanged(() => NumberOfCartons);
		}
	}

	private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
	{
		// Only a name filter is taken from the filter here, while the paging check below reads
		// Skip.
		var result = await _warehouseService.SearchByName(filter.GetNameFilter(), false);

		if (filter.Skip == 0)
			Warehouses = new ObservableRangeCollection<NameDto>(result);
		else
			Warehouses.AddRange(result);

		// Returns false when the page came back empty.
		return result.Any();
	}

	/// <summary>
	/// The dialog reads its input from the shared ViewParams, so Id is cleared and the typed name
	/// passed in before it opens.
	/// </summary>
	private void AddNewWarehouse(string name)
	{
		ViewParams["Id"] = null;
		ViewParams["AddNewSearch"] = name;

		var dialogResult = _navigationExplorer.ShowWarehouseEdit();
		// A cancelled or unset dialog result, or one without a WarehouseDto output, leaves
		// Warehouse unchanged. Otherwise the new warehouse is reduced to its Id and Name.
		if (dialogResult.Result.HasValue)
		{
			if (dialogResult.Result.Value && dialogResult.HasOutputResult<WarehouseDto>())
			{
				var warehouse = dialogResult.GetOutputResult<WarehouseDto>();
				Warehouse = new NameDto { Id = warehouse.Id, Name = warehouse.Name };
			}
		}
	}

	private async Task<bool> SearchCustomerByName(SearchFilterModel filter)
	{
		// Unlike the warehouse search, the whole filter is passed on to the service.
		var result = await _customerService.SearchCustomersByName(filter);

		if (filter.Skip == 0)
			Customers = new ObservableRangeCollection<CustomerShortDto>(result);
		else
			Customers.AddRange(result);

		return result.Any();
	}

	private bool ValidateCustomerAndWarehouse()
	{
		return Customer != null || Warehouse != null;
	}
	
	#endregion Methods

}
