/*
 * Runs a bulk purchase order create on the server and shows its progress until it finishes, is
 * cancelled or is found to clash with another run. The list of orders and the action identifier
 * come in through view parameters. Save asks the user to confirm, starts the server call without
 * awaiting it, and starts a timer. The timer polls the action status every three seconds through
 * CheckState, which updates the counts, the message and the Completed flag. Processing and
 * Completed decide which of Save and StopAction are enabled, and StopTimer ends the polling once
 * the action ends or the view is destroyed.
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
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.PurchaseOrder.List;
using Dictionary = OMS.Resources.Dictionary;

public class BulkSavePurchaseOrdersUploadViewModel : EditViewModel
{
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly Timer _timer;

    public BulkSavePurchaseOrdersUploadViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,
        OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog,
        PurchaseOrderService purchaseOrderService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _messageDialog = messageDialog;
        // Interval in milliseconds. System.Timers.Timer raises Elapsed on a thread-pool thread,
        // and it keeps repeating until StopTimer disables it.
        _timer = new(3000);
        _purchaseOrderService = purchaseOrderService;
    }

    public DelegateCommand StopActionCommand =>
        GetCommand(() => StopActionCommand, StopAction, CanStopAction);

    private long _completedItemsCount;

    public long CompletedItemsCount
    {
        get { return _completedItemsCount; }
        set { _completedItemsCount = value; RaisePropertyChanged(() => CompletedItemsCount); }
    }

    private long _allItemsCount;

    public long AllItemsCount
    {
        get { return _allItemsCount; }
        set { _allItemsCount = value; RaisePropertyChanged(() => AllItemsCount); }
    }

    private bool _processing;

    public bool Processing
    {
        get { return _processing; }
        set { _processing = value; RaisePropertyChanged(() => Processing); }
    }

    private bool _completed;

    public bool Completed
    {
        get { return _completed; }
        set { _completed = value; RaisePropertyChanged(() => Completed); }
    }

    private string _progressMessage;

    public string ProgressMessage
    {
        get { return _progressMessage; }
        set { _progressMessage = value; RaisePropertyChanged(() => ProgressMessage); }
    }

    protected Guid ActionIdentifier { get; set; }

    protected BulkActionProgressModel ActionProgressModel { get; set; }

    protected IList<BulkCreatePurchaseOrdersModel> InputModel { get; set; }


    /// <summary>
    /// Reads the rows to create and the identifier of the server action. InitializeInternal relies
    /// on InputModel being set here.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<BulkCreatePurchaseOrdersModel>>("InputModel");
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Save can be used only once per view: Processing turns true when it starts, and Completed
        // stays true once the run ends or is cancelled.
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Starts with the local row count. CheckState later replaces it with the server's
        // AllTransactionCount.
        AllItemsCount = InputModel.Count;

        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();

        base.DestroyInternal();
    }

    /// <summary>
    /// The returned task is completed at once, so true only means the run was started. Its outcome
    /// is tracked by polling, not by awaiting BulkCreate.
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window)
    {
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) !=
            MessageBoxResult.Yes)
            return Task.FromResult(false);

        Processing = true;
        StartTimer();

        _purchaseOrderService.BulkCreate(new BulkCreatePurchaseOrdersProgressBarModel()
        {
            Items = InputModel,
            ActionIdentifier = ActionIdentifier,
        }).Forget();

        return Task.FromResult(true);
    }

    private void StartTimer()
    {
        // The Enabled check keeps the Elapsed handler from being attached twice when StartTimer is
        // called again.
        if (_timer.Enabled)
            return;

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;

        // Polls once at the start so that the status shows before the first three-second tick.
        CheckState();
    }

    private void StopTimer()
    {
        if (!_timer.Enabled)
            return;

        _timer.Elapsed -= OnTimerElapsed;
        _timer.Enabled = false;
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
        CheckState();
    }

    /// <summary>
    /// Each poll takes the first status for ActionIdentifier. A null response keeps the previous
    /// ActionProgressModel.
    /// </summary>
    private async void CheckState()
    {
        var actionModels = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

        if (actionModels != null)
            ActionProgressModel = actionModels.FirstOrDefault();

        if (ActionProgressModel == null)
            ProgressMessage = "Preparing data";

        // Exists with a linked identifier moves the polling to the linked action, so later ticks
        // read its status. The refetched model is only checked on the next tick. With no linked
        // identifier, polling stops. The warning shows on every poll that reads Exists.
        if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Exists)
        {
            if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
            {
                ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                actionModels = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

                if (actionModels != null)
                    ActionProgressModel = actionModels.FirstOrDefault();
            }
            else
            {
                StopTimer();

                Processing = false;
                ProgressMessage = string.Empty;
            }

            _messageDialog.Show("Bulk import action already running", MessageType.Warning);
        }
        else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
        {
            // Polling stops, but Processing stays true. Completed was already set by StopAction
            // when the cancel started in this view.
            StopTimer();

            ProgressMessage = "Canceled";
        }
        else
        {
            if (ActionProgressModel != null)
            {
                CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                AllItemsCount = ActionProgressModel.AllTransactionCount;

                // For example, 40 of 100 done gives "Bulk create Purchase Orders: 40 of 100".
                ProgressMessage = $"Bulk create Purchase Orders: {CompletedItemsCount} of {AllItemsCount}";
            }

            // A missing status counts as not completed.
            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // ORing keeps Completed true after StopAction has set it, even if later polls report
            // the action as unfinished.
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();

                ProgressMessage = "Operation Completed";
            }
        }
    }

    private async void StopAction()
    {
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) ==
            MessageBoxResult.Yes)
        {
            // The cancel request goes to the server. Polling goes on until a poll reads Canceled
            // and stops the timer.
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

            // Setting Completed turns off both this command and Save straight away.
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        return !Completed && Processing;
    }
}
