/*
 * Lists shipment container records, with the base class handling loading and selection through the
 * shipment container service passed to it. The Name property is the search text: ApplySearchParams
 * copies it into Filter.Search before each search, and ClearFilter blanks it and reloads. While
 * initialized, the view listens for the AddedShipmentContainer message that the edit view sends
 * after a save, and it reloads when that message arrives; DestroyInternal removes the
 * registration. Deletion checks whether the record is in use, asks for confirmation, deletes it on
 * the server and drops the row locally before calling the base Delete.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.ShipmentContainer
{
    using Dictionary = OMS.Resources.Dictionary;
    public class ShipmentContainerListViewModel : ListViewModel<NameDescriptionDto, SearchFilterModel, NameDescriptionDto>
    {
        private string _name;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly ShipmentContainerService _shipmentContainerService;

        public ShipmentContainerListViewModel(ViewParams viewParams,
            ShipmentPortService shipmentPortService,
            MessageDialog messageDialog,
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager,
            ShipmentContainerService shipmentContainerService) : 
            base(viewParams, shipmentContainerService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _shipmentContainerService = shipmentContainerService;
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        protected override Task<bool> InitializeInternal()
        {
            // Registered under this instance, which matches the Unregister call in
            // DestroyInternal.
            Messenger.Register<NameDescriptionDto>(EventMessageTypes.AddedShipmentContainer, AddedNewModel, this);
            return base.InitializeInternal();
        }

        protected void AddedNewModel(NameDescriptionDto value)
        {
            // Reloads the whole list rather than inserting the received record, so both edited and
            // new records show up; the task is not awaited.
            RefreshData().Forget();
        }

        public override string NoItemsMessage => Dictionary.l_ShipmentContainerSizesNotFound;

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Search = Name;

        }

        /// <summary>
        /// Search results already have the item type, so they are passed through unchanged.
        /// </summary>
        protected override IEnumerable<NameDescriptionDto> MapSearchResultToItems(IEnumerable<NameDescriptionDto> items)
        {
            return items;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowShipmentContainerEdit();
        }
        
        protected override Task ClearFilter()
        {
            Name = null;
            // The reload is started without awaiting, so the returned task completes before the
            // data arrives.
            RefreshData().Forget();
            return Task.CompletedTask;
        }

        protected override async Task Delete()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            // A record that is still in use is refused with an error, and no confirmation is
            // asked.
            if (await _shipmentContainerService.IsInUse(SelectedModel.Id.Value))
            {

                _messageDialog.Show(Dictionary.m_ShipmentContainerIsUsed, 
                    MessageType.Error);

                return;
            }

            var messageResult = _messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Info, MessageBoxButton.YesNo);
            // Only an explicit No cancels; any other result goes ahead with the delete.
            if (messageResult == MessageBoxResult.No)
            {
                return;
            }

            if (await _shipmentContainerService.DeleteById(SelectedModel.Id.Value))
            {
                // The row is removed locally only when the server reports success; the base Delete
                // still runs either way.
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }

        protected override void DestroyInternal()
        {
            Messenger.Unregister(EventMessageTypes.AddedShipmentContainer, this);
            base.DestroyInternal();
        }

    }
}
