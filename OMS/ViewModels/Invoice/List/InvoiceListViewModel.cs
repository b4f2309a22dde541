/*
 * Backs the invoice list screen. Rows are loaded and filtered through the base selectable list,
 * and a set of commands works on the ticked rows, or on the focused row when nothing is ticked.
 * Those commands approve, pay, merge, return, resync, re-date, print, export, upload, tag and mark
 * invoices. Most actions do not act in place: they write their inputs into the shared ViewParams
 * ("Id", "InputParameter", "InputModel") and then open the next screen or dialog through
 * NavigationExplorer or DialogControl. Init has to run first, because it loads the company
 * settings that many members read without a null check. Init also registers the messenger handlers
 * that refresh or trim the list after saves, deletes and payments. The list can be hosted by the
 * invoices screen (ParentModel) or by a linked-documents view (ParentOrderLinkedDocumentsModel);
 * quick views and counters are routed to whichever host is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Docking;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl.Http;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using NLog;
using OMS.Client.Data;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.UserTask;
using OMS.Helpers.Report;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Quoting.Models;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.DocumentTag;
using OMS.UserControls.Dialogs;
using OMS.UserControls.DocumentTags.Dialogs;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Managers.Invoice.Models;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls.Orders;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Invoice.ExcelUpload;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.Orders;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.Vendor.List;

namespace OMS.ViewModels.Invoice.List
{
  /// <summary>
  /// List view model whose rows are InvoiceListItemViewModel instances built from
  /// InvoiceListItemModel search results and filtered by InvoiceFilter. Every row gets this
  /// instance as its ParentViewModel in MapSearchResultToItems, and rows call back into
  /// SelectionChanged, which is how ticking one row can enable or disable the others.
  /// </summary>
  public class InvoiceListViewModel
        : SelectableListViewModel<InvoiceListItemModel, InvoiceFilter, InvoiceListItemViewModel>, IInvoiceListViewModel, ISelectableParentViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Same service instance that is handed to the base list in the constructor; searches, bulk
        /// approve, return and sale-order creation go through it.
        /// </summary>
        private readonly InvoiceService _service;
        private readonly ShipOrderService _shipOrderService;
        private readonly ShipOrderPrintService _shipOrderPrintService;
        private readonly InvoicePrintService _invoicePrintService;
        private readonly InvoiceReportService _invoiceReportService;
        /// <summary>
        /// Second InvoiceService argument, kept apart from _service; date changes, invoice loads
        /// for printing, profit-and-loss queries and Excel-upload invoice creation go through this
        /// one.
        /// </summary>
        private readonly InvoiceService _invoiceService;

        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly DialogHelper _dialogHelper;
        private readonly SecurityManager _securityManager;
        private readonly SaleOrderService _saleOrderService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly ModulesSettingsStorage _moduleSettingsStorage;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly DocumentTagWorkflowService _documentTagWorkflowService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly IExcelHelper _excelHelper;
        private readonly InvoiceMapper _invoiceMapper;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;

        /// <summary>
        /// Null until Init awaits the company settings provider. SupportTax, Approve,
        /// ShowSendEmailsDialog and the tax checks in the column picker dereference it directly, so
        /// none of them may run before Init has passed that await.
        /// </summary>
        private CompanySettingsDto _settings;

        /// <summary>
        /// Host invoices screen, reached through WeakReferenceEx; the getter yields null when
        /// nothing was assigned. Several methods (AcceptPayment, SelectAllAndPay, the sale order
        /// and item receipt quick views) dereference it without a check and so need a host screen.
        /// </summary>
        private WeakReferenceEx<InvoicesViewModel> _parentViewModel;
        public InvoicesViewModel ParentModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InvoicesViewModel>(value);
        }

        /// <summary>
        /// Set when the list is embedded in a linked-documents view. When it is present, quick
        /// views for sale orders, item receipts and customers go to that host instead of the panels
        /// of the invoices screen.
        /// </summary>
        private WeakReferenceEx<OrderLinkedDocumentsViewModel> _parentOrderLinkedDocumentsModel;
        public OrderLinkedDocumentsViewModel ParentOrderLinkedDocumentsModel
        {
            get => _parentOrderLinkedDocumentsModel?.Target;
            set => _parentOrderLinkedDocumentsModel = new WeakReferenceEx<OrderLinkedDocumentsViewModel>(value);
        }

        public override string NoItemsMessage => Resources.Dictionary.l_invoicesNotFound;

        /// <summary>
        /// Both panels are injected through the constructor and initialized in Init. The Show
        /// methods below open one panel and hide the others, so only one quick view is visible at a
        /// time.
        /// </summary>
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Runs with no invoice list, so the dialog is filled from the ticked rows or, failing
        /// that, from the focused row.
        /// </summary>
        public DelegateCommand SendEmailsCommand => GetCommand(() => SendEmailsCommand, () => ShowSendEmailsDialog());

        public InvoiceBulkSendEmailViewModel BulkSendEmailDialog { get; set; }

        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        public IPaymentPanelViewModel PaymentPanel { get; set; }

        public DelegateCommand MergeCommand => GetCommand(() => MergeCommand, Merge);

        /// <summary>
        /// Approve goes through the print/email dialog and is only enabled by CanBulkApprove.
        /// BulkApproveCommand below has no can-execute check and sends the ticked ids straight to
        /// the server.
        /// </summary>
        public SimpleAsyncDelegateCommand ApproveCommand =>
          GetAsyncCommand(() => ApproveCommand, Approve, CanBulkApprove);

        public SimpleAsyncDelegateCommand BulkApproveCommand =>
          GetAsyncCommand(() => BulkApproveCommand, BulkApprove);

        public SimpleAsyncDelegateCommand BulkCreateAdvanceBillingSaleOrdersCommand =>
          GetAsyncCommand(() => BulkCreateAdvanceBillingSaleOrdersCommand, BulkCreateAdvanceBillingSaleOrders);

        public DelegateCommand ReturnCommand => GetCommand(() => ReturnCommand, Return);

        /// <summary>
        /// Enabled only on the Open, All and Overdue tabs, and only when all ticked rows share one
        /// customer.
        /// </summary>
        public DelegateCommand AcceptPaymentCommand { get => GetCommand(() => AcceptPaymentCommand, AcceptPayment, CanAcceptPayment); }

        /// <summary>
        /// Pays every invoice and credit of the filtered customer, not only the loaded rows; see
        /// SelectAllAndPay.
        /// </summary>
        public SimpleAsyncDelegateCommand SelectAllAndPayCommand => GetAsyncCommand(() => SelectAllAndPayCommand, SelectAllAndPay, CanSelectAllAndPay);

        /// <summary>
        /// Enabled once at least one ticked row has a stored id.
        /// </summary>
        public DelegateCommand CreateSaleOrderCommand { get => GetCommand(() => CreateSaleOrderCommand, CreateSaleOrder, CanCreateSaleOrder); }

        public DelegateCommand CreateNewInvoiceCommand { get => GetCommand(() => CreateNewInvoiceCommand, CreateNewInvoice); }

        /// <summary>
        /// Enabled when at least one row is ticked; in NewNote mode the focused row is re-dated
        /// instead of the ticked ones.
        /// </summary>
        public SimpleAsyncDelegateCommand ChangeInvoiceDateCommand =>
          GetAsyncCommand(() => ChangeInvoiceDateCommand, ChangeInvoiceDate, CanChangeInvoiceDate);

        public DelegateCommand ShowInvoiceQuickViewCommand => GetCommand(() => ShowInvoiceQuickViewCommand, ShowInvoiceQuickView);
        public DelegateCommand ShowCustomerQuickViewCommand => GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        /// <summary>
        /// Pushes the ticked invoices to the external sync after a confirmation; see Resync.
        /// </summary>
        public DelegateCommand ResyncCommand
        {
            get => GetCommand(() => ResyncCommand, Resync);
        }

        /// <summary>
        /// Does nothing in NewNote mode. Otherwise it opens the sale order either in the
        /// linked-documents host or in the sale order panel of the invoices screen, and then hides
        /// the invoice, item receipt and customer panels so the sale order is the only quick view
        /// shown.
        /// </summary>
        public void ShowSaleOrderQuickViewQuickView(long saleOrderId)
        {
            if (ViewMode == ViewMode.NewNote)
            {
                return;
            }

            // Inside linked documents the host's quick view is used.
            if (ParentOrderLinkedDocumentsModel != null)
            {
                ParentOrderLinkedDocumentsModel.ShowQuickView(BusinessObjectType.SaleOrder, saleOrderId);
                return;
            }

            // Without a linked-documents host this line needs ParentModel, because it is
            // dereferenced with no null check.
            ParentModel.SaleOrderQuickViewDetailedPanel.Show(saleOrderId);
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Same routing as the sale order quick view but without the NewNote check. The item
        /// receipt panel belongs to this list, while the sale order and customer panels belong to
        /// the host screen.
        /// </summary>
        public void ShowItemReceiptQuickViewQuickView(long itemReceiptId)
        {
            if (ParentOrderLinkedDocumentsModel != null)
            {
                ParentOrderLinkedDocumentsModel.ShowQuickView(BusinessObjectType.ItemReceipt, itemReceiptId);
                return;
            }

            ItemReceiptQuickViewDetailedPanel.Show(itemReceiptId);
            ParentModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Creates a sale order from each selected invoice and opens it.
        /// </summary>
        private async void CreateSaleOrder()
        {
            // Ids are handled one after another. Each sale order is created and then opened before
            // the next request is sent, so with three ticked invoices the user sees up to three
            // opened orders in tick order.
            foreach (var invoiceId in SelectedIds)
            {
                // A null id means the server created no sale order for that invoice; nothing is
                // opened for it and the loop moves on to the next id.
                var saleOrderId = await _service.CreateSaleOrder(invoiceId);
                if (saleOrderId.HasValue)
                {
                    await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, saleOrderId.Value);
                }
            }
        }

        /// <summary>
        /// Rows without an id are already dropped by SelectedIds, so ticking only unsaved rows
        /// keeps the command disabled.
        /// </summary>
        private bool CanCreateSaleOrder() => SelectedIds.Count > 0;

        /// <summary>
        /// Ids of the ticked rows that are stored.
        /// </summary>
        private IList<long> SelectedIds => Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();

        /// <summary>
        /// Id of the focused row.
        /// </summary>
        private long? SelectedId => SelectedModel?.Id;

        /// <summary>
        /// Set once rows were changed in place (their dates), so the list knows it shows local values.
        /// </summary>
        public bool InitialLoading { get; set; }

        /// <summary>
        /// Unlike the other quick views, this one never routes to a linked-documents host. It
        /// always uses this list's own invoice panel, and it hides the host's panels only when a
        /// host screen exists.
        /// </summary>
        private void ShowInvoiceQuickView()
        {
            if (SelectedId == null)
            {
                return;
            }

            // SelectedId comes from the focused row, not from the ticked ones, so ticking rows
            // alone does not change what is shown.
            InvoiceQuickViewDetailedPanel.Show(SelectedId.Value);
            ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
            if (ParentModel != null)
            {
                ParentModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                ParentModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }

        /// <summary>
        /// When the list is embedded in linked documents and a row is focused, the host shows the
        /// customer and the method ends there.
        /// </summary>
        private void ShowCustomerQuickView()
        {
            if (SelectedModel != null && ParentOrderLinkedDocumentsModel != null)
            {
                ParentOrderLinkedDocumentsModel.ShowQuickView(BusinessObjectType.Customer, SelectedModel.CustomerId);
                return;
            }

            // With no focused row, or with no host invoices screen, there is nowhere to show the
            // customer, so nothing happens.
            if (SelectedModel == null || ParentModel == null)
            {
                return;
            }

            ParentModel.CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId);
            ParentModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Opens the invoice editor for a blank invoice by clearing both keys that other actions
        /// leave behind in the shared ViewParams.
        /// </summary>
        private void CreateNewInvoice()
        {
            ViewParams["Id"] = null;
            // A merge or payment leaves its invoice ids here, which the editor takes as a merge.
            ViewParams["InputParameter"] = null;
            _navigationExplorer.ShowInvoice();
        }

        /// <summary>
        /// Prepares the bulk payments screen. Payments go to the customer selected on the host
        /// screen; when that is empty, a short customer record is built from the first chosen row.
        /// CanAcceptPayment guarantees that all ticked rows share one customer, so that first row
        /// stands for all of them.
        /// </summary>
        private void AcceptPayment()
        {
            // Read without a null check on ParentModel, so this command needs a host screen.
            var customer = ParentModel.SelectedCustomer;

            var selectedItems = Items.Where(x => x.Selected).ToList();

            // No ticked rows: the focused row alone is paid, if one exists.
            if (selectedItems.Count == 0 && SelectedModel != null)
            {
                selectedItems.Add(SelectedModel);
            }

            // Example: rows 5 and 7 are ticked, both of customer 3, and the host has no customer
            // selected. Then "Id" becomes {Id 3, Name of row 5's customer} and "InputParameter"
            // becomes [5, 7].
            if (selectedItems.Count > 0)
            {
                if (customer == null)
                {
                    var firstItems = selectedItems.First();
                    customer = new CustomerShortDto
                    {
                        Id = firstItems.CustomerId,
                        Name = firstItems.CustomerName,
                    };
                }

                var ids = selectedItems.Select(x => x.Id.Value).ToList();

                ViewParams["InputParameter"] = ids;
            }

            // When there is no host customer and no row to take one from, "Id" keeps whatever
            // value it already had.
            if (customer != null)
            {
                ViewParams["Id"] = customer;
            }

            _navigationExplorer.ShowInvoiceBulkPayments();
        }

        /// <summary>
        /// Asks the server for every Invoice and Credit document of the host's selected customer.
        /// Skip 0 and Take int.MaxValue avoid paging, so the payment screen receives all matching
        /// ids, not just the rows loaded in the grid.
        /// </summary>
        private async Task SelectAllAndPay()
        {
            var customer = ParentModel.SelectedCustomer;

            // CanSelectAllAndPay checks Filter.CustomerId, but this line reads the host's
            // SelectedCustomer; both must refer to a customer for the search to be scoped.
            var items = await _service.Search(new InvoiceFilter
            {
                IsAll = true,
                CustomerId = customer.Id,
                Types = new List<InvoiceType>
        {
          InvoiceType.Invoice,
          InvoiceType.Credit,
        },
                Skip = 0,
                Take = int.MaxValue,
            });

            // Only ids go to the payment screen; the customer record itself is passed under "Id".
            var ids = items.Select(x => x.Id.Value).ToList();

            ViewParams["InputParameter"] = ids;
            ViewParams["Id"] = customer;
            _navigationExplorer.ShowInvoiceBulkPayments();
        }

        /// <summary>
        /// Approves the ticked stored invoices in a single server call, with no print/email dialog,
        /// then reloads the list and reports success.
        /// </summary>
        private async Task BulkApprove()
        {
            var items = await _service.BulkApprove(new BulkApproveInvoicesModel
            {
                Ids = SelectedIds
            });

            // The list is loaded again so the approved rows show their new state.
            await RefreshData();

            _messageDialog.Show(Resources.Dictionary.m_approveBulkSuccess);
        }

        /// <summary>
        /// Sends the ticked stored ids to the server in one call to create advance-billing sale
        /// orders, reloads the list so the rows show the result, and then reports success.
        /// </summary>
        private async Task BulkCreateAdvanceBillingSaleOrders()
        {
            var items = await _service.BulkCreateAdvanceBillingSaleOrder(new BulkCreateSaleOrdersFromInvoicesModel
            {
                Ids = SelectedIds
            });

            // As in BulkApprove, the list is loaded again after the operation.
            await RefreshData();

            _messageDialog.Show(Resources.Dictionary.m_createAdvanceBillingSalOrdersBulkSuccess);
        }

        /// <summary>
        /// Decides whether AcceptPayment may run, and is also used by SelectionChanged to decide
        /// whether rows of other customers get disabled.
        /// </summary>
        private bool CanAcceptPayment()
        {
            // With no host screen, every ?. comparison yields a non-equal null, so the method
            // returns false.
            if (ParentModel?.SelectedTab != InvoiceTabType.Open && ParentModel?.SelectedTab != InvoiceTabType.All && ParentModel?.SelectedTab != InvoiceTabType.Overdue)
            {
                return false;
            }

            var selectedItems = Items.Where(x => x.Selected).ToList();

            if (selectedItems.Count == 0 && SelectedModel == null)
            {
                return false;
            }

            // Example: ticked rows of customers 3, 3 and 4 return false, while 3 and 3 return
            // true. With nothing ticked but a focused row, the method returns true.
            if (selectedItems.Count > 0)
            {
                var customerId = selectedItems.First().CustomerId;

                return selectedItems.All(x => x.CustomerId == customerId);
            }

            return true;
        }

        /// <summary>
        /// Same tab rule as CanAcceptPayment, plus a customer in the filter; without one, paying
        /// "all" would have no customer to scope it.
        /// </summary>
        private bool CanSelectAllAndPay()
        {
            if (ParentModel?.SelectedTab != InvoiceTabType.Open && ParentModel?.SelectedTab != InvoiceTabType.All && ParentModel?.SelectedTab != InvoiceTabType.Overdue)
            {
                return false;
            }

            return Filter.CustomerId.HasValue;
        }

        /// <summary>
        /// Enabled when the list has rows and there is either a focused row or at least one ticked
        /// row. This mirrors the focused-row fallback in Approve.
        /// </summary>
        private bool CanBulkApprove()
        {
            if (Items == null || Items.Count == 0)
            {
                return false;
            }

            return SelectedModel == null ? Items.Any(x => x.Selected) : true;
        }

        /// <summary>
        /// Approves chosen invoices and then optionally prints and emails them. First the set of
        /// rows is fixed, then a dialog lets the user pick from packing slips, invoices and email,
        /// and only after the user confirms are the server approval and the follow-up actions run
        /// inside a busy indicator.
        /// </summary>
        private async Task Approve()
        {
            // When this company setting is on, rows that are not CanBeApproved are left out of
            // both approval and email.
            var skipZeroRateInvoices = _settings.DontAllowToBulkApproveSendEmailForInvoicesThatHasNoPrice;

            var selectedItems = skipZeroRateInvoices ? Items.Where(x => x.Selected && x.CanBeApproved).ToList() : Items.Where(x => x.Selected).ToList();

            // The focused row is only a fallback for an empty tick set, and it is subject to the
            // same CanBeApproved rule.
            if (selectedItems.Count == 0 && SelectedModel != null)
            {
                if (!skipZeroRateInvoices || SelectedModel.CanBeApproved)
                {
                    selectedItems.Add(SelectedModel);
                }
            }

            var ids = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // The count is prefixed to the resource text. Fewer than two ids (zero or one) uses
            // the singular text; three ids give "3" followed by the plural text.
            var message = ids.Count < 2
                ? ids.Count + Resources.Dictionary.m_BulkApproveAndPrintSingleInvoice
                : ids.Count + Resources.Dictionary.m_BulkApproveAndPrintMultipleInvoices;

            // The dialog input is placed in the shared ViewParams under "InputModel" before the
            // dialog is created.
            ViewParams["InputModel"] = new BulkApproveAndPrintDialogModel
            {
                Message = message,
                PrintTypes = new List<OrderPrintDialogTypes>
                {
                    OrderPrintDialogTypes.PackingSlip,
                    OrderPrintDialogTypes.Invoice,
                    OrderPrintDialogTypes.SendEmail
                }
            };

            // A confirmed dialog yields the list of chosen print types; any other result, such as
            // a cancel, skips the whole approval below.
            var result = await new DialogControl<object>(typeof(OMS.UserControls.Orders.BulkApproveAndPrintDialog)).ShowDialog();

            // The dialog is still shown when no row qualified, but nothing is approved or printed
            // in that case.
            if (ids.Count == 0)
            {
                return;
            }

            // Everything from here runs between Wait(true) and the finally block, so the busy
            // indicator is cleared and the list is reloaded even when approval or printing throws.
            if (result is List<OrderPrintDialogTypes> printTypes)
            {
                try
                {
                    Wait(true);

                    // Approval happens before the invoices are loaded again, so the loaded
                    // invoices and the printed documents reflect the approved state.
                    await _service.BulkApprove(new BulkApproveInvoicesModel { Ids = ids });

                    // The approved invoices are loaded again in full because the email path needs
                    // their Customer, Number and HasZeroRateItems values.
                    var invoices = await _service.Load(ids);

                    // Both print calls pass a null window and pick their invoices from the ticked
                    // rows of the list themselves, not from ids.
                    if (printTypes.Contains(OrderPrintDialogTypes.PackingSlip))
                    {
                        PrintPackingSlips(null);
                    }

                    if (printTypes.Contains(OrderPrintDialogTypes.Invoice))
                    {
                        PrintInvoices(null);
                    }

                    // Emails go only to the loaded invoices; with the setting on, invoices with
                    // zero-rate items are removed first, and the dialog is skipped when none
                    // remain.
                    if (printTypes.Contains(OrderPrintDialogTypes.SendEmail))
                    {
                        var emailInvoices = (skipZeroRateInvoices
                            ? invoices.Where(x => !x.HasZeroRateItems)
                            : invoices)
                           .ToList();

                        if (emailInvoices.Count > 0)
                        {
                            ShowSendEmailsDialog(emailInvoices);
                        }
                    }
                }
                finally
                {
                    // The reload is started without awaiting it, so the method ends while the new
                    // rows are still loading.
                    Wait(false);
                    RefreshData().Forget();
                }
            }
        }

        /// <summary>
        /// Returns the focused invoice (or the first ticked one): the server creates the customer
        /// credit of the return, which then opens; a refused return shows its reason.
        /// </summary>
        private async void Return()
        {
            // The focused row wins over the ticks. When neither exists, FirstOrDefault on an empty
            // list gives 0, and that stops the method.
            var invoiceId = SelectedId ?? SelectedIds.FirstOrDefault();
            if (invoiceId == 0)
            {
                return;
            }

            // The server either returns an error reason, which is shown as an error, or the id of
            // the customer credit it created for the return.
            var data = await _service.InitReturn(invoiceId);

            if (data.HasError)
            {
                _messageDialog.Show(data.ErrorReason, MessageType.Error);
                return;
            }

            // The new credit's id goes into ViewParams before the customer credit is opened.
            ViewParams["Id"] = data.CreditId;

            _navigationExplorer.ShowCustomerCredit();
        }

        /// <summary>
        /// Merges two or more ticked invoices that share a customer, warehouse and allocation
        /// warehouse by opening the invoice dialog with their ids. If their addresses or tax
        /// differ, the user must first agree to drop those values.
        /// </summary>
        private void Merge()
        {
            // Rows where IsCheck is set are never merged and do not count toward the minimum of
            // two.
            var selectedItems = Items.Where(x => x.Selected && x.IsCheck == false).ToList();
            if (selectedItems.Count < 2)
            {
                _messageDialog.Show(Resources.Dictionary.m_selectInvoicesForMerge);
                return;
            }

            var firstSelectedItem = selectedItems.First();

            // Everything is compared against the first ticked row, so any single mismatch on
            // customer, warehouse or allocation warehouse refuses the merge with an error.
            if (selectedItems.Any(x => x.CustomerId != firstSelectedItem.CustomerId || x.WarehouseId != firstSelectedItem.WarehouseId || x.AllocationWarehouseId != firstSelectedItem.AllocationWarehouseId))
            {
                _messageDialog.Show(Resources.Dictionary.m_errorMergeInvoices, MessageType.Error);
                return;
            }

            // Collects the soft differences. Example: if the shipping addresses and tax items
            // differ, the question reads "Shipping Address, Tax are different." followed by the
            // prompt.
            var diffData = new List<string>();

            if (selectedItems.Any(x => !StringExtension.CompareAddresses(x.ShippingAddress, firstSelectedItem.ShippingAddress))) diffData.Add("Shipping Address");

            if (selectedItems.Any(x => !StringExtension.CompareAddresses(x.BillingAddress, firstSelectedItem.BillingAddress))) diffData.Add("Billing Address");

            if (selectedItems.Any(x => x.SaleOrderTaxItemId != firstSelectedItem.SaleOrderTaxItemId)) diffData.Add("Tax");

            // Answering No keeps the list untouched; answering Yes, or having no differences, goes
            // on to the dialog.
            if (diffData.Count > 0)
            {
                var messageText = string.Join(", ", diffData) + " are different. \r\nDo you want to remove different data? ";

                if (_messageDialog.Show(messageText, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // "Id" is cleared and the ids go under "InputParameter", so the invoice dialog
            // receives the merge set instead of a single invoice.
            var ids = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = ids;

            _navigationExplorer.ShowInvoiceDialog();
        }

        /// <summary>
        /// Sends the ticked invoices to the external sync after the user confirms. An empty tick
        /// set stops with an error. Every ticked row must have a CustomerQuickbooksId and either an
        /// InvoiceQuickbooksId or a CreditMemoQuickbooksId.
        /// </summary>
        private async void Resync()
        {
            var res = _messageDialog.Show(Resources.Dictionary.m_areYouSureSync, MessageType.Question, MessageBoxButton.YesNo);

            if (res == MessageBoxResult.Yes)
            {
                var invoices = Items.Where(x => x.Selected).Select(x => x.Model).ToList();
                if (invoices.Count == 0)
                {
                    _messageDialog.Show(Resources.Dictionary.m_atleastOneInvoiceMustBeSelected, MessageType.Error);
                    return;
                }

                // Only the first row that fails the rule is named in the error, using its customer
                // name and invoice number; no invoice is sent in that case.
                var notValid = invoices.FirstOrDefault(x => x.CustomerQuickbooksId == null || (x.InvoiceQuickbooksId == null && x.CreditMemoQuickbooksId == null));

                if (notValid != null)
                {
                    var text = string.Format(Resources.Dictionary.m_notSeletedAllLinkedWithQBO, notValid.CustomerName, notValid.InvoiceNumber);
                    _messageDialog.Show(text, MessageType.Error);
                    return;
                }

                // Invoices are synced one by one in order; the sync sends the invoice together with
                // its credit memo. A failure stops the rest, and no success message is shown.
                foreach (var invoice in invoices.Where(x => x.Id.HasValue))
                {
                    await _syncEntityManager.TransactionSync(new List<long> { invoice.Id.Value }, BusinessObjectType.Invoice);
                }

                _messageDialog.Show(Resources.Dictionary.m_invoiceSyncSuccessfull);
            }
        }

        /// <summary>
        /// Any ticked row enables the command; whether the rows are new is checked only later,
        /// inside ChangeInvoiceDate.
        /// </summary>
        private bool CanChangeInvoiceDate()
        {
            return Items?.Any(x => x.Selected) == true;
        }

        /// <summary>
        /// Changes the invoice date of the chosen invoices on the server and, when the server
        /// accepts it, copies the new date into the local rows so the grid shows it without a
        /// reload.
        /// </summary>
        private async Task ChangeInvoiceDate()
        {
            var selectedInvoicesIds = new List<long>();
            var selectedInvoices = new List<InvoiceListItemViewModel>();

            InvoiceListItemViewModel selectedInvoiceModel = null;

            // In NewNote mode only the focused row is re-dated, and it must have an id.
            if (ViewMode == ViewMode.NewNote)
            {
                selectedInvoiceModel = SelectedModel;
                if (selectedInvoiceModel?.Id == null)
                {
                    return;
                }
            }
            else
            {
                // This first assignment is replaced further down; only the validation between the
                // two uses the list as it stands.
                selectedInvoices = Items.Where(x => x.Selected).ToList();

                if (Items.Count == 0)
                {
                    _messageDialog.Show(Resources.Dictionary.m_atleastOneInvoiceMustBeSelected);
                    return;
                }

                if (CanChangeInvoiceDate() != true)
                {
                    _messageDialog.Show(Resources.Dictionary.m_invoiceChangeDateValidItems);
                    return;
                }

                // Rows flagged IsNew are left out of both the request and the later local date
                // update.
                selectedInvoices = Items.Where(x => x.Selected && x.IsNew != true).ToList();

                selectedInvoicesIds = selectedInvoices.Select(x => x.Model.Id.Value).ToList();
            }

            // The date dialog returns the new date and whether the ship orders follow it; a null
            // result means it was closed without a date, so nothing is changed.
            var result = await new DialogControl<object>(typeof(OMS.UserControls.Invoice.Dialogs.BulkInvoiceDateChangeDialog))
                .ShowDialog<object>() as BulkChangeInvoiceDateModel;

            if (result?.Date == null)
            {
                return;
            }

            // Wait(false) comes after the server call, not in a finally block.
            Wait(true);

            // NewNote sends the single focused id; the list mode sends the filtered ticked ids.
            // Both go inside the dialog's result model, together with the date and the other
            // dialog choices.
            result.Ids = ViewMode == ViewMode.NewNote ? new List<long>() { selectedInvoiceModel.Id.Value } : selectedInvoicesIds;

            var changed = await _invoiceService.BulkChangeInvoiceDate(result);

            Wait(false);

            // A false result shows the validation message and leaves every local date unchanged.
            if (!changed)
            {
                _messageDialog.Show(Resources.Dictionary.m_invoiceChangeDateValidItems);
                return;
            }

            // Only the non-new ticked rows are updated here; in NewNote mode this list is empty
            // and the focused row is updated below.
            foreach (var successfulInvoice in selectedInvoices)
            {
                successfulInvoice.InvoiceDate = result.Date.Value;
            }

            // InitialLoading is set once the local rows have their new dates. In NewNote mode the
            // selected invoice is updated as well.
            InitialLoading = true;

            if (ViewMode == ViewMode.NewNote)
            {
                selectedInvoiceModel.InvoiceDate = result.Date.Value;
            }

            _messageDialog.Show(Resources.Dictionary.m_invoiceDateChangingSuccessfull);
        }

        /// <summary>
        /// Only stores its dependencies and panels; nothing is loaded here. Settings, messenger
        /// handlers, panels, columns and rows are all set up later in Init.
        /// </summary>
        public InvoiceListViewModel(ViewParams viewParams,
            InvoiceService service,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            NavigationManager navigationManager,
            ShipOrderService shipOrderService,
            ShipOrderPrintService shipOrderPrintService,
            InvoicePrintService invoicePrintService,
            InvoiceReportService invoiceReportService,
            InvoiceService invoiceService,
            InvoiceBulkSendEmailViewModel bulkSendEmailDialog,
            PrinterSettingManager printerSettingManager,
            ShipOrderPrintManager shipOrderPrintManager,
            DialogHelper dialogHelper,
            SecurityManager securityManager,
            SaleOrderService saleOrderService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CompanySettingsProvider companySettingsProvider,
            SyncEntityManager syncEntityManager,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewDetailedPanelViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            IExcelHelper excelHelper,
            InvoicesUploadPanelViewModel invoicesUploadPanelViewModel,
            InvoiceMapper invoiceMapper,
            OrderBulkActionStatusService orderBulkActionStatusService,
            ModulesSettingsStorage moduleSettingsStorage,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            DocumentTagWorkflowService documentTagWorkflowService,
            AttentionNeededReasonService attentionNeededReasonService,
            WebPortalNavigationHelper webPortalNavigationHelper)
            : base(viewParams, service, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _service = service;
            ColumnSelector = columnSelector;
            _shipOrderService = shipOrderService;
            _shipOrderPrintService = shipOrderPrintService;
            _invoicePrintService = invoicePrintService;
            _invoiceReportService = invoiceReportService;
            _invoiceService = invoiceService;
            BulkSendEmailDialog = bulkSendEmailDialog;
            _printerSettingManager = printerSettingManager;
            _shipOrderPrintManager = shipOrderPrintManager;
            _dialogHelper = dialogHelper;
            _securityManager = securityManager;
            _saleOrderService = saleOrderService;
            _companySettingsProvider = companySettingsProvider;
            _syncEntityManager = syncEntityManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _moduleSettingsStorage = moduleSettingsStorage;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _invoiceMapper = invoiceMapper;
            _excelHelper = excelHelper;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _documentTagWorkflowService = documentTagWorkflowService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            InvoicesUploadPanelViewModel = invoicesUploadPanelViewModel;

            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            ItemReceiptQuickViewDetailedPanel = itemReceiptQuickViewDetailedPanelViewModel;
        }

        /// <summary>
        /// Busy flags and totals for the cost-of-goods and net profit figures. They are filled by
        /// the two profit-and-loss loaders near the end of the class.
        /// </summary>
        private bool _isLoadingItemsProfitAndLoss;
        public bool IsLoadingItemsProfitAndLoss => _isLoadingItemsProfitAndLoss;

        private bool _isIsLoadingProfitAndLossTotal;
        public bool IsLoadingProfitAndLossTotal => _isIsLoadingProfitAndLossTotal;

        /// <summary>
        /// Reset to zero at the start of each total load, so the totals read 0 while a request is
        /// in flight.
        /// </summary>
        private decimal _totalCOGS;
        public decimal TotalCOGS => _totalCOGS;

        private decimal _totalNetValue;
        public decimal TotalNetValue => _totalNetValue;

        private decimal _totalNetPercent;
        public decimal TotalNetPercent => _totalNetPercent;

        public long? LinkedSaleOrderId { get; set; }

        /// <summary>
        /// Set when a total load is requested while another one is running; the running load then
        /// repeats once with the current filter.
        /// </summary>
        protected bool NeedUpdateProfitAndLossTotal { get; private set; }

        private bool _showCOGAndNet;
        public bool ShowCOGAndNet => _showCOGAndNet;

        private InvoiceTabType _selectedTab;
        /// <summary>
        /// Tab of this list as seen by the column visibility checks, ShowAging and the
        /// profit-and-loss loaders; some checks read ParentModel.SelectedTab instead.
        /// </summary>
        public InvoiceTabType SelectedTab { get => _selectedTab; set => _selectedTab = value; }

        /// <summary>
        /// Reads _settings directly, so it is only valid after Init.
        /// </summary>
        public bool SupportTax => _settings.SupportTax;

        /// <summary>
        /// Counters belong to the host screen; without a host this does nothing and completes at
        /// once.
        /// </summary>
        protected override Task RefreshCounters()
        {
            ParentModel?.RefreshCounters();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Outside NewNote mode this is the only filter change that LoadInternal makes before
        /// searching.
        /// </summary>
        protected override void ApplyLinkedInfoFilterParams()
        {
            Filter.LinkedSaleOrderId = LinkedSaleOrderId;
        }

        /// <summary>
        /// After the base reads its parameters, ViewMode and the linked sale order id are taken
        /// from ViewParams, but only when present, so absent keys leave the current values.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<ViewMode>("ViewMode"))
            {
                ViewMode = ViewParams.Get<ViewMode>("ViewMode");
            }

            if (ViewParams.HasValue<long?>("LinkedOrderId"))
            {
                LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
            }
        }

        /// <summary>
        /// Builds the column list. Each entry has a name, a default shown flag and, where set, a
        /// visibility check that is evaluated later. The list is then handed to the shared column
        /// selector under the "Invoices" key, and tax columns are forced hidden afterwards when the
        /// company has no tax support.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            // The enabled modules are fetched once; the advance-billing visibility checks capture
            // this list, so modules enabled later are not seen until the picker is built again.
            var modules = await _moduleSettingsStorage.GetEnabledModules();

            // The "Create Date" entry is shown by default on every tab except Consignments, and it
            // is visible under the same condition.
            var types = new List<ColumnSelectorItemViewModel>
            {
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer Name", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", true, null, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Store?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Invoice #", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Create Date", SelectedTab != InvoiceTabType.Consignments, () => SelectedTab != InvoiceTabType.Consignments),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer PO #", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Sales Order #", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Receipt #", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Invoice Date", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Requested Ship Date", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Date Shipped", true, () => SelectedTab != InvoiceTabType.Draft),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipping Address", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Billing Address", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tax", true, () => _settings.SupportTax),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Due Date", true, () => ParentModel?.SelectedTab == InvoiceTabType.Open),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Terms", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Invoice Status", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Status", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Original Amount", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tax Amount", true, () => _settings.SupportTax),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Payment", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance", true, null),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Sale Order Amount", true, () => modules.Contains(ModuleType.AdvanceBilling)),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Balance to ship", true, () => modules.Contains(ModuleType.AdvanceBilling)),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipped & Invoiced", true, () => modules.Contains(ModuleType.AdvanceBilling)),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Aging", true, ShowAging),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", true, ShowBrandColumn),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category", true, ShowCategoryColumn),
            };

            // The third argument is false in NewNote mode.
            var result = await ColumnSelector.Init(types, "Invoices", ViewMode != ViewMode.NewNote);

            // Keys are matched case-insensitively on "tax", so for example both "Tax" and "Tax
            // Amount" are caught.
            var taxcolumns = ColumnSelector.Columns.Where(x => x.ColumnKey.Contains("tax", StringComparison.InvariantCultureIgnoreCase)).ToList();

            if (!SupportTax)
            {
                taxcolumns.ForEach(x => x.Show = false);
            }

            return result;
        }

        /// <summary>
        /// Any payment message reloads the list; the payload id is not used.
        /// </summary>
        private void PaymentUpdated(long? obj)
        {
            RefreshData().Forget();
        }

        /// <summary>
        /// Drops the deleted invoice from the loaded rows without a server call; an id that is not
        /// loaded is ignored.
        /// </summary>
        private void InvoiceDeleted(long id)
        {
            var invoice = Items.FirstOrDefault(x => x.Id == id);

            if (invoice != null)
            {
                Items.Remove(invoice);
            }
        }

        /// <summary>
        /// Called for every saved invoice; it runs a fresh search instead of inserting the model,
        /// so the row appears only if the current filter matches it.
        /// </summary>
        protected void AddedNewModel(InvoiceModel value)
        {
            Search().Forget();
        }

        /// <summary>
        /// The list's initialization, as the sale order list starts its own.
        /// </summary>
        protected override Task<bool> InitializeInternal() => Init();

        /// <summary>
        /// Order matters: settings, base initialization, events, messenger handlers, the two
        /// panels, the column picker and finally the first load. In NewNote mode that first load is
        /// skipped and rows are loaded only when LoadInternal is called with a filter.
        /// </summary>
        async private Task<bool> Init()
        {
            CanLoad = true;

            // The filter is reset here, before the first await, and not after the base
            // initialization, so the filter that the invoices screen sets on this list right after
            // creating it is kept (the company settings normally come from the cache).
            Filter = new InvoiceFilter();

            // Company settings must be loaded before the column picker runs, because its tax
            // visibility checks read _settings. Approve, SupportTax and the email dialog also read
            // _settings and assume Init has run. The base initialization runs the column picker.
            _settings = await _companySettingsProvider.Get();

            await base.InitializeInternal();

            // Registration follows the base initialization; a message sent earlier is not received
            // by this list.
            AttachEvents();

            // Each handler is registered with this list as its recipient.
            Messenger.Register<InvoiceModel>(EventMessageTypes.InvoiceSaved, AddedNewModel, this);
            Messenger.Register<long>(EventMessageTypes.InvoiceDeleted, InvoiceDeleted, this);
            Messenger.Register<long?>(EventMessageTypes.Payment, PaymentUpdated, this);

            // The panels are initialized once here, after the settings are loaded, and before any
            // quick view command can show them.
            await InvoiceQuickViewDetailedPanel.Initialize();
            await ItemReceiptQuickViewDetailedPanel.Initialize();
            await InitColumnPicker();
            if (ViewMode != ViewMode.NewNote)
            {
                await LoadInternal();
            }
            return true;
        }

        /// <summary>
        /// Opens the editor for exactly one ticked invoice; zero ticked rows gives a warning, and
        /// more than one gives a plain message.
        /// </summary>
        protected override void ShowEditDialog()
        {
            var selectedItems = Items.Where(x => x.Selected).ToList();
            if (selectedItems.Count == 0)
            {
                _messageDialog.Show(Resources.Dictionary.m_invoiceMustBeSelected, MessageType.Warning);
                return;
            }

            if (selectedItems.Count > 1)
            {
                _messageDialog.Show(Resources.Dictionary.m_selectOnlyOneInvoice);
                return;
            }

            // Only the ticked row counts here; the focused row is not used as a fallback.
            ViewParams["Id"] = selectedItems.FirstOrDefault().Id;

            _navigationExplorer.ShowInvoice();
        }

        /// <summary>
        /// Opens the bulk email dialog. With no argument, recipients come from the list (ticked
        /// rows, then the focused row). With an argument, they come from loaded invoice models, as
        /// Approve passes them. Each entry carries the owner customer and the invoice number.
        /// </summary>
        protected void ShowSendEmailsDialog(IEnumerable<InvoiceModel> items = null)
        {
            List<BulkSendEmailOrderModel> orders = new();

            if (items == null)
            {
                var skipZeroRateInvoices = _settings.DontAllowToBulkApproveSendEmailForInvoicesThatHasNoPrice;

                // A ticked row qualifies when it has an id and is not a check; with the zero-rate
                // setting on, it must also be CanBeApproved.
                Func<InvoiceListItemViewModel, bool> predicate = skipZeroRateInvoices
                    ? x => x.Selected && x.CanBeApproved && x.Id.HasValue ? !x.Model.IsCheck : false
                    : x => x.Selected && x.Id.HasValue ? !x.Model.IsCheck : false;

                orders = Items.Where(predicate).Select(x => new BulkSendEmailOrderModel
                {
                    OwnerId = x.CustomerId,
                    OwnerName = x.CustomerName,
                    OrderId = x.Id.Value,
                    OrderNumber = x.InvoiceNumber,
                })
                .ToList();

                // The focused-row fallback is used only when no ticked row qualified, and it
                // follows the same CanBeApproved rule.
                if (!orders.Any())
                {
                    if (SelectedModel != null)
                    {
                        if (!skipZeroRateInvoices || SelectedModel.CanBeApproved)
                        {
                            orders.Add(new BulkSendEmailOrderModel
                            {
                                OwnerId = SelectedModel.CustomerId,
                                OwnerName = SelectedModel.CustomerName,
                                OrderId = SelectedModel.Id.Value,
                                OrderNumber = SelectedModel.InvoiceNumber,
                            });
                        }
                    }
                }

                if (!orders.Any())
                {
                    _messageDialog.Show(Resources.Dictionary.m_atleastOneInvoiceMustBeSelected, MessageType.Warning);
                    return;
                }
            }
            else
            {
                // Loaded models supply the customer from Customer.Id and Customer.Name and the
                // number from Number, instead of the list-row fields.
                orders = items.Select(x => new BulkSendEmailOrderModel
                {
                    OwnerId = x.Customer.Id.Value,
                    OwnerName = x.Customer.Name,
                    OrderId = x.Id.Value,
                    OrderNumber = x.Number,
                })
                .ToList();
            }

            // Every recipient is sent as an invoice with a PDF report attached.
            BulkSendEmailDialog.Show(new BulkSendEmailModel
            {
                Orders = orders,
                ObjectType = BusinessObjectType.Invoice,
                EmailTemplateActionType = EmailTemplateActionType.AttachPdfReport
            });
        }

        /// <summary>
        /// Opens the focused row as a Check or as an Invoice, depending on the row's IsCheck flag;
        /// nothing happens when no row is focused.
        /// </summary>
        protected void OpenSelectedItem()
        {
            if (SelectedModel == null)
            {
                return;
            }

            if (SelectedModel.IsCheck)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Check, SelectedModel.Id);
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, SelectedModel.Id);
        }

        /// <summary>
        /// Entry point for loading with an outside filter. In NewNote mode the host's filter values
        /// are copied field by field into this list's own Filter object; otherwise only the linked
        /// sale order id is applied. The search then runs with forceLoader.
        /// </summary>
        protected async Task LoadInternal(InvoiceFilter filter, bool forceLoader = false, bool selectNext = false, bool messageToActive = false)
        {
            // The values are copied instead of replacing the object, so the list keeps its own
            // Filter instance and any fields that are not listed here.
            if (ViewMode == ViewMode.NewNote)
            {
                Filter.CustomerId = filter.CustomerId;
                Filter.WarehouseId = filter.WarehouseId;
                Filter.CustomerPhone = filter.CustomerPhone;
                Filter.CustomerPoNumber = filter.CustomerPoNumber;
                Filter.InvoiceNumber = filter.InvoiceNumber;
                Filter.ItemId = filter.ItemId;
                Filter.SaleOrderNumber = filter.SaleOrderNumber;
                Filter.Location = filter.Location;
                Filter.SalesOrderDateFrom = filter.SalesOrderDateFrom;
                Filter.SalesOrderDateTo = filter.SalesOrderDateTo;
                Filter.InvoiceDateFrom = filter.InvoiceDateFrom;
                Filter.InvoiceDateTo = filter.InvoiceDateTo;
                Filter.InvoiceCreateDateFrom = filter.InvoiceCreateDateFrom;
                Filter.InvoiceCreateDateTo = filter.InvoiceCreateDateTo;
                Filter.BrandIds = filter.BrandIds;
                Filter.CategoryIds = filter.CategoryIds;
                Filter.PaymentTermIds = filter.PaymentTermIds;
                Filter.AltSalesRepIds = filter.AltSalesRepIds;
                Filter.Types = filter.Types;
                Filter.ShowEmailed = filter.ShowEmailed;
                Filter.ShowNotEmailed = filter.ShowNotEmailed;
                Filter.AgeFrom = filter.AgeFrom;
                Filter.AgeTo = filter.AgeTo;
                Filter.SalesRepId = filter.SalesRepId;
                Filter.ChargeCC = filter.ChargeCC;
                Filter.ExcludeChannels = filter.ExcludeChannels;
                Filter.CustomerTypeId = filter.CustomerTypeId;
                Filter.ShowOnlyPaid = filter.ShowOnlyPaid;
                Filter.ShowOnlyAdvanceBillingInvoices = filter.ShowOnlyAdvanceBillingInvoices;
                Filter.SaleOrderStatues = filter.SaleOrderStatues;
                // Always false here, whatever the incoming filter says.
                Filter.DontLoadAdditionalInfo = false;
                Filter.CreatedBy = filter.CreatedBy;
                Filter.OnlyDropShip = filter.OnlyDropShip;
                Filter.OnlyZeroRate = filter.OnlyZeroRate;
                Filter.SkipZeroRate = filter.SkipZeroRate;
                Filter.RequestedShipDateFrom = filter.RequestedShipDateFrom;
                Filter.RequestedShipDateTo = filter.RequestedShipDateTo;
                Filter.ShippedDateFrom = filter.ShippedDateFrom;
                Filter.ShippedDateTo = filter.ShippedDateTo;
            }
            else
            {
                ApplyLinkedInfoFilterParams();
            }

            await Search(forceLoader);
        }

        /// <summary>
        /// Wraps each search result in a container-resolved row view model. Model and parent are
        /// set before the row's Initialize is started, because that initialization is not awaited.
        /// </summary>
        protected override IEnumerable<InvoiceListItemViewModel> MapSearchResultToItems(IEnumerable<InvoiceListItemModel> items)
        {
            var result = new List<InvoiceListItemViewModel>();
            foreach (var model in items)
            {
                var item = DependencyContainer.Resolve<InvoiceListItemViewModel>();

                item.Model = model;
                item.ParentViewModel = this;

                // Started without awaiting, so rows are returned and shown while their own
                // initialization may still be running.
                TplExtensions.Forget(item.Initialize());

                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Opens the user task editor for a new task tied to the focused invoice, using its id and
        /// number.
        /// </summary>
        protected override void AddUserTask()
        {
            var model = new UserTaskModel
            {
                EntityType = UserTaskEntityType.Invoices,
                TaskEntity = new NameDto
                {
                    Id = SelectedModel.Id,
                    Name = SelectedModel.InvoiceNumber
                },
            };

            ViewParams["Id"] = null;
            ViewParams["InputModel"] = model;
            _navigationExplorer.ShowUserTaskEdit();
        }

        /// <summary>
        /// Called by a row when its tick changes. Ticking a row while payment is allowed disables
        /// every row of another customer. Example: ticking a row of customer 3 leaves only customer
        /// 3 rows enabled.
        /// </summary>
        public void SelectionChanged(IInvoiceListItemViewModel sender)
        {
            foreach (var model in Items)
            {
                // Unticking any row re-enables all rows, even if other rows stay ticked.
                if (sender.Selected && CanAcceptPayment())
                {
                    model.IsEnabled = model.CustomerId == sender.CustomerId;
                }
                else
                {
                    model.IsEnabled = true;
                }
            }

            // The tick set drives several can-execute checks, so they are all re-evaluated after
            // each change.
            RaiseCanExecuteChanged();
        }

        private bool ShowBrandColumn()
        {
            return ParentModel?.UseBrands ?? false;
        }

        private bool ShowCategoryColumn()
        {
            return ParentModel?.UseCategories ?? false;
        }

        /// <summary>
        /// Aging is offered only on this list's Open tab.
        /// </summary>
        private bool ShowAging()
        {
            return SelectedTab == InvoiceTabType.Open;
        }

        /// <summary>
        /// Loads cost and net summaries for the rows that do not have one yet. One server call
        /// covers all of those ids, and the results are matched back to rows by InvoiceId. Nothing
        /// is loaded when the figures are hidden or on the Draft tab.
        /// </summary>
        private async Task LoadingItemsProfitAndLoss()
        {
            if (!ShowCOGAndNet || SelectedTab == InvoiceTabType.Draft)
            {
                return;
            }

            _isLoadingItemsProfitAndLoss = true;

            // Rows that already have a summary are skipped, so repeated calls only fetch rows that
            // are new.
            var ids = Items.Where(x => x.ProfitAndLossSummary == null && x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();
            var res = await _invoiceService.LoadProfitAndLossSummary(ids);

            // A row with no matching result is given null again and is asked for on the next call.
            foreach (var item in Items.Where(x => x.ProfitAndLossSummary == null && x.Model.Id.HasValue).ToList())
            {
                item.ProfitAndLossSummary = res.FirstOrDefault(x => x.InvoiceId == item.Model.Id);
            }

            _isLoadingItemsProfitAndLoss = false;
        }

        /// <summary>
        /// Loads the totals for the whole current filter, not just the loaded rows. Calls that
        /// overlap are merged into one repeat: a call during a load only sets
        /// NeedUpdateProfitAndLossTotal, and the running load re-runs itself once at the end.
        /// </summary>
        private async Task LoadingProfitAndLossTotal()
        {
            if (!ShowCOGAndNet || SelectedTab == InvoiceTabType.Draft)
            {
                return;
            }

            // Example: a second and a third call during one load both set the flag, and together
            // they cause a single extra load.
            if (IsLoadingProfitAndLossTotal)
            {
                NeedUpdateProfitAndLossTotal = true;
                return;
            }

            // The totals are cleared before the request is sent, so the previous filter's values
            // are not shown next to the new filter.
            _isIsLoadingProfitAndLossTotal = true;
            _totalCOGS = 0;
            _totalNetValue = 0;
            _totalNetPercent = 0;

            var res = await _invoiceService.LoadProfitAndLossTotal(Filter);

            _totalCOGS = res.TotalCOGS;
            _totalNetValue = res.TotalNetValue;
            _totalNetPercent = res.TotalNetPercent;

            _isIsLoadingProfitAndLossTotal = false;

            // The re-run reads Filter again, so it picks up whatever filter changes caused the
            // extra calls.
            if (NeedUpdateProfitAndLossTotal)
            {
                NeedUpdateProfitAndLossTotal = false;
                await LoadingProfitAndLossTotal();
            }
        }

        public bool SimulatePaymentEdit { get; set; }

        public void UpdateTotal(IList<IInvoiceListItemViewModel> items = null)
        {
        }

        public void TrySetPayment(IInvoiceListItemViewModel item)
        {
        }

        public void CheckApplyedCredit()
        {
        }

        public InvoicesUploadPanelViewModel InvoicesUploadPanelViewModel { get; set; }

        #region Print

        protected Guid ActionIdentifier { get; set; }

        /// <summary>
        /// The print commands take the calling window as their parameter and are enabled while any
        /// row is ticked.
        /// </summary>
        public DelegateCommand PrintInvoicesCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintInvoicesCommand, PrintInvoices, CanPrintReport);

        public DelegateCommand PrintInvoicesWithSortedItemsCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintInvoicesWithSortedItemsCommand, PrintInvoicesWithSortedItems, CanPrintReport);
        public DelegateCommand PrintPackingSlipsCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintPackingSlipsCommand, PrintPackingSlips, CanPrintReport);
        public DelegateCommand PrintInvoicesWithPackingSlipsCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintInvoicesWithPackingSlipsCommand, PrintInvoicesWithPackingSlips, CanPrintReport);

        public DelegateCommand SaveInvoicesExcelReportCommand => GetCommand(() => SaveInvoicesExcelReportCommand, SaveInvoicesExcelReport);
        public DelegateCommand SaveInvoicesExcelReportWithItemsCommand => GetCommand(() => SaveInvoicesExcelReportWithItemsCommand,
            SaveInvoicesExcelReportWithItems);

        public DelegateCommand UploadFileCommand => GetCommand(() => UploadFileCommand, UploadFile);

        /// <summary>
        /// The window argument is not used; only the ticks decide.
        /// </summary>
        private bool CanPrintReport(BaseChildControl window)
        {
            return Items.Any(x => x.Selected);
        }

        private void PrintInvoices(BaseChildControl window)
        {
            PrintInvoicesInternal(window, false);
        }

        private void PrintInvoicesWithSortedItems(BaseChildControl window)
        {
            PrintInvoicesInternal(window, true);
        }

        /// <summary>
        /// Prints the ticked invoices in one job on the invoice printer, items sorted or not.
        /// </summary>
        private async void PrintInvoicesInternal(BaseChildControl window, bool sortItems)
        {
            // Ticked rows without an id are skipped.
            var selectedInvoicesIds = Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).ToList();

            await _invoicePrintService.PrintReport(window, selectedInvoicesIds, false, sortItems);
        }

        /// <summary>
        /// Prints a packing slip for every ship order linked to the ticked invoices. All slips are
        /// merged into one report, and that report is sent once to the configured packing slip
        /// printer.
        /// </summary>
        private async void PrintPackingSlips(BaseChildControl window)
        {
            // Ticked rows are mapped through Id.Value with no id filter, unlike the invoice print
            // paths.
            var selectedIds = Items.Where(x => x.Selected).Select(x => x.Id.Value).ToArray();

            var shipOrders = await _shipOrderService.LoadByInvoiceIds(selectedIds);

            // The packing slip printer set up in the printer settings; each slip is built once.
            var printerName = _printerSettingManager.Settings?.PackingSlipPdfPrinter;

            var settings = await _companySettingsProvider.Get();

            // Merged reports start from an empty created document, so pages can be appended to it.
            var reportMerge = new XtraReport();
            // Page numbers restart in each appended report, so every slip keeps its own numbering.
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();

            foreach (var shipOrder in shipOrders)
            {
                // Company settings are fetched again from the provider here instead of reading
                // _settings.
                var report = await _shipOrderPrintService.BuildReport(shipOrder, shipOrder.ShipOrderItems, false, false, settings.PrintTwoInvoicesAndPackingSlips, 1);
                reports.Add(report);
            }

            // Pages are appended in ship-order order; the merged report is printed as one job.
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

            PrintHelperEx.PrintReport(reportMerge, window, printerName);
        }

        private async void PrintInvoicesWithPackingSlips(BaseChildControl window)
        {
            var selectedInvoicesIds = Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).ToList();

            // The invoice printer set up in the printer settings takes the combined job.
            await PrintInvoicesWithPackingSlipsInternal(window, _printerSettingManager.Settings?.InvoicePdfPrinter, selectedInvoicesIds);
        }

        /// <summary>
        /// Prints invoices and their packing slips as one job. For each invoice, the slips of its
        /// ship orders come first and the invoice follows. Example: invoice A with ship orders S1
        /// and S2 prints S1, S2, A. After all invoices, ship orders with an empty invoice list are
        /// appended.
        /// </summary>
        private async Task PrintInvoicesWithPackingSlipsInternal(BaseChildControl window, string selectedPrinter, List<long> selectedInvoicesIds)
        {
            // Invoices are loaded in the print form and printed in the order this call returns
            // them.
            var invoices = await _invoiceService.Load(selectedInvoicesIds, OrderLoadType.Print);

            var shipOrders = await _shipOrderService.LoadByInvoiceIds(selectedInvoicesIds);
            // Ship orders are checked once before any report is built.
            _shipOrderPrintService.CheckPackingItems(shipOrders);

            var settings = await _companySettingsProvider.Get();

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();

            // A ship order is matched to an invoice through its InvoiceIds list.
            foreach (var invoice in invoices)
            {
                var shipOrder = shipOrders.Where(x => x.InvoiceIds.Contains(invoice.Id.Value)).ToList();

                foreach (var item in shipOrder)
                {
                    var report = await _shipOrderPrintService.BuildReport(item, item.ShipOrderItems, false, false, settings.PrintTwoInvoicesAndPackingSlips, 1);
                    reports.Add(report);
                }

                // The invoice report goes in after all of its slips.
                var invoiceReport = await _invoicePrintService.BuildReport(invoice, invoice.OrderItems, invoice.Expenses, false, false, settings.PrintTwoInvoicesAndPackingSlips);

                reports.Add(invoiceReport);
            }

            // Keeps only ship orders with a non-null but empty InvoiceIds list; they were not
            // printed in the loop above.
            shipOrders = shipOrders.Where(x => x.InvoiceIds != null && !x.InvoiceIds.Any()).ToList();

            foreach (var item in shipOrders)
            {
                var report = await _shipOrderPrintService.BuildReport(item, item.ShipOrderItems, false, false, settings.PrintTwoInvoicesAndPackingSlips, 1);
                reports.Add(report);
            }

            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

            PrintHelperEx.PrintReport(reportMerge, window, selectedPrinter);
        }

        private void SaveInvoicesExcelReport()
        {
            SaveInvoicesExcelReportInternal(false);
        }

        private void SaveInvoicesExcelReportWithItems()
        {
            SaveInvoicesExcelReportInternal(true);
        }

        /// <summary>
        /// Parses the chosen file and opens the invoices upload panel with the invoices the server
        /// builds from its rows; a cancelled or failed upload stops here.
        /// </summary>
        private async void UploadFile()
        {
            var parsed = await _excelHelper.UploadFile<InvoiceInfo>(ExcelUploadObjectType.Invoice);
            if (parsed?.Result == null)
                return;

            await InvoicesUploadPanelViewModel.ShowAsync(await _invoiceService.CreateInvoicesByInfo(parsed.Result));
        }

        /// <summary>
        /// Asks for a target file and saves the server-built Excel export of the ticked invoices.
        /// With showItems the export includes item lines. The busy indicator is released even if
        /// the export fails.
        /// </summary>
        private async void SaveInvoicesExcelReportInternal(bool showItems)
        {
            // The default name uses hyphens in the time part because colons are not allowed in
            // Windows file names.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"Invoices {DateTime.Now:yyyy-MM-dd HH-mm}",
                DefaultExt = "xlsx",
                Filter = "(.xlsx)|*.xlsx"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // The ticked ids are written onto the list's own Filter and left there after the
                // export. Filter, the visible column keys and the cost/net flag make up the export
                // request.
                Filter.InvoiceIds = Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).ToList();
                Wait(true);
                try
                {
                    // Item lines are added for the export with items.
                    await using var stream = await _invoiceReportService.CreateInvoicesListExcelReport(new InvoiceReportFilter
                    {
                        ObjectFilter = Filter,
                        ShowItems = showItems,
                        ShowCOGAndNet = ShowCOGAndNet,
                        VisibleColumns = ColumnSelector.Columns.Where(x => x.Show).Select(x => x.ColumnKey).ToList(),
                    });
                    // FileMode.Create overwrites an existing file with the same name.
                    await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                    await stream.CopyToAsync(fileStream);
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        #endregion Print

        #region Tags

        /// <summary>
        /// Command bound to a single row; its result reports whether the tag dialog was reached.
        /// </summary>
        public AsyncDelegateCommand<InvoiceListItemViewModel> AssignTagToRowCommand =>
            GetAsyncCommand<AsyncDelegateCommand<InvoiceListItemViewModel>, InvoiceListItemViewModel>(
                () => AssignTagToRowCommand,
                AssignTagToRow);

        public SimpleAsyncDelegateCommand MarkAttentionNeededCommand =>
            GetAsyncCommand(() => MarkAttentionNeededCommand,
                MarkAttentionNeeded);

        public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand =>
            GetAsyncCommand(() => MarkNoAttentionNeededCommand,
                MarkNoAttentionNeeded);

        public DelegateCommand OpenTaskInWebCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand,
                OpenTaskInWeb);

        /// <summary>
        /// Opens the tag dialog for the given invoice ids and, when a tag is chosen, assigns it
        /// through the workflow service together with the optional task and task completion flag.
        /// The list is then searched again so the tags are shown.
        /// </summary>
        public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
        {
            ViewParams["InputModel"] = new AssignDocumentTagDialogInputModel
            {
                EntityType = BusinessObjectType.Invoice,
                EntityIds = ids,
                SingleEntityNumber = singleEntityNumber
            };

            // A null result means the dialog was cancelled, so nothing is assigned and the list is
            // not searched again.
            var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();
            if (result?.Tag == null)
            {
                return;
            }

            await _documentTagWorkflowService.AssignTag(new AssignDocumentTagModel
            {
                EntityType = BusinessObjectType.Invoice,
                EntityIds = ids,
                DocumentTagId = result.Tag.Id,
                Task = result.Task,
                CompleteLinkedTasks = result.CompleteLinkedTasks
            });

            // Searching again replaces the rows, so every row shows its assigned tag.
            await Search();
        }

        /// <summary>
        /// Copy rows are refused with a message and rows still loading are ignored silently. Both
        /// return false; otherwise the single row's id and number go to the dialog.
        /// </summary>
        private async Task<bool> AssignTagToRow(InvoiceListItemViewModel row)
        {
            if (row.IsCopy == true)
            {
                _messageDialog.Show(Resources.Dictionary.m_newDocumentsNotSupportAssigningTask);
                return false;
            }

            if (row.DataLoading == true)
            {
                return false;
            }

            await AssignTagToIds(new[] { row.Id.Value }, row.InvoiceNumber);

            return true;
        }

        /// <summary>
        /// Tags several rows in one dialog, skipping rows without an id. The invoice number is
        /// passed only when exactly one id remains. Example: rows 5 and 9 give a null number, while
        /// row 5 alone gives its number.
        /// </summary>
        private async Task AssignTagInternal(IList<InvoiceListItemViewModel> invoices)
        {
            if (invoices == null || invoices.Count == 0)
            {
                return;
            }

            var ids = invoices.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            var number = ids.Count == 1 ? invoices.First(x => x.Id.HasValue).InvoiceNumber : null;

            await AssignTagToIds(ids, number);
        }

        /// <summary>
        /// Requires a focused invoice that is not marked yet; a marked one only shows a message.
        /// </summary>
        private async Task MarkAttentionNeeded()
        {
            if (SelectedModel.HasAttentionNeeded == true)
            {
                _messageDialog.Show(Resources.Dictionary.m_cannotHasAttentionNeededMark);
                return;
            }

            // The mark dialog sets the mark on the invoice with the reason chosen in it.
            ViewParams["Id"] = new IdTypeModel(SelectedId.Value, BusinessObjectType.Invoice);

            var dialogResult = await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog))
                .ShowDialog();

            // A cancelled dialog, or a reason without a name, leaves the list unsearched.
            if (dialogResult?.Name == null)
            {
                return;
            }

            await Search();
        }

        /// <summary>
        /// The reverse of MarkAttentionNeeded: only a marked focused invoice can be cleared. This
        /// is done with a direct server call and no dialog, followed by a search.
        /// </summary>
        private async Task MarkNoAttentionNeeded()
        {
            if (SelectedModel.HasAttentionNeeded != true)
            {
                _messageDialog.Show(Resources.Dictionary.m_cannotResetAttentionNeededMark);
                return;
            }

            await _attentionNeededReasonService.MarkNoAttentionNeeded(new IdTypeModel(SelectedId.Value, BusinessObjectType.Invoice));

            await Search();
        }

        /// <summary>
        /// Opens the task in the web portal; a null task or a task without an id is ignored.
        /// </summary>
        private void OpenTaskInWeb(INameModel task)
        {
            if (task == null || !task.Id.HasValue)
            {
                return;
            }

            _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
        }

        #endregion
        #region Routes

        public DelegateCommand OpenRouteCommand => GetCommand<DelegateCommand, long?>(
            () => OpenRouteCommand,
            OpenRoute);

        /// <summary>
        /// Opens the route in the web portal; a row without a route id passes null and nothing
        /// opens.
        /// </summary>
        private void OpenRoute(long? routeId)
        {
            if (!routeId.HasValue)
            {
                return;
            }

            _webPortalNavigationHelper.OpenRoute(routeId.Value);
        }

        #endregion
    }
}
