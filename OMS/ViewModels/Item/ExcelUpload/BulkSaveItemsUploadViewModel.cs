/*
 * Runs and watches one server-side bulk create/update of uploaded items. The item list and a Guid
 * for the action come in through view params. Save asks the user to confirm, marks the view as
 * processing and starts a three-second polling timer, then sends the whole list to the item
 * service. Each poll, plus one immediate check at start, reads the action's status and turns it
 * into counts, a progress message and a latched Completed flag; completion, cancellation or an
 * unlinked in-progress status stop the timer. StopAction cancels the same identifier, and Destroy
 * stops polling so the timer no longer calls back into the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ExcelUpload
{
    public class BulkSaveItemsUploadViewModel : EditViewModel
    {
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        private readonly ItemService _itemService;
        private long _completedItemsCount;
        private long _allItemsCount;
        private readonly Timer _timer;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;

        public BulkSaveItemsUploadViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            OrderBulkActionStatusService orderBulkActionStatusService,
            MessageDialog messageDialog,
            ItemService itemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _messageDialog = messageDialog;
            // Interval is in milliseconds, so status is polled every 3 seconds; the timer stays
            // disabled until StartTimer runs.
            _timer = new Timer { Interval = 3000 };
            _itemService = itemService;
        }

        public DelegateCommand StopActionCommand => GetCommand(() => StopActionCommand, StopAction, CanStopAction);

        #region Properties

        public long CompletedItemsCount { get => _completedItemsCount; set { _completedItemsCount = value; RaisePropertyChanged(() => CompletedItemsCount); } }

        /// <summary>
        /// Starts as the number of uploaded rows and is replaced by the server's transaction total
        /// once progress arrives; CanSave needs it above zero.
        /// </summary>
        public long AllItemsCount { get => _allItemsCount; set { _allItemsCount = value; RaisePropertyChanged(() => AllItemsCount); } }

        public bool Processing { get => _processing; set { _processing = value; RaisePropertyChanged(() => Processing); } }

        public bool Completed { get => _completed; set { _completed = value; RaisePropertyChanged(() => Completed); } }

        public string ProgressMessage { get => _progressMessage; set { _progressMessage = value; RaisePropertyChanged(() => ProgressMessage); } }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Identifies the background action that is polled and cancelled; CheckState can replace it
        /// with a linked action's identifier, after which polling and StopAction both target the
        /// linked action.
        /// </summary>
        protected Guid ActionIdentifier { get; set; }

        /// <summary>
        /// Last status read; a null reply from the service keeps the previous model, so the
        /// branches in CheckState work on stale data rather than failing.
        /// </summary>
        protected BulkActionProgressModel ActionProgressModel { get; set; }

        protected IList<BulkCreateItemsModel> InputModel { get; set; }

        #endregion

        #region Protected

        protected override void InitViewParamsInternal()
        {
            // InitializeInternal reads InputModel.Count, so the list must be non-null by the time
            // initialization runs.
            InputModel = ViewParams.Get<IList<BulkCreateItemsModel>>("InputModel");
            ActionIdentifier =
                ViewParams.Get<Guid>("InputParameter");
        }


        protected override bool CanSave(BaseChildControl window)
        {
            // Saving is allowed once: before processing starts, with at least one row, and never
            // after completion or a cancel request.
            return Processing == false && AllItemsCount > 0 && Completed == false;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            AllItemsCount = InputModel.Count;
            return true;
        }

        protected override void DestroyInternal()
        {
            StopTimer();
            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question,
                System.Windows.MessageBoxButton.YesNo);

            if (result != System.Windows.MessageBoxResult.Yes)
                return false;

            // Processing is set before the timer starts so Save is disabled and the stop command
            // is enabled while the request runs; StartTimer makes its first status check before
            // the upload request is sent.
            Processing = true;
            StartTimer();

            // After this await nothing here changes Processing or Completed; they move only
            // through polling or StopAction.
            await _itemService.BulkCreateByQb(new BulkCreateItemsProgressBarModel
            {
                Items = InputModel,
                ActionIdentifier = ActionIdentifier
            });

            return true;
        }

        #endregion

        #region Private Methods

        private void StartTimer()
        {
            // The guard keeps a second start from subscribing the handler twice, which would
            // double every poll.
            if (_timer.Enabled)
                return;
            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;
            CheckState();
        }

        private void StopTimer()
        {
            // The handler is removed before disabling, mirroring StartTimer, so a later start
            // subscribes exactly once.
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
        /// Not awaited by StartTimer or the timer handler, so a tick can start while an earlier
        /// check is still waiting on the service.
        /// </summary>
        private async void CheckState()
        {
            var models = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
            if (models != null)
            {
                // A non-null but empty reply gives null here and shows "Preparing data"; a null
                // reply keeps the previous model.
                ActionProgressModel = models.FirstOrDefault();
            }

            if (ActionProgressModel == null)
            {
                ProgressMessage = "Preparing data";
            }

            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.PackListInProgress)
            {
                // With a linked action, polling moves to its identifier and refetches at once.
                // Without one, polling ends and Processing resets, so Save becomes available
                // again. The info message shows in both cases.
                if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                    models = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                    if (models != null)
                    {
                        ActionProgressModel = models.FirstOrDefault();
                    }
                }
                else
                {
                    StopTimer();
                    Processing = false;
                    ProgressMessage = string.Empty;
                }

                _messageDialog.Show("Bulk approve action already running", MessageType.Info);
            }
            else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                // Canceled stops polling but leaves Processing set, so Save stays disabled; the
                // counts keep their last values.
                StopTimer();
                ProgressMessage = "Canceled";
            }
            else
            {
                if (ActionProgressModel != null)
                {
                    // For example, 40 completed of 120 total gives "Bulk create/update items: 40
                    // of 120".
                    CompletedItemsCount = ActionProgressModel.CompletedTransactionCount;
                    AllItemsCount = ActionProgressModel.AllTransactionCount;
                    ProgressMessage =
                        $"Bulk create/update items: {CompletedItemsCount} of {AllItemsCount}";
                }

                var isCompleted = ActionProgressModel?.IsCompleted ?? false;
                // Completed is latched: once true, from a finished status or from StopAction, a
                // later status cannot clear it.
                Completed = Completed || isCompleted;

                if (isCompleted)
                {
                    StopTimer();
                    ProgressMessage = "Operation Completed";
                }
            }
        }

        /// <summary>
        /// After the cancel request, Completed disables both commands, but the timer keeps polling
        /// until it reads a Canceled or completed status.
        /// </summary>
        private async void StopAction()
        {
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question,
                System.Windows.MessageBoxButton.YesNo);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
                Completed = true;
            }
        }

        private bool CanStopAction()
        {
            return Completed == false && Processing;
        }

        #endregion
    }
}
