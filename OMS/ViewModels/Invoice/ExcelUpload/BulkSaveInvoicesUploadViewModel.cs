/*
 * Lets the user confirm and start a bulk create/update of uploaded invoice rows, then tracks the
 * server-side background action by polling its status every three seconds. Save fires the create
 * call without awaiting it and starts the timer; each tick runs CheckState, which reads the status
 * for ActionIdentifier and updates the bound counts, the Completed flag and ProgressMessage. A
 * failed status that has a linked action moves polling onto that linked identifier. A cancel, a
 * completion or a failure without a link stops the timer. StopAction asks for confirmation and
 * requests cancellation, and DestroyInternal stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Invoice.CreateNewInvoice.Params;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.ExcelUpload;

public class BulkSaveInvoicesUploadViewModel : EditViewModel
{
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly InvoiceService _invoiceService;
    private readonly Timer _timer;
    /// <summary>
    /// Backing fields for the bound properties; the timer thread and the create call's error path
    /// both write them.
    /// </summary>
    private long _completedItemsCount;
    private long _allItemsCount;
    private bool _processing;
    private bool _completed;
    private string _progressMessage;
    /// <summary>
    /// Guard flag for CheckState: 1 while a poll runs, 0 otherwise, switched only with
    /// Interlocked.Exchange.
    /// </summary>
    private int _checkingState;

    public BulkSaveInvoicesUploadViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,
        OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog,
        InvoiceService invoiceService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        _timer = new Timer { Interval = 3000 };
        _invoiceService = invoiceService;
    }

    public DelegateCommand StopActionCommand =>
        GetCommand(() => StopActionCommand, StopAction, CanStopAction);

    public long CompletedItemsCount
    {
        get { return _completedItemsCount; }
        set
        {
            _completedItemsCount = value;
            RaisePropertyChanged(() => CompletedItemsCount);
        }
    }

    public long AllItemsCount
    {
        get { return _allItemsCount; }
        set
        {
            _allItemsCount = value;
            RaisePropertyChanged(() => AllItemsCount);
        }
    }

    public bool Processing
    {
        get { return _processing; }
        set
        {
            _processing = value;
            RaisePropertyChanged(() => Processing);
        }
    }

    public bool Completed
    {
        get { return _completed; }
        set
        {
            _completed = value;
            RaisePropertyChanged(() => Completed);
        }
    }

    public string ProgressMessage
    {
        get { return _progressMessage; }
        set
        {
            _progressMessage = value;
            RaisePropertyChanged(() => ProgressMessage);
        }
    }

    protected Guid ActionIdentifier { get; set; }

    protected BulkActionProgressModel ActionProgressModel { get; set; }

    protected IList<BulkCreateInvoicesModel> InputModel { get; set; }

    /// <summary>
    /// InputModel must be set here before InitializeInternal runs, because a null list makes
    /// GroupBy throw.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<BulkCreateInvoicesModel>>("InputModel");
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    /// <summary>
    /// Save is available only before a run starts, only when at least one invoice was grouped, and
    /// never again after completion.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // Counts distinct invoices rather than rows: rows with invoice numbers A, A, B give 2.
        // Later polls overwrite this with the server's AllTransactionCount.
        AllItemsCount = InputModel.GroupBy(x => x.InvoiceNumber).Count();
        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();
        base.DestroyInternal();
    }

    /// <summary>
    /// Returns true as soon as the action is started, not when it finishes. A create failure
    /// surfaces through RunBulkCreate's catch, and progress surfaces through the timer.
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window)
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) !=
            MessageBoxResult.Yes)
            return Task.FromResult(false);

        Processing = true;
        // The timer starts before the create call, so progress polling covers the whole run.
        StartTimer();
        RunBulkCreate(new BulkCreateInvoicesProgressBarModel
        {
            Items = InputModel,
            ActionIdentifier = ActionIdentifier
        }).Forget();
        return Task.FromResult(true);
    }

    /// <summary>
    /// Any exception from the create call stops polling, clears the running state and shows the
    /// exception's message.
    /// </summary>
    private async Task RunBulkCreate(BulkCreateInvoicesProgressBarModel model)
    {
        try
        {
            await _invoiceService.BulkCreate(model);
        }
        catch (Exception ex)
        {
            StopTimer();
            Processing = false;
            ProgressMessage = string.Empty;
            _messageDialog.Show(ex.Message);
        }
    }

    private void StartTimer()
    {
        // The Enabled check keeps OnTimerElapsed from being subscribed twice when StartTimer is
        // called again.
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;
        // Polls once straight away so the first status shows without waiting for the first
        // three-second tick.
        CheckState();
    }

    private void StopTimer()
    {
        if (!_timer.Enabled)
        {
            return;
        }

        _timer.Elapsed -= OnTimerElapsed;
        _timer.Enabled = false;
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
        CheckState();
    }

    /// <summary>
    /// Runs from the timer on a pool thread; a poll still running makes the next one skip, and an
    /// exception ends only the current poll.
    /// </summary>
    private async void CheckState()
    {
        if (System.Threading.Interlocked.Exchange(ref _checkingState, 1) == 1)
        {
            return;
        }

        try
        {
            await CheckStateCore();
        }
        catch (Exception)
        {
            // The next timer tick polls again.
        }
        finally
        {
            // The flag is reset in finally, so a poll that throws still lets the next tick run.
            System.Threading.Interlocked.Exchange(ref _checkingState, 0);
        }
    }

    private async Task CheckStateCore()
    {
        // The service returns a collection and only its first entry is used. A null or empty
        // result leaves the model null, which shows "Preparing data" and falls through to the else
        // branch below.
        ActionProgressModel = (await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier))?
            .FirstOrDefault();

        if (ActionProgressModel == null)
        {
            ProgressMessage = "Preparing data";
        }

        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Failed)
        {
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                // Later polls, and StopAction's cancel, use the linked identifier from here on.
                // The model fetched for it is not evaluated until the next tick.
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                ActionProgressModel = (await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier))?
                    .FirstOrDefault();
            }
            else
            {
                StopTimer();
                Processing = false;
                ProgressMessage = string.Empty;
                _messageDialog.Show("Bulk approve action already running");
            }
        }
        else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            StopTimer();
            ProgressMessage = "Canceled";
        }
        else
        {
            if (ActionProgressModel != null)
            {
                CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                AllItemsCount = ActionProgressModel.AllTransactionCount;
                // For example, 3 of 10 finished transactions gives "Bulk create/update items: 3 of
                // 10".
                ProgressMessage = $"Bulk create/update items: {CompletedItemsCount} of {AllItemsCount}";
            }

            // A null status counts as not completed, so polling continues.
            var isCompleted = ActionProgressModel?.IsCompleted == true;
            // Once Completed is true, whether set here or by StopAction, a later status that is
            // not completed cannot reset it.
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";
            }
        }
    }

    /// <summary>
    /// After a confirmed cancel request, Completed is set, which disables both this command and
    /// Save. The polled Canceled status then stops the timer.
    /// </summary>
    private async void StopAction()
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) ==
            MessageBoxResult.Yes)
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        return !Completed && Processing;
    }
}
