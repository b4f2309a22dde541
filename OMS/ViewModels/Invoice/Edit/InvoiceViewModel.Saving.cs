/*
 * Saves an edited invoice and finishes saves handed to the actions manager. SaveBase checks the
 * contract lock, tax and payment, then fills Model with items, expenses, payment, custom data and
 * journal entries. It then either hands the change to the actions manager panel or saves through
 * the invoice service, emails payment receipts and sends messenger events. When the panel is used,
 * InvoiceActionsManagerPanelSaved later reads the panel's result from ViewParams and saves with a
 * reason, approves or reloads the same Model. It then reinitializes or closes the view. The column
 * helpers decide from form builder settings whether case and pallet columns are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Domain.Base;
using OMS.Domain.Enums;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UserControls;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Converters;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Invoice.Edit.ActionsManager.Models;
using OMS.ViewModels.Invoice.JournalEntry;
using NLog;
using OMS.CashRegister;
using OMS.Domain.Models;
using OMS.Domain.Models.ActionsManager;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Settings;
using OMS.Quoting.Models;
using OMS.Remote;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Controls;
using OMS.View.Core.Helpers;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Invoice.Edit.ActionsManager;
using OMS.ViewModels.Item;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.TransferOrder;
using OMS.ViewModels.Vendor;
using NLog.Fluent;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, 
            InvoiceItemViewModel>,
        ICustomerPaymentBasedViewModel, IInvoiceDetailedPanelParent, IHandleEscOrder,
        IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
    {
        #region Private Methods
        /// <summary>
        /// Returns true only when the invoice was saved directly; every refusal, stop, hand-off to
        /// the actions manager, loading state or handled server error returns false.
        /// skipPaymentEmail skips the report and receipt step, and skipClose is passed to the panel
        /// so the follow-up reinitializes the view instead of closing it.
        /// </summary>
        private async Task<bool> SaveBase(bool skipPaymentEmail = false, bool skipClose = false)
        {
            // The contract lock is checked first, so a locked invoice never reaches tax
            // recalculation or the server.
            string contractValidation = GetContractLockValidationMessage();
            if (!string.IsNullOrEmpty(contractValidation))
            {
                await ShowContractLockRefusal(contractValidation);
                return false;
            }
            // A true result from CheckRecalculateTax ends this attempt, so the user has to save
            // again.
            if (await CheckRecalculateTax())
                return false;

            var paymentModelResponse = GetPaymentModel();
            if (paymentModelResponse.Break)
                return false;

            // Expenses are read before the null check, but a null item list still aborts before
            // Model is changed.
            var items = GetItems();
            var expenses = GetExpenses();
            
            if (items == null)
                return false;
            
            // Model is filled before the actions manager branch because
            // InvoiceActionsManagerPanelSaved later saves this same Model.
            Model.Payment = paymentModelResponse.Payment;
            Model.OrderItems = items;
            Model.Expenses = expenses;
            Model.CustomDictionaries =
                CustomDictionaries.Select(x => x.Model).ToList();
            Model.CustomFields =
                CustomFields.Select(x => x.Model).ToList();
            
            // COGS entries come first, then landed cost entries, and a null list counts as empty.
            // For example, two COGS entries and a null landed cost list give two entries.
            Model.InvoiceJournalEntryItems = (InvoiceJournalEntry.InvoiceCOGSJournalEntryItemViewModels ?? Enumerable.Empty<JournalEntryItemViewModel>())
                .Concat(InvoiceJournalEntry.InvoiceLandedCostJournalEntryItemViewModels ?? Enumerable.Empty<JournalEntryItemViewModel>())
                .Select(x => x.Model)
                .ToList();
            
            if (CanShowActionsManager())
            {
                // DecreasedItems keeps saved, non-empty items whose quantity can change and fell
                // below the loaded quantity. For example, an item with Id 42, OriginalQty 5 and
                // Qty 3 adds 42, while an item with a null OriginalQty or no Id is left out.
                var actionManagerInputModel = new InvoiceActionManagerInputModel
                {
                    Title = string.Format(Resources.Dictionary.t_updateOrderActionManagerTitle, Number),
                    InvoiceId = Model.Id!.Value,
                    ActionType = ActionType.Update,
                    IsDropShip = IsDropShip,
                    DeletedItems = DeletedItemIds,
                    DecreasedItems = OrderItems.Where(x =>
                            !x.IsEmptyItem && x.CanChangeQty && x.OriginalQty != null && x.OriginalQty > x.Qty &&
                            x.Model.Id != null)
                        .Select(x => x.Model.Id.Value).ToList(),
                    NextAction = ActionsManagerNextAction.PaymentsRefund,
                    SkipClose = skipClose
                };

                // Returns false even though the save goes on after the panel reports back through
                // InvoiceActionsManagerPanelSaved.
                await InvoiceActionsManagerPanelViewModel.ShowAsync(actionManagerInputModel);
                return false;
            }

            // Nothing is sent to the server while data is still loading.
            if (IsDataLoading)
                return false;

            // The finally block below always pairs this with Wait(false).
            Wait(true);

            try
            {
                // Captured before Save overwrites Model.Id, so a first save can be told apart from
                // an update.
                var added = !Model.Id.HasValue;
                Model.Id = 
                    await _invoiceService.Save(Model, null, false);
                
                // Copies the new identifier to the view model's Id so that later refreshes and
                // returns use it.
                Id = Model.Id;
                
                // The report and receipt step runs only when the company setting allows the dialog
                // and the caller did not skip it.
                if (!_companySettings.DoNotShowInvoiceSendEmailDialog && !skipPaymentEmail)
                {
                    var param = new BaseOrderReportParam<InvoiceModel, InvoiceItemModel>
                    {
                        Items = Model.OrderItems, Model = Model, QuickSave = false, Path = ""
                    };
                    var paymentModel = PaymentPanel.PaymentViewModel.GetModel();
                    if (paymentModel is not null)
                    {
                        // Payment parts are set on Model before the invoice report is generated
                        // from it.
                        SetPaymentPartsToModel();
                        
                        var path = await _invoicePrintService.SaveReport(param);
                        
                        // The report is saved whenever a payment model exists, but it is emailed
                        // only if at least one card, cash or check payment is flagged SendEmail.
                        if (paymentModel.ByCards.Any(x => x.SendEmail) ||
                            paymentModel.InCash.Any(x => x.SendEmail) ||
                            paymentModel.WithChecks.Any(x => x.SendEmail))
                        {
                            // The customer is the payment panel's owner when it has one, otherwise
                            // the selected customer. The saved report is attached, and the invoice
                            // is named by its Id and Number.
                            await _paymentsPrintService.EmailReport(
                                PaymentPanel.PaymentViewModel.GetModel(),
                                customerId: PaymentPanel.OwnerId != null
                                    ? PaymentPanel.OwnerId
                                    : SelectedCustomer.Id,
                                new List<string> {path}, new List<NameDto>
                                {
                                    new()
                                    {
                                        Id = Model.Id,
                                        BusinessObjectType = BusinessObjectType.Invoice,
                                        Name = Model.Number
                                    }
                                });
                        }
                    }
                }
                
                // These two events are sent after every successful direct save, whether the
                // invoice is new or updated.
                Messenger.Send(EventMessageTypes.InvoiceSaved, Model);
                Messenger.Send<long?>(EventMessageTypes.AddInvoice, Model.Id);
                // A first save adds the invoice; the landed cost invoice and sale order lists search again.
                if (added)
                {
                    Messenger.Send(EventMessageTypes.InvoiceAdded, Model.Id.Value);
                    Messenger.Send(EventMessageTypes.LandedCostInvoiceAdded, Model.Id.Value);
                }
            }
            catch (RequestException exception) when (exception.IsContractLockBlocked)
            {
                // Any RequestException not matched by these filters, and any other exception,
                // propagates to the caller after the finally block runs.
                await ShowContractLockRefusal(exception.Message);
                return false;
            }
            catch (RequestException exception) when (exception.HasError(nameof(ActionFailType.InvoiceStatusConflict)))
            {
                await ShowStatusConflict(exception.Message);
                return false;
            }
            catch (RequestException exception) when (exception.HasError(nameof(ActionFailType.CustomerPoRequired)))
            {
                _messageDialog.Show(exception.Message, MessageType.Error);
                return false;
            }
            finally
            {
                // Runs on success, on a handled error and on a propagated one alike.
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Adds the reload question to the server's message. Answering Yes reloads the invoice and
        /// clears Changed so the reloaded data does not count as unsaved edits, while No keeps the
        /// user's edits.
        /// </summary>
        private async Task ShowStatusConflict(string message)
        {
            var choice = _messageDialog.Show(
                message + Environment.NewLine + Environment.NewLine + Resources.Dictionary.m_invoiceStatusConflictReload,
                MessageType.Question, MessageBoxButton.YesNo);

            if (choice != MessageBoxResult.Yes)
                return;

            await RefreshDataInternal(false);
            Changed = false;
        }

        private async Task InvoiceActionsManagerPanelSaved()
        {
            // A null result means the panel closed without a decision, so only the busy state is
            // cleared.
            ActionModel actionManagerResult = ViewParams.Get<ActionModel>("ActionsManagerResult");
            if (actionManagerResult is null)
            {
                Wait(false);
                return;
            }

            Wait(true);
            
            // ItemsWithLS only reloads the invoice: nothing is saved, and the view is neither
            // reinitialized nor closed further down.
            if (actionManagerResult.NextAction == ActionsManagerNextAction.ItemsWithLS)
            {
                await RefreshDataInternal(false);
            }
            
            if (actionManagerResult.NextAction == ActionsManagerNextAction.PaymentsRefund)
            {
                // Unlike SaveBase, every RequestException is handled here. The general catch has
                // to stay last so the filtered cases are matched first.
                try
                {
                    // Saves the Model that SaveBase already filled with items, expenses, custom
                    // data and journal entries, now with the reason and ship-order choice from the
                    // panel.
                    await _invoiceService.Save(Model, actionManagerResult.Reason,
                        actionManagerResult.DontRevertRelatedShipOrders);
                }
                catch (RequestException exception)
                    when (exception.HasError(nameof(ActionFailType.InvoiceStatusConflict)))
                {
                    await ShowStatusConflict(exception.Message);
                    Wait(false);
                    return;
                }
                catch (RequestException exception) when (exception.IsContractLockBlocked)
                {
                    await ShowContractLockRefusal(exception.Message);
                    Wait(false);
                    return;
                }
                catch (RequestException exception)
                {
                    _messageDialog.Show(exception.Message, MessageType.Error);
                    Wait(false);
                    return;
                } 
            }
            else if (actionManagerResult.NextAction == ActionsManagerNextAction.Approve)
            {
                try
                {
                    // Approval passes the same reason and ship-order choice as the refund save.
                    await _invoiceService.Approve(Model, actionManagerResult.Reason,
                        actionManagerResult.DontRevertRelatedShipOrders);
                }
                catch (RequestException exception)
                {
                    _messageDialog.Show(exception.Message, MessageType.Error);
                    Wait(false);
                    return;
                }

                // After an approved review that needs a return, the return is started. On error a
                // warning is shown and the invoice reloads; on success the credit's Id is placed
                // in ViewParams before the customer credit view opens, so that view can read it.
                if (IsInReview && NeedOpenReturn){
                    var result = await _invoiceService.InitReturn(Id.Value, null);
                    if (result.HasError)
                    {
                        _messageDialog.Show(result.ErrorReason, MessageType.Warning);
                        await RefreshData();
                        Wait(false);
                        return;
                    }
                    
                    ViewParams["Id"] = result.CreditId;
                    _navigationExplorer.ShowCustomerCredit();
                }
            }
            
            // With SkipClose the view is reinitialized in place instead of being closed.
            if (actionManagerResult.NextAction != ActionsManagerNextAction.ItemsWithLS &&
                actionManagerResult.SkipClose)
            {
                await _invoiceInitManager.Init(this);
            }

            // Sent for every result that gets this far, including the ItemsWithLS reload.
            Messenger.Send(EventMessageTypes.InvoiceSaved, Model);
            Wait(false);

            // Closes the view unless the result was ItemsWithLS or SkipClose was set.
            if (actionManagerResult.NextAction != ActionsManagerNextAction.ItemsWithLS &&
                !actionManagerResult.SkipClose)
            {
                _navigationExplorer.CloseOwnerByViewModel(this);
            }
        }
        
        /// <summary>
        /// Each column helper needs its feature flag (UseCases or UsePallets) and a Shown option in
        /// that field's form builder setting. A missing setting at any level yields false.
        /// </summary>
        private bool ShowUnitPerCaseColumn() =>
            UseCases &&
            (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                 x.Type == DisplaySelectorType.Shown) ?? false);
        
        private bool ShowNumOfCasesColumn() =>
            UseCases &&
            (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                 x.Type == DisplaySelectorType.Shown) ?? false);
        
        /// <summary>
        /// The pallet helpers follow the same rule as the case helpers above, gated by UsePallets
        /// instead of UseCases.
        /// </summary>
        private bool ShowCasePerPalletColumn() =>
            UsePallets &&
            (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                x.Type == DisplaySelectorType.Shown) ?? false);
        
        private bool ShowNumOfPalletsColumn() =>
            UsePallets &&
            (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                x.Type == DisplaySelectorType.Shown) ?? false);

        #endregion
    }
}
