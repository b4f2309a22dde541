/*
 * Lists user task types with a name filter and uses the DTOs themselves as rows. Before each
 * search, the base parameters are applied and then Name is copied into the filter; clearing blanks
 * Name and reloads. After base initialization the list listens for EntityAddOrEdited, which the
 * edit window sends after a save or a delete, and reloads in the background on each message.
 * Delete asks for confirmation before removing the selected type and reloading.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.UserTask;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.UserTaskType
{
    public class UserTaskTypeListViewModel : ListViewModel<UserTaskTypeDto, UserTasksFilter, UserTaskTypeDto>
    {
        private string _name;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UserTaskTypeService _userTaskTypeService;
        private readonly MessageDialog _messageDialog;

        public UserTaskTypeListViewModel(ViewParams viewParams, UserTaskTypeService service,
            NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger, NavigationExplorer navigationExplorer,
            MessageDialog messageDialog)
            : base(viewParams, service, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _userTaskTypeService = service;
            _messageDialog = messageDialog;
        }
        /// <summary>
        /// The new value takes effect only at the next search.
        /// </summary>
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // The message's bool value is ignored; any message triggers a reload.
            Messenger.Register<bool>(EventMessageTypes.EntityAddOrEdited, AddedNewModel, this);

            return true;
        }

        protected void AddedNewModel(bool value)
        {
            // Forget lets the reload run without awaiting it, so the handler returns at once.
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Written after the base parameters, so Name is the last value set on Filter.Name.
            Filter.Name = Name;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowUserTaskTypeEdit();
        }

        protected override async Task Delete()
        {
            // Does nothing when no row is selected or the selected type has no Id.
            if (SelectedModel?.Id == null)
                return;

            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                await _userTaskTypeService.Delete(SelectedModel.Id.Value);
                await RefreshData();
            }
        }

        protected override async Task ClearFilter()
        {
            // Sets the field directly and raises the change itself before reloading.
            _name = null;
            RaisePropertyChanged(() => Name);
            await RefreshData();
        }

        protected override IEnumerable<UserTaskTypeDto> MapSearchResultToItems(IEnumerable<UserTaskTypeDto> items)
        {
            // No wrapping is done: each DTO is itself the row.
            return items;
        }
    }
}
