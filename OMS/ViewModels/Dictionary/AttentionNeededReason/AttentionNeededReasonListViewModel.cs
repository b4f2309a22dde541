/*
 * Drives a filterable list of attention-needed reasons: the name, description and business object
 * type fields fill the filter before each search, and create or edit events from the messenger
 * reload the list. Deletion asks for confirmation, refuses reasons the service reports as in use,
 * and removes the row locally only after the service confirms the delete.
 */
using System.Windows;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Enums;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.AttentionNeededReason
{
    using Dictionary = OMS.Resources.Dictionary;
    public class AttentionNeededReasonListViewModel : ListViewModel<AttentionNeededReasonListItemDto,
        AttentionNeededReasonFilter, AttentionNeededReasonListItemDto>
    {
        private string _name;
        private string _description;
        /// <summary>
        /// None stands for "no type chosen" and is sent to the filter as null.
        /// </summary>
        private BusinessObjectType _businessObjectType = BusinessObjectType.None;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;

        public AttentionNeededReasonListViewModel(
            ViewParams viewParams,
            AttentionNeededReasonService attentionNeededReasonService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog, Messenger messenger,
            NavigationManager navigationManager) : base(viewParams,attentionNeededReasonService, navigationManager,messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _attentionNeededReasonService = attentionNeededReasonService;
        }


        /// <summary>
        /// None is listed first so the selector can offer a choice that removes the type
        /// restriction.
        /// </summary>
        public IList<BusinessObjectType> AvailableOrderTypes { get; } = new List<BusinessObjectType>
        {
            BusinessObjectType.None,
            BusinessObjectType.FutureOrder,
            BusinessObjectType.Quote,
            BusinessObjectType.WorkOrder,
            BusinessObjectType.PurchaseOrder,
            BusinessObjectType.SaleOrder,
            BusinessObjectType.ContractOrder,
            BusinessObjectType.WorkExecution
        };

        /// <summary>
        /// These setters only store and notify; the values reach the filter when ApplySearchParams
        /// runs.
        /// </summary>
        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

        public string Description { get => _description; set { _description = value; RaisePropertyChanged(() => Description); } }

        public BusinessObjectType BusinessObjectType { get => _businessObjectType; set { _businessObjectType = value; RaisePropertyChanged(() => BusinessObjectType); } }

        protected override Task<bool> InitializeInternal()
        {
            // Every create or edit event published under this type reloads the list, with this
            // instance as the registered recipient.
            Messenger.Register<AttentionNeededReasonDto>(EventMessageTypes.AttentionNeededReasonEditCreateEvent, AddedNewModel, this);
            return base.InitializeInternal();
        }

        protected void AddedNewModel(AttentionNeededReasonDto value)
        {
            // The reload is not awaited, so the handler returns at once.
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, and then these three filter fields are
            // written from this view model.
            base.ApplySearchParams();

            Filter.Name = Name;
            Filter.Description = Description;
            // For example, WorkOrder is passed through unchanged, while None becomes null.
            Filter.BusinessObjectType =
                BusinessObjectType != BusinessObjectType.None ? BusinessObjectType : null;

        }

        protected override IEnumerable<AttentionNeededReasonListItemDto> MapSearchResultToItems(
            IEnumerable<AttentionNeededReasonListItemDto> items)
        {
            // Search results are already list items, so they are returned as they are.
            return items;
        }

        protected override void ShowEditDialog()
        {
            // No selected item is passed, so the dialog opens without one.
            _navigationExplorer.ShowAttentionNeededReasonEdit();
        }


        protected override async Task ClearFilter()
        {
            // Fields are reset directly, so change notifications are raised by hand before
            // reloading.
            _name = default;
            _description = default;
            _businessObjectType = BusinessObjectType.None;
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => BusinessObjectType);
            // The reload is awaited, so clearing finishes only once the data is loaded again.
            await RefreshData();
        }

        protected override async Task Delete()
        {
            // Returns without doing anything when no row is selected or the selected row has no
            // Id.
            if (SelectedModel?.Id == null)
                return;

            var selected = SelectedModel;
            // The in-use check starts before the prompt, so it runs while the dialog is open.
            var task = _attentionNeededReasonService.IsInUse((long)selected.Id);
            // Only a No answer cancels; any other result goes on.
            if (_messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageBoxButton.YesNo) ==
                MessageBoxResult.No)
            {
                return;
            }

            if (await task)
            {
                // A reason still in use is reported to the user and kept.
                _messageDialog.Show(Dictionary.m_DeleteInUse);
                return;
            }
            // The row captured before the awaits is the one deleted, whatever is selected now.
            if (await _attentionNeededReasonService.DeleteById((long)selected.Id))
            {
                // The row is removed from the list only when the service reports that the delete
                // succeeded.
                Items.Remove(selected);
            }
            // The base delete runs on every path that reaches here, including when DeleteById
            // returned false.
            await base.Delete();
        }
    }
}
