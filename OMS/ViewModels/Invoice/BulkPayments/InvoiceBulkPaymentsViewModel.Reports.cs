/*
 * Handles the closing, write-off, refund, report and sale-order search actions of the bulk invoice
 * payment window, all working from the shared PaymentPanel.PaymentViewModel, the selected Items
 * rows and the selected customer. Closing asks for confirmation when card payments carry a
 * merchant transaction id or when unsaved payments exist, and it can save before closing.
 * Write-off recalculation spreads the panel's write-off amount over selected rows in order and
 * then writes the row total back to the panel. Print, save and email actions build their input
 * from GetPaymentModel or MapReport, which copy the panel's payment lines and this view model's
 * header values.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Payments.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IBulkPaymentBasedViewModel, IInvoiceListViewModel, ISelectableParentViewModel, ISyncEntityViewModel, IIdModel, IEditableWriteOffViewModel, IHandleEscOrder
    {
        #region Implementation

        /// <summary>
        /// Closes the owner window only when CheckClosing approves, and reports the decision back
        /// to the caller.
        /// </summary>
        protected override bool CloseWindowInternal()
        {
            var canClose = CheckClosing("close");

            if (canClose)
            {
                NavigationManager.CloseOwnerByViewModel(this);
            }

            return canClose;
        }

        /// <summary>
        /// The action word is placed into the question text. Without any card carrying a merchant
        /// transaction id, closing goes ahead with no prompt.
        /// </summary>
        private bool CheckClosing(string action)
        {
            if (PaymentPanel.PaymentViewModel.Cards.Any(x => !string.IsNullOrEmpty(x.Model.MerchantTransactionId)))
            {
                return _messageDialog.Show($"You have unattached Merchant Payment. If you don't save data Merchant Payment will remain unattached.\nAre you sure want to {action} Payment?"
                    , MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            return true;
        }

        #region overridable methods

        /// <summary>
        /// Spreads the write-off greedily in row order, capping each row at its due balance.
        /// Example: a write-off of 100 over rows due 60 and 70 gives 60, then 40. With
        /// overrideRecalculate, each row gets its full due balance whatever remains.
        /// </summary>
        private void RecalculateWriteOffForItemsInternal(IList<InvoiceBulkPaymentsItemViewModel> selectedItems = null, bool overrideRecalculate = false)
        {
            var writeOffToDistribute = PaymentPanel.PaymentViewModel.WriteOffAmount;
            var items = selectedItems ?? Items?.Where(x => x.Selected).ToList();
            // Selected rows outside the passed list keep their amounts, so only the remainder is distributed.
            if (selectedItems != null && Items != null)
            {
                // Example: the panel holds 100 and an unlisted selected row already has 30, so 70
                // is spread over the passed rows.
                writeOffToDistribute -= Items.Where(x => x.Selected && x.WriteOffAmount.HasValue && !selectedItems.Contains(x)).Sum(x => x.WriteOffAmount.Value);
            }

            foreach (var selectedItem in items)
            {
                // Once the amount runs out, the remaining rows get an explicit 0 instead of
                // keeping a null or stale value, unless an override is forced.
                if (writeOffToDistribute <= 0 && !overrideRecalculate)
                {
                    selectedItem.SetWriteOffAmount(0M, false);
                    continue;
                }
                // A missing payment or credit counts as zero. Example: open 200, payment 120,
                // credit 30 gives a due balance of 50.
                var dueBalance = selectedItem.OpenBalance - selectedItem.Payment.GetValueOrDefault() - selectedItem.CreditAmount.GetValueOrDefault();
                var amountToAssign = writeOffToDistribute > dueBalance || overrideRecalculate ? dueBalance : writeOffToDistribute;

                selectedItem.SetWriteOffAmount(amountToAssign, false);

                writeOffToDistribute -= amountToAssign;
            }

            // Resyncs the panel to what was actually assigned. A write-off of 100 over rows due 60
            // in total leaves the panel at 60. The second branch covers an override where no
            // selected row in Items holds an amount.
            if (Items?.Any(x => x.Selected && x.WriteOffAmount.HasValue) ?? false)
            {
                PaymentPanel.PaymentViewModel.WriteOffAmount = Items.Where(x => x.Selected && x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount.Value);
            }
            else if (selectedItems?.Any(x => x.WriteOffAmount.HasValue) == true && overrideRecalculate)
            {
                PaymentPanel.PaymentViewModel.WriteOffAmount = selectedItems.Where(x => x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount.Value);
            }
        }

        /// <summary>
        /// Redistributes over every selected row, replacing their current write-offs.
        /// </summary>
        public void RecalculateWriteOffForItems()
        {
            RecalculateWriteOffForItemsInternal();
        }

        /// <summary>
        /// Only selected rows with no write-off yet get a share. Rows that already have an amount
        /// keep it and are subtracted first.
        /// </summary>
        public void RecalculateWriteOffForItemsIfNeeded()
        {
            var itemsWithoutWriteOff = Items.Where(x => x.Selected && !x.WriteOffAmount.HasValue).ToList();
            RecalculateWriteOffForItemsInternal(itemsWithoutWriteOff);
        }

        /// <summary>
        /// Sums due balances over selected rows, or over all rows when none is selected. Example:
        /// rows due 50 and 20 with only the first selected give 50.
        /// </summary>
        public decimal? GetUnAppliedCreditAmount()
        {
            var anySelected = Items.Any(x => x.Selected);
            return Items.Where(c => !anySelected || c.Selected).Sum(x => x.OpenBalance - x.Payment.GetValueOrDefault() - x.CreditAmount.GetValueOrDefault());
        }

        /// <summary>
        /// The save prompt appears only for users with the PaymentForm role who have new payments
        /// or credit changes that CanSavePayment accepts. Yes saves and then closes, No closes
        /// without saving, and Cancel keeps the window open.
        /// </summary>
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            bool closed = false;
            var hasNewPayments = PaymentPanel.PaymentViewModel.HasNewPayments || PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.HasChanges;
            var canSavePayment = _securityManager.CurrentUser.Roles.Contains(UserRoles.PaymentForm);
            if (canSavePayment && hasNewPayments && CanSavePayment())
            {
                var result = _messageDialog.Show(Resources.Dictionary.m_DoYouWantToSaveAndClosePaymentForm, MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Yes)
                {
                    await SaveInternal(PaymentId.HasValue, SimulatePaymentEdit);
                    closed = true;
                }
                else if (result == MessageBoxResult.No)
                {
                    closed = true;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    closed = false;
                }
            }
            else
            {
                // In edit mode where saving isn't possible but payments or selected rows exist, a
                // plain yes/no confirmation decides. Every other case closes without asking.
                if (canSavePayment && (hasNewPayments || Items.Any(x => x.Selected)) && (!CanSavePayment() && IsEdit))
                {
                    closed = _messageDialog.Show(Resources.Dictionary.m_DoYouWantToClosePayments, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                }
                else
                {
                    closed = true;
                }
            }

            if (closed)
            {
                // Reached after any save has been awaited, so the window closes only once saving
                // finishes.
                NavigationManager.CloseWindow(window);
            }

            return closed;
        }

        #endregion

        private void ShowCustomerQuickView()
        {
            if (SelectedCustomer?.Id == null)
            {
                return;
            }
            CustomerQuickViewDetailedPanel.Show(SelectedCustomer.Id.Value);
        }

        /// <summary>
        /// Only guards on the customer id. OpenCustomerTransactions reads SelectedCustomer without
        /// a null check.
        /// </summary>
        private bool CanOpenCustomerTransactions() => SelectedCustomer?.Id != null;

        private void OpenCustomerTransactions()
        {
            // The customer list reads these ViewParams keys, so they must be set before
            // ShowCustomerList runs.
            ViewParams["OpenCustomerListName"] = SelectedCustomer.Name;
            ViewParams["OpenCustomerLisPhone"] = SelectedCustomer.MainPhone;
            _navigationExplorer.ShowCustomerList();
        }

        /// <summary>
        /// Builds the refund request for the add-check dialog from the current payment and
        /// customer. SelectedCustomer.Id and PaymentId must have values, or .Value throws.
        /// </summary>
        private async Task Refund()
        {
            var checkModel = new CheckModel
            {
                CustomerId = SelectedCustomer.Id.Value,
                OwnerName = SelectedCustomer.Name,
                NotNeedCustomerCredit = true,
                WarehouseId = _warehouseId
            };

            var paymentModel = PaymentPanel.PaymentViewModel.GetModel();

            // The refund type follows the first card line, then cash, then check. A card type
            // outside the four listed cases leaves Type unset.
            if (paymentModel.ByCards.Any())
            {
                switch (paymentModel.ByCards.First().CardType)
                {
                    case CreditCardTypes.Visa:
                        checkModel.Type = RefundType.Visa;

                        break;
                    case CreditCardTypes.MasterCard:
                        checkModel.Type = RefundType.MasterCard;

                        break;
                    case CreditCardTypes.AmericanExpress:
                        checkModel.Type = RefundType.AmericanExpress;

                        break;
                    case CreditCardTypes.Discover:
                        checkModel.Type = RefundType.Discover;

                        break;
                }
            }
            else if (paymentModel.InCash.Any())
            {
                checkModel.Type = RefundType.Cash;

            }
            else if (paymentModel.WithChecks.Any())
            {
                checkModel.Type = RefundType.Check;
            }

            // The refundable amount excludes refunds already saved. Example: a 500 payment with
            // 200 refunded offers 300. The merchant flag is set only for Success or
            // PartiallyCaptured transactions.
            var paymentViewModel = checkModel.Payment = new AvailableToRefundPayment()
            {
                Id = PaymentId,
                Name = NumberGeneratorHelper.GetNumber(PaymentId!.Value, OMS.Shared.Common.Enums.BusinessObjectType.Payment),
                Amount = paymentModel.Amount - SavedRefundAmount.GetValueOrDefault(),
                MerchantPayment = MerchantTransactionStatus == MerchantTransactionStatus.Success ||
                                  MerchantTransactionStatus == MerchantTransactionStatus.PartiallyCaptured
            };

            checkModel.Amount = checkModel.Payment.Amount;

            // The dialog receives its input through ViewParams, with Id cleared and the check
            // model passed as InputParameter.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = checkModel;

            _navigationExplorer.ShowAddCheckDialog();

            // Data is reloaded after the dialog call returns, so the refund shows up in this
            // window.
            await RefreshData();
        }

        /// <summary>
        /// Printing needs a saved payment that is not being edited.
        /// </summary>
        private bool CanPrint(BaseChildControl window) => PaymentId.HasValue && !IsEdit;

        private void PrintReport(BaseChildControl window)
        {
            // Forget starts the async print without awaiting it, so this command handler stays
            // synchronous.
            PrintReportInternal(window, false).Forget();
        }

        private void QuickPrintReport(BaseChildControl window)
        {
            PrintReportInternal(window, true).Forget();
        }

        private async Task PrintReportInternal(BaseChildControl window, bool quickPrint)
        {
            await _paymentsPrintService.PrintReport(window, GetPaymentModel(), PaymentPanel.OwnerId, quickPrint);

            // Only a full print marks the window as closable afterwards; quick print leaves
            // CanClose unchanged.
            if (!quickPrint)
            {
                window.CanClose = true;
            }
        }

        private void SaveReport(BaseChildControl window)
        {
            SaveReportInternal(window, false).Forget();
        }

        private void QuickSaveReport(BaseChildControl window)
        {
            SaveReportInternal(window, true).Forget();
        }

        private async Task SaveReportInternal(BaseChildControl window, bool quickSave)
        {
            await _paymentsPrintService.SaveReport(window, GetPaymentModel(), PaymentPanel.OwnerId, quickSave);
        }

        /// <summary>
        /// Returns null when the panel or its payment view model is missing. Otherwise it overlays
        /// this view model's number, dates, sale order and id onto the panel's model. PaymentId
        /// must have a value for ReceivePaymentIds.
        /// </summary>
        private ReceivePaymentModel GetPaymentModel()
        {
            var paymentModel = PaymentPanel?.PaymentViewModel?.GetModel(false, false, IsCustomerCreditPayment);
            if (paymentModel == null)
            {
                return null;
            }

            paymentModel.Number = PaymentNumber;
            paymentModel.Received = Received;
            paymentModel.SaleOrder = SaleOrder;
            paymentModel.Id = PaymentId;
            paymentModel.IsDepositedPayment = IsEditDepositedPayment;

            paymentModel.ReceivePaymentIds = new List<long> { PaymentId.Value };

            if (paymentModel.ByCards != null)
            {
                // The Select lambda sets SendEmail to true on each existing line object and then
                // rebuilds the list. Cash and check lines below are handled the same way.
                paymentModel.ByCards = paymentModel.ByCards.Select(x => { x.SendEmail = true; return x; }).ToList();
            }

            if (paymentModel.InCash != null)
            {
                paymentModel.InCash = paymentModel.InCash.Select(x => { x.SendEmail = true; return x; }).ToList();
            }

            if (paymentModel.WithChecks != null)
            {
                paymentModel.WithChecks = paymentModel.WithChecks.Select(x => { x.SendEmail = true; return x; }).ToList();
            }
            return paymentModel;
        }

        private async Task<bool> EmailReport(BaseChildControl window)
        {
            // Sends the mapped report model to the email service and reports success once the call
            // completes.
            await _paymentsPrintService.EmailReport(new OMS.ViewModels.Core.Report.BaseOrderReportParam<OMS.Models.Shared.Reports.Payment.PaymentReportModel, OrderForPaymentDto> { Model = MapReport() });

            return true;
        }

        private OMS.Models.Shared.Reports.Payment.PaymentReportModel MapReport()
        {
            // Flips the sign of PutOnBalance for the report, so 50 becomes -50. A missing panel
            // gives 0.
            var direction = -1;
            var reportModel = new OMS.Models.Shared.Reports.Payment.PaymentReportModel()
            {
                PaymentId = PaymentId,
                PaymentNumber = PaymentNumber,
                CustomerName = SelectedCustomer.Name,
                CustomerDisplayName = SelectedCustomer.DisplayName,
                PutOnBalance = PaymentPanel?.PaymentViewModel?.PutOnBalance * direction ?? 0,
                InvoiceAmount = PaymentPanel?.PaymentViewModel?.InvoiceAmount ?? 0,
                CustomerId = SelectedCustomer.Id.Value,
                Date = PaymentPanel?.PaymentViewModel?.PaymentDate
            };

            // Later checks overwrite earlier ones, so cards win over checks and checks win over
            // cash when several kinds exist.
            if (PaymentPanel?.PaymentViewModel?.Cash.Count > 0)
            {
                reportModel.PaymentType = PaymentType.Cash;
            }

            if (PaymentPanel?.PaymentViewModel?.Checks.Count > 0)
            {
                reportModel.PaymentType = PaymentType.Check;
                // Check numbers are joined as a list such as "101, 102".
                reportModel.CheckNumber = string.Join(", ", PaymentPanel?.PaymentViewModel?.Checks.Select(x => x.CheckNumber));
            }

            if (PaymentPanel?.PaymentViewModel?.Cards.Count > 0)
            {
                reportModel.PaymentType = PaymentType.CreditCard;
                // Only the first card's type is reported.
                reportModel.CreditCardType = PaymentPanel.PaymentViewModel.Cards[0].CardType;
            }

            // The amount comes from GetPaymentModel, so it matches what print and save use.
            var paymentModel = GetPaymentModel();
            reportModel.PaymentAmount= paymentModel?.Amount;

            return reportModel;
        }

        private void AttachFiles()
        {
            AttachFilesPanelViewModel.Show(null);
        }

        #endregion

        #region BulkPayments

		/// <summary>
		/// Without a customer id, no search runs and false is returned.
		/// </summary>
		private async Task<bool> SearchSaleOrdersByName(SearchFilterModel filter)
        {
            if (SelectedCustomer?.Id == null)
            {
                return false;
            }

            var saleOrderFilter = ShortSaleOrderFilter.CreateByNameFilter(filter.GetNameFilter(), SelectedCustomer.Id.Value);
            var result = await _saleOrderService.SearchShortInfoByName(saleOrderFilter);
            // Skip 0 starts a new result list, and any other value appends the next page. The
            // return value tells whether this page had entries.
            if (filter.Skip == 0)
            {
                SaleOrders = new ObservableRangeCollection<NameDto>(result);
            }
            else
            {
                SaleOrders.AddRange(result);
            }
            return result.Any();
        }
		#endregion
	}
}
