/*
 * Lists truck types filtered by name. Initialization does its own setup in place of the base
 * version. It attaches events, enables loading, creates a fresh NameFilter, registers for
 * AddedTruckType messages and starts the first load without waiting for it. Delete refuses a type
 * the service reports as in use, then asks for confirmation, and removes the row locally only
 * after the service deletes it.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.TruckType
{
	public class TruckTypeListViewModel : ListViewModel<NameDto, NameFilter,NameDto>
	{
		private string _name;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly MessageDialog _messageDialog;
		private readonly Remote.Services.Dictionaries.TruckTypeService _truckTypeService;

		public TruckTypeListViewModel(ViewParams viewParams, Remote.Services.Dictionaries.TruckTypeService truckTypeService,
			NavigationExplorer navigationExplorer, MessageDialog messageDialog,Messenger messenger, NavigationManager navigationManager) 
			: base(viewParams,truckTypeService,navigationManager,messenger)
		{
			_navigationExplorer = navigationExplorer;
			_messageDialog = messageDialog;
			_truckTypeService = truckTypeService;
		}

		public string Name
		{
			get => _name;
			set
			{
				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}

        protected override Task<bool> InitializeInternal()
        {
            AttachEvents();
			CanLoad = true;
			Filter = new NameFilter();
			InitFilterParams();
			Messenger.Register<NameDto>(EventMessageTypes.AddedTruckType, AddedNewModel, this);
			RefreshData().Forget();
            // Reports success at once; the load started above may still be running.
            return Task.FromResult(true);
        }

		protected void AddedNewModel(NameDto value)
		{
			RefreshData().Forget();
		}

		public override string NoItemsMessage => Resources.Dictionary.l_truckTypesNotFound;

		protected override void ApplySearchParams()
		{
			base.ApplySearchParams();

			// The Name text is passed through unchanged, including null after a clear.
			Filter.Name = Name;
		}

		protected override IEnumerable<NameDto> MapSearchResultToItems(IEnumerable<NameDto> items)
		{
			return items;
		}

		protected override void ShowEditDialog()
		{
			_navigationExplorer.ShowTruckTypeEdit();
		}

		protected override Task ClearFilter()
		{
			// The property setter raises the change notification. The reload is started but not
			// awaited, so the returned task completes before the data arrives.
			Name = null;
			RefreshData().Forget();
			return Task.CompletedTask;
		}

		protected override async Task Delete()
        {
			if (SelectedModel?.Id == null)
				return;

            // An in-use truck type is refused with an error before the user is asked to confirm.
            if (await _truckTypeService.IsInUse(SelectedModel.Id.Value))
			{
				_messageDialog.Show(Resources.Dictionary.m_TruckTypeIsUsed, MessageType.Error);
				return;
			}

			if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, MessageType.Question,
					System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
				return;

			// The row is dropped from Items only when the service reports success; base.Delete
			// runs afterwards either way.
			if (await _truckTypeService.Delete(SelectedModel.Id.Value))
				Items.Remove(SelectedModel);

			await base.Delete();
		}
	}
}
