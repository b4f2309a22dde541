/*
 * Point-of-sale dialog that shows one customer's transactions and lets the cashier print
 * statements and receipts, open bulk payments and edit order notes. Initialization reads the
 * customer id from ViewParams, resolves a transaction list from the container, sets it up for POS
 * with in-review invoices included, subscribes to its selection changes and then initializes it.
 * Destroy tears the list down in reverse. Statement and payment actions act on the customer Id,
 * while note and receipt actions act on the list's SelectedModel. Each selection change
 * re-evaluates command availability, and the print actions keep the busy indicator on only while
 * they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerTransaction;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using System.Windows;
using OMS.Core;
using OMS.Helpers.Report;
using OMS.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleCustomerCenterDialogViewModel : EditViewModel
    {
        /// <summary>
        /// Null until InitializeInternal creates the list, and set back to null by DestroyInternal.
        /// </summary>
        private CustomerTransactionListViewModel _customerTransactionList;
        private readonly CustomerStatementsPrintService _customerStatementsPrintService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly InvoicePrintService _invoicePrintService;
        private readonly SaleOrderService _saleOrderService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;
        /// <summary>
        /// Used only to show the error text returned by a failed date-range statement print.
        /// </summary>
        private readonly OMS.ViewModels.Core.Helpers.MessageDialog _messageDialog;

        public PointOfSaleCustomerCenterDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerStatementsPrintService customerStatementsPrintService,
            SaleOrderPrintService saleOrderPrintService,
            SaleOrderService saleOrderService,
            InvoicePrintService invoicePrintService,
            NavigationExplorer navigationExplorer, CustomerService customerService,
            OMS.ViewModels.Core.Helpers.MessageDialog messageDialog) : 
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _customerStatementsPrintService = customerStatementsPrintService;
            _saleOrderPrintService = saleOrderPrintService;
            _saleOrderService = saleOrderService;
            _invoicePrintService = invoicePrintService;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
        }

        /// <summary>
        /// Has no can-execute check, so without an Id it still runs and returns at once without
        /// showing the busy indicator.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintStatementReportCommand =>
            GetAsyncCommand(() => PrintStatementReportCommand, PrintStatementReport);
        
        /// <summary>
        /// Enabled only while Id has a value; the check is re-run whenever the list's selection
        /// changes.
        /// </summary>
        public SimpleAsyncDelegateCommand AddPaymentsCommand =>
            GetAsyncCommand(() => AddPaymentsCommand, AddPayments, CanAddPayments);

        public CustomerTransactionListViewModel CustomerTransactionList
        {
            get => _customerTransactionList;
            private set => _customerTransactionList = value;
        }

        /// <summary>
        /// EditNote does its own checks, so the command is always enabled and simply does nothing
        /// without a usable selection.
        /// </summary>
        public DelegateCommand EditNoteFromListCommand => GetCommand(() => EditNoteFromListCommand, async () => await EditNote());

        /// <summary>
        /// Both receipt commands go through PrintReceiptInternal and differ only in the
        /// gift-receipt flag.
        /// </summary>
        public DelegateCommand PrintReceiptCommand => GetCommand(() => PrintReceiptCommand, PrintReceipt);

        public DelegateCommand PrintGiftReceiptCommand => GetCommand(() => PrintGiftReceiptCommand, PrintGiftReceipt);

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            
            // May be null, in which case the statement and payment actions do nothing.
            Id = ViewParams.Get<long?>("Id");
            // Resolved here rather than injected, so the list exists only between initialization
            // and destruction.
            CustomerTransactionList = DependencyLocatorBase.DependencyContainer.Resolve<CustomerTransactionListViewModel>();
            CustomerTransactionList.CustomerId = Id;
            CustomerTransactionList.IsPos = true;
            // Passes the list's own current IncludeOpenSo value back, so only the in-review
            // invoice setting is forced to true.
            CustomerTransactionList.SetIncludeInReviewInvoiceAndOpenSaleOrders(true, CustomerTransactionList.IncludeOpenSo);
            // Subscribed before Initialize, so a selection made while the list loads also
            // refreshes command state.
            CustomerTransactionList.SelectedModelChanged.Add(CustomerTransactionListOnSelectedModelChanged);
            await _customerTransactionList.Initialize();
            
            return true;
        }

        protected override void DestroyInternal()
        {
            _customerTransactionList?.Destroy();
            // Removing the handler keeps the destroyed list from holding a reference back to this
            // dialog.
            CustomerTransactionList.SelectedModelChanged.Remove(CustomerTransactionListOnSelectedModelChanged);
            CustomerTransactionList = null;
            base.DestroyInternal();
        }

        /// <summary>
        /// Prints the customer's statement receipt on the payment receipt printer. When the list is
        /// filtered by a date range, the statement covers that period; otherwise it is dated today.
        /// The busy indicator stays on while the statement is built.
        /// </summary>
        private async Task PrintStatementReport()
        {
            if (!Id.HasValue)
            {
                return;
            }

            try
            {
                Wait();

                // Both ends of the range must be set; for example, a StartDate with a null EndDate
                // falls through to the today-dated receipt report.
                var dateRange = CustomerTransactionList?.DateRange;
                if (dateRange?.StartDate != null && dateRange.EndDate != null)
                {
                    var result = await _customerStatementsPrintService.PrintSingleStatementAsync(Id.Value, dateRange.StartDate.Value, dateRange.EndDate.Value);
                    // A null or valid result, or an invalid one with empty error text, shows no
                    // message.
                    if (result?.IsValid == false && !string.IsNullOrEmpty(result.Errors))
                    {
                        _messageDialog.Show(result.Errors, MessageType.Error);
                    }
                }
                else
                {
                    await _customerStatementsPrintService.PrintStatementReceiptReport(Id);
                }
            }
            finally
            {
                // In a finally block so the busy indicator is cleared even when printing throws.
                Wait(false);
            }
        }

        private bool CanAddPayments() => Id.HasValue;
        private async Task AddPayments()
        {
            if (!Id.HasValue)
            {
                return;
            }
            
            // If the lookup returns null, the "Id" entry is left as it was and the payments window
            // is still opened.
            var customer = await _customerService.LoadById(Id.Value, false, false);
            if (customer != null)
            {
                // Replaces the long? customer id stored under "Id" with a short customer DTO
                // carrying the id and name.
                ViewParams["Id"] = new CustomerShortDto()
                {
                    Id = customer.Id,
                    Name = customer.Name,
                };
            }
            
            _navigationExplorer.ShowInvoiceBulkPayments();
        }

        private async Task EditNote()
        {
            // With no selection, or when the selection is an estimate, no notes dialog opens.
            if (CustomerTransactionList?.SelectedModel is null || CustomerTransactionList.SelectedModel.BusinessObjectType == BusinessObjectType.Estimate)
            {
                return;
            }
            
            // Id was copied into the Id property during initialization, so overwriting this entry
            // does not change which customer the dialog shows.
            ViewParams["Id"] = CustomerTransactionList.SelectedModel.Id;
            ViewParams["OrderType"] = CustomerTransactionList.SelectedModel.BusinessObjectType;
            
            // Only an EditPosNotesDialogModel result updates the memo; any other result, including
            // a cancelled dialog, leaves it unchanged.
            if ((await new DialogControl<object>(typeof(PosNotesDialog)).ShowDialog<object>(null, "Order Note", null, true, true, null)) is EditPosNotesDialogModel result)
            {
                // Empty note text is stored as null rather than as an empty string.
                CustomerTransactionList.SelectedModel.Memo = string.IsNullOrEmpty(result.Note.Text) ? null : result.Note.Text;
            }
        }

        private void PrintReceipt() => PrintReceiptInternal(false);

        private void PrintGiftReceipt() => PrintReceiptInternal(true);

        /// <summary>
        /// Prints a receipt, or a gift receipt, for the selected transaction: an invoice prints the
        /// receipt of its sale order, any other transaction prints its own sale order receipt.
        /// </summary>
        private async void PrintReceiptInternal(bool isGiftReceipt)
        {
            // Nothing is printed unless a transaction is selected and has an id.
            var selected = CustomerTransactionList?.SelectedModel;
            if (selected?.Id == null)
            {
                return;
            }

            try
            {
                // Being async void, the command returns at the first await; the finally block
                // still clears the busy indicator if printing throws.
                Wait();

                if (selected.BusinessObjectType == BusinessObjectType.Invoice)
                {
                    // The invoice's own id is passed, and the service prints the receipt of its
                    // sale order.
                    await _invoicePrintService.PrintSaleOrderReceiptByInvoice(null, selected.Id.Value, isGiftReceipt);
                }
                else
                {
                    // The selected id is wrapped in a one-element list.
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { selected.Id.Value }, null, isGiftReceipt, 1, true);
                }
            }
            finally
            {
                Wait(false);
            }
        }

        private void CustomerTransactionListOnSelectedModelChanged(object sender, EventArgs e)
        {
            // Re-queries can-execute, so AddPaymentsCommand and the other commands update after
            // each selection change.
            RaiseCanExecuteChanged();
        }
    }
}
