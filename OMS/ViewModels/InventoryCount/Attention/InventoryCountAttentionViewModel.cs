/*
 * Lists inventory count attention items for one warehouse, where the user can give selected
 * outstanding rows a location, dismiss them with a reason, or put resolved rows on count orders.
 * Initialize loads the warehouses and selects the first one. SearchAsync copies that warehouse's
 * id into the filter and reloads the locations, the summary and the rows, in that order. Each
 * action calls the attention service and then runs SearchAsync again. Whether a command can run
 * depends on the selected outstanding rows, the chosen location, the reason text and the summary's
 * resolved count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Attention;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.InventoryCount.Attention
{
	public partial class InventoryCountAttentionViewModel : SelectableListViewModel<InventoryCountAttentionItemDto, InventoryCountAttentionFilter, InventoryCountAttentionListItemViewModel>
	{
		private readonly InventoryCountAttentionService _attentionService;
		private readonly WarehouseService _warehouseService;
		private readonly InventoryLocationService _inventoryLocationService;
		private readonly MessageDialog _messageDialog;

		private NameDto _selectedWarehouse;
		private NameDto _locationToAssign;
		private string _dismissReason;
		/// <summary>
		/// Starts as an empty summary rather than null, so bindings have an object before the first
		/// search.
		/// </summary>
		private InventoryCountAttentionSummaryDto _summary = new InventoryCountAttentionSummaryDto();

		/// <summary>
		/// Each picker list holds every enum value except Unspecified, in the order Enum.GetValues
		/// returns them.
		/// </summary>
		public IList<InventoryCountAttentionState> States { get; } = Enum.GetValues(typeof(InventoryCountAttentionState)).Cast<InventoryCountAttentionState>().Where(x => x != InventoryCountAttentionState.Unspecified).ToList();
		public IList<InventoryCountAttentionReason> Reasons { get; } = Enum.GetValues(typeof(InventoryCountAttentionReason)).Cast<InventoryCountAttentionReason>().Where(x => x != InventoryCountAttentionReason.Unspecified).ToList();
		public IList<InventoryCountProgramType> Programs { get; } = Enum.GetValues(typeof(InventoryCountProgramType)).Cast<InventoryCountProgramType>().Where(x => x != InventoryCountProgramType.Unspecified).ToList();

		public InventoryCountAttentionViewModel(ViewParams viewParams, InventoryCountAttentionService attentionService, WarehouseService warehouseService, InventoryLocationService inventoryLocationService, NavigationManager navigationManager, Messenger messenger, MessageDialog messageDialog) : base(viewParams, attentionService, navigationManager, messenger)
		{
			_attentionService = attentionService;
			_warehouseService = warehouseService;
			_inventoryLocationService = inventoryLocationService;
			_messageDialog = messageDialog;
			Warehouses = new ObservableCollection<NameDto>();
			Locations = new ObservableCollection<NameDto>();
		}

		public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, SearchAsync);

		public SimpleAsyncDelegateCommand AssignLocationCommand => GetAsyncCommand(() => AssignLocationCommand, AssignLocationAsync, CanAssignLocation);

		public SimpleAsyncDelegateCommand DismissCommand => GetAsyncCommand(() => DismissCommand, DismissAsync, CanDismiss);

		public SimpleAsyncDelegateCommand GenerateCountOrdersCommand => GetAsyncCommand(() => GenerateCountOrdersCommand, GenerateCountOrdersAsync, CanGenerateCountOrders);

		public ObservableCollection<NameDto> Warehouses { get; }

		public ObservableCollection<NameDto> Locations { get; }

		public NameDto SelectedWarehouse { get => _selectedWarehouse; set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value); }

		public NameDto LocationToAssign { get => _locationToAssign; set => SetProperty(() => LocationToAssign, ref _locationToAssign, value); }

		public string DismissReason { get => _dismissReason; set => SetProperty(() => DismissReason, ref _dismissReason, value); }

		public InventoryCountAttentionSummaryDto Summary { get => _summary; set => SetProperty(() => Summary, ref _summary, value); }

		/// <summary>
		/// Counts every selected row, outstanding or not, and gives 0 when Items is null. It has no
		/// backing field, so ChildSelectionChanged raises its change notice.
		/// </summary>
		public int SelectedCount => Items?.Count(x => x.Selected) ?? 0;

		public DateTime? OldestFirstSeenAt => Summary?.OldestFirstSeenAt;

		public override async Task Initialize()
		{
			await base.Initialize();
			// LoadWarehouses only picks the first warehouse, and Filter.WarehouseId is set only
			// when SearchAsync runs.
			await LoadWarehouses();
		}

		protected override IEnumerable<InventoryCountAttentionListItemViewModel> MapSearchResultToItems(IEnumerable<InventoryCountAttentionItemDto> items)
		{
			// Select is lazy, so a new item view model is resolved from the container each time
			// the result is enumerated.
			return items.Select(x =>
			{
				var vm = DependencyLocatorBase.DependencyContainer.Resolve<InventoryCountAttentionListItemViewModel>();
				// Forget starts the item's Initialize without awaiting it, so ParentViewModel and
				// Model are assigned while that call may still be running.
				vm.Initialize().Forget();
				vm.ParentViewModel = this;
				vm.Model = x;
				return vm;
			});
		}

		public override void ChildSelectionChanged()
		{
			base.ChildSelectionChanged();
			// SelectedCount and the command guards all depend on the rows' Selected flags, so both
			// are refreshed on every selection change.
			RaisePropertyChanged(() => SelectedCount);
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Searches the chosen warehouse; its locations and summary are reloaded first, so the
		/// pickers and totals match the rows. No warehouse searches with id 0.
		/// </summary>
		private async Task SearchAsync()
		{
			Filter.WarehouseId = SelectedWarehouse?.Id ?? 0;
			await LoadLocations();
			await LoadSummary();
			await Search();
		}

		/// <summary>
		/// Gives the chosen location to the selected outstanding rows, then searches again.
		/// </summary>
		private async Task AssignLocationAsync()
		{
			// CanAssignLocation ensures LocationToAssign is set, and the ids cover only selected
			// rows that are outstanding.
			await _attentionService.AssignLocation(SelectedOutstandingIds(), LocationToAssign.Id.Value);
			// SearchAsync clears LocationToAssign through LoadLocations, so the location picker
			// resets after each assignment.
			await SearchAsync();
		}

		/// <summary>
		/// Dismisses the selected outstanding rows with the reason typed, then searches again.
		/// </summary>
		private async Task DismissAsync()
		{
			// DismissReason is not cleared afterwards, so the same reason stays filled in for the
			// next selection.
			await _attentionService.Dismiss(SelectedOutstandingIds(), DismissReason);
			await SearchAsync();
		}

		/// <summary>
		/// Puts the resolved rows of the warehouse on count sheets; failures the server reports
		/// are shown to the user. The list is searched again afterwards.
		/// </summary>
		private async Task GenerateCountOrdersAsync()
		{
			// Uses Filter.WarehouseId, which is the warehouse of the last search, not
			// SelectedWarehouse if the picker has changed since.
			var result = await _attentionService.GenerateCountOrders(Filter.WarehouseId);
			// A null result or null Failures makes the lifted comparison false, so no dialog
			// appears. Otherwise each failure is shown on its own line.
			if (result?.Failures?.Count > 0)
			{
				await _messageDialog.ShowAsync(string.Join(Environment.NewLine, result.Failures));
			}

			await SearchAsync();
		}

		private async Task LoadWarehouses()
		{
			var warehouses = await _warehouseService.GetAll(false);
			Warehouses.Clear();
			foreach (var warehouse in warehouses)
			{
				Warehouses.Add(warehouse);
			}

			// An empty list leaves SelectedWarehouse null, which SearchAsync turns into warehouse
			// id 0.
			SelectedWarehouse = Warehouses.FirstOrDefault();
		}

		private async Task LoadLocations()
		{
			// Clearing happens before the id check, so with id 0 the picker stays empty and no
			// location is chosen.
			Locations.Clear();
			LocationToAssign = null;
			if (Filter.WarehouseId == 0) return;

			var locations = await _inventoryLocationService.GetAllByWarehouse(Filter.WarehouseId);
			// Inactive locations are left out, so they cannot be assigned.
			foreach (var location in locations.Where(x => !x.IsInactive))
			{
				Locations.Add(location);
			}
		}

		private async Task LoadSummary()
		{
			if (Filter.WarehouseId == 0)
			{
				// With no warehouse, a fresh summary replaces the old one, so totals from the
				// previous warehouse do not remain.
				Summary = new InventoryCountAttentionSummaryDto();
				return;
			}

			var result = await _attentionService.LoadSummary(Filter.WarehouseId);
			Summary = result ?? new InventoryCountAttentionSummaryDto();
			// OldestFirstSeenAt is derived from Summary and has no setter, so it needs its own
			// change notice.
			RaisePropertyChanged(() => OldestFirstSeenAt);
		}

		private bool CanAssignLocation()
		{
			// Only selected rows that are outstanding count, so a selection made up only of
			// non-outstanding rows keeps this command disabled.
			return SelectedOutstandingIds().Count > 0 && LocationToAssign != null;
		}

		private bool CanDismiss()
		{
			return SelectedOutstandingIds().Count > 0 && !string.IsNullOrWhiteSpace(DismissReason);
		}

		private bool CanGenerateCountOrders()
		{
			// A null Summary makes the lifted comparison false.
			return Summary?.ResolvedCount > 0;
		}

		private IList<Guid> SelectedOutstandingIds()
		{
			// A null Items yields an empty list instead of null, so callers can read Count
			// directly.
			return Items?.Where(x => x.Selected && x.IsOutstanding).Select(x => x.Id).ToList() ?? new List<Guid>();
		}
	}
}
