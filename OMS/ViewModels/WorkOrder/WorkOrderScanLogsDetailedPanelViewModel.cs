/*
 * Shows the scan logs recorded against one work order as a selectable list, and lets the user
 * reset, print, delete, or add the selected logs to the order. InitData takes the work order id,
 * loads the logs through the scan log service, and wraps each one in an item view model that
 * points back to this panel. The commands read each item's Selected and Status flags, and
 * CheckSelection recomputes the select-all flag and re-queries which commands are available. A
 * successful reset or add clears the whole list, and these two, like a delete that empties the
 * list, publish a WorkOrderChangedMessage and call InvokeSaved.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Reports.DataSources.Workorder;
using OMS.Domain.Models.ScanLog;
using OMS.Managers.Reports;
using OMS.Reports.WorkOrder;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ScanLogHistory;

namespace OMS.ViewModels.WorkOrder;

public class WorkOrderScanLogsDetailedPanelViewModel : DetailedPanelViewModel<long>, ISelectableBaseViewModel
{
    #region Services

    private readonly ScanLogService _scanLogService;

    private readonly WorkOrderService _workOrderService;

    private readonly MessageDialog _messageDialog;

    private readonly ReportStreamManager _reportStreamManager;

    #endregion

    #region Data

    /// <summary>
    /// Set only by InitData, and every service call below uses it, so the commands rely on InitData
    /// having received a long parameter first.
    /// </summary>
    private long _workOrderId;

    private ObservableRangeCollection<WorkOrderScanLogItemViewModel> _scanLogs;

    private bool _selectedAll;

    #endregion

    #region Constructors

    public WorkOrderScanLogsDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ScanLogService scanLogService,
        MessageDialog messageDialog,
        WorkOrderService workOrderService,
        ReportStreamManager reportStreamManager) : base(validationManager, viewParams, navigationManager,
        messenger)
    {
        _scanLogService = scanLogService;
        _messageDialog = messageDialog;
        _workOrderService = workOrderService;

        _reportStreamManager = reportStreamManager;

        _scanLogs = new ObservableRangeCollection<WorkOrderScanLogItemViewModel>();
    }

    #endregion

    #region Commands

    /// <summary>
    /// Enabled only while at least one selected log has status New; see CanAddLotToOrder.
    /// </summary>
    public SimpleAsyncDelegateCommand AddLogsToOrderCommand => GetAsyncCommand(() => AddLogsToOrderCommand,
        AddLotToOrderAsync,
        CanAddLotToOrder);

    public SimpleAsyncDelegateCommand ResetLogsCommand => GetAsyncCommand(() => ResetLogsCommand, ResetLogsAsync,
        () => ScanLogs.Any());

    public SimpleAsyncDelegateCommand PrintLogsCommand => GetAsyncCommand(() => PrintLogsCommand, PrintLogs,
        CanPrintLogs);

    public SimpleAsyncDelegateCommand DeleteLogCommand => GetAsyncCommand(() => DeleteLogCommand, DeleteLogAsync,
        CanDeleteLog);

    #endregion

    #region Fields

    public bool SelectedAll => _selectedAll;

    #endregion

    #region Properties

    public ObservableRangeCollection<WorkOrderScanLogItemViewModel> ScanLogs => _scanLogs;

    #endregion
    #region Methods

    public void CheckSelection()
    {
        // All returns true for an empty sequence, so SelectedAll becomes true when there are no
        // logs at all.
        _selectedAll = ScanLogs.All(x => x.Selected);

        RaisePropertyChanged(() => SelectedAll);

        // Command availability depends on which logs are selected, so every command is re-queried
        // after each selection change.
        RaiseCanExecuteChanged();
    }

    #endregion

    #region Load Data

    protected override Task InitData(object param)
    {
        // Any parameter that is not a long leaves the stored id and the list untouched and loads
        // nothing.
        if (param is not long workOrderId) return Task.CompletedTask;

        _workOrderId = workOrderId;

        return LoadDataAsync();
    }

    protected override void ClearDataInternal()
    {
        ScanLogs.Clear();
    }

    private async Task LoadDataAsync()
    {
        var response = await _scanLogService.LoadByOrderAsync(_workOrderId, BusinessObjectType.WorkOrder);

        // Logs from all returned groups are flattened into one list; each item reports changes
        // through ItemChanged and its selection to this panel.
        var items = response
            .SelectMany(x => x.Logs)
            .Select(x => new WorkOrderScanLogItemViewModel(x, ItemChanged) { ParentViewModel = this });

        // AddRange appends to whatever is already in the list; emptying it is left to
        // ClearDataInternal.
        ScanLogs.AddRange(items);
    }

    #endregion

    #region Print

    private async Task ResetLogsAsync()
    {
        var response = await _messageDialog.ShowQuestionDialogAsync("Do you want to Reset All Logs?");

        // Declining the dialog, or a false result from the service, leaves the list and the work
        // order unannounced.
        if (!response) return;

        var refreshResponse = await _scanLogService.ResetLogs(_workOrderId, BusinessObjectType.WorkOrder);

        if (!refreshResponse) return;

        ScanLogs.Clear();

        Messenger.Publish(new WorkOrderChangedMessage(_workOrderId));
        InvokeSaved();
    }
    private async Task PrintLogs()
    {
        // Logs without an Id are skipped, and CanPrintLogs only checks that logs exist, so an
        // empty id list can be passed on to the data source builder.
        var ids = ScanLogs
            .Where(x => x.Selected && x.Model.Id is not null)
            .Select(x => x.Model.Id!
                .Value)
            .ToList();

        WorkOrderBillOfMaterialsQtyLogsDataSourceRow source = await _workOrderService
            .BuildWorkOrderBomQtyLogsDataSource(_workOrderId, ids);

        await _reportStreamManager.FillStream(source);

        WorkOrderBillOfMaterialsQtyLogsReport report = new WorkOrderBillOfMaterialsQtyLogsReport
        {
            DataSource = new[] { source }
        };

        // The filled source becomes the single row of the report's data source before printing.
        await PrintHelperEx.PrintReportAsync(report);
    }

    private bool CanPrintLogs() => ScanLogs.Any();

    private async Task DeleteLogAsync()
    {
        var response = await _messageDialog.ShowQuestionDialogAsync("Do you want to Delete the selected logs?");

        if (!response) return;

        // Logs with status Added are never deleted. CanDeleteLog applies the same filter, so the
        // command stays disabled when only Added logs are selected.
        var itemsToRemove = ScanLogs
            .Where(x => x.Selected && x.Status != ScanLogExceptionStatus.Added)
            .ToList();

        // Selected logs without an Id are still removed from the list on success but are not sent
        // to the service. For example, three selected logs with one lacking an Id send two ids and
        // remove three rows.
        var ids = itemsToRemove
            .Select(x => x.Model)
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id!.Value)
            .ToList();

        var deleteResponse = await _scanLogService.DeleteByIds(ids.ToArray());

        if (!deleteResponse) return;

        ScanLogs.RemoveRange(itemsToRemove);

        // The work order is announced as changed only once the last log is gone.
        if (!ScanLogs.Any())
        {
            Messenger.Publish(new WorkOrderChangedMessage(_workOrderId));
            InvokeSaved();
        }
    }

    private bool CanDeleteLog() => ScanLogs.Any(x => x.Selected && x.Status != ScanLogExceptionStatus.Added);

    #endregion

    #region Add To Order

    private async Task AddLotToOrderAsync()
    {
        var response = await _messageDialog.ShowQuestionDialogAsync("Do you want to Add the selected logs?");

        if (!response) return;

        // Only selected logs with status New and an Id are sent, matching the CanAddLotToOrder
        // check apart from the Id test.
        var ids = ScanLogs
            .Where(x => x.Selected && x.Status == ScanLogExceptionStatus.New && x.Model.Id is not null)
            .Select(x => x.Model.Id!.Value)
            .ToList();

        var refreshResponse = await _workOrderService.AddLogToOrderAsync(_workOrderId, ids);

        if (!refreshResponse) return;

        // On success the whole list is cleared, not just the logs that were added.
        ScanLogs.Clear();

        Messenger.Publish(new WorkOrderChangedMessage(_workOrderId));
        InvokeSaved();
    }

    private bool CanAddLotToOrder() => ScanLogs.Any(x => x.Selected && x.Status == ScanLogExceptionStatus.New);

    #endregion

    #region Selectable

    public void SelectionChanged() => CheckSelection();

    /// <summary>
    /// The callback handed to each item in LoadDataAsync. It completes at once and does nothing.
    /// </summary>
    public Task ItemChanged() => Task.CompletedTask;

    #endregion

    /// <summary>
    /// Copies the current select-all flag onto one log.
    /// </summary>
    private void SelectLogs(WorkOrderScanLogItemViewModel log) => log.SetSelection(SelectedAll);
}
