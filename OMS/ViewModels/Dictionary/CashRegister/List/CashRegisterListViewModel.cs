/*
 * Lists cash registers, filtered by name and by several warehouses. InitializeInternal attaches
 * events, builds an empty filter, loads the warehouses for the picker, applies filter params and
 * then loads data. ApplySearchParams copies Name and the selected warehouse ids into Filter before
 * a search. Each row is created with a back-reference to this view model, so toggling a row calls
 * CheckSelection, which recomputes SelectAll and command availability. Delete asks for
 * confirmation, bulk-deletes the selected rows that have ids, and reloads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.CashRegister.Services;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Navigation;

namespace OMS.ViewModels.Dictionary.CashRegister.List
{
	public class CashRegisterListViewModel : ListViewModel<CashRegisterListDto, CashRegisterFilter, CashRegisterListItemViewModel>
	{
		private readonly CashRegisterService     _service;
		private readonly NavigationExplorer      _navigationExplorer;
		private readonly MessageDialog           _messageDialog;
		private          string                  _name;
		private          bool                    _selectAll;
		private          ObservableRangeCollection<WarehouseDto>      _warehouses;
		private          List<WarehouseDto>      _selectedWarehouses;
		private readonly OMS.Remote.Services.Dictionaries.WarehouseService _warehouseService;

		public CashRegisterListViewModel(ViewParams          viewParams,
			CashRegisterService service, NavigationManager navigationManager, NavigationExplorer navigationExplorer, Messenger messenger,
			MessageDialog       messageDialog,
			OMS.Remote.Services.Dictionaries.WarehouseService warehouseService
		) : base(viewParams, service, navigationManager, messenger)
		{
			_service            = service;
			_navigationExplorer = navigationExplorer;
			_messageDialog      = messageDialog;
			_warehouseService             = warehouseService;
		}

		public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

		public List<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set => SetProperty(() => SelectedWarehouses, ref _selectedWarehouses, value); }

		public bool SelectAll => _selectAll;

		public string Name { get => _name; set => SetProperty(() => Name, ref _name, value); }

		public void CheckSelection()
		{
			// All returns true for an empty list, so SelectAll is true when there are no rows.
			_selectAll = Items.All(x => x.Selected);
				
			RaisePropertyChanged(() => SelectAll);
			RaiseCanExecuteChanged();
		}
		
		protected override async Task<bool> InitializeInternal()
		{
			AttachEvents();
			
			CanLoad = true;

			Filter = new CashRegisterFilter();
            
            var warehouses = await _warehouseService.GetAll(true);
            
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

			InitFilterParams();
            
            await RefreshData();

			return true;
		}

		protected override void ApplySearchParams()
		{
			base.ApplySearchParams();
			
			Filter.Name = Name;
			
			// Warehouses without an id are dropped. For example, a selection with ids 3, null and
			// 7 gives [3, 7], and no selection gives a null list.
			Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		}

		protected override async Task ClearFilter()
		{
			Name = null;
			// Reset to an empty list rather than null.
			SelectedWarehouses = new List<WarehouseDto>();
			await RefreshData();
		}

		protected override async void ShowEditDialog()
		{
			_navigationExplorer.ShowCashRegisterEdit();
			
			// Reloads the list after opening the edit view so the rows reflect any change.
			await LoadInternal(false, false, false);
		}

		protected override async Task Delete()
		{
			if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
			{
				// Only selected rows that have an id are sent.
				await _service.BulkDelete(Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList());
				await RefreshData();
			}
		}

		protected override bool CanDelete()
		{
			// True when at least one row is selected; CheckSelection keeps the command state
			// current.
			return Items.Count(x => x.Selected) > 0;
		}

		protected override IEnumerable<CashRegisterListItemViewModel> MapSearchResultToItems(IEnumerable<CashRegisterListDto> items)
		{
			return items.Select(x => new CashRegisterListItemViewModel()
			{
				Model        = x,
				ParentViewModel = this
			});
		}
	}
}
