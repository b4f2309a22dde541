/*
 * Lists approval reasons filtered by name and description, and lets the user open the edit dialog
 * or delete an entry. During initialization the list registers for OnNewApprovalReasonAdded, so a
 * save in the edit dialog refreshes it. Before each search, ApplySearchParams copies the two text
 * fields into Filter. Deletion needs a saved selection and a Yes answer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core.Navigation;
using System.Windows;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Dictionaries.ApprovalReason;
using OMS.Models.Shared.Filter;

namespace OMS.ViewModels.Dictionary.ApprovalReason
{
    using Dictionary = OMS.Resources.Dictionary;
    public class ApprovalReasonListViewModel : ListViewModel<ApprovalReasonListItemDto, ApprovalReasonFilter, ApprovalReasonListItemDto>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly ApprovalReasonService _approvalReasonService;

        public ApprovalReasonListViewModel(ViewParams viewParams,
            ApprovalReasonService approvalReasonService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            Utils.Helpers.Messenger.Messenger messenger,
            NavigationManager navigationManager)
            : base(viewParams, approvalReasonService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _approvalReasonService = approvalReasonService;
        }

        private string _name;

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        private string _description;

        public string Description { get => _description; set => SetProperty(ref _description, value); }

        protected override Task<bool> InitializeInternal()
        {
            // Registered with this list as the owner; each message triggers RefreshData.
            Messenger.Register<ApprovalReasonDto>(EventMessageTypes.OnNewApprovalReasonAdded, AddedNewModel, this);

            return base.InitializeInternal();
        }

        protected void AddedNewModel(ApprovalReasonDto value)
        {
            // The sent DTO is not used; the list reloads instead of inserting the row itself.
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Name = Name;
            Filter.Description = Description;
            // Both usage flags are always sent as false, whatever else the user entered.
            Filter.UseWithSaleOrder = false;
            Filter.UseWithPurchaseOrder = false;
        }

        protected override IEnumerable<ApprovalReasonListItemDto> MapSearchResultToItems(
            IEnumerable<ApprovalReasonListItemDto> items)
        {
            // The service already returns list item DTOs, so items pass through unchanged.
            return items;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowApprovalReasonEdit();
        }

        protected override async Task ClearFilter()
        {
            // Writes the backing fields directly and then raises one notification for each, before
            // a single refresh.
            _name = null;
            _description = null;

            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => Description);

            await RefreshData();
        }

        protected override async Task Delete()
        {
            // Nothing happens when no row is selected or the selected row has no Id.
            if (SelectedModel?.Id == null)
            {
                return;
            }

            var dialogResult = _messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageBoxButton.YesNo);

            if (dialogResult == MessageBoxResult.No)
            {
                return;
            }

            // The row is removed from Items only when the service reports success; after a
            // confirmed deletion, base.Delete runs either way.
            if (await _approvalReasonService.DeleteById(SelectedModel.Id.Value))
            {
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }
    }
}
