/*
 * Edits one shipping plan row: its zone, truck type, driver and stop number, next to read-only
 * order, ship order and customer fields. The truck type, driver and zone pick lists are filled by
 * paged async search commands. A first page replaces the list, later pages append, and each search
 * reports whether the page had items. Truck type, driver and stop number setters notify the parent
 * group only when the value actually changes, and the group copies the value to the other selected
 * rows. New zones come from an edit dialog, and new truck types come from a provider callback.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Schedule.Shipping.Models;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Filter;
using OMS.Managers.Dictionaries;
using OMS.Navigation;
using OMS.View.Core.Models;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule
{
	public class ScheduleShipOrderPlanViewModel : EditViewModel<ShippingPlanModel>, ISelectableItemViewModel
	{
		private readonly TruckTypeService _truckTypeService;
		private readonly AddTruckTypeProvider _truckTypeProvider;
		private readonly DriverService _driverService;
		private readonly ZoneService _zoneService;
		private readonly NavigationExplorer _navigationExplorer;
		private bool _selected;
		private ObservableRangeCollection<NameDto> _truckTypes;

		private ObservableRangeCollection<DriverListDto> _drivers;
		/// <summary>
		/// Held weakly; setters use ParentViewModel null-conditionally, so a row without a group
		/// edits only itself.
		/// </summary>
		private WeakReferenceEx<ScheduleShipOrderGroupItemViewModel> _parentViewModel;
		private ObservableRangeCollection<NameDto> _zones;

		public ScheduleShipOrderPlanViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
			Messenger messenger, TruckTypeService truckTypeService, AddTruckTypeProvider truckTypeProvider, DriverService driverService, ZoneService zoneService,
			NavigationExplorer navigationExplorer)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_truckTypeService = truckTypeService;
			_truckTypeProvider = truckTypeProvider;
			_driverService = driverService;
			_zoneService = zoneService;
			_navigationExplorer = navigationExplorer;
		}

		#region Commands

		public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName);

		public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDriversByNameCommand, SearchDriversByName);
		public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones);
		public DelegateCommand AddNewZoneCommand => GetCommand<DelegateCommand, string>(() => AddNewZoneCommand, AddZone);

		/// <summary>
		/// When the provider returns the created truck type, it is put first in the list and
		/// selected. Selecting it goes through the TruckType setter, so selected sibling rows
		/// follow.
		/// </summary>
		public DelegateCommand AddNewTruckTypeCommand => GetCommand<DelegateCommand, string>(() => AddNewTruckTypeCommand, name =>
		{
			_truckTypeProvider.Add(name, model =>
			{
				TruckTypes.Insert(0, model);
				TruckType = model;
			});
		});

		#endregion

		#region Public properties

		public ScheduleShipOrderGroupItemViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ScheduleShipOrderGroupItemViewModel>(value);
		}

		public bool Selected => _selected;
		/// <summary>
		/// Interface selection is routed to SetSelected; unlike the pick-items row, no parent is
		/// notified.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelected(value); }
		/// <summary>
		/// Only plans not yet saved are editable; the group uses this for ApproveShippingByThisDay.
		/// </summary>
		public bool CanEdit => Model.IsNew;
		public string OrderNumber => Order?.Name;
		public NameModel Order => Model.Order;
		public string ShipOrderNumber => ShipOrder?.Name;
		public NameModel ShipOrder => Model.ShipOrder;
		public string CustomerName => Model.CustomerName;
		public string ZoneName => ShippingZone?.Name;
		public NameDto ShippingZone
		{
			get => Model.ShippingZone;
			set => SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value);
		}
		public ObservableRangeCollection<NameDto> Zones
		{
			get => _zones;
			set { _zones = value; RaisePropertyChanged(() => Zones); }
		}
		public ObservableRangeCollection<NameDto> TruckTypes
		{
			get => _truckTypes;
			set { _truckTypes = value; RaisePropertyChanged(() => TruckTypes); }
		}
		public string TruckTypeName => TruckType?.Name;
		public NameDto TruckType
		{
			get => Model.TruckType;
			// Propagation to sibling rows happens only when SetProperty reports a change.
			set { if (SetProperty(() => TruckType, () => Model.TruckType, Model, value)) ParentViewModel?.ChangeTruckTypes(this); }
		}
		public ObservableRangeCollection<DriverListDto> Drivers
		{
			get => _drivers;
			set { _drivers = value; RaisePropertyChanged(() => Drivers); }
		}
		public string DriverName => Driver?.Name;
		public DriverListDto Driver
		{
			get => Model.Driver;
			set { if (SetProperty(() => Driver, () => Model.Driver, Model, value)) ParentViewModel?.ChangeDrivers(this); }
		}
		/// <summary>
		/// Holds a numeric stop number despite its name; the group sorts rows by it in
		/// ReassignStop.
		/// </summary>
		public decimal? StopName
		{
			get => Model.StopName;
			set { if (SetProperty(() => StopName, () => Model.StopName, Model, value)) ParentViewModel?.ChangeStopNames(this); }
		}

		#endregion

		#region Methods

		public void SetSelected(bool isSelected)
		{
			_selected = isSelected;
			RaisePropertyChanged(() => Selected);
		}

		#endregion

		#region Private methods

		private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
		{
			// The name filter is derived from the search text and paging values of the incoming
			// filter.
			var items = await _truckTypeService.Search(filter.GetNameFilter());
			// Example: Skip 0, Take 20 replaces the list with the first 20 matches; Skip 20
			// appends the next 20.
			if (filter.Skip == 0)
			{
				TruckTypes = new ObservableRangeCollection<NameDto>(items);
			}
			else
			{
				TruckTypes.AddRange(items);
			}
			// Returns false when the page came back empty.
			return items.Any();
		}

		private async Task<bool> SearchDriversByName(SearchFilterModel filter)
		{
			// The driver filter is built directly from the search text, Skip and Take.
			var items = await _driverService.Search(new DriverFilter()
			{
				Name = filter.Search,
				Skip = filter.Skip,
				Take = filter.Take
			});
			if (filter.Skip == 0)
			{
				Drivers = new ObservableRangeCollection<DriverListDto>(items);
			}
			else
			{
				Drivers.AddRange(items);
			}
			return items.Any();
		}

		private async Task<bool> SearchZones(SearchFilterModel filter)
		{
			var items = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));
			if (filter.Skip == 0)
			{
				Zones = new ObservableRangeCollection<NameDto>(items);
			}
			else
			{
				Zones.AddRange(items);
			}
			return items.Any();
		}

		private void AddZone(string name)
		{
			// Id is cleared and the typed name is stored under AddNewSearch in ViewParams before
			// the zone dialog opens.
			ViewParams["Id"] = null;
			ViewParams["AddNewSearch"] = name;
			DialogResult result = _navigationExplorer.ShowZoneEditDialog();
			// Result is compared to true, so a cancelled or unset result leaves the zone
			// unchanged.
			if (result.Result == true)
			{
				var resultModel = result.GetOutputResult<NameDto>();
				// Assigned through the ShippingZone setter, so the model is updated by
				// SetProperty.
				ShippingZone = resultModel;
			}
		}

		#endregion
	}
}
