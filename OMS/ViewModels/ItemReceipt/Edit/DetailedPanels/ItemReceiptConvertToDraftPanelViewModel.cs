/*
 * Drives the dialog that turns a posted item receipt back into a draft. InitData loads the
 * receipt's allowing and blocking related documents and shows them as one deduplicated list.
 * Convert asks for confirmation when related documents exist, then calls the conversion service.
 * It reports the outcome to the current and previous views. Finally it either reloads the owning
 * edit screen in draft mode or closes it.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using OMS.Resources;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ItemReceipt;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Resources;
using OMS.Shared.Common;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
    public class ItemReceiptConvertToDraftPanelViewModel : DetailedPanelViewModel<long?>
    {
        #region Private Fields

        private readonly ItemReceiptService _itemReceiptService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// Held weakly so the panel does not keep the receipt screen alive; the getter yields null
        /// once the target is collected.
        /// </summary>
        private WeakReferenceEx<ItemReceiptViewModel> _parentViewModel;
        /// <summary>
        /// Receipt id captured in InitData and reused by Convert, which calls _id.Value and so
        /// expects an id to have been given.
        /// </summary>
        private long? _id;

        private string _reason;
        private IList<ItemReceiptRelatedDocumentDto> _relatedDocuments;

        #endregion

        #region Constructors

        public ItemReceiptConvertToDraftPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemReceiptService itemReceiptService,
            ITransactionNavigationHelper transactionNavigationHelper,
            MessageDialog messageDialog) : base(
                validationManager,
                viewParams,
                navigationManager,
                messenger)
        {
            _itemReceiptService = itemReceiptService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _messageDialog = messageDialog;
        }
        #endregion

        #region Commands

        public DelegateCommand OpenRelatedDocumentCommand
        {
            get => GetCommand<DelegateCommand, NameDto>(() => OpenRelatedDocumentCommand, OpenRelatedDocument);
        }

        public SimpleAsyncDelegateCommand ConvertCommand
        {
            get => GetAsyncCommand(() => ConvertCommand, Convert);
        }

        #endregion

        #region Public Properties

        public ItemReceiptViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemReceiptViewModel>(value);
        }

        /// <summary>
        /// Read-only view of a field that ClearDataInternal resets.
        /// </summary>
        public string Reason => _reason;

        public IList<ItemReceiptRelatedDocumentDto> RelatedDocuments
        {
            get => _relatedDocuments;
            set
            {
                _relatedDocuments = value;
                RaisePropertyChanged(() => RelatedDocuments);
            }
        }

        #endregion

        #region Protected Methods

        protected override async void InitData(long? id)
        {
            _id = id;

            // The id is stored before this check, so a null id still clears the stored id and
            // shows an empty list.
            if (!id.HasValue)
            {
                RelatedDocuments = new List<ItemReceiptRelatedDocumentDto>();
                return;
            }

            Wait(true);

            var response = await _itemReceiptService.LoadDeleteInfo(id.Value);

            Wait(false);

            var relatedDocuments = new List<ItemReceiptRelatedDocumentDto>();
            // Either list may be missing from the response, or the response itself may be null;
            // each is added only when present.
            if (response?.AllowingDocuments != null)
            {
                relatedDocuments.AddRange(response.AllowingDocuments);
            }

            if (response?.BlockingDocuments != null)
            {
                relatedDocuments.AddRange(response.BlockingDocuments);
            }

            // Removes entries that repeat the same id, type, name, status and date, keeping the
            // first. Allowing documents were added first, so their copy wins. Example: one
            // document listed in both lists with identical fields appears once. If its status
            // differs between the lists, both rows remain.
            RelatedDocuments = relatedDocuments
                .GroupBy(x => new
                {
                    Id = x.Id,
                    Type = x.BusinessObjectType,
                    Name = x.Name,
                    StatusValue = x.StatusValue,
                    Date = x.Date
                })
                .Select(x => x.First())
                .ToList();
        }

        protected override void ClearDataInternal()
        {
            _reason = null;
            _relatedDocuments = null;

            // Fields are cleared directly, bypassing the RelatedDocuments setter, so one bulk
            // notification updates the view.
            RaisePropertiesChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the chosen related document by its business object type and id. A null selection
        /// does nothing.
        /// </summary>
        private void OpenRelatedDocument(NameDto obj)
        {
            if (obj == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(
                obj.BusinessObjectType,
                obj.Id);
        }

        private async Task Convert()
        {
            // The confirmation is asked only when the service reports related documents. Cancel
            // stops before any conversion is requested.
            var relatedDocumentsExist = await _itemReceiptService.CheckAllowedDelete(_id.Value);
            
            if (relatedDocumentsExist && !await _messageDialog.ShowMessageAsync(ViewTexts.WarningTitle, DialogMessageTexts.DeleteItemRelatedDocuments, OMS.ViewModels.Core.Helpers.MessageDialogType.OkCancel))
            {
                return;
            }
            
            var response = await _itemReceiptService.ConvertToDraft(_id.Value);

            // A missing dynamic response is treated as failure. The error is shown, and nothing is
            // notified or closed.
            if (response.DynamicResponse == null)
            {
                await _messageDialog.ShowMessageAsync(ViewTexts.EntityConvertToDraftErrorTitle, ViewTexts.EntityConvertToDraftErrorMessage, OMS.ViewModels.Core.Helpers.MessageDialogType.OkCancel);
                return;
            }

            // The current view is told the receipt was deleted, by id. The previous view gets an
            // edit-draft notice with the id as text and the returned data object.
            if (ViewParams.ContainsKey(Constants.CurrentView))
            {
                (ViewParams[Constants.CurrentView] as IDynamicView).Notify(ItemReceiptResponseAction.Delete, id: _id);
            }
            if (ViewParams.ContainsKey(Constants.PreviousView))
            {
                (ViewParams[Constants.PreviousView] as IDynamicView).Notify(ItemReceiptResponseAction.EditDraft, consumer: _id.ToString(), obj: response.DynamicResponse.DataObject);
            }

            // Climbs through nested detail panels until it reaches the owning receipt screen. The
            // parent is held as a receipt screen, so the loop only runs if a panel is ever given
            // instead. If the weak target has been collected, ParentViewModel is null and the next
            // line throws.
            while ((object)ParentViewModel is DetailedPanelViewModel ParentDetailedPanel)
            {
                ParentViewModel = ParentDetailedPanel.ParentViewModel as ItemReceiptViewModel;
            }

            // An edit form opened directly, with no previous view to return to, stays open and is
            // reloaded as a draft. In any other case the owning screen closes. A parent that does
            // not implement the edit interface is left unchanged.
            if (ParentViewModel.IsEditForm && !ParentViewModel.ViewParams.ContainsKey(Constants.PreviousView))
            {
                var editViewModel = ParentViewModel as IItemReceiptEditViewModel;

                editViewModel?.SetViewMode(ItemReceiptViewModelMode.Draft);
                editViewModel?.Initialize();
            }
            else
            {
                ParentViewModel.Close();
            }
        }

        #endregion
    }
}
