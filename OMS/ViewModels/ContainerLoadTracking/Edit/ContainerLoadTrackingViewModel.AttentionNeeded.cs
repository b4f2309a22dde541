/*
 * Handles the editor's close-and-save flow, vessel tracking, expense deletion, attachments, user
 * activity commands, report emailing and attention-needed marks for this container load order.
 * Closing runs through CloseOrder into CheckChangedAndQuickSave, which reads the shared Changed
 * flag, prompts, saves and then closes the window. Changed is set by the SetProperty override and
 * by comparing custom fields against a snapshot, and it is cleared only after a successful save.
 * Attention marks go through the tag controller per line or through a dialog whose removals are
 * applied to local rows before a messenger notice is sent.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.ContainerLoadTracking.Edit
{
    public partial class ContainerLoadTrackingViewModel : EditWithCustomDataViewModel<ContainerLoadTrackingModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ContainerLoadTrackingModel>
    {
        private async Task OpenVesselTracking()
        {
            // A blank vessel number does nothing: no lookup and no browser.
            if (string.IsNullOrWhiteSpace(VesselNumber)) return;

            // Cached vessel data is reused only while its ShipName still equals VesselNumber, so
            // editing the number forces a new fetch.
            if (VesselData == null || VesselData.ShipName != VesselNumber)
            {
                var loadVesselDataModel = await _containerLoadOrderService.LoadMarineTrafficVesselData(Model.Id, VesselNumber);
                // On a service error the message is shown and the old VesselData stays as it was,
                // so no link is opened.
                if (!string.IsNullOrWhiteSpace(loadVesselDataModel.Error))
                {
                    _messageDialog.Show(loadVesselDataModel.Error, MessageType.Error);
                    return;
                }
                VesselData = loadVesselDataModel.VesselData;
            }

            // VesselData can still be null if the service returned none, so the URL is read
            // null-safely and opened only when non-blank.
            var url = VesselData?.MTUrl;
            if (!string.IsNullOrWhiteSpace(url))
                BrowserHelper.OpenLink(url);
        }


        /// <summary>
        /// Returns false when Expenses is null or when no non-empty row is selected.
        /// </summary>
        private bool CanDeleteExpenses()
        {
            var expenses = Expenses;

            if (expenses == null) return false;

            return expenses.Any(x => !x.IsEmptyItem && x.Selected);
        }

        private void DeleteExpenses()
        {
            // The selection is copied with ToList so RemoveRange does not change the collection
            // while it is being enumerated.
            var deletedExpenses = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();
            // The warning appears only when a selected expense is linked to a bill, and answering
            // No removes nothing.
            if (deletedExpenses.Any(x => x.Bill != null))
            {
                var res = _messageDialog.Show(Resources.Dictionary.m_sltExpenseLinkedBill, MessageType.Warning, MessageBoxButton.YesNo);
                if (res == MessageBoxResult.No)
                    return;
            }

            Expenses.RemoveRange(deletedExpenses);

            // After removal the view, the total and the counts are refreshed in that order, so
            // totals reflect the shortened list.
            RefreshExpensesView();

            UpdateTotal();

            UpdateCounts();
        }

        private void OpenItemQuickView(long? itemId)
        {
            if (!itemId.HasValue) return;

            ItemQuickViewDetailedPanel.Show(itemId.Value);
        }

        /// <summary>
        /// Runs the save check and closes the window first, then, if the attachment detail panel is
        /// open, hides it and reports false.
        /// </summary>
        public async Task<bool> CloseOrder(IBaseChildControl window)
        {
            if (!await CloseOrder(window, false))
                return false;

            if (AttachFilesList.IsDetailedPanelShowing)
            {
                AttachFilesList.IsDetailedPanelShowing = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// DestroyInternal and OnWindowClosing run only after the close succeeded, and never when
        /// the user cancels or the save fails.
        /// </summary>
        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            if (!await CloseOrder(window, false)) return false;

            DestroyInternal();
            OnWindowClosing();
            return true;
        }

        /// <summary>
        /// Returns true when Escape was used to hide the attachment panel, so the caller knows the
        /// key was consumed.
        /// </summary>
        public bool EscapeHandle()
        {
            if (AttachFilesList.IsVisiblePanel)
            {
                AttachFilesList.IsVisiblePanel = false;
                return true;
            }
            return false;
        }

        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            // When Escape only hid the attachment panel, the window stays open and false is
            // returned.
            if (handleEscape && EscapeHandle()) return false;

            if (!await CheckChangedAndQuickSave())
                return false;

            // The window is closed with IsCancel set, whether the user saved or chose not to.
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

            return true;
        }

        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            // Changed is set when SuppressPropertyChange is off and the base call reports an
            // actual change, so assigning an equal value does not lead to the save prompt.
            var changed = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            if (!SuppressPropertyChange && changed)
                Changed = true;

            return changed;
        }

        /// <summary>
        /// Shared dirty flag read by CheckChangedAndQuickSave and reset to false only after a
        /// successful save.
        /// </summary>
        public bool Changed { get; set; }

        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            // With no caller message, the prompt text depends on whether the save is for printing
            // or emailing.
            if (string.IsNullOrWhiteSpace(message))
                message = isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;

            // Each snapshotted custom field is compared with the current value by id. For example,
            // a snapshot (5, "A") against a current value "B" sets Changed. A field missing from
            // CustomFields compares null with the name, and this loop never clears Changed.
            foreach (var model in _customFieldsCopy)
            {
                if(CustomFields.FirstOrDefault(x => x.Model.Id == model.Id)?.Value != model.Name)
                {
                    Changed = true;
                }
            }

            if (!Changed) return true;

            var result = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
            // Cancel aborts with false and No proceeds without saving, while Yes falls through to
            // validation and save.
            switch (result)
            {
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.No:
                    return true;
            }

            // A missing forwarder blocks the save and returns false, so a close or print that
            // depends on it stops here.
            if (SelectedVendor == null)
            {
                _messageDialog.Show(Resources.Dictionary.ForwarderFieldIsRequired, MessageType.Warning);
                return false;
            }

            if (!CanSave(null))
            {
                _messageDialog.Show(Resources.Dictionary.m_InvalidModel, MessageType.Warning);
                return false;
            }

            await SaveInternal(null);

            // The snapshot is rebuilt from the saved model so the next comparison starts from the
            // stored values.
            _customFieldsCopy = Model.CustomFields.Select(x => new NameDto(x.Id, x.Value)).ToList();

            Changed = false;

            return true;
        }

        /// <summary>
        /// Forwards the two task-count changes from the user tasks source as this view model's own
        /// notifications so bindings refresh.
        /// </summary>
        private void OnUserTasksPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OpenUserTasksCount))
            {
                RaisePropertyChanged(() => OpenUserTasksCount);
            }
            else if (e.PropertyName == nameof(CompletedUserTasksCount))
            {
                RaisePropertyChanged(() => CompletedUserTasksCount);
            }
        }

        /// <summary>
        /// Executing with an order id records through the activity service that the current user
        /// has the order open.
        /// </summary>
        public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand(() => SendOpenCommand, SendOpenAsync);

        /// <summary>
        /// Removes the current user's open-order activity record for the given id.
        /// </summary>
        public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand(() => SendCloseCommand, SendCloseAsync);

        /// <summary>
        /// Fetches the names of users viewing the order and raises ViewingUserNames, because the
        /// field is assigned directly.
        /// </summary>
        public DelegateCommand LoadViewingUsersCommand => GetCommand(() => LoadViewingUsersCommand, async (long id) =>
        {
            _viewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id);
            RaisePropertyChanged(() => ViewingUserNames);
        });

        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

        public BusinessObjectType BusinessObjectType => BusinessObjectType.ContainerLoadOrder;

        public AttachFilesListViewModel AttachFilesList { get; set; }


        public IList<string> ViewingUserNames => _viewingUserNames;
        /// <summary>
        /// The interface setter raises the public ViewingUserNames property so bindings see the new
        /// list.
        /// </summary>
        IList<string> IOrderViewModel.ViewingUserNames { get => _viewingUserNames; set { _viewingUserNames = value; RaisePropertyChanged(() => ViewingUserNames); } }

        public async Task UploadAttachedQueue(long? id)
        {
            // Without an order id, for example on an unsaved order, the queued attachments are not
            // uploaded.
            if (!id.HasValue)
                return;

            await AttachFilesList.UploadAttachedQueue(id.Value);            
        }

        private void AttachFiles()
        {
            AttachFilesList.Show(null);
        }

        private async Task<bool> SendOpenAsync(long id)
        {
            await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);

            return true;
        }

        private async Task<bool> SendCloseAsync(long id)
        {
            await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);

            return true;
        }

        private async Task<bool> EmailTo3Pl()
        {
            // The save prompt uses the printing/emailing text, and false is returned if the user
            // cancels or the save does not pass validation.
            if (!await CheckChangedAndQuickSave(null, true))
            {
                return false;
            }

            var reportParam = GetReportParamModel(false, false);

            return await _containerLoadTracking3PlPrintService.EmailReport(reportParam);
        }

        private async Task<bool> EmailToSoldaVia3Pl()
        {
            if (!await CheckChangedAndQuickSave(null, true))
                return false;

            // The created date is copied from the transaction panel into the model before the
            // report parameters are built, and it becomes null if the panel or its info is
            // missing.
            Model.CreatedDate = TransactionPanel?.TransactionTransactionsInfo?.CreatedDate;

            var reportParam = GetReportParamModel(false, false);

            return await _containerLoadTrackingSoldaVia3PlPrintService.EmailReport(reportParam);
        }

        private async Task<bool> MarkItemAttentionNeeded(ContainerLoadTrackingItemViewModel row)
        {
            // A null row or a row without a model id reaches MarkLineAttentionNeeded with a null
            // id and yields false.
            return await MarkLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.ContainerLoadOrderItem, row?.AttentionNeededReason);
        }

        private async Task<bool> RemoveItemAttentionNeeded(ContainerLoadTrackingItemViewModel row)
        {
            return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.ContainerLoadOrderItem);
        }

        private async Task<bool> MarkExpenseAttentionNeeded(ContainerLoadTrackingExpenseViewModel row)
        {
            return await MarkLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.ContainerLoadOrderExpense, row?.AttentionNeededReason);
        }

        private async Task<bool> RemoveExpenseAttentionNeeded(ContainerLoadTrackingExpenseViewModel row)
        {
            return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.ContainerLoadOrderExpense);
        }

        private async Task<bool> MarkLineAttentionNeeded(long? entityId, BusinessObjectType itemType, AttentionNeededReasonDto existingReason)
        {
            if (!entityId.HasValue) return false;
            // The existing reason is passed along with the document type so the controller can
            // link the line to this order.
            var selected = await _tagAttentionController.MarkItemAttentionNeeded(itemType, BusinessObjectType.ContainerLoadOrder, entityId.Value, existingReason);
            // A null selection returns true without notifying or reloading, so nothing is
            // refreshed.
            if (selected == null) return true;
            NotifyContainerLoadOrderChanged();
            await RefreshData();
            return true;
        }

        /// <summary>
        /// Clears the line's attention reason on the server; as with marking, a row without a
        /// stored id has nothing to clear.
        /// </summary>
        private async Task<bool> RemoveLineAttentionNeeded(long? entityId, BusinessObjectType itemType)
        {
            if (!entityId.HasValue) return false;
            var removed = await _tagAttentionController.RemoveItemAttentionNeeded(itemType, entityId.Value, Wait);
            // When the controller reports nothing removed, no notification or reload follows.
            if (!removed) return false;
            NotifyContainerLoadOrderChanged();
            await RefreshData();
            return true;
        }

        private async Task OpenAttentionNeededDialog()
        {
            var entries = BuildAttentionEntries();
            var removed = await _tagAttentionController.OpenAttentionNeededDialog(entries, BusinessObjectType.ContainerLoadOrder);
            // Only a non-empty list of removed entries is applied, and this path updates local
            // rows without RefreshData.
            if (removed == null || removed.Count == 0) return;

            ApplyRemovedAttentionEntries(removed);
        }

        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            var itemLines = new List<AttentionNeededLineInput>();
            var itemLineNumber = 0;
            // Line numbers count every non-empty row, including rows without attention. For
            // example, rows A (no mark) and B (marked) give B the LineNumber 2, matching its
            // position in the grid.
            foreach (var item in Items.Where(x => !x.IsEmptyItem))
            {
                itemLineNumber++;
                // Rows without a stored id are skipped because there is no entity id to report.
                if (!item.HasAttentionNeeded || item.Model?.Id == null) continue;
                itemLines.Add(new AttentionNeededLineInput
                {
                    BillItemId = item.Model.Id.Value,
                    ReasonName = item.AttentionNeededReason?.Name,
                    ReasonDescription = item.AttentionNeededReason?.Description,
                    LineNumber = itemLineNumber,
                    ItemName = item.SelectedItem?.Name,
                });
            }

            // The first build carries the document header attention together with the item lines.
            var entries = AttentionNeededEntryBuilder.Build(
                hasWholeDocumentAttention: TagAttention.HasAttentionNeededReason,
                documentId: Model.Id,
                reasonName: Model.AttentionNeededReasonName,
                reasonDescription: Model.AttentionNeededReasonDescription,
                createdDate: Model.AttentionNeededCreatedDate,
                userName: Model.AttentionNeededUserName,
                lineInputs: itemLines,
                documentType: BusinessObjectType.ContainerLoadOrder,
                lineType: BusinessObjectType.ContainerLoadOrderItem);

            var expenseLines = new List<AttentionNeededLineInput>();
            var expenseLineNumber = 0;
            foreach (var expense in Expenses.Where(x => !x.IsEmptyItem))
            {
                expenseLineNumber++;
                if (!expense.HasAttentionNeeded || expense.Model?.Id == null) continue;
                expenseLines.Add(new AttentionNeededLineInput
                {
                    BillItemId = expense.Model.Id.Value,
                    ReasonName = expense.AttentionNeededReason?.Name,
                    ReasonDescription = expense.AttentionNeededReason?.Description,
                    LineNumber = expenseLineNumber,
                    ItemName = expense.ChartOfAccount?.Name,
                });
            }

            // Expense lines are built with every document field null and hasWholeDocumentAttention
            // false so the header entry is not added twice, and they are appended after the items.
            entries.AddRange(AttentionNeededEntryBuilder.Build(
                hasWholeDocumentAttention: false,
                documentId: null,
                reasonName: null,
                reasonDescription: null,
                createdDate: null,
                userName: null,
                lineInputs: expenseLines,
                documentType: BusinessObjectType.ContainerLoadOrder,
                lineType: BusinessObjectType.ContainerLoadOrderExpense));

            return entries;
        }

        private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
        {
            foreach (var entry in removed)
            {
                // A whole-document entry clears the header reason fields and the header mark, then
                // moves to the next entry.
                if (entry.IsWholeBill)
                {
                    TagAttention.AttentionNeededReasonId = null;
                    TagAttention.AttentionNeededReasonName = null;
                    TagAttention.AttentionNeededReasonDescription = null;
                    TagAttention.ClearHeaderAttention();
                    continue;
                }

                // Expense entries are looked up in Expenses, and every other entity type in Items,
                // by model id. An entry with no matching row is ignored.
                if (entry.EntityType == BusinessObjectType.ContainerLoadOrderExpense)
                {
                    var expense = Expenses.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
                    if (expense != null) expense.AttentionNeededReason = null;
                }
                else
                {
                    var item = Items.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
                    if (item != null) item.AttentionNeededReason = null;
                }
            }

            // The count refresh and the messenger notice happen once after all removals, not once
            // per entry.
            RaisePropertyChanged(() => AttentionEntriesCount);
            NotifyContainerLoadOrderChanged();
        }

        private void NotifyContainerLoadOrderChanged()
        {
            // Broadcasts the order id so listeners outside this editor can update their attention
            // display.
            Messenger.Send(EventMessageTypes.SalesOrderAttentionNeededChanged, Model.Id);
        }
    }

}
