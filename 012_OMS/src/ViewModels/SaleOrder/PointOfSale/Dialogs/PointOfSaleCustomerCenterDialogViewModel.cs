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
    /// <summary>
    /// Point-of-sale customer center for a single customer. It lists the customer's transactions
    /// and drives statement printing, receipt printing, bulk payments and order-note editing. "Id"
    /// holds the customer id, read from ViewParams at initialization.
    /// </summary>
    public class PointOfSaleCustomerCenterDialogViewModel : EditViewModel
    {
        private CustomerTransactionListViewModel _customerTransactionList;
        private readonly CustomerStatementsPrintService _customerStatementsPrintService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly InvoicePrintService _invoicePrintService;
        private readonly SaleOrderService _saleOrderService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;

        public PointOfSaleCustomerCenterDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerStatementsPrintService customerStatementsPrintService,
            SaleOrderPrintService saleOrderPrintService,
            SaleOrderService saleOrderService,
            InvoicePrintService invoicePrintService,
            NavigationExplorer navigationExplorer, CustomerService customerService) : 
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerStatementsPrintService = customerStatementsPrintService;
            _saleOrderPrintService = saleOrderPrintService;
            _saleOrderService = saleOrderService;
            _invoicePrintService = invoicePrintService;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
        }

        public SimpleAsyncDelegateCommand PrintStatementReportCommand =>
            GetAsyncCommand(() => PrintStatementReportCommand, PrintStatementReport);
        
        public SimpleAsyncDelegateCommand AddPaymentsCommand =>
            GetAsyncCommand(() => AddPaymentsCommand, AddPayments, CanAddPayments);

        public CustomerTransactionListViewModel CustomerTransactionList
        {
            get => _customerTransactionList;
            private set => _customerTransactionList = value;
        }

        public DelegateCommand EditNoteFromListCommand => GetCommand(() => EditNoteFromListCommand, async () => await EditNote());

        public DelegateCommand PrintReceiptCommand => GetCommand(() => PrintReceiptCommand, PrintReceipt);

        public DelegateCommand PrintGiftReceiptCommand => GetCommand(() => PrintGiftReceiptCommand, PrintGiftReceipt);

        /// <summary>
        /// The transaction list is resolved from the container rather than injected. Its customer
        /// id and flags must be set before Initialize so the first load already uses them.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            
            Id = ViewParams.Get<long?>("Id");
            CustomerTransactionList = DependencyLocatorBase.DependencyContainer.Resolve<CustomerTransactionListViewModel>();
            CustomerTransactionList.CustomerId = Id;
            CustomerTransactionList.IsPos = true;
            // The on-screen list shows in-review invoices, but the printed statement filter below
            // turns them off. The list and the printout can therefore differ.
            CustomerTransactionList.IncludeInReviewInvoices = true;
            // Selection changes re-evaluate command availability. This handler is detached again
            // in DestroyInternal.
            CustomerTransactionList.SelectedModelChanged.Add(CustomerTransactionListOnSelectedModelChanged);
            await _customerTransactionList.Initialize();
            
            return true;
        }

        /// <summary>
        /// The list is destroyed and unhooked before the reference is cleared, so no handler
        /// remains attached to a destroyed list.
        /// </summary>
        protected override void DestroyInternal()
        {
            _customerTransactionList?.Destroy();
            CustomerTransactionList.SelectedModelChanged.Remove(CustomerTransactionListOnSelectedModelChanged);
            CustomerTransactionList = null;
            base.DestroyInternal();
        }

        /// <summary>
        /// Prints a statement of saved, unpaid invoices and payments for this customer. The user
        /// first confirms in the print preview dialog; a cancel or null result stops here before
        /// any loading.
        /// </summary>
        private async Task PrintStatementReport()
        {
            if (!((await DialogManager.ShowPrintPreviewDialog())?.Result ?? false))
                return;

            AsyncHoldCounterOverlay();
            
            // This statement filter is independent of the list's filter. Only the list's date
            // filter is carried over, and only when one is set.
            var customerTransactionFilter = new CustomerTransactionFilter
            {
                CustomerId = Id,
                TransactionType = CustomerTransactionType.InvoiceOrPayment,
                IncludeRefundInPayments = false,
                IncludeInvoicesWithNoSubtotal = false,
                IncludeInvoicesWithSubtotal = true,
                IsDraft = ItemState.Save,
                IncludeInReviewInvoices = false,
                ExcludeFullyPaidInvoices = true
            };
            
            if (CustomerTransactionList.Filter.DateFilter.HasValue)
                customerTransactionFilter.Statement.DateFilter = CustomerTransactionList.Filter.DateFilter;
            
            var statementPages = (await _customerStatementsPrintService.GetStatementAsPagesCollection(customerTransactionFilter)).AsList();
            var settings = await _customerStatementsPrintService.LoadSettings();

            // The "unpaid invoice" period asks the user for the estimate templates. Both templates
            // start from the saved estimate template, and the returned choices feed the print
            // settings.
            if (CustomerTransactionList.Filter.DateListState == DateListPeriodType.UnpaidInvoice)
            {
                var model = new OutstandingInvoicesEstimateDialogModel()
                {
                    New = settings.estimateTemplate,
                    Accounting = settings.estimateTemplate,
                };
                var dialogResult = await DialogManager.ShowDialog<PosOutstandingInvoicesEstimateDialog>(model);
                
                var pdf = dialogResult.GetOutputResult<OutstandingInvoicesEstimateDialogModel>();
                settings = _customerStatementsPrintService.BuildSettingsForPrint(settings.defaultTemplate, pdf.New, pdf.Accounting);
            }
            else
            {
                // Other periods print with the default template only, and no estimate templates
                // are passed.
                settings = _customerStatementsPrintService.BuildSettingsForPrint(settings.defaultTemplate, null, null);
            }

            var pageCollection = new PaginatedDocumentPageCollection().WithReport(statementPages);
            await _customerStatementsPrintService.PrintCustomerStatement(pageCollection, null, settings);
        }

        /// <summary>
        /// Bulk payments need a customer. The same check is repeated inside AddPayments because the
        /// command can still run after the id changes.
        /// </summary>
        private bool CanAddPayments() => Id.HasValue;
        private async Task AddPayments()
        {
            if (!Id.HasValue)
            {
                return;
            }
            
            // When the customer cannot be loaded, ViewParams "Id" is left as it was and the bulk
            // payment screen still opens.
            var customer = await _customerService.LoadById(Id.Value, false, false);
            if (customer != null)
            {
                // The bulk payment screen reads ViewParams "Id" as a CustomerShortDto, not as a
                // long.
                ViewParams["Id"] = new CustomerShortDto()
                {
                    Id = customer.Id,
                    Name = customer.Name,
                };
            }
            
            _navigationExplorer.ShowInvoiceBulkPayments();
        }

        /// <summary>
        /// Estimates carry no editable order note here, so they are skipped, as is an empty
        /// selection.
        /// </summary>
        private async Task EditNote()
        {
            if (CustomerTransactionList?.SelectedModel is null || CustomerTransactionList.SelectedModel.BusinessObjectType == BusinessObjectType.Estimate)
            {
                return;
            }
            
            // The notes dialog reads the order id and type from the shared ViewParams, so these
            // must be set before it opens.
            ViewParams["Id"] = CustomerTransactionList.SelectedModel.Id;
            ViewParams["OrderType"] = CustomerTransactionList.SelectedModel.BusinessObjectType;
            
            if ((await new DialogControl<object>(typeof(PosNotesDialog)).ShowDialog<object>(null, "Order Note", null, true, true, null)) is EditPosNotesDialogModel result)
            {
                // An empty note is stored as null on the list row so the displayed memo clears.
                // Only the row is updated here.
                CustomerTransactionList.SelectedModel.Memo = string.IsNullOrEmpty(result.Note.Text) ? null : result.Note.Text;
            }
        }

        private void PrintReceipt() => PrintReceiptInternal(false);

        private void PrintGiftReceipt() => PrintReceiptInternal(true);

        /// <summary>
        /// Prints a receipt, or a gift receipt, for the selected transaction after the print
        /// preview is confirmed.
        /// </summary>
        private async void PrintReceiptInternal(bool isGiftReceipt)
        {
            if (!((await DialogManager.ShowPrintPreviewDialog())?.Result ?? false))
                return;

            AsyncHoldCounterOverlay();

            // Invoices and proformas always print without a company choice. Other orders may ask
            // which send-to company to print for.
            if (CustomerTransactionList.SelectedModel.BusinessObjectType != BusinessObjectType.Invoice && CustomerTransactionList.SelectedModel.BusinessObjectType != BusinessObjectType.Proforma)
            {
                var companies = await _saleOrderService.GetSendTosAsync(CustomerTransactionList.SelectedModel.Id, SaleOrderSendTosFilter.Of(OrderState.SaleOrder), true);

                if (companies?.Any() == true)
                {
                    var dialog = await DialogManager.ShowSelectableKipCompanyDialog(companies.ToList());
                    
                    if (dialog?.Result == true)
                    {
                        KipPrintableCompanyDialogResult printableCompany = dialog.GetOutputResult<KipPrintableCompanyDialogResult>();
                    
                        // Company argument rules: for a gift receipt it is always the chosen
                        // CompanyType. For a plain receipt with PrintBothCompanies true or unknown
                        // it is null, meaning no single company. Otherwise it is the chosen
                        // company.
                        await _saleOrderPrintService.GetSaleOrderReceipt(
                            CustomerTransactionList.SelectedModel.Id, 
                            isGiftReceipt,
                            !isGiftReceipt && (printableCompany?.PrintBothCompanies ?? true) ? null : printableCompany?.CompanyType);

                        return;
                    }
                    
                    // If the company dialog returns no result, printing stops. If it returns a
                    // result of false, execution falls through to the plain print below with no
                    // company.
                    if (dialog == null)
                        return;
                }
            }

            await _saleOrderPrintService.GetSaleOrderReceipt(CustomerTransactionList.SelectedModel.Id, isGiftReceipt, null);
        }

        private void CustomerTransactionListOnSelectedModelChanged(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
        }
    }
}
