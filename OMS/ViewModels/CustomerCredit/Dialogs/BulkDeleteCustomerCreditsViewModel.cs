/*
 * Runs a bulk deletion of customer credits from a dialog and reports its progress by polling a
 * status service on a 3-second timer. The ids come from the view parameters, and a new action
 * identifier is created at initialization and sent with the delete request. Each poll reads the
 * status for that identifier and sets the counts, a main progress line and a second line with the
 * skipped count. Polling stops on completion, on cancel, when another run clashes and cannot be
 * followed, and when the dialog is destroyed. Stop cancels the action under the current identifier
 * after confirmation.
 */
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.CustomerCredit;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using Timer = System.Timers.Timer;

namespace OMS.ViewModels.CustomerCredit.Dialogs
{
    public class BulkDeleteCustomerCreditsViewModel : EditViewModel
    {
        private readonly CustomerCreditService _customerCreditService;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Ticks every 3000 ms while enabled; StartTimer and StopTimer attach and detach its
        /// Elapsed handler together with enabling and disabling it.
        /// </summary>
        private readonly Timer _timer;

        private long _completedOrdersCount;
        private long _allOrdersCount;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;
        /// <summary>
        /// Second progress line, showing how many credits were skipped because of related
        /// documents.
        /// </summary>
        private string _progressMessageLine2;

        public BulkDeleteCustomerCreditsViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            CustomerCreditService customerCreditService,
            MessageDialog messageDialog,
            OrderBulkActionStatusService orderBulkActionStatusService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerCreditService = customerCreditService;
            _messageDialog = messageDialog;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _timer = new Timer() { Interval = 3000 };
        }

        public DelegateCommand StopActionCommand => GetCommand(() => StopActionCommand, StopAction, CanStopAction);

        public long CompletedOrdersCount { get => _completedOrdersCount; set => SetProperty(() => CompletedOrdersCount, ref _completedOrdersCount, value); }
        public long AllOrdersCount { get => _allOrdersCount; set => SetProperty(() => AllOrdersCount, ref _allOrdersCount, value); }
        public bool Processing { get => _processing; set => SetProperty(() => Processing, ref _processing, value); }
        public bool Completed { get => _completed; set => SetProperty(() => Completed, ref _completed, value); }
        public string ProgressMessage { get => _progressMessage; set => SetProperty(() => ProgressMessage, ref _progressMessage, value); }
        public string ProgressMessageLine2 { get => _progressMessageLine2; set => SetProperty(() => ProgressMessageLine2, ref _progressMessageLine2, value); }

        /// <summary>
        /// Sent with the delete request and used for every poll and the cancel; a poll may switch
        /// it to a linked action's identifier.
        /// </summary>
        private Guid ActionIdentifier { get; set; }

        /// <summary>
        /// Keeps its last value when a poll returns a null list; an empty list makes it null.
        /// </summary>
        public BulkActionProgressModel? ActionProgressModel { get; set; }
        protected IList<long> InputModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            InputModel = ViewParams.Get<IList<long>>(nameof(InputModel));
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Allows Save only when there are ids, nothing is processing, and neither completion
            // nor a stop request has happened.
            return Processing is false
                   && AllOrdersCount > 0
                   && Completed is false;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ActionIdentifier = Guid.NewGuid();

            // Shows the number of selected ids until a poll reports the server's total.
            AllOrdersCount = InputModel.Count;

            return true;
        }

        protected override void DestroyInternal()
        {
            StopTimer();

            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) is not MessageBoxResult.Yes)
            {
                return false;
            }

            Processing = true;

            // Starts polling before the delete request, so progress appears while the request is
            // awaited; Save returns true once the request returns, even though the deletion may
            // still be running.
            StartTimer();

            await _customerCreditService.BulkDelete(new BulkDeleteCustomerCreditsModel
            {
                Ids = InputModel,
                ActionIdentifier = ActionIdentifier
            });

            return true;
        }

        private void StartTimer()
        {
            // The enabled check keeps a repeated start from subscribing OnTimerElapsed a second
            // time.
            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;

            // Performs the first poll immediately instead of after the first interval.
            CheckState();
        }

        private void StopTimer()
        {
            // The guard makes repeated stops harmless, including the one in DestroyInternal after
            // polling has already ended.
            if (_timer.Enabled is false)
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
        /// Catches every exception from a poll so the async void method cannot fail the caller; the
        /// next tick tries again.
        /// </summary>
        private async void CheckState()
        {
            try
            {
                await CheckStateCore();
            }
            catch (Exception)
            {
                // The next timer tick polls again.
            }
        }

        private async Task CheckStateCore()
        {
            var bulkCreditActionsProgressList = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
            if (bulkCreditActionsProgressList is not null)
            {
                ActionProgressModel = bulkCreditActionsProgressList.FirstOrDefault();
            }

            if (ActionProgressModel is null)
            {
                ProgressMessage = "Preparing data";
            }

            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
            {
                // A linked identifier means the deletion is already running under another action,
                // so the dialog takes over that identifier and reads its status at once.
                if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                    var bulkCreditActionsProgressList2 = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                    if (bulkCreditActionsProgressList2 is not null)
                    {
                        ActionProgressModel = bulkCreditActionsProgressList2.FirstOrDefault();
                    }
                }
                else
                {
                    // With no action to follow, polling ends and Processing returns to false,
                    // which re-enables Save.
                    StopTimer();

                    Processing = false;
                    ProgressMessage = string.Empty;

                    _messageDialog.Show("Bulk delete action already running", MessageType.Warning);
                }
            }
            else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                StopTimer();

                ProgressMessage = "Canceled";
            }
            else
            {
                if (ActionProgressModel is not null)
                {
                    CompletedOrdersCount = ActionProgressModel.CompletedTransactionCount;
                    AllOrdersCount = ActionProgressModel.AllTransactionCount;
                    ProgressMessage = $"Bulk delete customer credits: {CompletedOrdersCount} of {AllOrdersCount}";
                    // Rewritten on every poll, so the skipped count grows with the server's broken
                    // transaction count.
                    ProgressMessageLine2 = $"{ActionProgressModel.BrokenTransactionCount} credits skipped due to related documents.";
                }

                var isCompleted = ActionProgressModel?.IsCompleted ?? false;
                // Completed is never cleared here, so a stop request that set it is not undone by
                // a later unfinished status.
                Completed = Completed || isCompleted;

                if (isCompleted)
                {
                    StopTimer();

                    ProgressMessage = "Operation Completed";
                    // Repeats the skipped count below the completion text, e.g. "3 credits skipped
                    // due to related documents."
                    ProgressMessageLine2 = $"{ActionProgressModel?.BrokenTransactionCount} credits skipped due to related documents.";
                }
            }
        }

        /// <summary>
        /// After confirmation, cancels the action under the current identifier, which may be the
        /// linked one.
        /// </summary>
        private async void StopAction()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) is MessageBoxResult.Yes)
            {
                await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

                // Completed is set right after the cancel request so Save and Stop are disabled.
                // The Canceled status from a later poll then stops the timer.
                Completed = true;
            }
        }

        private bool CanStopAction()
        {
            // Enables Stop only during processing and before completion or a stop request.
            return Completed is false && Processing;
        }
    }
}
