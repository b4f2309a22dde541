/*
 * Lists work-order stations; the typed name reaches the query only when search parameters are
 * applied. Initialization registers for station messages before the base initialization runs.
 * Clearing the filter empties the name and starts a reload without waiting for it. Deleting
 * refuses stations the service reports as in use, asks for confirmation, deletes on the server,
 * drops the row locally on success and then hands over to the base delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.WorkOrder.WorkOrderStation
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Station list that filters by name and reloads when an edit view reports an added or
    /// edited station.
    /// </summary>
    public class WorkOrderStationListViewModel : ListViewModel<NameDescriptionDto, NameFilter, NameDescriptionDto>
    {
        private readonly NavigationExplorer _navigationExplorer;

        private readonly MessageDialog _messageDialog;

        private readonly WorkOrderStationService _service;

        /// <summary>
        /// Filter text bound to the view; it has no effect until ApplySearchParams copies it into
        /// Filter.
        /// </summary>
        private string _name;

        public WorkOrderStationListViewModel(ViewParams viewParams, WorkOrderStationService service, NavigationExplorer navigationExplorer, MessageDialog messageDialog, NavigationManager navigationManager, Messenger messenger) :
            base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        public string Name
        {
            get => _name;
            set => SetProperty(() => Name, ref _name, value);
        }

        public override string NoItemsMessage => Dictionary.l_workOrderStationsNotFound;

        protected override Task<bool> InitializeInternal()
        {
            // Registered with this view as owner, so the handler is tied to this list; each added or
            // edited station triggers a full reload.
            Messenger.Register<long>(EventMessageTypes.AddedWorkOrderStation, AddedNewModel, this);

            return base.InitializeInternal();
        }

        protected override IEnumerable<NameDescriptionDto> MapSearchResultToItems(IEnumerable<NameDescriptionDto> items)
        {
            // Results already have the item type, so they pass through unchanged.
            return items;
        }

        protected void AddedNewModel(long value)
        {
            // The station Id carried by the message is ignored; the reload is started and not
            // awaited.
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            // Base parameters are applied first, then the name is set on Filter; a null Name is
            // passed as it is.
            base.ApplySearchParams();

            Filter.Name = Name;
        }

        protected override void ShowEditDialog()
        {
            // Only the window is opened here; the list learns of the result through the station
            // message.
            _navigationExplorer.ShowWorkOrderStationEditWindow();
        }

        protected override Task ClearFilter()
        {
            Name = null;

            // The reload is not awaited, so the returned task completes before new data arrives.
            RefreshData().Forget();

            return Task.CompletedTask;
        }

        protected override async Task Delete()
        {
            // SelectedModel must be set and carry an Id; a station still in use is only warned
            // about, never deleted.
            if (await _service.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(Dictionary.m_WorkOrderStationIsUsed, MessageType.Warning);

                return;
            }

            MessageBoxResult result = _messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo);

            // Only an explicit No cancels; any other result goes on to delete.
            if (result == MessageBoxResult.No)
                return;

            var isDeleted = await _service.Delete(SelectedModel.Id.Value);

            // The row is removed only when the server reports success, while base.Delete runs in
            // either case.
            if (isDeleted)
            {
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }

    }
}
