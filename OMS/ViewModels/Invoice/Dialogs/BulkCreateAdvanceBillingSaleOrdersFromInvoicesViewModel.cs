/*
 * Starts a server-side bulk action that creates advance billing sale orders from a list of invoice
 * ids, and follows its progress. Save asks for confirmation, starts a timer that polls every 3000
 * ms, and submits the ids together with a Guid that identifies the action. Each poll queries the
 * status service by that Guid and updates the counts, the progress message and the completed flag.
 * On completion polling stops and SkippedInvoices is filled from the returned JSON. If the server
 * reports the same action already running, polling switches to the linked action's Guid;
 * StopAction asks the server to cancel.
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
using Newtonsoft.Json;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.Dialogs
{
    public class BulkCreateAdvanceBillingSaleOrdersFromInvoicesViewModel : EditViewModel
    {
        #region "Ctor"

        private readonly InvoiceService _invoiceService;

        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;

        private readonly MessageDialog _messageDialog;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// The Elapsed handler is attached only while the timer is enabled, which StartTimer and
        /// StopTimer keep in step.
        /// </summary>
        private readonly Timer _timer;

        public BulkCreateAdvanceBillingSaleOrdersFromInvoicesViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            InvoiceService invoiceService,
            MessageDialog messageDialog,
            OrderBulkActionStatusService orderBulkActionStatusService,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _invoiceService = invoiceService;
            _messageDialog = messageDialog;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _timer = new Timer { Interval = 3000 };
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #endregion

        #region Commands

        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);

        public DelegateCommand StopActionCommand => GetCommand<DelegateCommand>(() => StopActionCommand, StopAction, CanStopAction);

        #endregion

        #region Properties

        /// <summary>
        /// Created in InitializeInternal, sent with the request and used for every status query;
        /// replaced by a linked action's Guid while polling.
        /// </summary>
        private Guid ActionIdentifier { get; set; }

        private long _completedOrdersCount;

        public long CompletedOrdersCount
        {
            get { return _completedOrdersCount; }
            set { _completedOrdersCount = value; RaisePropertyChanged(() => CompletedOrdersCount); }
        }

        /// <summary>
        /// Latest status from the server; a poll that returns null leaves the previous status in
        /// place.
        /// </summary>
        public BulkActionProgressModel ActionProgressModel { get; set; }

        private long _allOrdersCount;

        public long AllOrdersCount
        {
            get { return _allOrdersCount; }
            set { _allOrdersCount = value; RaisePropertyChanged(() => AllOrdersCount); }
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

        private ObservableRangeCollection<NameDto> _skippedInvoices;

        public ObservableRangeCollection<NameDto> SkippedInvoices
        {
            get { return _skippedInvoices; }
            set { _skippedInvoices = value; RaisePropertyChanged(() => SkippedInvoices); }
        }

        /// <summary>
        /// Invoice ids read from ViewParams under "InputModel"; InitializeInternal reads its Count,
        /// so the value must be set before initialization.
        /// </summary>
        protected IList<long> InputModel { get; set; }

        #endregion

        #region Overrides

        protected override void InitViewParamsInternal()
        {
            InputModel = ViewParams.Get<IList<long>>("InputModel");
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Enabled only when no run is in progress, at least one invoice was given, and the
            // action has not completed or been stopped.
            return !Processing && AllOrdersCount > 0 && !Completed;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ActionIdentifier = Guid.NewGuid();
            // Shows the number of selected invoices until the server reports its own total.
            AllOrdersCount = InputModel.Count;

            SkippedInvoices = new ObservableRangeCollection<NameDto>();

            return true;
        }

        protected override void DestroyInternal()
        {
            StopTimer();

            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Info, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return false;
            }

            // Each run starts with an empty skipped list.
            SkippedInvoices = new ObservableRangeCollection<NameDto>();
            Processing = true;

            // Polling starts, with one immediate check, before the request is awaited, so early
            // checks can find no status and show "Preparing data".
            StartTimer();
            await _invoiceService.BulkCreateAdvanceBillingSaleOrder(new BulkCreateSaleOrdersFromInvoicesModel
            {
                Ids = InputModel,
                ActionIdentifier = ActionIdentifier
            });

            // Returns once the request call finishes; the timer keeps following the action's
            // progress after that.
            return true;
        }

        #endregion

        #region Methods

        private void StartTimer()
        {
            // Prevents attaching OnTimerElapsed twice, which would make every tick poll twice.
            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;

            // Polls once right away instead of waiting for the first 3000 ms tick.
            CheckState();
        }

        private void StopTimer()
        {
            // Only detaches while enabled, matching StartTimer, so the handler is removed exactly
            // once per start.
            if (!_timer.Enabled)
            {
                return;
            }

            _timer.Elapsed -= OnTimerElapsed;
            _timer.Enabled = false;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so polling and the property
        /// updates it makes run off the UI thread.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            CheckState();
        }

        /// <summary>
        /// async void so the timer handler can call it; an exception here would not reach any
        /// caller, hence the catch.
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
            IList<BulkActionProgressModel> result = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

            // A null result keeps the previous ActionProgressModel, while an empty list sets it to
            // null.
            if (result != null)
            {
                ActionProgressModel = result.FirstOrDefault();
            }

            // With no status, none of the branches below change the message, so "Preparing data"
            // stays shown for this poll.
            if (ActionProgressModel == null)
            {
                ProgressMessage = "Preparing data";
            }

            //The action in progress
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
            {
                // With a linked Guid, later polls follow the already running action; the status
                // fetched here is only evaluated on the next tick.
                if (ActionProgressModel.LinkedActionIdentifier != Guid.Empty)
                {
                    ActionIdentifier = ActionProgressModel.LinkedActionIdentifier;
                    result = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

                    if (result != null)
                    {
                        ActionProgressModel = result.FirstOrDefault();
                    }
                }
                else
                {
                    // With no linked action to follow, polling stops and the dialog goes idle;
                    // Completed stays false, so Save becomes available again.
                    StopTimer();
                    Processing = false;
                    ProgressMessage = string.Empty;
                }

                // Shown on every tick that reports SameActionAlreadyRunning, not only on the first one.
                _messageDialog.Show("Bulk create so action already running");
            }
            else if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                // Processing stays true here, so Save remains disabled.
                StopTimer();
                ProgressMessage = "Canceled";
            }
            else
            {
                if (ActionProgressModel != null)
                {
                    // Example: CompletedTransactionCount 12 and AllTransactionCount 40 give "Bulk
                    // create so from invoices: 12 of 40"; the server total replaces the count
                    // taken from InputModel.
                    CompletedOrdersCount = ActionProgressModel.CompletedTransactionCount;
                    AllOrdersCount = ActionProgressModel.AllTransactionCount;
                    ProgressMessage = $"Bulk create so from invoices: {CompletedOrdersCount} of {AllOrdersCount}";
                }

                var isCompleted = ActionProgressModel?.IsCompleted ?? false;
                // Once true, Completed stays true even if a later status is not completed.
                Completed = Completed || isCompleted;

                if (isCompleted)
                {
                    StopTimer();
                    ProgressMessage = "Operation Completed";
                    // ResultJson must be a JSON array of NameDto; a value that fails to parse
                    // throws, and CheckState catches it.
                    if (!string.IsNullOrEmpty(ActionProgressModel?.ResultJson))
                    {
                        List<NameDto> skippedInvoices = JsonConvert.DeserializeObject<List<NameDto>>(ActionProgressModel.ResultJson);
                        // The collection change is dispatched to the UI thread because this code
                        // can run on the timer's thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            SkippedInvoices.ReplaceRange(skippedInvoices);
                        });
                    }
                }
            }
        }

        private async void StopAction()
        {
            // After a confirmed cancel, Completed disables both Save and Stop; polling goes on
            // until the server reports Canceled or completion.
            if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Info, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
                Completed = true;
            }
        }

        private bool CanStopAction()
        {
            // Available only while a run is in progress and has not completed or been stopped.
            return !Completed && Processing;
        }

        private void OpenOrder(INameModel model)
        {
            // Models with no Id have no order to open and are ignored.
            if (model == null || model.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, model.Id);
        }

        #endregion
    }
}
