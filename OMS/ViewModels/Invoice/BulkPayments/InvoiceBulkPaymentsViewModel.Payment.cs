using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    /// <summary>
    /// Save, edit, delete and open members of the invoice bulk payment screen, for their
    /// callers (the Save/Update/QuickSave, Edit, Delete, Open and ShowInvoiceQuickView commands,
    /// the close prompt and the customer change on a saved payment), in the form of the bill bulk
    /// payment screen.
    /// </summary>
    public partial class InvoiceBulkPaymentsViewModel
    {
        /// <summary>
        /// Saves the payment over the selected invoices: a new payment through PayForInvoices, an
        /// existing one through UpdatePayment. A simulated edit has no saved payment of its own, so
        /// it is saved as a new payment. The receipt email is tried for the paid invoices, queued
        /// attachments go to the last payment id, the invoice list is told through Payment, and the
        /// screen is reset for the next payment.
        /// </summary>
        private async Task SaveInternal(bool isUpdate, bool simulatePaymentEdit)
        {
            var paymentModel = PaymentPanel.PaymentViewModel.GetModel(true, false, IsCustomerCreditPayment);

            // Declining the overpayment dialog aborts the save before anything is sent.
            if (!await PaymentPanel.ShowOverpaymentDialogAsync(0.1M, canPayInvoices: true))
                return;

            try
            {
                Wait(true);
                var selectedItems = Items.Where(HasAmountToApply).ToList();
                var data = selectedItems.Select(PrepareReceivePaymentTransaction).ToList();
                var customerId = SelectedCustomer.Id!.Value;

                paymentModel.SaleOrder = SaleOrder;
                paymentModel.AccountingChartOfAccount = ChartOfAccount;
                paymentModel.Documents = selectedItems.Where(x => !string.IsNullOrWhiteSpace(x.Number))
                    .Select(x => new NameDto { Id = x.Id, Name = x.Number, BusinessObjectType = x.Type }).ToList();

                IList<long> paymentIds;
                if (isUpdate && !simulatePaymentEdit)
                {
                    paymentModel.Id = PaymentId;
                    paymentModel.ReceivePaymentIds = new List<long> { PaymentId!.Value };
                    paymentIds = await _paymentService.UpdatePayment(paymentModel, data, customerId);
                }
                else
                {
                    paymentIds = await _paymentService.PayForInvoices(paymentModel, data, customerId);
                }

                if (paymentIds?.Count > 0)
                {
                    paymentModel.ReceivePaymentIds = paymentIds;
                    await TrySendEmail(paymentModel, selectedItems);
                    await UploadAttachedQueue(paymentIds[^1]);
                    Messenger.Send<long?>(EventMessageTypes.Payment, paymentIds[^1]);
                }

                await Reset();
                // The grid is searched again, as RefreshDataInternal does, so paid invoices leave it.
                await Search();
                await UpdateAvailableCredits();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Switches a saved payment into edit mode. The list is searched again with the edit flag
        /// (nothing skipped or pre-loaded while moving to edit), then the payment is loaded into the
        /// panel for editing.
        /// </summary>
        private async Task EditPayment()
        {
            if (!PaymentId.HasValue)
                return;

            _movingToEdit = true;
            try
            {
                IsEdit = true;
                CanWriteOffPayment = true;
                PaymentPanel.CanRemovePayments = true;
                Items.Clear();
                await LoadInternal(false, false, false);
                await InitPayment();
            }
            finally
            {
                _movingToEdit = false;
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Deletes the saved payment after the server's checks and the user's confirmation, then
        /// unticks the rows and reloads the list as for a new payment.
        /// </summary>
        private async Task DeletePayment(BaseChildControl window)
        {
            if (!PaymentId.HasValue)
                return;

            var canRemove = await _paymentService.CanRemovePayment(PaymentId.Value);
            if (canRemove.IsOpenBalancePayment)
            {
                _messageDialog.Show(Resources.Dictionary.m_CantDeleteOpenBalancePayment, MessageType.Error);
                return;
            }

            if (canRemove.IsUsedByDeposit)
            {
                _messageDialog.Show(Resources.Dictionary.m_CantDeletePaymentWithRelatedDeposits, MessageType.Error);
                return;
            }

            if (canRemove.HasMerchantPayment)
            {
                _messageDialog.Show(Resources.Dictionary.m_CantDeleteMerchantPayment, MessageType.Error);
                return;
            }

            if (_messageDialog.Show(Resources.Dictionary.m_AreYouSureYouWantDeletePayment, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            if (!await _paymentService.DeletePayment(PaymentId.Value))
                return;

            PaymentId = null;
            PaymentPanel.PaymentViewModel.RemoveIds();
            IsEdit = false;

            foreach (var item in Items.Where(x => x.Selected).ToList())
            {
                item.Deselect();
                item.SetPayment(null, null);
            }

            await Reset();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Opens the selected row's document (invoice or sales order) in its own screen.
        /// </summary>
        private void OpenSelectedItem()
        {
            if (SelectedModel?.Id == null)
                return;

            _transactionNavigationHelper.OpenTransaction(SelectedModel.Type, SelectedModel.Id).Forget();
        }

        /// <summary>
        /// Shows the selected invoice in the invoice quick view and hides the other panels, as
        /// ShowSaleOrderQuickView does for sales orders.
        /// </summary>
        private void ShowInvoiceQuickView()
        {
            if (SelectedModel?.Id == null || SelectedModel.Type != BusinessObjectType.Invoice)
                return;

            InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            DepositEditViewPanel.IsVisiblePanel = false;
        }
    }
}
