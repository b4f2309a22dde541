/*
 * Drives the customer account verification dialog, which is opened for a sale, ship or purchase
 * order. Refresh loads the customer's unpaid invoices and open sale orders, the hold status that
 * fits the order type, the account and order locks, and the sale order's processing restrictions.
 * It then raises change notifications for the many derived flags the view binds to. The user
 * leaves through admin override, pay now, deposit payment, approval request, approve, reject or
 * save, and these close the window with a DialogResult whose output tells the opener what
 * happened. Statements can also be exported to PDF files. Settings reach child dialogs through
 * ViewParams, and several commands mark themselves running and finished in the command execution
 * manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Enums;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.View.Core.Enums;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using Nest;
using OMS.Managers.Reports;
using OMS.Reports.Customer.CustomersStatements;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Helpers;
using MireDex.Client.ViewModels;
using OMS.Managers;
using OMS.ViewModels.Customer.CustomerAccountVerification.Enums;
using OMS.ViewModels.Customer.CustomerAccountVerification.Models;
using OMS.ViewModels.Invoice;
using OMS.Client.Data;
using OMS.ViewModels.Warehouse;
using OMS.Models;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Models;
using OMS.Shared.Common.Helpers;
using OMS.Resources;

namespace OMS.ViewModels.Customer.CustomerAccountVerification
{
    public partial class CustomerAccountVerificationViewModel : EditViewModel
    {
        #region Declarations

        private readonly NavigationExplorer _navigationExplorer;
        private readonly InvoiceService _invoiceService;
        private readonly SaleOrderService _saleOrderService;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly CustomerService _customerService;
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly DialogHelper _dialogHelper;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly MessageDialog _messageDialog;

        private ObservableRangeCollection<CustomerAccountVerificationInvoiceItemViewModel> _invoices;
        private ObservableRangeCollection<CustomerAccountVerificationSaleOrderItemViewModel> _saleOrders;
        private CustomerAccountVerificationInputModel _inputModel;
        /// <summary>
        /// Holds the cached sale order load task and the id it was started for. LoadSourceSaleOrder
        /// reuses the task while the id matches, so repeated PayNow runs for the same order share
        /// one service call.
        /// </summary>
        private Task<OMS.Domain.Models.SaleOrders.SaleOrderModel> _sourceSaleOrderLoad;
        private long? _sourceSaleOrderLoadId;
        private bool _noInvoices;
        private bool _noSaleOrder;
        private readonly AccountLockService _accountLockService;
        private bool _showOnlyPastDue;
        /// <summary>
        /// Hold status of the customer for the current order. Refresh replaces it according to the
        /// input type, and PayNow, the header flags and the admin override read it.
        /// </summary>
        private CustomerHoldOnInfoModel _holdOnInfoModel;
        /// <summary>
        /// The lock and shipping payment fields from here on are written only by
        /// LoadAccountLockAsync, which resets them before each load. The public getters read these
        /// fields directly, so that method raises their change notifications itself.
        /// </summary>
        private bool _isAccountLocked;
        private string _accountLockReason;
        private bool _accountLockIsShippingScope;
        private string _accountLockInheritedFrom;
        private bool _isOrderLocked;
        private string _orderLockLabel;
        private string _orderLockReason;
        private bool _shippingPaymentRequired;
        private string _shippingPaymentMessage;
        private decimal _shippingPaymentDepositDue;
        private decimal _shippingPaymentShippingDue;
        /// <summary>
        /// Shared can-execute key for request, approve and reject, so the execution manager gates
        /// all three approval commands through one entry.
        /// </summary>
        private const string ProcessingApprovalCommandTag = "CustomerAccountVerification.ProcessingApproval";
        private readonly SaleOrderCreditHoldService _saleOrderCreditHoldService;
        private readonly ViewModels.Core.Helpers.Interfaces.ISendNotificationManager _sendNotificationManager;
        /// <summary>
        /// Last restrictions DTO loaded by LoadProcessingRestrictionsAsync. It stays null until
        /// then, and the derived approval flags treat null as no approvals and no state.
        /// </summary>
        private OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingRestrictionsDto _processingRestrictions;
        private string _approvalExplanation;
        private string _decisionReason;
        private string _approvalMessage;

        #endregion Declarations

        #region Constructor

        /// <summary>
        /// The constructor only stores the injected services; loading starts in InitializeInternal.
        /// </summary>
        public CustomerAccountVerificationViewModel(
            ViewParams viewParams,
            InvoiceService invoiceService,
            SaleOrderService saleOrderService,
            IValidationManager validationManager,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            PurchaseOrderService purchaseOrderService,
            CustomerService customerService,
            MessageDialog messageDialog,
            NavigationManager navigationManager,
            ReportDataSourceService reportDataSourceService,
            ReportStreamManager reportStreamManager,
            DialogHelper dialogHelper,
            AccountLockService accountLockService,
            CommandExecutionManager commandExecutionManager,
            SaleOrderCreditHoldService saleOrderCreditHoldService,
            ViewModels.Core.Helpers.Interfaces.ISendNotificationManager sendNotificationManager
            )
          : base(validationManager, viewParams, navigationManager, messenger)
        {
            _saleOrderCreditHoldService = saleOrderCreditHoldService;
            _sendNotificationManager = sendNotificationManager;
            _accountLockService = accountLockService;
            _invoiceService = invoiceService;
            _saleOrderService = saleOrderService;
            _purchaseOrderService = purchaseOrderService;
            _customerService = customerService;
            _messageDialog = messageDialog;
            _reportDataSourceService = reportDataSourceService;
            _reportStreamManager = reportStreamManager;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _commandExecutionManager = commandExecutionManager;
        }

        #endregion Constructor

        #region Commands

        #region AdminOverride

        public DelegateCommand AdminOverrideCommand
        {
            get
            {
                // The command passes the hosting window to AdminOverride and CanAdminOverride, so
                // a confirmed override can close that window.
                return GetCommand<DelegateCommand, BaseChildControl>(() => AdminOverrideCommand, AdminOverride, CanAdminOverride);
            }
        }

        /// <summary>
        /// Allowed unless the command execution manager reports AdminOverrideCommand as not
        /// runnable.
        /// </summary>
        private bool CanAdminOverride(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(nameof(AdminOverrideCommand)) &&
              !_commandExecutionManager.CheckCommandCanExecute(nameof(AdminOverrideCommand)))
            {
                return false;
            }

            return true;
        }

        private void AdminOverride(BaseChildControl window)
        {
            //Update execution command status
            _commandExecutionManager.SetCommandRunning(nameof(AdminOverrideCommand));

            Wait(true);

            // Overwrites the 'InputParameter' entry with just the order type for the override
            // dialog. InputModel keeps returning the full model because it cached that model on
            // its first read.
            ViewParams["InputParameter"] = InputModel.Type;

            // The override dialog gets everything that blocks the order through ViewParams, all as
            // loaded by the last Refresh: the hold reasons and hold model, the order lock, the
            // shipping payment rule with both due amounts, the account lock, the deposit
            // restriction and the combined hold flag.
            ViewParams["CustomerHoldOnReasons"] = HoldOnInfoModel?.HoldOnReasons;
            ViewParams["HoldOnInfoModel"] = HoldOnInfoModel;
            // Receives the current order-lock flag set by LoadAccountLockAsync.
            ViewParams["OrderLockIsOverridden"] = _isOrderLocked;
            ViewParams["OrderLockLabel"] = _orderLockLabel;
            ViewParams["OrderLockReason"] = _orderLockReason;
            ViewParams["ShippingPaymentRequired"] = _shippingPaymentRequired;
            ViewParams["ShippingPaymentMessage"] = _shippingPaymentMessage;
            ViewParams["ShippingPaymentDepositDue"] = _shippingPaymentDepositDue;
            ViewParams["ShippingPaymentShippingDue"] = _shippingPaymentShippingDue;
            ViewParams["AccountLockIsActive"] = _isAccountLocked;
            ViewParams["AccountLockReason"] = _accountLockReason;
            ViewParams["AccountLockInheritedFrom"] = _accountLockInheritedFrom;
            ViewParams["DepositRestriction"] = DepositRestriction;
            ViewParams["HasHoldRestrictions"] = HasHoldRestrictions;

            // Returns the override dialog's result, and Wait(false) below runs only after this
            // call comes back.
            DialogResult dialogResult = _navigationExplorer.ShowAdminOverrideDialog();

            Wait(false);

            // Result is nullable. A null or false result (the dialog was cancelled) leaves this
            // window open and only clears the running state.
            if (dialogResult.Result != null && dialogResult.Result.Value)
            {
                // The dialog's output is itself a DialogResult, and its output in turn carries the
                // override settings, hence the two unwrapping calls.
                OMS.Models.Shared.HoldedOrderAdminOverrideInfoDto settings =
                    dialogResult.GetOutputResult<DialogResult>().GetOutputResult<OMS.Models.Shared.HoldedOrderAdminOverrideInfoDto>();
                DialogResult dWindowResult = new DialogResult
                {
                    Result = true,
                    OutputResult = settings
                };

                // Closes the verification window with the override settings as its output, so the
                // opener receives them rather than a bare success.
                _navigationExplorer.CloseWindow(window, new CloseParameter { Result = dWindowResult });

            }

            //Update execution command status
            _commandExecutionManager.SetCommandFinished(nameof(AdminOverrideCommand));
        }

        #endregion AdminOverride

        #region DownloadStatements

        public DelegateCommand DownloadStatementsCommand
        {
            get
            {
                // Has no parameter: downloading neither needs nor closes the window.
                return GetCommand(() => DownloadStatementsCommand, DownloadStatements, CanDownloadStatements);
            }
        }

        /// <summary>
        /// Allowed unless the command execution manager reports DownloadStatementsCommand as not
        /// runnable.
        /// </summary>
        private bool CanDownloadStatements()
        {
            if (!string.IsNullOrEmpty(nameof(DownloadStatementsCommand)) &&
              !_commandExecutionManager.CheckCommandCanExecute(nameof(DownloadStatementsCommand)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs in this order: build statement data sources for this one customer, attach company
        /// and logo, let the user pick a folder and write the PDFs there, then open that folder.
        /// </summary>
        private async void DownloadStatements()
        {
            //Update execution command status
            _commandExecutionManager.SetCommandRunning(nameof(DownloadStatementsCommand));

            Wait(true);

            // Asks only for open items, dated today, for the input model's customer.
            var dataSources = await _reportDataSourceService.BuildCustomerStatementsDataSources(new CreateCustomerStatementEmailModel
            {
                CustomerIds = new List<long> { InputModel.CustomerId },
                OnlyOpen = true,
                StatementDate = DateTime.Today
            });

            //set company and logo 
            await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());

            // Returns null when the user cancels the folder dialog; then nothing is written and no
            // folder opens.
            string saveFolderPath = await BulkSaveReports(dataSources);

            Wait(false);

            if (!string.IsNullOrWhiteSpace(saveFolderPath))
            {
                _dialogHelper.OpenFolder(saveFolderPath, false);
            }

            //Update execution command status
            _commandExecutionManager.SetCommandFinished(nameof(DownloadStatementsCommand));
        }

        /// <summary>
        /// Asks for a target folder and then exports one PDF per data-source row, each report bound
        /// to just that row. Returns the folder path, or null when no folder was chosen.
        /// </summary>
        private async Task<string> BulkSaveReports(IList<CustomerStatementsDataSourceRow> dataSources)
        {
            // resolve local path
            string folderPath = null;
            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                var result = folderDialog.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    folderPath = folderDialog.SelectedPath;
                }
            }

            // A cancel or an empty selection stops before any report is built.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return null;
            }

            // Strips a trailing backslash so that joining with '\\' below gives a single
            // separator. For example, a drive root 'C:\\' becomes 'C:' and files land as
            // 'C:\\name.pdf'.
            folderPath = folderPath.TrimEnd('\\');

            //generate reports
            foreach (var dataSource in dataSources)
            {
                // The name combines the customer name with the current time to the second. Two
                // rows with the same customer name, or two runs in the same second, therefore
                // produce the same name.
                string name = $"{dataSource.CustomerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf";
                string filePath = folderPath + "\\" + name;

                int counter = 1;
                // On a clash a counter suffix is appended and raised until a free name is found:
                // an existing name is retried with '(1)', then '(2)', and so on. The timestamp is
                // read again on each try.
                while (File.Exists(filePath))
                {
                    name = $"{dataSource.CustomerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}({counter++}).pdf";
                    filePath = folderPath + "\\" + name;
                }

                //generate report
                MemoryStream stream = new MemoryStream();
                // Each report gets a one-element array so it renders only this row's statement.
                XtraReport report = new CustomersStatementsReport
                {
                    DataSource = new[] { dataSource }
                };
                report.ExportToPdf(stream);

                //save report to file
                using (var fileStream = File.Create(filePath))
                {
                    // Writing the PDF leaves the memory stream positioned at its end. Without
                    // rewinding to the start, the copy would write nothing to the file.
                    stream.Seek(0, SeekOrigin.Begin);
                    await stream.CopyToAsync(fileStream);
                }
            }

            // Returns the trimmed path, which DownloadStatements then opens.
            return folderPath;
        }

        #endregion DownloadStatements

        #region PayNow

        /// <summary>
        /// An async command, so PayNow can await the quick save, the payment source lookup and the
        /// refresh.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PayNowCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PayNowCommand, PayNow, CanPayNow);
            }
        }

        /// <summary>
        /// Allowed unless the command execution manager reports PayNowCommand as not runnable.
        /// </summary>
        private bool CanPayNow(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(nameof(PayNowCommand)) &&
              !_commandExecutionManager.CheckCommandCanExecute(nameof(PayNowCommand)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the sale order the customer will pay from (lowest line index wins)
        /// together with the warehouse of that line. Returns nulls when the sale order
        /// should not be pre-seeded.
        /// </summary>
        private async Task<(NameDto saleOrder, WarehouseDto warehouse)> ResolvePaymentSourceAsync()
        {
            // Only sale-order inputs with an order id pre-seed a source. Purchase and ship orders
            // get two nulls.
            if (_inputModel == null || _inputModel.Type != BusinessObjectType.SaleOrder || !_inputModel.OrderId.HasValue)
            {
                return (null, null);
            }

            // Reuses the cached load when the same sale order was requested before.
            var saleOrder = await LoadSourceSaleOrder(_inputModel.OrderId.Value);
            var lines = saleOrder?.OrderItems;

            if (lines == null || !lines.Any())
            {
                return (null, null);
            }

            // Picks the line with the smallest Index. For lines with Index 3, 1 and 2, the second
            // line wins; on equal indices, First keeps the earliest line in list order.
            var minIndex = lines.Min(x => x.Index);
            var firstLine = lines.First(x => x.Index == minIndex);

            // The warehouse comes from that chosen line only, not from the order.
            return (new NameDto(saleOrder.Id, saleOrder.Number), firstLine.Warehouse);
        }

        /// <summary>One load per sale order id.</summary>
        private Task<OMS.Domain.Models.SaleOrders.SaleOrderModel> LoadSourceSaleOrder(long saleOrderId)
        {
            // Starts a new load only on the first call or for a different id. Ids 5 then 5 share
            // one service call; a later 7 replaces the cache, and awaiting the same task again
            // yields the same result.
            if (_sourceSaleOrderLoad == null || _sourceSaleOrderLoadId != saleOrderId)
            {
                _sourceSaleOrderLoadId = saleOrderId;
                _sourceSaleOrderLoad = _saleOrderService.Get(saleOrderId, OMS.Models.Shared.Enums.OrderLoadType.All);
            }
            return _sourceSaleOrderLoad;
        }

        /// <summary>
        /// Returns false when the user declines the manual-hold warning or the quick save fails;
        /// otherwise it returns true, whether or not the window closed.
        /// </summary>
        private async Task<bool> PayNow(BaseChildControl window)
        {
            try
            {
                _commandExecutionManager.SetCommandRunning(nameof(PayNowCommand));
                Wait(true);

                // A manual hold makes the user confirm before paying. Answering No stops before
                // anything is saved or opened.
                if (HoldOnInfoModel.HoldOnReason.HasFlag(CustomerHoldOnReason.ManualHold))
                {
                    if (_messageDialog.Show(OMS.Resources.Dictionary.m_customerManualOnHoldOnVerificacationWarning, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        _commandExecutionManager.SetCommandFinished(nameof(PayNowCommand));
                        return false;
                    }
                }

                // The bulk-payments dialog reads 'Id' and 'SelectAllOnInit' from ViewParams.
                ViewParams["Id"] = InputModel.CustomerId;
                ViewParams["SelectAllOnInit"] = true;

                // When the opener supplied a quick-save delegate, it runs first. A false result
                // aborts before the payment dialog opens, and the finally block still clears the
                // busy state.
                if (_inputModel?.QuickSaveAction != null && !await _inputModel.QuickSaveAction())
                {
                    return false;
                }

                // Pre-seed the source sale order and its warehouse when one can be resolved.
                var (paymentSourceSaleOrder, paymentWarehouse) = await ResolvePaymentSourceAsync();

                // Without a resolvable source, both payment keys are left as they were.
                if (paymentSourceSaleOrder != null)
                {
                    ViewParams["PaymentSourceSaleOrder"] = paymentSourceSaleOrder;
                    ViewParams["PaymentWarehouse"] = paymentWarehouse;
                }

                // The messages and refresh below run only once this call returns.
                _navigationExplorer.ShowInvoiceBulkPaymentsDialog();

                // Broadcasts refresh messages keyed by the sale order id for invoice lists, sale
                // order items and the payment grid.
                Messenger.Send(EventMessageTypes.INVOICE_LIST_REFRESH, InputModel.SaleOrderId);
                Messenger.Send(EventMessageTypes.SALE_ORDER_ITEMS_REFRESH, InputModel.SaleOrderId);
                Messenger.Send(EventMessageTypes.SALE_ORDER_PAYMENT_GRID_REFRESH, InputModel.SaleOrderId);

                // Reloads this dialog so the hold status reflects the payment before the close
                // decision below.
                await Refresh();

                // Closes with success only when no hold reason remains after the refresh.
                // Otherwise the dialog stays open and shows what still blocks the order.
                if (HoldOnInfoModel.HoldOnReason == CustomerHoldOnReason.None)
                {
                    _navigationExplorer.CloseWindow(window, new CloseParameter { Result = new DialogResult { Result = true } });
                }

            }
            finally
            {
                // Runs on every exit path, including the early returns, so the running mark and
                // the busy indicator are cleared.
                _commandExecutionManager.SetCommandFinished(nameof(PayNowCommand));
                Wait(false);
            }

            return true;
        }

        #endregion PayNow

        #endregion Commands

        #region Properties

        /// <summary>
        /// Raw DTO from the last load; the derived flags below read it null-safely.
        /// </summary>
        public OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingRestrictionsDto ProcessingRestrictions => _processingRestrictions;

        /// <summary>
        /// Refresh replaces the whole collection rather than filling it in place, and the setter
        /// raises the change so bindings pick up the new instance.
        /// </summary>
        public ObservableRangeCollection<CustomerAccountVerificationInvoiceItemViewModel> Invoices
        {
            get => _invoices;
            private set
            {
                _invoices = value;
                RaisePropertyChanged(() => Invoices);
            }
        }

        public ObservableRangeCollection<CustomerAccountVerificationSaleOrderItemViewModel> SaleOrders
        {
            get => _saleOrders;
            private set
            {
                _saleOrders = value;
                RaisePropertyChanged(() => SaleOrders);
            }
        }

        /// <summary>
        /// Drives the empty-list message; Refresh sets it after the lists are rebuilt.
        /// </summary>
        public bool NoInvoices
        {
            get => _noInvoices;
            private set
            {
                _noInvoices = value;
                RaisePropertyChanged(() => NoInvoices);
            }
        }

        public bool NoSaleOrder
        {
            get => _noSaleOrder;
            private set
            {
                _noSaleOrder = value;
                RaisePropertyChanged(() => NoSaleOrder);
            }
        }

        /// <summary>
        /// Chooses between the unpaid-and-overdue invoice query and the all-unpaid query in
        /// Refresh.
        /// </summary>
        public bool ShowOnlyPastDue => _showOnlyPastDue;

        public CustomerHoldOnInfoModel HoldOnInfoModel
        {
            get => _holdOnInfoModel;
            private set
            {
                _holdOnInfoModel = value;
                RaisePropertyChanged(() => HoldOnInfoModel);
            }
        }

        /// The legacy manual-hold zone is shown only when there is MANUAL_ON_HOLD_ON and the
        /// banner above is not already announcing an account lock — otherwise the customer
        /// would see the lock reason twice.
        public bool ShowLegacyManualHold =>
            !_isAccountLocked && HoldOnInfoModel != null && HoldOnInfoModel.HoldOnReason.HasFlag(CustomerHoldOnReason.ManualHold);

        public bool IsAccountLocked => _isAccountLocked;

        /// <summary>
        /// Title and text switch to shipping wording when the lock came from the ship-order check
        /// in LoadAccountLockAsync.
        /// </summary>
        public string AccountLockNoticeTitle => _accountLockIsShippingScope
            ? OMS.Resources.Dictionary.t_accountLockedShipping
            : OMS.Resources.Dictionary.t_accountLocked;

        public string AccountLockNoticeText => _accountLockIsShippingScope
            ? OMS.Resources.Dictionary.m_accountLockedForShippingRequiresOverride
            : OMS.Resources.Dictionary.m_accountLockedRequiresOverride;

        public string AccountLockReason => _accountLockReason;

        /// True when the lock was passed down from another customer and is not on this
        /// customer's own record — the banner explains where it comes from.
        public bool IsAccountLockInherited => !string.IsNullOrWhiteSpace(_accountLockInheritedFrom);

        public string AccountLockInheritedFrom => _accountLockInheritedFrom;

        /// Order-level lock (entry or shipping) — independent from the customer-level lock.
        public bool IsOrderLocked => _isOrderLocked;

        /// <summary>
        /// LoadAccountLockAsync chooses this label: locked-order or shipping-locked wording.
        /// </summary>
        public string OrderLockNoticeTitle => _orderLockLabel;

        public string OrderLockNoticeText => OMS.Resources.Dictionary.m_orderLockedRequiresOverride;

        public string OrderLockReason => _orderLockReason;

        /// Shipping payment rule of the ship order.
        public bool ShippingPaymentRequired => _shippingPaymentRequired;

        public string ShippingPaymentMessage => _shippingPaymentMessage;

        /// <summary>
        /// Virtual, so a derived view model can replace the empty-list wording.
        /// </summary>
        public virtual string NoInvoicesMessage => OMS.Resources.Dictionary.l_noOpenInvoicesWereFound;

        public virtual string NoSaleOrdersMessage => OMS.Resources.Dictionary.l_noOpenSaleOrdersWereFound;

        /// <summary>
        /// Read lazily from the 'InputParameter' view parameter and cached once found. Until then
        /// every call looks again, and a missing entry yields null.
        /// </summary>
        public CustomerAccountVerificationInputModel InputModel
        {
            get
            {
                if (_inputModel == null)
                {
                    var inputModel = ViewParams.Get<CustomerAccountVerificationInputModel>("InputParameter");

                    if (inputModel != null)
                    {
                        _inputModel = inputModel;
                    }
                }

                return _inputModel;
            }
        }

        #endregion Properties

        #region CanSave

        /// <summary>
        /// Save is offered only when there is an input model, the execution manager allows it, and
        /// the dialog was not opened from a list.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (InputModel == null)
                return false;

            if (!string.IsNullOrEmpty(nameof(SaveCommand)))
            {
                if (!_commandExecutionManager.CheckCommandCanExecute(nameof(SaveCommand)))
                    return false;
            }

            if (InputModel.OpenFromTheList)
                return false;

            return true;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Runs the base initialization and then a full Refresh; returns true regardless of what
        /// Refresh loads.
        /// </summary>
        protected async override Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            await Refresh();

            return true;
        }

        #endregion Initialize

        #region Save

        /// <summary>
        /// Saving here only closes the window with a success result and marks the command running
        /// and finished around that.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            //Update execution command status
            _commandExecutionManager.SetCommandRunning(nameof(SaveCommand));

            DialogResult dWindowResult = new DialogResult
            {
                Result = true
            };

            _navigationExplorer.CloseWindow(window, new CloseParameter { Result = dWindowResult });

            //Update execution command status
            _commandExecutionManager.SetCommandFinished(nameof(SaveCommand));

            return Task.FromResult(true);
        }

        /// <summary>
        /// Removes the opener's quick-save delegate from the input model when this view is
        /// destroyed, so the model no longer references it.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (_inputModel?.QuickSaveAction != null)
            {
                _inputModel.QuickSaveAction = null;
            }

            base.DestroyInternal();
        }

        #endregion Save

        #region Refresh

        /// <summary>
        /// Rebuilds everything the dialog shows, in this order: empty the lists, load invoices and
        /// open sale orders, wrap each in an item view model, load the hold status for the input
        /// type, load locks for ship and sale orders, then load processing restrictions.
        /// </summary>
        private async Task Refresh()
        {
            // Emptying the lists first clears the grids while the new data loads.
            Invoices = new ObservableRangeCollection<CustomerAccountVerificationInvoiceItemViewModel>();
            SaleOrders = new ObservableRangeCollection<CustomerAccountVerificationSaleOrderItemViewModel>();

            Wait(true);
            // Both loads use only the customer id, and the busy indicator covers just these two
            // calls.
            var invoices = ShowOnlyPastDue ? await _invoiceService.GetUnpaidAndOverDueDateInvoices(InputModel.CustomerId) : await _invoiceService.GetUnpaidInvoices(InputModel.CustomerId);
            var saleOrders = await _saleOrderService.LoadOpenSaleOrders(InputModel.CustomerId);

            Wait(false);

            List<CustomerAccountVerificationInvoiceItemViewModel> tempInvoices = new List<CustomerAccountVerificationInvoiceItemViewModel>();
            foreach (var item in invoices)
            {
                // Each row is a fresh view model resolved from the container and initialized
                // before its Model is set.
                var itemInfo = DependencyLocatorBase.DependencyContainer.Resolve<CustomerAccountVerificationInvoiceItemViewModel>();
                await itemInfo.Initialize();

                itemInfo.Model = item;

                tempInvoices.Add(itemInfo);
            }
            // Assigned once, after all rows are built, so the view sees one collection replacement
            // instead of one change per row.
            Invoices = new ObservableRangeCollection<CustomerAccountVerificationInvoiceItemViewModel>(tempInvoices);

            List<CustomerAccountVerificationSaleOrderItemViewModel> tempSaleOrders = new List<CustomerAccountVerificationSaleOrderItemViewModel>();
            foreach (var item in saleOrders)
            {
                var itemInfo = DependencyLocatorBase.DependencyContainer.Resolve<CustomerAccountVerificationSaleOrderItemViewModel>();
                await itemInfo.Initialize();

                itemInfo.Model = item;

                tempSaleOrders.Add(itemInfo);
            }
            SaleOrders = new ObservableRangeCollection<CustomerAccountVerificationSaleOrderItemViewModel>(tempSaleOrders);

            NoInvoices = Invoices.Count == 0;
            NoSaleOrder = SaleOrders.Count == 0;

            // The hold status comes from a different source per order type: purchase orders by
            // OrderId, ship orders by customer and SaleOrderId, sale orders from the input's
            // amounts. Any other type keeps the previous HoldOnInfoModel.
            if (InputModel.Type == BusinessObjectType.PurchaseOrder)
            {
                var holdOnInfoModel = await _purchaseOrderService.GetCustomerHoldOnInfo(InputModel.OrderId.Value);
                HoldOnInfoModel = holdOnInfoModel;
            }

            if (InputModel.Type == BusinessObjectType.ShipOrder)
            {
                var holdOnInfoModel = await _customerService.GetHoldOnStatusAsync(InputModel.CustomerId, InputModel.SaleOrderId.Value);
                HoldOnInfoModel = holdOnInfoModel;
            }

            if (InputModel.Type == BusinessObjectType.SaleOrder)
            {
                // For a sale order the hold is computed from the input model's total, prepayment
                // total, deposit percent and optional sale order id.
                CustomerHoldOnInfoModel holdOnInfoModel = await _customerService.GetSaleOrderHoldOnStatusAsync(
                    InputModel.CustomerId,
                    InputModel.Total,
                    InputModel.PrepaymentTotal,
                    InputModel.DepositPercent,
                    InputModel.SaleOrderId);

                HoldOnInfoModel = holdOnInfoModel;
            }

            // Purchase orders skip the lock check, so their lock fields keep their initial values.
            if (InputModel.Type == BusinessObjectType.ShipOrder || InputModel.Type == BusinessObjectType.SaleOrder)
            {
                await LoadAccountLockAsync();
            }

            // Reads the sale order id for every input type.
            await LoadProcessingRestrictionsAsync();

            // Notifies InputModel and the command can-execute states, since hold and lock data
            // have changed.
            RaisePropertyChanged(() => InputModel);
            RaiseCanExecuteChanged();
        }

        /// Loads the account lock, the order lock and the shipping payment rule that drive
        /// the inline blocking banner and the admin override.
        private async Task LoadAccountLockAsync()
        {
            // Resets every field first, so a lock found in an earlier refresh does not linger when
            // the new load finds none.
            _isAccountLocked = false;
            _accountLockReason = null;
            _accountLockIsShippingScope = false;
            _accountLockInheritedFrom = null;
            _isOrderLocked = false;
            _orderLockLabel = null;
            _orderLockReason = null;
            _shippingPaymentRequired = false;
            _shippingPaymentMessage = null;
            _shippingPaymentDepositDue = 0;
            _shippingPaymentShippingDue = 0;

            // Ship flow: the shipping lock (possibly inherited from another customer), the
            // order lock and the shipping payment rule come in one call.
            if (InputModel != null && InputModel.Type == BusinessObjectType.ShipOrder && InputModel.OrderId.HasValue)
            {
                // One service call returns the shipping lock, the order lock and the payment rule.
                // Each flag is applied on its own, so all three banners can show together.
                var shippingInfo = await _accountLockService.GetShippingLockForShipOrder(InputModel.CustomerId, InputModel.OrderId.Value);
                if (shippingInfo != null && shippingInfo.IsBlocked)
                {
                    _isAccountLocked = true;
                    _accountLockReason = shippingInfo.Reason;
                    _accountLockIsShippingScope = true;
                    // Names the origin customer only when the lock is inherited; a lock on this
                    // customer's own record leaves the name null.
                    _accountLockInheritedFrom = shippingInfo.OriginIsInherited ? shippingInfo.OriginCustomerName : null;
                }

                if (shippingInfo != null && shippingInfo.OrderLockIsBlocked)
                {
                    _isOrderLocked = true;
                    _orderLockLabel = OMS.Resources.Dictionary.t_shippingLocked;
                    _orderLockReason = shippingInfo.OrderLockReason;
                }

                if (shippingInfo != null && shippingInfo.PaymentIsBlocked)
                {
                    _shippingPaymentRequired = true;
                    _shippingPaymentMessage = shippingInfo.PaymentBlockMessage;
                    // Both amounts stay zero when no payment block applies; AdminOverride passes
                    // them to the override dialog.
                    _shippingPaymentDepositDue = shippingInfo.DepositDue;
                    _shippingPaymentShippingDue = shippingInfo.ShippingDue;
                }
            }

            // Other flows: the customer account lock, then the order lock from the
            // sale-order hold detail.
            else if (InputModel != null)
            {
                // Only the first active lock is shown. A locked result with an empty active list
                // sets nothing.
                var lockInfo = await _accountLockService.GetCustomerAccountLock(InputModel.CustomerId);
                var activeLock = lockInfo?.ActiveLocks?.FirstOrDefault();
                if (lockInfo != null && lockInfo.IsLocked && activeLock != null)
                {
                    _isAccountLocked = true;
                    _accountLockReason = activeLock.Reason;
                    _accountLockIsShippingScope = false;
                    // The lock counts as inherited when its origin is another customer. For
                    // customer 10 with origin 4, the display leaf name is used, or the origin
                    // customer name when the leaf name is blank; origin 10 yields null.
                    _accountLockInheritedFrom = activeLock.OriginCustomerId != InputModel.CustomerId
                        ? (!string.IsNullOrWhiteSpace(activeLock.OriginDisplayLeafName)
                            ? activeLock.OriginDisplayLeafName
                            : activeLock.OriginCustomerName)
                        : null;
                }

                // Uses SaleOrderId when OrderId is missing.
                long? orderId = InputModel.OrderId ?? InputModel.SaleOrderId;
                if (orderId.HasValue)
                {
                    var holdDetail = await _saleOrderService.LoadHoldDetail(orderId.Value);
                    var orderLock = holdDetail?.OrderLock;
                    // Either the entry part or the shipping part being locked turns on the order
                    // lock.
                    bool entryLocked = orderLock?.OrderEntry != null && orderLock.OrderEntry.IsLocked;
                    bool shippingLocked = orderLock?.Shipping != null && orderLock.Shipping.IsLocked;
                    if (orderLock != null && (entryLocked || shippingLocked))
                    {
                        _isOrderLocked = true;
                        // The label follows CoversOrderEntry, not whichever part reported the
                        // lock.
                        _orderLockLabel = orderLock.CoversOrderEntry
                            ? OMS.Resources.Dictionary.t_lockedOrder
                            : OMS.Resources.Dictionary.t_shippingLocked;
                        _orderLockReason = orderLock.Reason;
                    }
                }
            }

            // Raised by hand because these getters read plain fields. DepositRestriction still
            // holds its previous value at this point, since processing restrictions load after
            // this method; ShowHoldHeader is raised again once they do.
            RaisePropertyChanged(() => IsAccountLocked);
            RaisePropertyChanged(() => AccountLockNoticeTitle);
            RaisePropertyChanged(() => AccountLockNoticeText);
            RaisePropertyChanged(() => AccountLockReason);
            RaisePropertyChanged(() => IsAccountLockInherited);
            RaisePropertyChanged(() => AccountLockInheritedFrom);
            RaisePropertyChanged(() => ShowLegacyManualHold);
            RaisePropertyChanged(() => IsOrderLocked);
            RaisePropertyChanged(() => ShippingPaymentRequired);
            RaisePropertyChanged(() => ShippingPaymentMessage);
            RaisePropertyChanged(() => ShowPaymentOnlyHeader);
            RaisePropertyChanged(() => ShowHoldHeader);
            RaisePropertyChanged(() => OrderLockNoticeTitle);
            RaisePropertyChanged(() => OrderLockNoticeText);
            RaisePropertyChanged(() => OrderLockReason);
        }

        #endregion

        #region Processing approval

        /// <summary>
        /// Has no can-execute check of its own; CanTakeDepositPayment exposes whether this action
        /// applies.
        /// </summary>
        public DelegateCommand TakeDepositPaymentCommand => GetCommand<DelegateCommand, BaseChildControl>(
            () => TakeDepositPaymentCommand,
            TakeDepositPayment,
            null);

        public AsyncDelegateCommand<BaseChildControl> RequestApprovalCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
            () => RequestApprovalCommand,
            RequestApproval,
            CanSubmitApprovalRequest);

        /// <summary>
        /// Approve and reject share Decide and the same can-execute rule, and differ only in the
        /// flag they pass.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> ApproveCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
            () => ApproveCommand,
            window => Decide(window, true),
            CanSubmitDecision);

        public AsyncDelegateCommand<BaseChildControl> RejectCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
            () => RejectCommand,
            window => Decide(window, false),
            CanSubmitDecision);

        /// <summary>
        /// Starts empty, so HasApprovals works before the first load.
        /// </summary>
        public IList<CustomerAccountVerificationApprovalRow> ApprovalRows { get; private set; } =
            new List<CustomerAccountVerificationApprovalRow>();

        public bool HasDepositRestriction => DepositRestriction != null;

        /// <summary>
        /// The first blocking deposit restriction from the last load, or null.
        /// </summary>
        public OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingRestrictionDto DepositRestriction { get; private set; }

        /// <summary>
        /// True while an approval waits and the current user may decide on one of the requests.
        /// </summary>
        public bool CanDecide => IsWaitingForApproval && _processingRestrictions?.Approvals?.Any(x => x.CanDecide) == true;

        /// <summary>
        /// For a ship order, its own business type; the shipping approval calls send it.
        /// </summary>
        private BusinessObjectType? OutboundShippingBusinessType => IsShipOrder ? InputModel?.Type : null;

        /// <summary>
        /// The document the verification was opened for: its business type and id.
        /// </summary>
        private (BusinessObjectType BusinessType, long? Id)? Relation => InputModel == null ? null : (InputModel.Type, InputModel.OrderId);

        /// A hold, an account lock or an order lock that was not overridden yet.
        public bool HasHoldRestrictions => InputModel?.HoldAlreadyOverridden != true
            && ((HoldOnInfoModel != null && HoldOnInfoModel.HoldOnReason != CustomerHoldOnReason.None)
                || IsAccountLocked
                || IsOrderLocked);

        /// True when the deposit is the only reason we're here: no hold and no lock.
        public bool ShowDepositOnlyHeader => HasDepositRestriction && !HasHoldRestrictions;

        /// Shipping payment-only header for ship orders that are blocked only by the
        /// shipping payment rule.
        public bool ShowPaymentOnlyHeader => InputModel?.Type == BusinessObjectType.ShipOrder
            && ShippingPaymentRequired
            && !IsAccountLocked
            && !IsOrderLocked
            && (HoldOnInfoModel == null || HoldOnInfoModel.HoldOnReason == CustomerHoldOnReason.None);

        /// The hold narrative shows unless one of the two compact panels
        /// (deposit-only / shipping-payment-only) is shown.
        public bool ShowHoldHeader => !ShowDepositOnlyHeader && !ShowPaymentOnlyHeader;

        /// Shown when the hold was already overridden.
        public bool ShowHoldOverriddenNote => InputModel?.HoldAlreadyOverridden == true;

        /// <summary>
        /// Counts one row per approval request in the last load.
        /// </summary>
        public bool HasApprovals => ApprovalRows.Count > 0;

        /// <summary>
        /// Null restrictions count as no approval state.
        /// </summary>
        public SaleOrderProcessingApprovalState ApprovalState =>
            _processingRestrictions?.ApprovalState ?? SaleOrderProcessingApprovalState.None;

        public bool IsWaitingForApproval => ApprovalState == SaleOrderProcessingApprovalState.Waiting;

        private bool IsShipOrder => InputModel?.Type == BusinessObjectType.ShipOrder;

        /// <summary>
        /// With no state, the generic credit-approvals label shows. Ship orders use admin wording
        /// (waiting, approved, rejected), and other orders show the enum name.
        /// </summary>
        public string ApprovalStateText => ApprovalState == SaleOrderProcessingApprovalState.None
            ? OMS.Resources.Dictionary.l_creditApprovals
            : (IsShipOrder ? ShippingApprovalStateText(ApprovalState) : ApprovalState.GetEnumName());

        private string ShippingApprovalStateText(SaleOrderProcessingApprovalState state)
        {
            switch (state)
            {
                case SaleOrderProcessingApprovalState.Waiting:
                    return OMS.Resources.Dictionary.l_waitingForAdminApproval;
                case SaleOrderProcessingApprovalState.Approved:
                    return OMS.Resources.Dictionary.l_adminApproved;
                case SaleOrderProcessingApprovalState.Rejected:
                    return OMS.Resources.Dictionary.l_adminRejected;
                default:
                    return OMS.Resources.Dictionary.l_creditApprovals;
            }
        }

        /// <summary>
        /// Shows while a request waits and the current user cannot decide on any of them.
        /// </summary>
        public bool ShowWaitingNote => IsWaitingForApproval && !CanDecide;

        /// <summary>
        /// For ship orders, only the shipping payment rule can be sent for approval. For other
        /// orders, a blocking deposit qualifies, or, unless the hold was already overridden, an
        /// account lock or a hold by available credit; a manual hold alone does not.
        /// </summary>
        private bool HasRequestableRestriction
        {
            get
            {
                if (IsShipOrder)
                {
                    return ShippingPaymentRequired;
                }

                return HasDepositRestriction
                    || (InputModel?.HoldAlreadyOverridden != true
                        && (IsAccountLocked || (HoldOnInfoModel != null && HoldOnInfoModel.HoldOnReason.HasFlag(CustomerHoldOnReason.HoldByAvailableCredit))));
            }
        }

        /// Ship orders always offer the approval flow; other orders only when the caller
        /// asked for processing restrictions.
        private bool OffersApprovalRequests => IsShipOrder || (InputModel?.IncludeProcessingRestrictions ?? false);

        /// "Request approval" — only when administrators exist to approve, no open request
        /// exists, and there is an actual administrator-approvable restriction.
        public bool CanRequestApproval => OffersApprovalRequests
            && (_processingRestrictions?.CanRequestApproval ?? false)
            && !IsWaitingForApproval
            && HasRequestableRestriction;

        /// <summary>
        /// Counterpart of CanRequestApproval for when the server reports that no request is
        /// possible. A ship order blocked by the payment rule, for example, makes this true while
        /// CanRequestApproval is false; an open waiting request does not affect it.
        /// </summary>
        public bool ShowNoAdministrators => OffersApprovalRequests
            && _processingRestrictions != null
            && !_processingRestrictions.CanRequestApproval
            && HasRequestableRestriction;

        /// <summary>
        /// Needs both a blocking deposit and the opener's permission in the input model.
        /// </summary>
        public bool CanTakeDepositPayment => HasDepositRestriction && (InputModel?.CanTakeDepositPayment ?? false);

        /// <summary>
        /// Setting the explanation re-evaluates the approval commands, since their checks require
        /// non-blank text.
        /// </summary>
        public string ApprovalExplanation
        {
            get => _approvalExplanation;
            set
            {
                _approvalExplanation = value;
                RaisePropertyChanged(() => ApprovalExplanation);
                RaiseApprovalCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Setting the reason re-evaluates approve and reject, which require it to be non-blank.
        /// </summary>
        public string DecisionReason
        {
            get => _decisionReason;
            set
            {
                _decisionReason = value;
                RaisePropertyChanged(() => DecisionReason);
                RaiseApprovalCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Holds the server's failure message; set only when a request or decision fails.
        /// </summary>
        public string ApprovalMessage
        {
            get => _approvalMessage;
            private set
            {
                _approvalMessage = value;
                RaisePropertyChanged(() => ApprovalMessage);
            }
        }

        /// <summary>
        /// Loads restrictions by SaleOrderId, then derives the deposit restriction and the approval
        /// rows before raising all dependent properties.
        /// </summary>
        private async Task LoadProcessingRestrictionsAsync()
        {
            _processingRestrictions = await _saleOrderService.LoadProcessingRestrictions(InputModel.SaleOrderId.Value);
            // Only a blocking restriction of type Deposit counts; anything else leaves this null.
            DepositRestriction = _processingRestrictions?.Restrictions?.FirstOrDefault(x => x.Type == SaleOrderProcessingRestrictionType.Deposit && x.IsBlocking);
            // A null DTO or null approvals list gives an empty row list, never null.
            ApprovalRows = _processingRestrictions?.Approvals?.Select(x => new CustomerAccountVerificationApprovalRow(x)).ToList()
                           ?? new List<CustomerAccountVerificationApprovalRow>();
            RaiseProcessingRestrictionProperties();
        }

        private void RaiseProcessingRestrictionProperties()
        {
            RaisePropertyChanged(() => DepositRestriction);
            RaisePropertyChanged(() => HasDepositRestriction);
            RaisePropertyChanged(() => HasHoldRestrictions);
            RaisePropertyChanged(() => ShowDepositOnlyHeader);
            RaisePropertyChanged(() => ShowHoldHeader);
            RaisePropertyChanged(() => ShowHoldOverriddenNote);
            RaisePropertyChanged(() => HasApprovals);
            RaisePropertyChanged(() => ApprovalState);
            RaisePropertyChanged(() => IsWaitingForApproval);
            RaisePropertyChanged(() => ApprovalStateText);
            RaisePropertyChanged(() => CanDecide);
            RaisePropertyChanged(() => ShowWaitingNote);
            RaisePropertyChanged(() => CanRequestApproval);
            RaisePropertyChanged(() => ShowNoAdministrators);
            RaisePropertyChanged(() => CanTakeDepositPayment);
        }

        /// <summary>
        /// Closes with the remaining deposit amount, or 0 when no deposit restriction is loaded,
        /// for the opener to act on.
        /// </summary>
        private void TakeDepositPayment(BaseChildControl window) => CloseWithOutcome(window,
            new CustomerAccountVerificationOutcome
            {
                Action = CustomerAccountVerificationAction.TakeDepositPayment,
                Amount = DepositRestriction?.RemainingAmount ?? 0
            });

        /// <summary>
        /// Requires a non-blank explanation and a runnable shared approval tag.
        /// </summary>
        private bool CanSubmitApprovalRequest(BaseChildControl window) =>
            !string.IsNullOrWhiteSpace(ApprovalExplanation) && _commandExecutionManager.CheckCommandCanExecute(ProcessingApprovalCommandTag);

        /// <summary>
        /// Requires a non-blank decision reason and a runnable shared approval tag.
        /// </summary>
        private bool CanSubmitDecision(BaseChildControl window) =>
            !string.IsNullOrWhiteSpace(DecisionReason) && _commandExecutionManager.CheckCommandCanExecute(ProcessingApprovalCommandTag);

        /// <summary>
        /// Ship orders call the shipping variant and pass the ship order's business type; other
        /// orders call the plain request. Both are keyed by the sale order id.
        /// </summary>
        private async Task<bool> RequestApproval(BaseChildControl window)
        {
            try
            {
                Wait(true);
                var result = IsShipOrder
                    ? await _saleOrderService.RequestShippingProcessingApproval(
                        InputModel.SaleOrderId.Value,
                        ApprovalExplanation,
                        OutboundShippingBusinessType ?? Relation?.BusinessType)
                    : await _saleOrderService.RequestProcessingApproval(InputModel.SaleOrderId.Value, ApprovalExplanation);
                return await CompleteRequest(window, result);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Shared ending for requests and decisions: a failure keeps the window open and shows the
        /// message, while a success notifies the user and closes the window.
        /// </summary>
        private Task<bool> CompleteRequest(BaseChildControl window, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult result)
        {
            // A null result counts as a failure with a null message.
            if (result?.Success != true)
            {
                ApprovalMessage = result?.Message;
                return Task.FromResult(false);
            }

            _sendNotificationManager.Success(result.Message);
            // Decisions end here too, so approve and reject also close with the ApprovalRequested
            // action.
            CloseWithOutcome(window, new CustomerAccountVerificationOutcome { Action = CustomerAccountVerificationAction.ApprovalRequested });
            return Task.FromResult(true);
        }

        /// <summary>
        /// Picks one of four service calls by order kind and approve flag. All are keyed by the
        /// sale order id and carry the decision reason.
        /// </summary>
        private async Task<bool> Decide(BaseChildControl window, bool approve)
        {
            try
            {
                Wait(true);
                OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult result;
                if (IsShipOrder)
                {
                    result = approve
                        ? await _saleOrderService.ApproveShippingProcessingApproval(
                            InputModel.SaleOrderId.Value, DecisionReason, OutboundShippingBusinessType ?? Relation?.BusinessType)
                        : await _saleOrderService.RejectShippingProcessingApproval(
                            InputModel.SaleOrderId.Value, DecisionReason, OutboundShippingBusinessType ?? Relation?.BusinessType);
                }
                else
                {
                    result = approve
                        ? await _saleOrderService.ApproveProcessingApproval(InputModel.SaleOrderId.Value, DecisionReason)
                        : await _saleOrderService.RejectProcessingApproval(InputModel.SaleOrderId.Value, DecisionReason);
                }

                return await CompleteRequest(window, result);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Called from the text setters, since all three can-execute checks read that text.
        /// </summary>
        private void RaiseApprovalCommandsCanExecuteChanged()
        {
            RequestApprovalCommand.RaiseCanExecuteChanged();
            ApproveCommand.RaiseCanExecuteChanged();
            RejectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>Closes the window and hands the outcome to the dialog opener.</summary>
        private void CloseWithOutcome(BaseChildControl window, CustomerAccountVerificationOutcome outcome)
        {
            // Both callers in this region close with Result true, so the opener tells the outcomes
            // apart by their Action.
            _navigationExplorer.CloseWindow(window, new CloseParameter { Result = new DialogResult { Result = true, OutputResult = outcome } });
        }

        #endregion
    }
}
