/*
 * Backs a read-only dialog that shows one work order's production info: its customers, sale orders
 * and production flows with their tickets. InitViewParamsInternal reads the Id from the view
 * params. InitializeInternal then loads the info from the work order service, reads company
 * settings and wraps each flow and ticket in row view models whose parent is this dialog. Commands
 * open customers, the work order, transactions and a new item receipt, and they print ticket,
 * bill-of-materials and pallet address labels. Ticket status changes go to the server, the local
 * status is restored when the server refuses, and the user is offered the transaction that blocks
 * the change.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Core.ReportDesigner;
using OMS.Models.Schedule.Production;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.DataSources.Label;
using OMS.Reports.ReportDesigner;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;
using OMS.Core.Helpers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;
using OMS.ViewModels.WorkOrder.ProductionLine;
using static OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs.ProductionLineFlowDetailsProductionFlowTicketViewModel;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs;

/// <summary>
/// Model is set only in InitializeInternal, so the Model-based properties below give results only
/// after initialization has run.
/// </summary>
public class ProductionLineFlowDetailsDialogViewModel : EditViewModel<ProductionLineRequestProductionInfo>
{
    private readonly WorkOrderService _workOrderService;
    private readonly INavigationExplorer _navigationExplorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly WorkOrderLabelPrintProvider _workOrderLabelPrintProvider;
    private readonly MessageDialog _messageDialog;

    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly PalletService _palletService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly CustomReportService _customReportService;
    private readonly ReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly ReportTypeInitializer _reportTypeInitializer;

    /// <summary>
    /// Id of the production info to load, read from the view params; it stays 0 when the caller
    /// passed no Id.
    /// </summary>
    private long _id;

    public ProductionLineFlowDetailsDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Utils.Helpers.Messenger.Messenger messenger,
        WorkOrderService workOrderService,
        INavigationExplorer navigationExplorer,
        ITransactionNavigationHelper transactionNavigationHelper,
        WorkOrderLabelPrintProvider workOrderLabelPrintProvider,
        MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider,
        PalletService palletService,
        PrinterSettingManager printerSettingManager,
        CustomReportService customReportService,
        ReportSettingsCacheManager reportSettingsCacheManager,
        ReportTypeInitializer reportTypeInitializer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _workOrderService = workOrderService;
        _navigationExplorer = navigationExplorer;
        _transactionNavigationHelper = transactionNavigationHelper;
        _workOrderLabelPrintProvider = workOrderLabelPrintProvider;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _palletService = palletService;
        _printerSettingManager = printerSettingManager;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _reportTypeInitializer = reportTypeInitializer;
    }

    /// <summary>
    /// Enabled only when there is exactly one customer; that customer's name and phone are what get
    /// handed on.
    /// </summary>
    public DelegateCommand OpenCustomerTransactionsCommand => GetCommand(() => OpenCustomerTransactionsCommand, OpenCustomerTransactions, CanOpenCustomerTransactions);

    /// <summary>
    /// Takes the work order id from the view; a null id does nothing.
    /// </summary>
    public DelegateCommand OpenWorkOrderCommand => GetCommand<long?>(() => OpenWorkOrderCommand, OpenWorkOrder);

    /// <summary>
    /// Prints labels for every selected ticket across all flows, and can run only while at least
    /// one ticket is selected.
    /// </summary>
    public SimpleAsyncDelegateCommand PrintLabelsCommand => GetAsyncCommand(() => PrintLabelsCommand, PrintLabels, CanPrintLabels);

    /// <summary>
    /// Each ticket print command gets its ticket from the row; a null ticket returns false without
    /// printing.
    /// </summary>
    public AsyncDelegateCommand<WorkOrderTicketDto> PrintLabelCommand => GetAsyncCommand<WorkOrderTicketDto>(() => PrintLabelCommand, PrintLabel);

    public AsyncDelegateCommand<WorkOrderTicketDto> PrintCompleteLabelCommand => GetAsyncCommand<WorkOrderTicketDto>(() => PrintCompleteLabelCommand, PrintCompleteLabel);

    public AsyncDelegateCommand<ProductionLineFlowDetailsProductionFlowTicketViewModel> PrintGeneralLabelCommand => GetAsyncCommand<ProductionLineFlowDetailsProductionFlowTicketViewModel>(() => PrintGeneralLabelCommand, PrintGeneralLabel);

    public AsyncDelegateCommand<long?> PrintBomLabelCommand => GetAsyncCommand<long?>(() => PrintBomLabelCommand, PrintBomLabel);

    public DelegateCommand OpenTransactionCommand => GetCommand<NameDto>(() => OpenTransactionCommand, OpenTransaction);

    /// <summary>
    /// Asks the server to reallocate tickets for the loaded production info's id.
    /// </summary>
    public SimpleAsyncDelegateCommand ReAllocateTicketsCommand => GetAsyncCommand(() => ReAllocateTicketsCommand, ReAllocateTickets);

    public DelegateCommand CreateItemReceiptCommand => GetCommand<WorkOrderTicketDto>(() => CreateItemReceiptCommand, CreateItemReceipt);

    public IList<CustomerShortDto> Customers => Model.Customers;

    /// <summary>
    /// False for both a null list and an empty list.
    /// </summary>
    public bool HasCustomers => Customers is { Count: > 0 };

    /// <summary>
    /// True only when the list holds exactly one customer.
    /// </summary>
    public bool IsSingleCustomer => HasCustomers && Customers?.Count == 1;

    public IList<NameDto> SaleOrders => Model.SaleOrders;

    public bool HasSaleOrders => SaleOrders is { Count: > 0 };

    /// <summary>
    /// Copied from the company's ShowSecondaryInputFields setting during initialization and false
    /// until then.
    /// </summary>
    public bool ShowSecondaryDescription { get; set; }

    public long? WorkOrderId => Model.WorkOrder?.Id;

    public string WorkOrderName => Model.WorkOrder?.Name;

    public string ItemName => Model.Item?.Name;

    public string Description => Model.Description;

    public string SecondaryDescription => Model.SecondaryDescription;

    private List<ProductionLineFlowDetailsProductionFlowViewModel> _productionFlows;
    /// <summary>
    /// Built once in InitializeInternal and null before that, which is why CanPrintLabels reads it
    /// with a null-conditional.
    /// </summary>
    public List<ProductionLineFlowDetailsProductionFlowViewModel> ProductionFlows => _productionFlows;

    public async Task<bool> ChangeTicketStatus(WorkOrderTicketDto ticket, WorkOrderTicketStatus? newStatus)
    {
        // The ticket goes to the server with the new status; without one it is sent as it stands
        // (for example with a recorded quantity). A refused change puts the old status back.
        var previousStatus = ticket.Status;
        if (newStatus.HasValue)
            ticket.Status = newStatus.Value;
        var result = await _workOrderService.ChangeTicketStatus(ticket);
        // A false Status means the server refused the change, so the ticket's local status is put
        // back before the user is told.
        if (result.Status == false)
        {
            ticket.Status = previousStatus;
            // The attached-to-transaction error carries the transaction's name under the
            // "TransactionName" key, and the user is offered the ticket's latest item receipt to
            // open.
            if (result.Errors?.ContainsKey(OMS.Shared.Common.ErrorCodes.WorkOrderTicketErrorCodes.WorkOrderTicketAlreadyAttachedToTransaction) == true)
            {
                var transactionName = result.Errors.FirstOrDefault(x=>x.Key == "TransactionName").Value;

                ShowTransactionNavigationMessage(transactionName, ticket.ItemReceipts?.LastOrDefault(), OpenTransaction);
            }
            else
            {
                await _messageDialog.ShowAsync(result.Message);
            }
            // Returning false lets SetDataContext put the status picker back to the restored
            // status.
            return false;
        }

        return true;
    }

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // _id changes only when the view params carry an Id.
        if (ViewParams.HasValue<long>("Id"))
            _id = ViewParams.Get<long>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (!await base.InitializeInternal())
            return false;

        // The dialog never enters edit mode; it only reads and acts on tickets.
        ViewMode = ViewMode.Readonly;
        Model = await _workOrderService.LoadWorkOrderProductionInfo(_id);

        var companySettings = await _companySettingsProvider.GetCompanySettings();

        ShowSecondaryDescription = companySettings.ShowSecondaryInputFields;

        // Each ticket row is resolved fresh from the locator, given its ticket and this dialog as
        // parent, and initialized without awaiting, so row initialization may still be running
        // when this returns true.
        _productionFlows = Model.ProductionFlows.Select(x => new ProductionLineFlowDetailsProductionFlowViewModel
        {
            Model = x,
            Tickets = x.Tickets.Select(c =>
            {
                var ticket = DependencyLocatorBase.Resolve<ProductionLineFlowDetailsProductionFlowTicketViewModel>();
                ticket.Model = c;
                ticket.ParentViewModel = this;
                ticket.Initialize().Forget();
                return ticket;
            }).ToList()
        }).ToList();

        return true;
    }

    private bool CanOpenCustomerTransactions()
    {
        return IsSingleCustomer;
    }

    private void OpenCustomerTransactions()
    {
        // Repeats the CanExecute check because the method can also be reached without it.
        if (!IsSingleCustomer)
            return;

        var customer = Customers?.FirstOrDefault();

        if (customer == null)
            return;

        // The single customer's name and phone are put into ViewParams under these keys before the
        // customer list opens.
        ViewParams["OpenCustomerListName"] = customer.Name;
        ViewParams["OpenCustomerLisPhone"] = customer.MainPhone;

        _navigationExplorer.ShowCustomerList();
    }

    private void OpenWorkOrder(long? workOrderId)
    {
        if (workOrderId is null)
            return;

        // The id is stored under the name of WorkOrderEditViewModel.Id before the work order view
        // opens.
        ViewParams[nameof(WorkOrderEditViewModel.Id)] = workOrderId;

        _navigationExplorer.ShowWorkOrder();
    }

    private Task PrintLabels()
    {
        // Collects the ids of the selected tickets across flows; for example, with flows holding
        // tickets 5 (selected), 6, and 7 (selected), the array is [5, 7].
        var ticketIds = ProductionFlows
            .SelectMany(x => x.Tickets.Where(c => c.Selected).Select(a => a.Model.Id!.Value))
            .ToArray();

        return PrintLabelsInternal(ticketIds);
    }

    private bool CanPrintLabels()
    {
        // The same selection query as PrintLabels, reduced to whether any ticket is selected.
        return ProductionFlows?.SelectMany(x => x.Tickets.Where(c => c.Selected).Select(a => a.Model.Id.Value)).Any() == true;
    }

    private async Task<bool> PrintLabel(WorkOrderTicketDto ticket)
    {
        if(ticket is null)
            return false;

        // The single id becomes a one-element array for the params parameter.
        await PrintLabelsInternal(ticket.Id.Value);

        return true;
    }

    private async Task<bool> PrintCompleteLabel(WorkOrderTicketDto ticket)
    {
        if (ticket is null)
            return false;

        // A ticket that is not yet Completed is first completed on the server, with the same
        // rollback and transaction prompt as ChangeTicketStatus; a refusal stops before any
        // printing.
        if(ticket.Status != WorkOrderTicketStatus.Completed)
        {
            var previousStatus = ticket.Status;
            ticket.Status = WorkOrderTicketStatus.Completed;
            var result = await _workOrderService.ChangeTicketStatus(ticket);
            if (result.Status == false)
            {
                ticket.Status = previousStatus;
                if (result.Errors?.ContainsKey(OMS.Shared.Common.ErrorCodes.WorkOrderTicketErrorCodes.WorkOrderTicketAlreadyAttachedToTransaction) == true)
                {
                    var transactionName = result.Errors.FirstOrDefault(x => x.Key == "TransactionName").Value;

                    ShowTransactionNavigationMessage(transactionName, ticket.ItemReceipts?.LastOrDefault(), OpenTransaction);
                }
                else
                {
                    await _messageDialog.ShowAsync(result.Message);
                }
                return false;
            }
        }

        // Picks the latest InitialQty log with a positive quantity and at least one pallet; with
        // none, the user is told to reprint from the history and nothing is printed.
        var log = ticket.Logs.LastOrDefault(x => x != null && x.Type == WorkOrderTicketLogType.InitialQty && x.Qty > 0 && x.PalletIds?.Length > 0);
        if (log is null)
        {
            await _messageDialog.ShowAsync("Infelizmente não foi possível realizar a impressão da etiqueta, por favor tente reimprimir a etiqueta pelo histórico.");
            return false;
        }

        // Prints the pallet address labels for that log's pallets.
        await ReprintCompleteLabel(log);

        // Then prints the ticket label through the owning row's parent PrintLabelCommand, which
        // routes to PrintLabel and marks the ticket Completed locally.
        ProductionFlows?.SelectMany(x => x.Tickets).FirstOrDefault(x => x.Model == ticket)?.ParentViewModel?.PrintLabelCommand.Execute(ticket);

        return true;
    }

    private async Task<bool> ReprintCompleteLabel(WorkOrderTicketLogDto dto)
    {
        // Applies the same filter (InitialQty, quantity above zero, at least one pallet) to the
        // log's nested logs; with no match it returns false and prints nothing.
        var log = dto.Logs.Where(x => x != null && x.Type == WorkOrderTicketLogType.InitialQty && x.Qty > 0 && x.PalletIds?.Length > 0).LastOrDefault();
        if (log is null)
        {
            return false;
        }

        await PrintPallet(log);
        return true;
    }

    private async Task PrintLabelsInternal(params long[] ticketIds)
    {
        // All ids go to one report call; afterwards each matching row ticket is set to Completed
        // locally without another server call, and ids found in no flow are skipped.
        await _workOrderLabelPrintProvider.PrintWorkOrderTicketLabelReport(ticketIds);

        foreach (var ticketId in ticketIds)
        {
            var productionFlow = ProductionFlows.FirstOrDefault(x=> x.Tickets.Any(c=>c.Model.Id == ticketId));
            var ticket = productionFlow?.Tickets.FirstOrDefault(x => x.Model.Id == ticketId);
            if (ticket is not null)
            {
                ticket.Model.Status = WorkOrderTicketStatus.Completed;
            }
        }
    }

    private async Task<bool> PrintBomLabel(long? ticketId)
    {
        if(ticketId is null)
            return false;

        // Prints the bill-of-materials label for one ticket id.
        await _workOrderLabelPrintProvider.PrintWorkOrderBillOfMaterialsLabelReport(ticketId.Value);

        return true;
    }

    private async Task ReAllocateTickets()
    {
        await _workOrderService.ReAllocateTickets(Model.Id!.Value);
    }

    private async Task<bool> PrintGeneralLabel(ProductionLineFlowDetailsProductionFlowTicketViewModel ticket)
    {
        // Prints the same ticket label report as PrintLabel but leaves the ticket's local status
        // unchanged.
        await _workOrderLabelPrintProvider.PrintWorkOrderTicketLabelReport(ticket.Model.Id!.Value);
        return true;
    }

    private async Task<bool> PrintPallet(WorkOrderTicketLogDto log)
    {
        // Uses the printer configured for pallet address labels.
        var defaultPrinter = _printerSettingManager.Settings.PalletAddressLabelPrinter;

        var company = await _companySettingsProvider.GetCompanySettings();

        // The label size is fixed at LargeDouble; the same size is passed as an int when the
        // report is built.
        var size = PalletAddressLabelSize.LargeDouble;

        var dataSource = new List<PalletAddressLabelDataSourceRow>();

        // Adds one row per address entry of each pallet; for example, two pallets with 3 and 1
        // entries give 4 rows, each stamped with the company name.
        foreach (var palletId in log.PalletIds)
        {
            var items = await _palletService.LoadPalletAddressInfoAsync(palletId);
            foreach (var item in items)
            {
                dataSource.Add(new PalletAddressLabelDataSourceRow
                {
                    PalletId = item.PalletId,
                    PalletName = item.PalletName,
                    AddressActive = item.AddressActive,
                    AddressId = item.AddressId,
                    AddressName = item.AddressName,
                    ItemName = item.ItemName,
                    AllocatedQty = item.AllocatedQty,
                    CompanyName = company.CompanyName,
                    Size = size
                });
            }
        }

        // Custom pallet address label layouts are loaded and handed to the cache manager, which
        // builds the report from them and the rows.
        var customReports = await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PalletAddressLabel });

        var report = await _reportSettingsCacheManager.InitializePalletAddressLabelReportXType((int)PalletAddressLabelSize.LargeDouble, company.CompanyName, dataSource, customReports);

        await report.PrintReportAsync(defaultPrinter);

        return true;
    }

    private void OpenTransaction(NameDto model)
    {
        // Nothing to open for a missing document or one without an id.
        if (model?.Id == null)
            return;

        // Navigation starts without being awaited.
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id).Forget();
    }

    private void CreateItemReceipt(WorkOrderTicketDto ticket)
    {
        // The item receipt editor opens for the ticket's production scheduling, as the work order
        // editor opens it.
        ViewParams["Id"] = null;
        // The parameter carries the ticket's scheduling id and ticket id for the item receipt
        // editor.
        ViewParams["InputParameter"] = new ItemReceiptParamModel
        {
            ProductionSchedulingId = ticket.ProductionLineSchedulingId,
            WorkOrderTicketId = ticket.Id,
        };

        _navigationExplorer.ShowItemReceipt();
    }

    /// <summary>
    /// Tells the user that the ticket is attached to the named transaction and, when they agree,
    /// opens it (the ticket's item receipt) through the given action.
    /// </summary>
    private void ShowTransactionNavigationMessage(string transactionName, NameDto transaction, Action<NameDto> openTransaction)
    {
        // Shown as a Yes/No question; any answer other than Yes leaves without navigating.
        var message = $"The ticket is already attached to {transactionName}. Do you want to open it?";
        if (_messageDialog.Show(message, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
            return;

        // A null transaction reaches OpenTransaction, which then returns without opening anything.
        openTransaction(transaction);
    }

    /// <summary>
    /// A status picked in a ticket row: the row's ticket gets the chosen status, and the picker
    /// goes back to the ticket's status when the change is refused.
    /// </summary>
    public async Task SetDataContext(OnDetailItemChangeStatusParam param)
    {
        // Acts only when the sender is a framework element whose DataContext is a ticket row.
        if (param?.Sender is not System.Windows.FrameworkElement { DataContext: ProductionLineFlowDetailsProductionFlowTicketViewModel ticket })
            return;

        // Takes the first status among the added items; a missing status or one equal to the
        // ticket's current status does nothing.
        var newStatus = param.Args?.AddedItems?.OfType<WorkOrderTicketStatus>().FirstOrDefault();
        if (newStatus == null || newStatus == ticket.Model.Status)
            return;

        // On refusal, a selector sender is reset to the status that ChangeTicketStatus restored on
        // the model.
        if (!await ChangeTicketStatus(ticket.Model, newStatus) && param.Sender is System.Windows.Controls.Primitives.Selector selector)
        {
            selector.SelectedItem = ticket.Model.Status;
        }
    }
}

/// <summary>
/// The status picker of a ticket row and the selection it made.
/// </summary>
public class OnDetailItemChangeStatusParam
{
    /// <summary>
    /// Keeps the picker and its selection-changed arguments for SetDataContext to read.
    /// </summary>
    public OnDetailItemChangeStatusParam(object sender, System.Windows.Controls.SelectionChangedEventArgs args)
    {
        Sender = sender;
        Args = args;
    }

    public object Sender { get; }

    public System.Windows.Controls.SelectionChangedEventArgs Args { get; }
}
