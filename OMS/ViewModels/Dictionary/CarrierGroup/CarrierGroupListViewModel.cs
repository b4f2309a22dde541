/*
 * List screen view model for carrier groups, filtered by name and by an ActiveState that starts at
 * All. Before each search both values are copied onto the CarrierGroupFilter, and results are
 * shown as returned. It listens for AddedCarrierGroup and reloads when a carrier group is saved
 * elsewhere. Delete asks for a single question-style confirmation, deletes the selected group by
 * id and then reloads the whole list from the server.
 */
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.CarrierGroup
{
    public class CarrierGroupListViewModel : ListViewModel<CarrierGroupDto, CarrierGroupFilter, CarrierGroupDto>
    {
        #region Fields

        private readonly NavigationExplorer _navigationExplorer;
        private readonly CarrierGroupService _carrierGroupService;
        private readonly MessageDialog _messageDialog;
        private string _name;
        private ActiveState _activeState;

        #endregion

        #region Constructors

        public CarrierGroupListViewModel(ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CarrierGroupService carrierGroupService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog)
            : base(viewParams, carrierGroupService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _carrierGroupService = carrierGroupService;
            _messageDialog = messageDialog;
            // All is the default filter value, and ClearFilter restores it.
            _activeState = ActiveState.All;
        }

        #endregion

        #region Properties

        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public ActiveState ActiveState { get => _activeState; set => SetProperty(ref _activeState, value); }

        #endregion

        #region Methods

        protected override Task<bool> InitializeInternal()
        {
            // Registered with this instance as owner before the base initialization; each message
            // triggers a full reload.
            Messenger.Register<CarrierGroupDto>(EventMessageTypes.AddedCarrierGroup, AddedNewModel,
                this);

            return base.InitializeInternal();
        }

        protected override IEnumerable<CarrierGroupDto> MapSearchResultToItems(
            IEnumerable<CarrierGroupDto> items)
        {
            return items;
        }

        protected void AddedNewModel(CarrierGroupDto value)
        {
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Name = Name;
            // Copied on each search, so filter edits apply on the next refresh.
            Filter.ActiveState = ActiveState;
        }

        protected override Task ClearFilter()
        {
            // Resets both values through their setters, then starts a reload without awaiting it,
            // so the returned task is already complete.
            Name = null;
            ActiveState = ActiveState.All;

            RefreshData().Forget();
            return Task.CompletedTask;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowCarrierGroupEdit();
        }

        protected override async Task Delete()
        {
            // Returns without a prompt when nothing is selected or the group has no id.
            if (SelectedModel?.Id == null)
                return;

            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await _carrierGroupService.Delete(SelectedModel.Id.Value);
                // Reloads instead of removing the row, so the list shows what the server holds
                // after the delete.
                await RefreshData();
            }
        }

        #endregion
    }
}
