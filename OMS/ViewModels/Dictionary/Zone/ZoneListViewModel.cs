/*
 * Lists shipping zones filtered by name and active state, with edit and delete actions.
 * Initialization creates a fresh ZoneFilter, calls InitFilterParams and loads once, and
 * ApplySearchParams copies Name and ActiveState into that filter before each search. Editing puts
 * the selected Id into the shared ViewParams, where ZoneEditViewModel reads it, and opens the zone
 * dialog, after which a search follows. Delete refuses zones that the server reports as in use,
 * asks for confirmation, then deletes on the server and removes the row locally.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Base;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Helpers;
using System.Windows;
using OMS.Models.Shared.Dictionaries.Zones;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Dictionary.Zone
{
	public class ZoneListViewModel : ListViewModel<ZoneDto, ZoneFilter, ZoneDto>
	{
		#region Private Fields

		private string _name;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly ZoneService _zoneService;
		private readonly MessageDialog _messageDialog;
		private ActiveState _activeState;

		#endregion

		public ZoneListViewModel(ViewParams viewParams, ZoneService zoneService, NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager, MessageDialog messageDialog)
			: base(viewParams, zoneService, navigationManager, messenger)
		{
			_navigationExplorer = navigationExplorer;
			_zoneService = zoneService;
			_messageDialog = messageDialog;
		}

		#region Search Filter

		public string Name { get => _name; set => SetProperty(ref _name, value); }

		public ActiveState ActiveState { get => _activeState; set => SetProperty(ref _activeState, value); }

		#endregion

		protected override async Task<bool> InitializeInternal()
		{
			this.AttachEvents();

			CanLoad = true;
			Filter = new ZoneFilter();
			InitFilterParams();
			await RefreshData();
			return true;
		}

		protected override void ApplySearchParams()
		{
			base.ApplySearchParams();

			Filter.Name = Name;
			Filter.ActiveState = ActiveState;
		}

		protected override void EditModel()
		{
			// With no selection, a null Id is stored, so the edit view finds no Id to load.
			ViewParams["Id"] = SelectedModel?.Id;

			ShowEditDialog();
		}

		protected override IEnumerable<ZoneDto> MapSearchResultToItems(IEnumerable<ZoneDto> items)
		{
			return items;
		}

		protected override Task ClearFilter()
		{
			Name = null;
			// Resets to All rather than keeping the previous state.
			ActiveState = ActiveState.All;
			// The refresh is not awaited, so the returned task completes before the data arrives.
			RefreshData().Forget();
			return Task.CompletedTask;
		}

		protected override void ShowEditDialog()
		{
			_navigationExplorer.ShowZoneEditDialog();
			Search().Forget();
		}

		protected override async Task Delete()
		{
			// Stops when nothing is selected or the selected row has no Id.
			if (SelectedModel?.Id == null) return;

			if (await _zoneService.IsInUse(SelectedModel.Id.Value))
			{
				_messageDialog.Show(Resources.Dictionary.m_ZoneIsUsed, MessageType.Error);
				return;
			}

			// Only an explicit No cancels; any other dialog result goes on to delete.
			if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, MessageType.Question,
				    MessageBoxButton.YesNo) == MessageBoxResult.No)
			{
				return;
			}

			// The result of the server call is not checked; the row is removed from Items right
			// after it.
			await _zoneService.Delete(SelectedModel.Id.Value);

			Items.Remove(SelectedModel);

			await base.Delete();
		}
	}
}
