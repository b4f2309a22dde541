/*
 * The invoice edit view model's partial handles returns of selected lines, copying of expense
 * costs, landed cost navigation, payment-based amounts, and attention-needed tags on the header,
 * item lines and expense lines. Each attention command sends its row's id and business object type
 * through shared mark and remove helpers to the tag attention controller. A successful mark
 * broadcasts an invoice change and reloads through RefreshDataInternal, which also repopulates the
 * inline assignment. The dialog path builds entries from the header, items and expenses, and the
 * entries removed there come back to be cleared locally before AttentionEntriesCount is raised.
 * Navigation to the credit and landed cost screens hands its data over through ViewParams, which
 * must be set before the Show call.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;


namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel
    {
        /// <summary>
        /// True only when at least one selected, non-blank line has an Id, which is the same filter
        /// Return applies; a null OrderItems gives false. Return still does nothing when the
        /// invoice itself has no Id.
        /// </summary>
        private bool CanReturn()
        {
            if (OrderItems != null)
            {
                return OrderItems.Any(x => x.Selected && !x.IsEmptyItem && x.Id.HasValue);
            }
            return false;
        }

        /// <summary>
        /// Only saved lines are returned: the same filter as CanReturn keeps blank rows and lines
        /// without an Id out, so Id.Value below cannot throw. The server makes the customer credit
        /// of the return, which then opens; a refused return shows its reason.
        /// </summary>
        private async Task Return()
        {
            var returnList = OrderItems
                .Where(x => x.Selected && !x.IsEmptyItem && x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
            // An unsaved invoice sends nothing to the service, even when lines are selected.
            if (Model.Id == null || returnList.Count == 0)
            {
                return;
            }

            var result = await _invoiceService.InitReturn(Model.Id.Value, returnList);
            if (result.HasError)
            {
                _messageDialog.Show(result.ErrorReason, MessageType.Warning);
                return;
            }

            // The credit id is stored in ViewParams before navigating, so this assignment has to
            // come ahead of ShowCustomerCredit.
            ViewParams["Id"] = result.CreditId;
            _navigationExplorer.ShowCustomerCredit();
        }

        /// <summary>
        /// Reloads the invoice with its lines and expenses through the init manager, then offers
        /// its attention entries again in the inline assignment.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await _invoiceInitManager.Init(this);
            TagAttention.PopulateInlineAssignmentSelections();
        }

        /// <summary>
        /// Copies each expense's ExpenseActualCostByLinkedDocuments into ActualCost. Selected
        /// non-blank lines are updated when any are selected, otherwise all non-blank lines; a line
        /// with a null linked cost keeps its ActualCost. Example: three lines, none selected, one
        /// with a null linked cost gives two updated.
        /// </summary>
        private void CopyExpenseActualCostToCost()
        {
            if (Expenses == null || Expenses.Count == 0)
            {
                return;
            }
            List<InvoiceExpenseItemViewModel> allLineItems = Expenses.Where(x => !x.IsEmptyItem).ToList();
            if (allLineItems.Count == 0)
            {
                return;
            }
            List<InvoiceExpenseItemViewModel> toUpdate;
            if (allLineItems.Count(x => x.Selected) > 0)
            {
                toUpdate = allLineItems.Where(x => x.Selected).ToList();
            }
            else
            {
                toUpdate = allLineItems;
            }
            foreach (var lineItemViewModel in toUpdate.Where(x => x.ExpenseActualCostByLinkedDocuments != null).ToList())
            {
                lineItemViewModel.ActualCost = lineItemViewModel.ExpenseActualCostByLinkedDocuments;
            }
        }

        /// <summary>
        /// Uses the same scope rule as the method above but copies ActualCost into Rate; a null
        /// ActualCost is skipped, so Rate is never cleared by this copy.
        /// </summary>
        private void CopyExpenseCostToRate()
        {
            if (Expenses == null || Expenses.Count == 0)
            {
                return;
            }
            List<InvoiceExpenseItemViewModel> allLineItems = Expenses.Where(x => !x.IsEmptyItem).ToList();
            if (allLineItems.Count == 0)
            {
                return;
            }
            List<InvoiceExpenseItemViewModel> toUpdate;
            if (allLineItems.Count(x => x.Selected) > 0)
            {
                toUpdate = allLineItems.Where(x => x.Selected).ToList();
            }
            else
            {
                toUpdate = allLineItems;
            }
            foreach (var lineItemViewModel in toUpdate.Where(x => x.ActualCost != null).ToList())
            {
                lineItemViewModel.Rate = lineItemViewModel.ActualCost;
            }
        }

        /// <summary>
        /// The null linked-cost filter runs before the selection check, so only candidates count as
        /// selected. Example: line A is selected with a null linked cost and line B is unselected
        /// with 10; no candidate is selected, so B's Rate becomes 10.
        /// </summary>
        private void CopyExpenseActualCostToRate()
        {
            if (Expenses == null || Expenses.Count == 0)
            {
                return;
            }
            List<InvoiceExpenseItemViewModel> allLineItems = Expenses.Where(x => !x.IsEmptyItem && x.ExpenseActualCostByLinkedDocuments != null).ToList();
            if (allLineItems.Count == 0)
            {
                return;
            }
            List<InvoiceExpenseItemViewModel> toUpdate;
            if (allLineItems.Count(x => x.Selected) > 0)
            {
                toUpdate = allLineItems.Where(x => x.Selected).ToList();
            }
            else
            {
                toUpdate = allLineItems;
            }
            foreach (var lineItemViewModel in toUpdate.Where(x => x.ExpenseActualCostByLinkedDocuments != null).ToList())
            {
                lineItemViewModel.Rate = lineItemViewModel.ExpenseActualCostByLinkedDocuments;
            }
        }

        /// <summary>
        /// Opens the landed cost screen with this invoice as its source order.
        /// </summary>
        private async void OpenLandedCostWindow()
        {
            if (Model?.Id == null)
            {
                return;
            }

            // This invoice becomes the single source order, described by its id, number and
            // business object type.
            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = new List<NameDto> { new NameDto(Model.Id, Number, BusinessObjectType) }
            };

            _navigationExplorer.ShowLandedCost();
            await Task.CompletedTask;
        }

        private void ShowLinkedLandedCost()
        {
            OrderLandedCostLinkedDetailedPanelViewModel.Show(LandedOrderLinkedToDocuments);
        }

        #region Properties

        /// <summary>
        /// Falls back to 0 when the payment panel or its payment view model is null.
        /// </summary>
        public decimal AmountDue => PaymentPanel?.PaymentViewModel?.AmountDue ?? 0;

        /// <summary>
        /// Deposit still owed, clamped between zero and AmountDue. Example: deposit 500, paid 200,
        /// amount due 250 gives 300, which is capped to 250; with 600 paid the result is negative
        /// and becomes 0. A null DepositAmount counts as 0.
        /// </summary>
        public decimal DepositDue
        {
            get
            {
                var result = (DepositAmount ?? 0m) - DepositPaidAmount;
                if (result <= 0m)
                {
                    return 0;
                }
                else if (result > AmountDue)
                {
                    return AmountDue;
                }

                return result;
            }
        }
        public string OrderPaymentTermSettingsName
        {
            get
            {
                // Null when the settings are null or are not a NameDto.
                return (InvoicePaymentTermSettings as NameDto)?.Name;
            }
        }
        #endregion

        #region Attention Needed

        /// <summary>
        /// The four line commands differ only in row type and tag type: item rows are tagged as
        /// BillItem and expense rows as InvoiceExpense.
        /// </summary>
        public AsyncDelegateCommand<InvoiceItemViewModel> MarkItemAttentionNeededCommand
        {
            get
            {
                return GetAsyncCommand(() => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);
            }
        }

        public AsyncDelegateCommand<InvoiceItemViewModel> RemoveItemAttentionNeededCommand
        {
            get
            {
                return GetAsyncCommand(() => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);
            }
        }

        public AsyncDelegateCommand<InvoiceExpenseItemViewModel> MarkExpenseAttentionNeededCommand
        {
            get
            {
                return GetAsyncCommand(() => MarkExpenseAttentionNeededCommand, MarkExpenseAttentionNeeded);
            }
        }

        public AsyncDelegateCommand<InvoiceExpenseItemViewModel> RemoveExpenseAttentionNeededCommand
        {
            get
            {
                return GetAsyncCommand(() => RemoveExpenseAttentionNeededCommand, RemoveExpenseAttentionNeeded);
            }
        }

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand
        {
            get
            {
                return GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);
            }
        }

        /// <summary>
        /// The header adds at most one, and every flagged item or expense adds one. Example:
        /// flagged header, two flagged items and one flagged expense give 4. A null collection
        /// counts as 0.
        /// </summary>
        public int AttentionEntriesCount =>
            (TagAttention.HasAttentionNeededReason ? 1 : 0) + (OrderItems?.Count(x => x.HasAttentionNeeded) ?? 0) +
            (Expenses?.Count(x => x.HasAttentionNeeded) ?? 0);

        /// <summary>
        /// Passes along the row's current reason; a null row or a row without a model id reaches
        /// the helper as a null id and yields false.
        /// </summary>
        private async Task<bool> MarkItemAttentionNeeded(InvoiceItemViewModel row)
        {
            return await MarkLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.BillItem, row?.AttentionNeededReason);
        }

        private async Task<bool> RemoveItemAttentionNeeded(InvoiceItemViewModel row)
        {
            return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.BillItem);
        }

        private async Task<bool> MarkExpenseAttentionNeeded(InvoiceExpenseItemViewModel row)
        {
            return await MarkLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.InvoiceExpense, row?.AttentionNeededReason);
        }

        private async Task<bool> RemoveExpenseAttentionNeeded(InvoiceExpenseItemViewModel row)
        {
            return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.InvoiceExpense);
        }

        private async Task<bool> RemoveLineAttentionNeeded(long? entityId, BusinessObjectType itemType)
        {
            // The && short-circuits, so a line with no id returns false without calling the
            // controller.
            return entityId.HasValue && await _tagAttentionController.RemoveItemAttentionNeeded(itemType, entityId.Value, Wait);
        }

        private async Task<bool> MarkLineAttentionNeeded(long? entityId, BusinessObjectType itemType, OMS.Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonDto existingReason)
        {
            // A line without a stored id has nothing to tag on the server.
            if (!entityId.HasValue) return false;
            // The invoice is given as the parent document type of the line being tagged.
            var selected = await _tagAttentionController.MarkItemAttentionNeeded(itemType, BusinessObjectType.Invoice, entityId.Value, existingReason);
            // A null result is a cancelled choice: nothing is refreshed or broadcast.
            if (selected == null) return true;
            _tagAttentionController.NotifyModelChanged(OMS.Utils.Helpers.Messenger.EventMessageTypes.InvoiceChanged, Model);
            // The refresh runs after the broadcast and reloads the invoice together with its
            // inline assignment selections.
            await RefreshData();
            return true;
        }

        private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
        {
            foreach (var entry in removed)
            {
                // A whole-document entry clears the header reason rather than a single line.
                if (entry.IsWholeBill)
                {
                    TagAttention.AttentionNeededReasonId = null;
                    TagAttention.AttentionNeededReasonName = null;
                    TagAttention.AttentionNeededReasonDescription = null;
                    TagAttention.ClearHeaderAttention();
                    continue;
                }

                // Expense entries are looked up in Expenses and all other entries in OrderItems,
                // matched by model id; an entry whose line is not found is skipped.
                InvoiceItemViewModel line = entry.EntityType == BusinessObjectType.InvoiceExpense
                    ? Expenses?.FirstOrDefault(x => x.Model?.Id == entry.EntityId)
                    : OrderItems?.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
                if (line != null)
                {
                    // The reason is cleared on the model, so the row must raise its property
                    // changes for its bindings to show the cleared state.
                    line.Model.AttentionNeededReason = null;
                    line.RaisePropertiesChanged();
                }
            }

            // The count and the broadcast follow the loop, once for the whole batch.
            RaisePropertyChanged(() => AttentionEntriesCount);
            _tagAttentionController.NotifyModelChanged(OMS.Utils.Helpers.Messenger.EventMessageTypes.InvoiceChanged, Model);
        }

        private async Task OpenAttentionNeededDialog()
        {
            // The dialog receives entries built from the current state and returns those removed;
            // a null or empty result leaves the invoice untouched.
            var removedEntries = await _tagAttentionController.OpenAttentionNeededDialog(
                BuildAttentionEntries(),
                BusinessObjectType.Invoice);
            if (removedEntries == null || removedEntries.Count == 0)
            {
                return;
            }

            ApplyRemovedAttentionEntries(removedEntries);
        }

        /// <summary>
        /// The first Build call yields the header entry together with item entries. The second call
        /// passes false and null header fields, so it adds only expense entries and no second
        /// header. Line numbers count every non-blank row, flagged or not, so they match row
        /// positions: flagged rows 1 and 3 get LineNumber 1 and 3. Expense numbering restarts at 1.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            var itemLines = new List<AttentionNeededLineInput>();
            int itemCounter = 0;
            foreach (InvoiceItemViewModel item in OrderItems.Where(x => !x.IsEmptyItem))
            {
                itemCounter++;
                // The counter is incremented before this skip, so unflagged or unsaved rows still
                // take up a number.
                if (!item.HasAttentionNeeded || item.Model?.Id == null) { continue; }
                itemLines.Add(new AttentionNeededLineInput
                {
                    BillItemId = item.Model.Id.Value,
                    ReasonName = item.AttentionNeededReason?.Name,
                    ReasonDescription = item.AttentionNeededReason?.Description,
                    LineNumber = itemCounter,
                    ItemName = item.SelectedItem?.Name
                });
            }

            var entries = AttentionNeededEntryBuilder.Build(
                TagAttention.HasAttentionNeededReason,
                Model.Id,
                Model.AttentionNeededReasonName,
                Model.AttentionNeededReasonDescription,
                Model.AttentionNeededCreatedDate,
                Model.AttentionNeededUserName,
                itemLines,
                BusinessObjectType.Invoice,
                BusinessObjectType.BillItem,
                Model.AttentionNeededOriginUserName,
                Model.CreatedFromShippingRouteNumber,
                Model.CreatedFromShippingRouteId);

            var expenseLines = new List<AttentionNeededLineInput>();
            int expenseCounter = 0;
            foreach (InvoiceExpenseItemViewModel item in Expenses.Where(x => !x.IsEmptyItem))
            {
                expenseCounter++;
                if (!item.HasAttentionNeeded || item.Model?.Id == null) { continue; }
                expenseLines.Add(new AttentionNeededLineInput
                {
                    BillItemId = item.Model.Id.Value,
                    ReasonName = item.AttentionNeededReason?.Name,
                    ReasonDescription = item.AttentionNeededReason?.Description,
                    LineNumber = expenseCounter,
                    ItemName = item.SelectedItem?.Name
                });
            }

            // The expense entries are appended after the header and item entries, so they come
            // last in the list.
            entries.AddRange(AttentionNeededEntryBuilder.Build(
                false,
                null, null, null, null, null, expenseLines,
                BusinessObjectType.Invoice,
                BusinessObjectType.InvoiceExpense,
                null, null, null));

            return entries;
        }
        #endregion
        #region Commands
        public DelegateCommand UploadFileCommand => GetCommand(() => UploadFileCommand, UploadFile);
        public SimpleAsyncDelegateCommand BulkCreateCommand => GetAsyncCommand(() => BulkCreateCommand, BulkCreate, CanBulkCreate);

        /// <summary>
        /// True when a selected, non-blank row has a typed ItemName but no catalogue item id,
        /// whether because the model is null, the item is null or the item has no Id. A null
        /// OrderItems gives false.
        /// </summary>
        private bool CanBulkCreate()
        {
            if (OrderItems == null)
            {
                return false;
            }
            return OrderItems.Any(x => x.Selected && (x.Model == null || x.Model.Item == null || !x.Model.Item.Id.HasValue) && !string.IsNullOrEmpty(x.ItemName) && !x.IsEmptyItem);
        }
        #endregion
    }
}
