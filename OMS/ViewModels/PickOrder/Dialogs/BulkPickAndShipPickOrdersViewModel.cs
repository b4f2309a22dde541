/*
 * Runs a bulk pick, or a pick followed by a ship, of a set of pick-order ids and tracks its
 * progress by polling a status service. View params supply the ids and the ship flag.
 * InitializeInternal creates a fresh action id and sets the order count. Save confirms with the
 * user, starts a three-second timer and sends the request without awaiting it, so all progress
 * comes from polling. Each tick calls CheckState, which lets only one poll run at a time, updates
 * the counts and message, and follows a linked action or stops on cancel or completion. On
 * completion, orders listed in the result JSON fill NotPickedOrders; StopAction requests
 * cancellation and DestroyInternal stops polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using L = OMS.Resources.Dictionary;

namespace OMS.ViewModels.PickOrder.Dialogs
{
    public class BulkPickAndShipPickOrdersViewModel : EditViewModel
    {
        private readonly PickOrderService _pickOrderService;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the collection
        /// update in CheckStateInternal goes through the dispatcher.
        /// </summary>
        private readonly System.Timers.Timer _timer;

        private long _completedOrdersCount;
        private long _allOrdersCount;
        private bool _processing;
        private bool _completed;
        /// <summary>
        /// 0 while idle and 1 while a poll is running; it is only changed through Interlocked
        /// calls.
        /// </summary>
        private int _checkingState;
        private string _progressMessage;
        private ObservableRangeCollection<NameDto> _notPickedOrders;

        #region Properties

        /// <summary>
        ///     Id of current bulk pick and ship action
        /// </summary>
        protected Guid ActionIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// The latest status from the service; it keeps its previous value when a poll returns no
        /// list.
        /// </summary>
        protected BulkActionProgressModel ActionProgressModel
        {
            get;
            set;
        }

        protected IList<long> InputModel
        {
            get;
            set;
        }

        /// <summary>
        ///     Defines weather 'Bulk Pick and Ship' state
        /// </summary>
        protected bool NeedToShipAfterPick
        {
            get;
            set;
        }

        public long CompletedOrdersCount
        {
            get
            {
                return _completedOrdersCount;
            }
            set
            {
                SetProperty(() => CompletedOrdersCount, ref _completedOrdersCount, value);
            }
        }

        public long AllOrdersCount
        {
            get
            {
                return _allOrdersCount;
            }
            set
            {
                SetProperty(() => AllOrdersCount, ref _allOrdersCount, value);
            }
        }

        /// <summary>
        /// Processing and Completed gate CanSave and CanStopAction; both are plain assignments
        /// here.
        /// </summary>
        public bool Processing
        {
            get
            {
                return _processing;
            }
            set
            {
                _processing = value;
            }
        }

        public bool Completed
        {
            get
            {
                return _completed;
            }
            set
            {
                _completed = value;
            }
        }

        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }
            set
            {
                SetProperty(() => ProgressMessage, ref _progressMessage, value);
            }
        }
        public ObservableRangeCollection<NameDto> NotPickedOrders
        {
            get
            {
                return _notPickedOrders;
            }
            set
            {
                SetProperty(() => NotPickedOrders, ref _notPickedOrders, value);
            }
        }

        #region Commands

        public DelegateCommand OpenOrderCommand
        {
            get
            {
                return GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, (OpenOrder), (null));
            }
        }

        public DelegateCommand StopActionCommand
        {
            get
            {
                // Enabled only while processing and before completion.
                return GetCommand<DelegateCommand>(() => StopActionCommand, (StopAction), (CanStopAction));
            }
        }

        #endregion

        #endregion

        #region Constructors

        public BulkPickAndShipPickOrdersViewModel(
            IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager,
            PickOrderService pickOrderService, MessageDialog messageDialog, OrderBulkActionStatusService orderBulkActionStatusService,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _pickOrderService = pickOrderService;
            _messageDialog = messageDialog;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _transactionNavigationHelper = transactionNavigationHelper;

            // Created disabled with a 3000 ms interval; polling begins only in StartTimer.
            _timer = new System.Timers.Timer
                     {
                         Interval = 3000
                     };
        }

        #endregion

        #region Private methods

        private void StartTimer()
        {
            // This guard stops repeated starts from subscribing the handler twice.
            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;

            // Polls at once, so the first status shows without waiting a full interval.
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
        /// Runs one status poll at a time; a tick that arrives while a poll is still running is
        /// skipped, and a failed poll is left to the next tick.
        /// </summary>
        private async void CheckState()
        {
            // Sets the flag to 1 only if it was 0; a nonzero old value means another poll is still
            // running.
            if (System.Threading.Interlocked.CompareExchange(ref _checkingState, 1, 0) != 0)
            {
                return;
            }

            try
            {
                await CheckStateInternal();
            }
            catch (Exception)
            {
                // The next tick polls the status again.
            }
            finally
            {
                // Reset in finally so a failed poll does not block all later ones.
                System.Threading.Interlocked.Exchange(ref _checkingState, 0);
            }
        }

        private async Task CheckStateInternal()
        {
            #region Load statuses

            IList<BulkActionProgressModel> models = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

            if (models != null)
            {
                ActionProgressModel = models.FirstOrDefault();
            }

            if (ActionProgressModel == null)
            {
                ProgressMessage = "Preparing data";
            }

            // When another run of the same action exists, polling switches to the linked id if one
            // is given, or stops otherwise; either way the warning is shown and this tick ends
            // without updating progress.
            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.SameActionAlreadyRunning)
            {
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

                _messageDialog.Show("Bulk action already running", MessageType.Warning);

                return;
            }
            
            #endregion

            if (ActionProgressModel?.Status == BulkBackgroundActionStatus.Canceled)
            {
                StopTimer();
                ProgressMessage = "Canceled";

                return;
            }

            if (ActionProgressModel != null)
            {
                CompletedOrdersCount = ActionProgressModel.CompletedTransactionCount;
                AllOrdersCount = ActionProgressModel.AllTransactionCount;
                // E.g. 3 of 10 completed gives "Bulk orders: 3 of 10".
                ProgressMessage = $"Bulk orders: {CompletedOrdersCount} of {AllOrdersCount}";
            }

            #region Handle complete status

            var isCompleted = ActionProgressModel?.IsCompleted ?? false;
            // Completed only ever turns on here, so a tick without a status does not clear a
            // completion seen earlier or set by StopAction.
            Completed = Completed || isCompleted;

            if (isCompleted)
            {
                StopTimer();

                ProgressMessage = "Operation Completed";

                if (!string.IsNullOrEmpty(ActionProgressModel?.ResultJson))
                {
                    Wait(true);

                    // The result JSON is read as the list of orders that were not picked.
                    List<NameDto> errorOrders = JsonConvert.DeserializeObject<List<NameDto>>(ActionProgressModel.ResultJson);

                    // The bound collection is replaced on the UI thread, because this code can run
                    // on a timer thread.
                    Application.Current.Dispatcher.Invoke(() =>
                                                          {
                                                              NotPickedOrders = new ObservableRangeCollection<NameDto>();
                                                              NotPickedOrders.AddRange(errorOrders);
                                                          });

                    Wait(false);
                }
            }

            #endregion
        }

        private void OpenOrder(INameModel model)
        {
            // Ignores calls without a model or an id.
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }

        private async void StopAction()
        {
            MessageBoxResult result = _messageDialog.Show(L.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo, null);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // Only requests cancellation; polling continues until a tick sees the Canceled status.
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);

            // Marks the dialog completed, which disables both Save and Stop.
            Completed = true;
        }

        private bool CanStopAction()
        {
            return !Completed && Processing;
        }

        #endregion

        #region Overrides of

        protected override void InitViewParamsInternal()
        {
            // Keys the caller must use when opening the dialog; AllOrdersCount later reads
            // InputModel.Count, so the ids must be supplied.
            InputModel = ViewParams.Get<IList<long>>("InputModel");
            NeedToShipAfterPick = ViewParams.Get<bool>("NeedToShipAfterPick");
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Save is allowed once, before processing starts, and only with at least one order.
            return !Processing && AllOrdersCount > 0 && !Completed;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // A new id for each dialog session; the same id is sent with the request and used for
            // every status poll.
            ActionIdentifier = Guid.NewGuid();

            AllOrdersCount = InputModel.Count;
            NotPickedOrders = new ObservableRangeCollection<NameDto>();

            return true;
        }

        protected override void DestroyInternal()
        {
            // Stops polling so ticks do not keep calling the service after the dialog closes.
            StopTimer();

            base.DestroyInternal();
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            string message = NeedToShipAfterPick
                                 ? $"{AllOrdersCount} order(s) will be Picked and Shipped. Are you sure you want to Pick And Ship Orders?"
                                 : $"{AllOrdersCount} order(s) will be Picked. Are you sure you want to Pick Orders?";

            var result = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo, null);

            if (result != MessageBoxResult.Yes)
            {
                return Task.FromResult(false);
            }

            NotPickedOrders = new ObservableRangeCollection<NameDto>();
            Processing = true;

            // The timer starts before the request is sent, so early polls may find no status and
            // show "Preparing data".
            StartTimer();

            if (NeedToShipAfterPick)
            {
                // Forget discards the task; the outcome of the request is seen only through the
                // status polls.
                _pickOrderService.BulkPickAndShip(new BulkPickPickOrdersModel()
                                                  {
                                                      Ids = InputModel,
                                                      ActionIdentifier = ActionIdentifier
                                                  }).Forget();
            }
            else
            {
                _pickOrderService.BulkPick(new BulkPickPickOrdersModel()
                                           {
                                               Ids = InputModel,
                                               ActionIdentifier = ActionIdentifier
                                           }).Forget();
            }

            // Reports success as soon as the request is dispatched, not when the bulk action
            // finishes.
            return Task.FromResult(true);
        }

        #endregion
    }
}
