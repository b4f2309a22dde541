/*
 * Backs a searchable warehouse list. The bindable Name, WarehouseAllocationType and ActiveState
 * values are copied into the shared Filter by ApplySearchParams, and RefreshCounters sends that
 * same Filter to the warehouse service to fill WarehouseCount and SalesCount. Deleting asks the
 * user to confirm, then calls the service and the base delete in that order. A successful edit
 * dialog starts a new search.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.Models;

namespace OMS.ViewModels.Warehouse
{
	public class WarehouseDictionaryViewModel : ListViewModel<WarehouseDto, WarehouseFilter, WarehouseDto>
	{
		private readonly WarehouseService _warehouseService;
		private readonly MessageDialog _messageDialog;
		private readonly NavigationExplorer _navigationExplorer;

		private string _name;
		/// <summary>
		/// Setting a filter property only notifies the view; the value reaches the query when
		/// ApplySearchParams copies it into Filter.
		/// </summary>
		public string Name { get => _name; set { _name = value; RaisePropertyChanged(nameof(Name)); } }

		private WarehouseAllocationType? _warehouseAllocationType;
		public WarehouseAllocationType? WarehouseAllocationType { get => _warehouseAllocationType; set { _warehouseAllocationType = value; RaisePropertyChanged(nameof(WarehouseAllocationType)); } }

		private long _warehouseCount;
		public long WarehouseCount
		{
			get => _warehouseCount;
			// The setter is private, so within this class the count changes only through
			// RefreshCounters.
			private set
			{
				_warehouseCount = value;
				RaisePropertyChanged(nameof(WarehouseCount));
			}
		}

		private long _salesCount;
		public long SalesCount
		{
			get => _salesCount;
			private set
			{
				_salesCount = value;
				RaisePropertyChanged(nameof(SalesCount));
			}
		}

		private ActiveState _activeState;
		public ActiveState ActiveState { get => _activeState; set { _activeState = value; RaisePropertyChanged(nameof(ActiveState)); } }

		public WarehouseDictionaryViewModel(
			ViewParams viewParams,
			WarehouseService warehouseService,
			MessageDialog messageDialog,
			NavigationManager navigationManager,
			Messenger messenger,
			NavigationExplorer navigationExplorer)
			: base(viewParams, warehouseService, navigationManager, messenger)
		{
			_warehouseService = warehouseService;
			_messageDialog = messageDialog;
			_navigationExplorer = navigationExplorer;

			// The list starts with no allocation condition (null) and every active state (All).
			_warehouseAllocationType = null;
			_activeState = ActiveState.All;
		}
		
		protected override async Task Delete()
		{
			// The warehouse is deleted and the list reloaded only when the user confirms;
			// declining leaves the item in place.
			var result = await _messageDialog.DeleteConfirmation();

			// A missing selection or a selection whose Id is null skips the delete even after the
			// user confirms.
			if (result && SelectedModel?.Id != null)
			{
				await _warehouseService.Delete(SelectedModel.Id.Value);
				await base.Delete();
			}
		}

		/// <summary>
		/// Search results already have the list's item type, so they pass through unchanged.
		/// </summary>
		protected override IEnumerable<WarehouseDto> MapSearchResultToItems(IEnumerable<WarehouseDto> items)
		{
			return items;
		}

		protected override void ApplySearchParams()
		{
			// Base parameters are applied first, and then the three filter fields are written onto
			// Filter.
			base.ApplySearchParams();

			Filter.Name = Name;
			Filter.WarehouseAllocationType = WarehouseAllocationType;
			Filter.ActiveState = ActiveState;
		}

		protected override async Task ClearFilter()
		{
			// The backing fields are set directly, so the two notifications are raised by hand
			// before the search runs.
			_name = null;
			_activeState = ActiveState.All;

			RaisePropertyChanged(nameof(Name));
			RaisePropertyChanged(nameof(ActiveState));

			await Search(true);
		}
		
		protected override void ShowEditDialog()
		{
			var result = _navigationExplorer.ShowWarehouseEdit();
			// A null or false dialog result leaves the list as it is. A true result starts a
			// search that is not awaited.
			if (result.Result.HasValue)
			{
				if (result.Result.Value)
				{
					Search().Forget();
				}
			}
		}
		
		protected override async Task RefreshCounters()
		{
			var response =  await _warehouseService.LoadCounters(Filter);
			// A null response keeps the counts from the last successful load on screen.
			if (response == null)
			{
				return;
			}
			
			WarehouseCount = response.WarehouseCount;
			SalesCount = response.SalesCount;
		}
	}
}
