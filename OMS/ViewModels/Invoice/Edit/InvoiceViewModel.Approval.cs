/*
 * Approves an invoice from its edit view. Tax, payment and item checks run first, and any of them
 * can stop approval before Model changes. The collected payment, items, expenses, custom data and
 * COGS entries are then written into Model. Approval is either handed to the actions manager panel
 * or sent to the invoice service. After the service call, the code may save and email a report,
 * then broadcasts the approval. For a return it opens a customer credit, and finally it closes the
 * window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Base;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Invoice.Edit.ActionsManager.Models;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISyncEntityViewModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
    {
        /// <summary>
        /// Returns true when the actions manager panel takes over or approval finishes and the
        /// window closes; returns false whenever a check, the PO requirement or the return credit
        /// stops it.
        /// </summary>
        private async Task<bool> ApproveAsync(BaseChildControl window)
        {
            // A true result from CheckRecalculateTax stops approval here.
            if (await CheckRecalculateTax())
                return false;

            // Captured before the approve call and the refresh below run.
            var isReturn = Model.Type == InvoiceType.Return;

            var paymentResponse = GetPaymentModel();
            if (paymentResponse.Break)
                return false;

            // Model is written only after payment, items and expenses are all gathered, so a
            // stopped approval leaves its fields unchanged.
            var items = GetItems();
            var expenses = GetExpenses();
            if (items == null)
                return false;

            Model.Payment = paymentResponse.Payment;
            Model.OrderItems = items;
            Model.Expenses = expenses;
            Model.CustomDictionaries = CustomDictionaries.Select(x => x.Model).ToList();
            Model.CustomFields = CustomFields.Select(x => x.Model).ToList();
            // With no COGS journal entry view models, this assigns null rather than an empty list.
            Model.InvoiceJournalEntryItems = InvoiceJournalEntry.InvoiceCOGSJournalEntryItemViewModels?.Select(x => x.Model).ToList();

            // Lists the ids of items whose quantity dropped below their original, for example
            // OriginalQty 5 and Qty 3. Unsaved items without an Id and empty rows are excluded.
            if (CanShowActionsManager())
            {
                var input = new InvoiceActionManagerInputModel
                {
                    Title = string.Format(Resources.Dictionary.t_approveOrderActionManagerTitle, Number),
                    InvoiceId = Model.Id.Value,
                    ActionType = ActionType.ApproveInvoice,
                    IsDropShip = IsDropShip,
                    DeletedItems = DeletedItemIds,
                    DecreasedItems = OrderItems
                        .Where(x => !x.IsEmptyItem
                                    && x.CanChangeQty
                                    && x.OriginalQty.HasValue
                                    && x.OriginalQty > x.Qty
                                    && x.Model.Id.HasValue)
                        .Select(x => x.Model.Id.Value)
                        .ToList(),
                    NextAction = ActionsManagerNextAction.Approve
                };
                InvoiceActionsManagerPanelViewModel.Show(input);
                // True here only means the panel now drives approval.
                return true;
            }

            if (IsDataLoading)
                return false;

            try
            {
                // Paired with the finally block, which clears the busy state on every return and
                // exception path.
                Wait(true);

                try
                {
                    // Id is stored because InitReturn below needs it.
                    Id = await _invoiceService.Approve(Model, null, false);
                }
                catch (RequestException e) when (e.HasError("CustomerPoRequired"))
                {
                    // Only the customer PO error is caught and shown as a warning; other failures
                    // propagate after the finally block.
                    _messageDialog.Show(e.Message, MessageType.Warning, MessageBoxButton.OK, null);
                    return false;
                }

                if (!_companySettings.DoNotShowInvoiceSendEmailDialog)
                {
                    // Reloads so the saved report reflects the approved invoice.
                    await RefreshDataInternal(false);

                    var reportParam = new BaseOrderReportParam<InvoiceModel, InvoiceItemModel>
                    {
                        Items = Model.OrderItems,
                        Model = Model,
                        QuickSave = false,
                        Path = string.Empty
                    };

                    var paymentPanel = (IEditViewModelWithPayment)PaymentPanel;
                    var payment = paymentPanel.PaymentViewModel.GetModel(false, false, false, false);
                    if (payment != null)
                    {
                        // A report is saved only when a payment model exists. It is emailed only
                        // if some card, cash or check entry has SendEmail set.
                        var reportPath = await _invoicePrintService.SaveReport(reportParam, true);

                        if (payment.ByCards.Any(x => x.SendEmail)
                            || payment.InCash.Any(x => x.SendEmail)
                            || payment.WithChecks.Any(x => x.SendEmail))
                        {
                            // Uses the payment panel owner when set, otherwise the selected
                            // customer.
                            await _paymentsPrintService.EmailReport(
                                payment,
                                paymentPanel.OwnerId ?? SelectedCustomer.Id,
                                new List<string> { reportPath },
                                new List<NameDto>
                                {
                                    new NameDto
                                    {
                                        Id = Model.Id,
                                        BusinessObjectType = BusinessObjectType.Invoice,
                                        Name = Model.Number
                                    }
                                },
                                null);
                        }
                    }
                }

                // Sent whether or not the report step ran.
                Messenger.Send(EventMessageTypes.InvoiceApproved, Model);

                if (isReturn && NeedOpenReturn)
                {
                    // The invoice is already approved at this point. If the credit fails, the data
                    // is refreshed and the window stays open.
                    var result = await _invoiceService.InitReturn(Id.Value, null);
                    if (result.HasError)
                    {
                        _messageDialog.Show(result.ErrorReason, MessageType.Error, MessageBoxButton.OK, null);
                        await RefreshData();
                        return false;
                    }

                    // Set before ShowCustomerCredit so the opened view can read the new credit id.
                    ViewParams["Id"] = result.CreditId;
                    _navigationExplorer.ShowCustomerCredit();
                }

                _navigationExplorer.CloseWindow(window, null);
                return true;
            }
            finally
            {
                Wait(false);
            }
        }
    }
}
