/*
 * Runs a dialog that bulk-approves a list of invoice ids and polls the server for progress.
 * Initialization creates a new action identifier and takes the total count from the input ids.
 * Save asks for confirmation, starts a 3-second polling timer and sends the ids with that
 * identifier to the invoice service. Each poll asks the status service about the identifier and
 * updates the counts, the message and the Processing and Completed flags, which in turn enable or
 * disable Save and Stop. Polling stops on completion, on cancel, when an unlinked duplicate run is
 * reported, or when the view is destroyed.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;
using System.Windows;
using OMS.Remote.Services.Invoice;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using Timer = System.Timers.Timer;

namespace OMS.ViewModels.Invoice.Dialogs
{
    public class BulkApproveInvoicesViewModel : EditViewModel
    {
        private readonly InvoiceService _invoiceService;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;

        private long _completedOrdersCount;
        private long _allOrdersCount;
        private bool _processing;
        private bool _completed;
        private string _progressMessage;

        /// <summary>
        /// StartTimer and StopTimer switch Enabled and the Elapsed handler together, so the handler
        /// is attached at most once while polling.
        /// </summary>
        private readonly Timer _timer;

        public BulkApproveInvoicesViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,
            NavigationManager navigationManager, InvoiceService invoiceService, MessageDialog messageDialog, OrderBulkActionStatusService orderBulkActionStatusService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _invoiceService = invoiceService;
            _messageDialog = messageDialog;
            _orderBulkActionStatusService = orderBulkActionStatusService;

            // A System.Timers.Timer starts disabled, so no polling happens until Save calls
            // StartTimer; ticks come every 3000 ms.
            _timer = new Timer { Interval = 3000 };
        }

        public DelegateCommand StopActionCommand
        {
            get { return GetCommand(() => StopActionCommand, StopAction, CanStopAction); }
        }

        /// <summary>
        /// The counts, the message and the state raise their change as the timer writes them.
        /// </summary>
        public long CompletedOrdersCount
        {
            get { return _completedOrdersCount; }
            set { SetProperty(() => CompletedOrdersCount, ref _completedOrdersCount, value); }
        }

        public long AllOrdersCount
        {
            get { return _allOrdersCount; }
            set { SetProperty(() => AllOrdersCount, ref _allOrdersCount, value); }
        }

        public bool Processing
        {
            get { return _processing; }
            set { SetProperty(() => Processing, ref _processing, value); }
        }

        public bool Completed
        {
            get { return _completed; }
            set { SetProperty(() => Completed, ref _completed, value); }
        }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            set { SetProperty(() => ProgressMessage, ref _progressMessage, value); }
        }

        /// <summary>
        /// Created once per dialog, sent with the bulk request and used for every status query and
        /// cancel; CheckStateCore may swap it for a linked action's identifier.
        /// </summary>
        private Guid ActionIdentifier { get; set; }
        public BulkActionProgressModel ActionProgressModel { get; set; }


        protected IList<long> InputModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            // Must be set before InitializeInternal, which reads its Count.
            InputModel = ViewParams.Get<IList<long>>("InputModel");
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Save is allowed only once, before processing starts, and only with at least one id;
            // for example, an empty list gives AllOrdersCount 0 and leaves Save disabled.
            return !Processing && AllOrdersCount > 0 && !Completed;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ActionIdentifier = Guid.NewGuid();
            AllOrdersCount = InputModel.Count;

            return true;
        }

        protected override void DestroyInternal()
        {
            // Detaches the handler so no further polls update a closed dialog.
            StopTimer();

            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) !=
                MessageBoxResult.Yes)
                return false;

            // The timer starts before the request is awaited, so progress is polled while the bulk
            // call is still in flight.
            Processing = true;
            StartTimer();

            await _invoiceService.BulkApprove(new BulkApproveInvoicesModel()
            {
                Ids = InputModel,
                ActionIdentifier = ActionIdentifier
            });

            return true;
        }

        private void StartTimer()
        {
            // Makes repeat calls do nothing, so Elapsed is never subscribed twice.
            if (_timer.Enabled)
                return;

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;

            // Polls at once instead of waiting 3 seconds for the first tick.
            CheckState();
        }

        private void StopTimer()
        {
            if (!_timer.Enabled)
                return;

            _timer.Elapsed -= OnTimerElapsed;
            _timer.Enabled = false;
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            CheckState();
        }
        
        /// <summary>
        /// async void: an exception from the status call ends only the current poll. Elapsed fires
        /// on a thread-pool thread, so this can run off the UI thread and overlap with a slower
        /// previous call.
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
            // Only the first status entry is used; a null reply keeps the previous model.
            var statuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
            if (statuses != null)
                ActionProgressModel = statuses.FirstOrDefault();

            if (ActionProgressModel == null)
            {
                // The server has no status yet; the checks below still run with a null model, so
                // Completed stays unchanged.
                ProgressMessage = "Preparing data";
            }

            // Another bulk approve is already running. With a linked identifier, later polls
            // follow that action; without one, polling stops and the dialog returns to its idle
            // state. In both branches an info message is shown and the counts are not updated.
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
            {
                if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                    var result = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
                    if (result != null)
                        ActionProgressModel = result.FirstOrDefault();
                }
                else
                {
                    StopTimer();

                    Processing = false;
                    ProgressMessage = string.Empty;
                }
                
                _messageDialog.Show("Bulk approve action already running", MessageType.Info);

                return;
            }

            // A cancel is in progress; polling ends but Processing is left as it is.
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Stopping)
            {
                StopTimer();
                ProgressMessage = "Canceled";

                return;
            }

            if (ActionProgressModel != null)
            {
                // Server counts replace the local total from InitializeInternal; for example, 40
                // done of 120 gives "Bulk approve invoices: 40 of 120".
                CompletedOrdersCount = ActionProgressModel.CompletedTransactionCount;
                AllOrdersCount = ActionProgressModel.AllTransactionCount;
                ProgressMessage = $"Bulk approve invoices: {CompletedOrdersCount} of {AllOrdersCount}";
            }


            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Completed never goes back to false: once set, here or by StopAction, a later poll
            // without IsCompleted keeps it true.
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();
                ProgressMessage = "Operation Completed";
            }
        }

        private async void StopAction()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
            {
                // Cancels the current identifier, which may be the linked one. Completed is set
                // after the await and disables both Stop and Save, while the timer keeps polling
                // until it sees Stopping or completion.
                await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

                Completed = true;
            }
        }

        private bool CanStopAction()
        {
            // Stop is available only while a run is in progress and not yet completed or canceled.
            return !Completed && Processing;
        }
    }
}
