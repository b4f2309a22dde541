/*
 * Runs a bulk sale-order delete as a server call that is not awaited, then polls a status service
 * until that action ends. InitializeInternal creates an ActionIdentifier, which tags the delete
 * request, every status query and any cancel. Save asks for two confirmations, resets the skipped
 * list, sets Processing and starts a three-second timer that also checks once at once. When a poll
 * finds the action ended, polling stops, Processing clears and, unless the action was canceled,
 * the skipped order ids are turned into entries that OpenOrder can navigate to.
 */
using System.Timers;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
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
using OMS.ViewModels.SaleOrder.Managers;
using Timer = System.Timers.Timer;

namespace OMS.ViewModels.SaleOrder.Edit.Dialogs;

public class BulkDeleteSaleOrdersViewModel : EditViewModel
{
    #region Fields
    private readonly SaleOrderService _saleOrderService;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly MessageDialog _messageDialog;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly RelatedOrderPrompt _relatedOrderPrompt;
    /// <summary>
    /// Polls the bulk action status while a delete runs; Elapsed is subscribed and unsubscribed
    /// together with Enabled in StartTimer and StopTimer.
    /// </summary>
    private readonly Timer _timer;

    private long _completedOrdersCount;
    private long _allOrdersCount;
    private bool _processing;
    private bool _completed;
    private string _progressMessage;
    private string _progressMessageLine2;
    private ObservableRangeCollection<NameDto> _skippedOrders;
    #endregion

    #region Constructors
    public BulkDeleteSaleOrdersViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager,
        SaleOrderService saleOrderService,
        MessageDialog messageDialog,
        OrderBulkActionStatusService orderBulkActionStatusService,
        ITransactionNavigationHelper transactionNavigationHelper,
        RelatedOrderPrompt relatedOrderPrompt)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _saleOrderService = saleOrderService;
        _messageDialog = messageDialog;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _relatedOrderPrompt = relatedOrderPrompt;
        // 3000 ms between polls; the timer stays off until StartTimer enables it.
        _timer = new Timer { Interval = 3000 };
    }
    #endregion

    #region Properties
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(
        () => OpenOrderCommand,
        OpenOrder);

    public SimpleAsyncDelegateCommand StopActionCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => StopActionCommand,
        StopAction,
        CanStopAction);

    public long CompletedOrdersCount
    {
        get => _completedOrdersCount;
        private set
        {
            _completedOrdersCount = value;
            RaisePropertyChanged(() => CompletedOrdersCount);
        }
    }

    public long AllOrdersCount
    {
        get => _allOrdersCount;
        private set
        {
            _allOrdersCount = value;
            RaisePropertyChanged(() => AllOrdersCount);
        }
    }

    public bool Processing
    {
        get => _processing;
        private set
        {
            _processing = value;
            RaisePropertyChanged(() => Processing);
        }
    }

    public bool Completed
    {
        get => _completed;
        private set
        {
            _completed = value;
            RaisePropertyChanged(() => Completed);
        }
    }

    public string ProgressMessage
    {
        get => _progressMessage;
        private set
        {
            _progressMessage = value;
            RaisePropertyChanged(() => ProgressMessage);
        }
    }

    public string ProgressMessageLine2
    {
        get => _progressMessageLine2;
        private set
        {
            _progressMessageLine2 = value;
            RaisePropertyChanged(() => ProgressMessageLine2);
        }
    }

    public ObservableRangeCollection<NameDto> SkippedOrders
    {
        get => _skippedOrders;
        private set
        {
            _skippedOrders = value;
            RaisePropertyChanged(() => SkippedOrders);
        }
    }

    /// <summary>
    /// Created once per initialization and sent with the delete request, each status query and the
    /// cancel call, so the three refer to the same server action.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }

    /// <summary>
    /// Latest status entry whose identifier matches; null until the status service returns a match.
    /// </summary>
    protected BulkActionProgressModel ActionProgressModel { get; set; }

    /// <summary>
    /// Ids read from view params under "InputModel"; it must be set before InitializeInternal,
    /// which reads its Count.
    /// </summary>
    protected IList<long> InputModel { get; set; }
    #endregion

    #region Protected Methods
    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<long>>("InputModel");
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Saving is allowed only with at least one id, while nothing runs and before a stop; e.g.
        // 5 ids, not processing, not stopped gives true.
        return !Processing && AllOrdersCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        ActionIdentifier = Guid.NewGuid();
        // Total comes from the input list, so an empty list keeps CanSave false.
        AllOrdersCount = InputModel.Count;
        SkippedOrders = new ObservableRangeCollection<NameDto>();

        return true;
    }

    protected override void DestroyInternal()
    {
        StopTimer();
        base.DestroyInternal();
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Any answer other than Yes returns false before anything changes.
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return false;
        }

        // Second confirmation over the same ids for the Delete action; a false result also leaves
        // all state untouched.
        if (!await _relatedOrderPrompt.ConfirmBulkLifecycleAction(
                InputModel,
                SaleOrderLifecycleUserAction.Delete))
        {
            return false;
        }

        // Clears skipped orders from an earlier run before the new action is polled.
        SkippedOrders = new ObservableRangeCollection<NameDto>();
        Processing = true;
        StartTimer();

        // Forget starts the delete without awaiting it; progress and its end are learned only
        // through CheckState polling.
        _saleOrderService.BulkDeleteOrders(new BulkDeleteSaleOrdersModel
        {
            Ids = InputModel,
            ActionIdentifier = ActionIdentifier
        }).Forget();

        return true;
    }
    #endregion

    #region Private Methods
    private void StartTimer()
    {
        // Guard keeps Elapsed from being subscribed twice when Save runs again during processing.
        if (_timer.Enabled)
        {
            return;
        }

        _timer.Enabled = true;
        _timer.Elapsed += OnTimerElapsed;

        // Checks at once so the first status does not wait a full interval.
        CheckState();
    }

    private void StopTimer()
    {
        // Returns early when already off, so DestroyInternal after an ended action changes
        // nothing.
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
    /// async void so the timer handler and StartTimer can call it without awaiting; every exception
    /// is swallowed, because one thrown out of an async void method cannot reach a caller.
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
        var actions = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
        // The result is filtered again by identifier; with no match ActionProgressModel becomes
        // null and polling simply continues.
        ActionProgressModel = actions.FirstOrDefault(a => a.ActionIdentifier == ActionIdentifier);

        // "== true" treats a null status as not ended.
        if (ActionProgressModel?.Ended == true)
        {
            StopTimer();
            Processing = false;

            // A canceled action leaves SkippedOrders as the empty list set in Save.
            if (!ActionProgressModel.Canceled)
            {
                // Resolves the skipped ids into list items to get each order's number for display.
                var skippedOrders = await _saleOrderService.GetQuickSearchSaleOrderListItemsWithIds(
                    ActionProgressModel.SkippedOrders);

                // Each entry is tagged SaleOrder so OpenOrder can pass the type to the navigation
                // helper.
                SkippedOrders = new ObservableRangeCollection<NameDto>(
                    skippedOrders.Select(s => new NameDto
                    {
                        Id = s.Id,
                        BusinessObjectType = BusinessObjectType.SaleOrder,
                        Name = s.Number
                    }));
            }
        }
    }

    private void OpenOrder(INameModel model)
    {
        // Ignores a null model or one without an Id.
        if (model?.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    private async Task StopAction()
    {
        // On No nothing happens and the action keeps running.
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            // Set after the cancel call returns; it disables both stop and save, while Processing
            // stays true until a poll sees the action ended.
            Completed = true;
        }
    }

    private bool CanStopAction()
    {
        // Stop is offered only during processing and only until a cancel has been sent.
        return !Completed && Processing;
    }
    #endregion
}
