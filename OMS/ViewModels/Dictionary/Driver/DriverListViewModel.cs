/*
 * Driver list screen: it turns the Name and ActiveState fields into the search filter, opens the
 * driver editor for new items, reloads whenever a driver is saved through the AddedDriver message,
 * and deletes the selected driver only after an in-use check and a yes/no confirmation.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Helpers;
using Microsoft.VisualStudio.Threading;
using System.Windows;

namespace OMS.ViewModels.Dictionary.Driver
{
    public class DriverListViewModel : ListViewModel<DriverListDto, DriverFilter, DriverListDto>
    {
        #region Private members

        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly DriverService _driverService;
        private string _name;
        private ActiveState _activeState;

        #endregion
        #region .ctor
        public DriverListViewModel(ViewParams viewParams, DriverService service, NavigationManager navigationManager, Messenger messenger, 
            NavigationExplorer navigationExplorer, MessageDialog messageDialog)
            : base(viewParams, service, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _driverService = service;
            // The list starts by showing active drivers; ClearFilter resets to this same value.
            _activeState = ActiveState.Active;
        }

        #endregion

        #region Properties
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public ActiveState ActiveState { get => _activeState; set => SetProperty(ref _activeState, value); }

        #endregion

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Registered after base initialization; each AddedDriver message, which the driver
            // editor sends on save, triggers a reload.
            this.Messenger.Register<DriverDto>(EventMessageTypes.AddedDriver, AddedNewModel, this);
            return true;
        }

        protected void AddedNewModel(DriverDto value)
        {
            this.RefreshData().Forget();
        }

        #region Protected methods

        protected override IEnumerable<DriverListDto> MapSearchResultToItems(IEnumerable<DriverListDto> items)
        {
            // Search results are already list rows, so they pass through unchanged.
            return items;
        }

        protected override void ShowEditDialog()
        {
            this._navigationExplorer.ShowDriverEdit();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Copies the screen fields into the filter after the base has set its own search
            // parameters.
            this.Filter.Name = this.Name;
            this.Filter.ActiveState = this.ActiveState;
        }

        protected override Task ClearFilter()
        {
            this.Name = null;
            this.ActiveState = ActiveState.Active;
            // The reload is started without being awaited, so the returned task completes before
            // the data arrives.
            this.RefreshData().Forget();
            return Task.CompletedTask;
        }

        protected override async Task Delete()
        {
            // With nothing selected, or a selection that has no id, delete does nothing.
            if (this.SelectedModel?.Id == null)
            {
                return;
            }
            // A driver that is in use gets only a warning, and the confirmation is never shown.
            if (await _driverService.IsInUse(this.SelectedModel.Id.Value))
            {
                this._messageDialog.Show(OMS.Resources.Dictionary.m_DriverUsed, MessageType.Warning, MessageBoxButton.OK);
                return;
            }
            if (this._messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await this._driverService.Delete(this.SelectedModel.Id.Value);
                // The list is reloaded only after a confirmed delete finishes.
                await this.RefreshData();
            }
        }

        #endregion
    }
}
