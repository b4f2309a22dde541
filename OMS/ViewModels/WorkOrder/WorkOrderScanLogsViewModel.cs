/*
 * Shows the scan logs recorded against one work order and lets the user delete selected logs,
 * reset all of them, or attach selected new logs to the order. Initialization loads the logs
 * through the scan log service and flattens them into item view models that hold this view model
 * as their parent. Selection changes flow back through SelectionChanged, which recomputes the
 * select-all flag and tells the commands to re-check whether they can run. Reset and attach ask
 * for confirmation in a message dialog first; delete sends the selected ids without asking.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Resources;
using OMS.ViewModels.Item.ScanLogHistory;

namespace OMS.ViewModels.WorkOrder;

public class WorkOrderScanLogsViewModel : ValidationViewModel, ISelectableBaseViewModel
{
    private readonly ScanLogService _scanLogService;
    private readonly WorkOrderService _workOrderService;
    private readonly MessageDialog _messageDialog;
    private long _workOrderId;
    private ObservableRangeCollection<WorkOrderScanLogItemViewModel> _scanLogs;
    private bool _selectedAll;

    public WorkOrderScanLogsViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        ScanLogService scanLogService,
        WorkOrderService workOrderService,
        MessageDialog messageDialog) : base(validationManager, navigationManager, messenger, viewParams)
    {
        _scanLogService = scanLogService;
        _workOrderService = workOrderService;
        _messageDialog = messageDialog;
        // Starting with an empty collection lets the command predicates call ScanLogs.Any() before
        // anything has loaded.
        ScanLogs = [];
    }

    /// <summary>
    /// Whether the command is enabled comes from CanAddLotToOrder, and that is re-checked whenever
    /// CheckSelection raises CanExecuteChanged.
    /// </summary>
    public SimpleAsyncDelegateCommand AddLogsToOrderCommand =>
        GetAsyncCommand(() => AddLogsToOrderCommand, AddLotToOrderAsync, CanAddLotToOrder);

    public SimpleAsyncDelegateCommand ResetLogsCommand =>
        GetAsyncCommand(() => ResetLogsCommand, ResetLogsAsync, () => ScanLogs.Any());

    public SimpleAsyncDelegateCommand DeleteLogCommand =>
        GetAsyncCommand(() => DeleteLogCommand, DeleteLogAsync, CanDeleteLog);

    public bool SelectedAll => _selectedAll;

    public ObservableRangeCollection<WorkOrderScanLogItemViewModel> ScanLogs { get => _scanLogs; set => SetProperty(() => ScanLogs, ref _scanLogs, value); }

    public void CheckSelection()
    {
        // All returns true on an empty list, so SelectedAll is true when no logs are loaded; with
        // three logs and two selected it is false.
        _selectedAll = ScanLogs.All(x => x.Selected);

        RaisePropertyChanged(() => SelectedAll);
        // Every command's predicate depends on the current selection, so all of them must be
        // re-evaluated after it changes.
        this.RaiseCanExecuteChanged();
    }

    protected override async Task<bool> InitializeInternal()
    {
        var baseInitialize = await base.InitializeInternal();
        // If the base initialization fails, no data is loaded and false is passed on.
        if (!baseInitialize)
            return false;

        await LoadDataAsync();

        return baseInitialize;
    }

    private async Task LoadDataAsync()
    {
        var logs = await _scanLogService.LoadByOrderAsync(_workOrderId, BusinessObjectType.WorkOrder);
        // Clearing before AddRange makes a reload replace the list rather than append a second
        // copy of every log.
        ScanLogs.Clear();
        // Each loaded entry carries its own list of logs, and SelectMany merges those lists into
        // one flat list of rows.
        ScanLogs.AddRange(logs.SelectMany(x => x.Logs).Select(x => new WorkOrderScanLogItemViewModel(x) { ParentViewModel = this }));
    }

    private async Task ResetLogsAsync()
    {
        var result = await _messageDialog.ShowMessageDialog(MessageResources.ResetScanLogs, MessageResources.ResetScanLogsTitle, MessageResources.ResetScanLogsYesNo);

        // Nothing changes unless the user confirms; after a reset the list is reloaded so that it
        // shows the server's new state.
        if (result)
        {
            await _scanLogService.ResetLogs(_workOrderId, BusinessObjectType.WorkOrder);
            await LoadDataAsync();
        }
    }

    private async Task DeleteLogAsync()
    {
        // Ignored logs are left out even when selected. For example, selected A (id 5), B (no id)
        // and C (Ignored, id 7) send only [5], and on success A and B are removed while C stays.
        var logs = ScanLogs.Where(x => x.Selected && x.Status != ScanLogExceptionStatus.Ignored).ToList();
        bool result = await _scanLogService.DeleteByIds(logs.Select(x => x.Model).Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToArray());

        // The rows are removed locally only when the service reports success; otherwise the list
        // stays as it was.
        if (result)
            ScanLogs.RemoveRange(logs);
    }

    private bool CanDeleteLog()
    {
        return ScanLogs.Any(x => x.Selected && x.Status != ScanLogExceptionStatus.Ignored);
    }

    private async Task AddLotToOrderAsync()
    {
        var result = await _messageDialog.ShowMessageDialog(MessageResources.AddLogToWorkOrderQuestion, MessageResources.AddLogToWorkOrderTitle, MessageResources.AddLogToWorkOrderButtons);
        if (!result)
            return;

        // Only selected logs with status New and an id are sent, so any selected row without an id
        // is dropped from the request.
        var logs = ScanLogs.Where(x => x.Selected && x.Status == ScanLogExceptionStatus.New && x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();
        await _workOrderService.AddLogToOrderAsync(_workOrderId, logs);
    }

    private bool CanAddLotToOrder()
    {
        return ScanLogs.Any(x => x.Selected && x.Status == ScanLogExceptionStatus.New);
    }

    private void SelectAll(WorkOrderScanLogItemViewModel log)
    {
        log.SetSelection(SelectedAll);
    }

    public void SelectionChanged()
    {
        CheckSelection();
    }

    /// <summary>
    /// Nothing is done here, so the returned task is already complete.
    /// </summary>
    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }
}
