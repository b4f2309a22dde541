/*
 * Abstract base for views that start a bulk background action and follow its progress. A derived
 * class supplies SaveInternal to start the work and a ProgressMessageTemplate to describe it. Save
 * asks for confirmation, sets Processing, and starts polling right away and then every three
 * seconds. It then awaits SaveInternal. Each poll asks the status service about ActionIdentifier
 * and updates the counts, the message and Completed. Polling stops on completion, on cancel, on a
 * duplicate action with no linked id, or when the view is destroyed.
 */
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using Timer = System.Timers.Timer;

namespace OMS.ViewModels
{
    public abstract class BulkSaveUploadViewModel<T> : EditViewModel
    {
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// Elapsed is subscribed only between StartTimer and StopTimer. The 3000 ms interval is set
        /// in the constructor.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// A count of one lets at most one poll run at a time.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _checkStateLock = new System.Threading.SemaphoreSlim(1, 1);
        private long _completedItemsCount;
        private long _allItemsCount;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;

        /// <summary>
        /// Starts as the "InputParameter" view param. CheckState can replace it with a linked
        /// action's identifier, after which later polls and cancel requests target that linked
        /// action.
        /// </summary>
        protected Guid ActionIdentifier { get; set; }

        /// <summary>
        /// Replaced by the first item of each non-null status response, which is null when the
        /// response is empty. A null response keeps the previous value.
        /// </summary>
        protected BulkActionProgressModel ActionProgressModel { get; set; }

        protected IList<T> InputModel { get; set; }

        public abstract string ProgressMessageTemplate { get; }

        public SimpleAsyncDelegateCommand StopActionCommand => GetAsyncCommand(() => StopActionCommand, StopAction, CanStopAction);

        public long CompletedItemsCount { get => _completedItemsCount; private set => SetProperty(() => CompletedItemsCount, ref _completedItemsCount, value); }

        public long AllItemsCount { get => _allItemsCount; private set => SetProperty(() => AllItemsCount, ref _allItemsCount, value); }

        public bool Processing { get => _processing; private set => SetProperty(() => Processing, ref _processing, value); }

        public bool Completed { get => _completed; private set => SetProperty(() => Completed, ref _completed, value); }

        public string ProgressMessage { get => _progressMessage; private set => SetProperty(() => ProgressMessage, ref _progressMessage, value); }

        public BulkSaveUploadViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, OrderBulkActionStatusService orderBulkActionStatusService, MessageDialog messageDialog) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _messageDialog = messageDialog;
            _timer = new Timer { Interval = 3000 };
        }

        protected override void InitViewParamsInternal()
        {
            InputModel = ViewParams.Get<IList<T>>("InputModel");
            ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
        }

        /// <summary>
        /// Save is enabled only when there are items and the action is neither running nor
        /// finished.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            return !Processing && AllItemsCount > 0 && !Completed;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // The count starts from the input list size and is later replaced by the server's
            // AllTransactionCount.
            AllItemsCount = InputModel.Count;

            return true;
        }

        protected abstract Task<bool> SaveInternal();

        protected override void DestroyInternal()
        {
            StopTimer();
            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question,
                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return false;
            }

            // Processing is set and polling started before SaveInternal is awaited, so progress is
            // tracked while the action is being started.
            Processing = true;

            StartTimer();

            return await SaveInternal();
        }

        private void StartTimer()
        {
            // Prevents a second Elapsed subscription if StartTimer is called again while the timer
            // is already running.
            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;

            _timer.Elapsed += OnTimerElapsed;
            // Runs the first poll immediately instead of waiting for the first tick.
            CheckStateExclusive().Forget();
        }

        private void StopTimer()
        {
            // A no-op when the timer is already stopped, so CheckState and DestroyInternal can
            // both call it safely.
            if (!_timer.Enabled)
            {
                return;
            }

            _timer.Elapsed -= OnTimerElapsed;
            _timer.Enabled = false;
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            CheckStateExclusive().Forget();
        }

        private async Task CheckStateExclusive()
        {
            if (!await _checkStateLock.WaitAsync(0))
            {
                return;
            }

            try
            {
                await CheckState();
            }
            finally
            {
                // The lock is released in finally so that a failed poll does not block every later
                // tick.
                _checkStateLock.Release();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread from the timer; a tick arriving while a poll is running is skipped.
        /// </summary>
        private async Task CheckState()
        {
            var resp = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
            if (resp != null)
            {
                ActionProgressModel = resp.FirstOrDefault();
            }

            if (ActionProgressModel == null)
            {
                ProgressMessage = "Preparing data";
            }

            // When another run of the same action is active, switch to the linked identifier and
            // fetch its status so later polls follow it. Without a link, polling stops and
            // Processing is cleared. In both cases the warning is shown and the counts are not
            // updated.
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
            {
                // check first action to check if it is still running
                if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                    resp = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                    if (resp != null)
                    {
                        ActionProgressModel = resp.FirstOrDefault();
                    }
                }
                else
                {
                    StopTimer();
                    Processing = false;
                    ProgressMessage = string.Empty;
                }

                _messageDialog.Show("Bulk approve action already running", MessageType.Warning);
                return;
            }

            // Stops polling but leaves Processing and Completed unchanged.
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                StopTimer();
                ProgressMessage = "Canceled";
                return;
            }

            if (ActionProgressModel != null)
            {
                CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                AllItemsCount = ActionProgressModel.AllTransactionCount;

                // The completed count fills {0} and the total fills {1}. For example, a template
                // of "{0} of {1} saved" with 40 and 100 gives "40 of 100 saved".
                ProgressMessage = string.Format(ProgressMessageTemplate, CompletedItemsCount, AllItemsCount);
            }

            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Once true, Completed stays true even if a later status reports the action as not
            // completed.
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";
            }
        }

        private async Task StopAction()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question,
                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

            // Setting Completed disables both Stop and Save. The timer keeps polling until the
            // server reports Canceled or completion.
            Completed = true;
        }

        private bool CanStopAction()
        {
            return !Completed && Processing;
        }
    }
}
