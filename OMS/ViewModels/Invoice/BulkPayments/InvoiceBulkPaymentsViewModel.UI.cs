/*
 * Returns the bulk payment screen to a blank new-payment state. Selected rows are deselected and
 * have their payment amounts cleared. If an edit was in progress, edit mode is left and the items
 * are reloaded from scratch through LoadInternal. Otherwise a simulated edit is discarded, and the
 * totals, memo and attachment panel are cleared.
 */
using MoreLinq;
using OMS.Models.Shared.Payment;
using OMS.Shared.Common.Enums;
using System;
using System.Linq;
using OMS.Shared.Common.Enums.Storage;
using System.Threading.Tasks;
using OMS.Domain;
using OMS.ViewModels.Core.Payments.Interfaces;
using MireDex.Client.ViewModels;
using System.Linq.Expressions;
using OMS.Resources;
using OMS.Shared.Common.Models;
using System.Dynamic;
using OMS.Domain.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    partial class InvoiceBulkPaymentsViewModel
    {
        #region events
        private async Task Reset()
        {
            SaleOrder = null;
            PaymentNumber = null;
            PaymentPanel.PaymentViewModel.IsView = false; 
            CanDeletePayment = true;
            IsDeposited = false;
            Deposit = null;
            // Deselect and SetPayment(null, null) apply only to rows that are currently selected;
            // unselected rows keep their values.
            Items.Where(x => x.Selected).ForEach(x =>
            {
                x.Deselect();
                x.SetPayment(null, null);
            });

            if (IsEdit)
            {
                SimulatePaymentEdit = false;
                IsEdit = false;
                CanAddPayment = false;
                IsEditDepositedPayment = false;
                CanWriteOffPayment = false;
                PaymentPanel.CanRemovePayments = false;
                PaymentPanel.PaymentViewModel.Reset();
                // Items is cleared before LoadInternal so the fresh load cannot keep earlier rows.
                // That path returns early and relies on LoadInternal for the total and the
                // attachment panel.
                Items.Clear();
                await LoadInternal(false, false, false);
                return;
            }
            else
            {
                // A simulated edit borrowed a PaymentId and merchant transaction values, so those
                // are cleared and announced explicitly to reset any bindings.
                if (SimulatePaymentEdit)
                {
                    PaymentId = null;
                    RaisePropertyChanged(() => PaymentId);
                    MerchantTransactionAmount = null;
                    RaisePropertyChanged(() => MerchantTransactionAmount);
                    MerchantTransactionStatus = MerchantTransactionStatus.None;
                    RaisePropertyChanged(() => MerchantTransactionStatus);
                }
                SimulatePaymentEdit = false;
                RaisePropertyChanged(() => SimulatePaymentEdit);
                PaymentPanel.PaymentViewModel.Reset();
                await ReloadTransactionDocuments();
            }
            Total = decimal.Zero;
            CreditMethodMissing = 0M;
            // Only the tooltip is announced here; the zeroed Total and CreditMethodMissing are not
            // raised explicitly.
            RaisePropertyChanged(() => SavePaymentToolTip);

            UpdateTotal();
            PaymentPanel.PaymentViewModel.Memo = null;
            // The attachment panel is detached from any payment before its counters are refreshed.
            AttachFilesPanelViewModel.ResetForNewSource();
            AttachFilesPanelViewModel.LinkedSources = null;
            AttachFilesPanelViewModel.SourceId = null;
            await AttachFilesPanelViewModel.RefreshCounters();
        }
        #endregion
    }
}
