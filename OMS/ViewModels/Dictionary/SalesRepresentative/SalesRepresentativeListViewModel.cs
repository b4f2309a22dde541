/*
 * Lists sales representatives filtered by name and an inactive flag, using the DTOs themselves as
 * rows. The list reloads when a message about an added representative arrives and when the filter
 * is cleared. Deleting first asks the service whether the representative is in use, then asks the
 * user to confirm. It then deletes on the server, removes the row locally, clears the selection
 * and finally calls the base Delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.SalesRepresentative
{
    public class SalesRepresentativeListViewModel : ListViewModel<SalesRepresentativeDto, SalesRepresentativeFilter, SalesRepresentativeDto>
    {
        private string _name;
        private bool _showInactive;

        private readonly NavigationExplorer _explorer;
        private readonly MessageDialog _messageDialog;
        private readonly SalesRepresentativeService _salesRepresentativeService;

        public SalesRepresentativeListViewModel(ViewParams viewParams,
                                              SalesRepresentativeService salesRepresentativeService,
                                              NavigationExplorer explorer,
                                              MessageDialog messageDialog,
                                              Messenger messenger,
                                              NavigationManager navigationManager)
            : base(viewParams, salesRepresentativeService, navigationManager, messenger)
        {
            _explorer = explorer;
            _messageDialog = messageDialog;
            _salesRepresentativeService = salesRepresentativeService;
        }

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        public bool ShowInactive { get => _showInactive; set => SetProperty(ref _showInactive, value); }

        public override string NoItemsMessage => Resources.Dictionary.l_salesRepresentativesNotFound;

        public void New()
        {
            NewModel();
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();

            // Registers this view model as the recipient of the added-representative message; the
            // handler ignores the payload and reloads the whole list.
            Messenger.Register<SalesRepresentativeDto>(EventMessageTypes.AddedSaleRepresentative, AddedNewModel, this);
        }

        protected void AddedNewModel(SalesRepresentativeDto value)
        {
            // The reload is not awaited, so the message handler returns at once.
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Name = Name;
            Filter.ShowInactive = ShowInactive;
        }

        protected override IEnumerable<SalesRepresentativeDto> MapSearchResultToItems(IEnumerable<SalesRepresentativeDto> items)
        {
            // The rows are the DTOs themselves, so the search result is passed through unchanged
            // and not wrapped.
            return items;
        }

        protected override async Task Delete()
        {
            // Does nothing when no row is selected or the selected row has no id.
            if (SelectedModel?.Id is null)
            {
                return;
            }

            // A representative reported as in use gets an info message and is never offered for
            // confirmation.
            if (await _salesRepresentativeService.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(Resources.Dictionary.m_SalesRepresetativeIsUsed, MessageType.Info);
                return;
            }

            // Only No cancels; with YesNo buttons the only other answer, Yes, goes on to delete.
            if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            await _salesRepresentativeService.Delete(SelectedModel.Id.Value);
            Items.Remove(SelectedModel);
            // The selection is cleared before base.Delete runs, so the base method sees no
            // selected model.
            SelectedModel = null;

            await base.Delete();
        }

        protected override void ShowEditDialog()
        {
            _explorer.ShowSalesRepresentativeEdit();
        }

        protected override Task ClearFilter()
        {
            Name = null;
            ShowInactive = false;

            // Unlike the recurring-order list, the reload is started without awaiting and an
            // already completed task is returned.
            RefreshData().Forget();
            return Task.CompletedTask;
        }
    }
}
