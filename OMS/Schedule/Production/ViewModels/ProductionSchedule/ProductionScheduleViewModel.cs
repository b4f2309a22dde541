/*
 * Drives the production schedule list on top of the shared ScheduleListViewModel base. It adds
 * commands that act on the ticked rows: starting production with or without a schedule,
 * unscheduling, deleting requests, landed cost, size reports and door sticker labels. Four child
 * panel view models come in through the constructor and get this instance as their parent. They
 * are initialized after the base, and destroyed and nulled on teardown. Data moves between this
 * view, the panels and navigation targets through ViewParams keys such as "InputParameter",
 * "InputFilterParams" and "OutputParameter". Most actions that change data end by running Search
 * again so the grid reloads.
 */
using OMS.Domain.Enums;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule.Common.Base;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Managers;
using OMS.Models.Schedule.Production.Filters;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Production;
using OMS.Resources;
using OMS.Schedule.Common.Models.Filters;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel;
using OMS.Schedule.LandedCost.ViewModels.DetailedPanels;
using OMS.Schedule.LandedCost.ViewModels.DetailedPanels.Models;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;
using OMS.Remote.Services.Schedule.Common;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Schedule.Common.Enums;
using OMS.Schedule.Common.ViewModels;
using OMS.Schedule.Production.Services;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Schedule.Helpers.Report;
using OMS.Schedule.Navigation;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Navigation;
using Microsoft.VisualStudio.Threading;
using System.Windows;
using OMS.ViewModels.Core.Locators;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule;

/// <summary>
/// Implements IContainsMarkerDetailedPanel through MarkerDetailedPanelSave, which only reloads the
/// list.
/// </summary>
public class ProductionScheduleViewModel : ScheduleListViewModel<ProductionScheduleListModel, ScheduleFilterModel, ProductionScheduleListItemViewModel>, IContainsMarkerDetailedPanel
{
    private readonly ProductionSchedulingService _service;
    private readonly ScheduleService _scheduleService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ProductionRequestService _productionRequestService;
    private readonly CreateProductionMarkeredRequestReportHelper _createProductionMarkeredRequestReportHelper;
    private readonly INavigationExplorer _navigationExplorer;
    private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
    /// <summary>
    /// Backing field for the OnlyShippingScheduled toggle. It is copied into Filter by
    /// ApplySearchParams and reset by ClearFilter.
    /// </summary>
    private bool _onlyShippingScheduled;
    /// <summary>
    /// Backing field for the Unread toggle. It is handled the same way as _onlyShippingScheduled.
    /// </summary>
    private bool _unread;
    private readonly ScheduleNavigationExplorer _scheduleNavigationExplorer;
    /// <summary>
    /// Holds the same constructor argument that is passed to the base. StartProduction and
    /// StartProductionWithoutScheduling use this field, while the other methods use the base's
    /// MessageDialog property.
    /// </summary>
    private readonly MessageDialog _messageDialog;

    public ProductionScheduleViewModel(
        ViewParams viewParams,
        MessageDialog messageDialog,
        ProductionSchedulingService service,
        NavigationManager navigationManager,
        Utils.Helpers.Messenger.Messenger messenger,
        CustomerService customerService,
        ScheduleService scheduleService,
        ColumnSelectorViewModel columnSelector,
        ScheduleDetailedPanelViewModel scheduleDetailedPanelViewModel,
        CreateProductionMarkeredRequestPanelViewModel createProductionMarkeredRequestPanelViewModel,
        CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel,
        StartProductionPanelViewModel startProductionPanelViewModel,
        ProductionSchedulingPanelViewModel schedulingPanelViewModel,
        ScheduleNavigationExplorer scheduleNavigationExplorer,
        ITransactionNavigationHelper transactionNavigationHelper,
        INavigationExplorer navigationExplorer,
        ProductionRequestService productionRequestService,
        LandedCostProductionInfoDetailedViewModel landedCostProductionInfoDetailedViewModel,
        CreateProductionMarkeredRequestReportHelper createProductionMarkeredRequestReportHelper,
        ProductionDoorStickerLabelService productionDoorStickerLabelService) : base(viewParams, messageDialog, service, navigationManager, messenger, customerService, columnSelector, scheduleDetailedPanelViewModel, schedulingPanelViewModel, transactionNavigationHelper)
    {
        _service = service;
        _scheduleService = scheduleService;
        _scheduleNavigationExplorer = scheduleNavigationExplorer;
        _transactionNavigationHelper = transactionNavigationHelper;
        _productionRequestService = productionRequestService;
        _createProductionMarkeredRequestReportHelper = createProductionMarkeredRequestReportHelper;
        _navigationExplorer = navigationExplorer;
        _productionDoorStickerLabelService = productionDoorStickerLabelService;

        // Each child panel is given this instance as ParentViewModel. DestroyInternal later
        // destroys each panel and clears the reference.
        CreateProductionMarkeredRequestPanelViewModel = createProductionMarkeredRequestPanelViewModel;
        CreateProductionMarkeredRequestPanelViewModel.ParentViewModel = this;

        CreateProductionRequestPanelViewModel = createProductionRequestPanelViewModel;
        CreateProductionRequestPanelViewModel.ParentViewModel = this;

        StartProductionPanelViewModel = startProductionPanelViewModel;
        StartProductionPanelViewModel.ParentViewModel = this;
        LandedCostProductionInfoDetailedViewModel = landedCostProductionInfoDetailedViewModel;
        _messageDialog = messageDialog;
    }

    #region Overrides

    /// <summary>
    /// PageName also keys the column picker settings passed to ColumnSelector.Init.
    /// </summary>
    protected override string PageName => "ProductionSchedule";
    protected override PageType PageType => PageType.ProductionPurchaseNewPO_LC_PI;

    #endregion

    #region Commands

    /// <summary>
    /// Each command is obtained from the base by using the property itself as the key. It is given
    /// an execute method and, for some commands, a can-execute predicate.
    /// </summary>
    public DelegateCommand CreateProductionMarkeredRequestCommand
    {
        get
        {
            return GetCommand(() => CreateProductionMarkeredRequestCommand,
                CreateProductionMarkeredRequest);
        }
    }

    public DelegateCommand CreateProductionRequestCommand
    {
        get
        {
            return GetCommand(() => CreateProductionRequestCommand, CreateProductionRequest);
        }
    }

    public DelegateCommand StartProductionCommand
    {
        get
        {
            // Starting with a schedule is gated by CanStartProduction, which allows only the
            // Scheduled tab. StartWithoutSchedulingCommand only needs a selected row on any tab.
            return GetCommand(() => StartProductionCommand, StartProduction, CanStartProduction);
        }
    }

    public SimpleAsyncDelegateCommand StartWithoutSchedulingCommand
    {
        get
        {
            return GetAsyncCommand(() => StartWithoutSchedulingCommand, StartProductionWithoutScheduling,
                CanStartProductionWithoutScheduling);
        }
    }

    public SimpleAsyncDelegateCommand AddLandedCostCommand
    {
        get
        {
            return GetAsyncCommand(() => AddLandedCostCommand, AddLandedCost);
        }
    }

    public DelegateCommand ShowLandedCostInfoDetailedPanelCommand
    {
        get
        {
            return GetCommand(() => ShowLandedCostInfoDetailedPanelCommand, ShowLandedCostInfoDetailedPanel);
        }
    }

    public DelegateCommand SaveSizeReportCommand
    {
        get
        {
            return GetCommand(() => SaveSizeReportCommand,
                SaveSizeReport,
                CanSaveSizeReport);
        }
    }

    public SimpleAsyncDelegateCommand DeleteRequestsCommand
    {
        get
        {
            // Enabled as soon as at least one row is ticked.
            return GetAsyncCommand(() => DeleteRequestsCommand, DeleteRequests,
                () => Items.Count(x => x.Selected) > 0);
        }
    }

    public SimpleAsyncDelegateCommand PrintLabelWithPriceCommand
    {
        get
        {
            return GetAsyncCommand(() => PrintLabelWithPriceCommand, PrintLabelWithPrice,
                CanPrintLabel);
        }
    }

    public SimpleAsyncDelegateCommand PrintLabelWithoutPriceCommand
    {
        get
        {
            return GetAsyncCommand(() => PrintLabelWithoutPriceCommand, PrintLabelWithoutPrice,
                CanPrintLabel);
        }
    }

    #endregion

    #region Props

    public CreateProductionMarkeredRequestPanelViewModel CreateProductionMarkeredRequestPanelViewModel { get; private set; }

    public CreateProductionRequestPanelViewModel CreateProductionRequestPanelViewModel { get; private set; }

    public StartProductionPanelViewModel StartProductionPanelViewModel { get; private set; }

    /// <summary>
    /// Setting either toggle runs no search by itself. The value reaches Filter on the next
    /// ApplySearchParams.
    /// </summary>
    public bool OnlyShippingScheduled { get => _onlyShippingScheduled; set => SetProperty(() => OnlyShippingScheduled, ref _onlyShippingScheduled, value); }
    public bool Unread { get => _unread; set => SetProperty(() => Unread, ref _unread, value); }
    public LandedCostProductionInfoDetailedViewModel LandedCostProductionInfoDetailedViewModel { get; private set; }

    #endregion

    #region Methods

    /// <summary>
    /// Opens the landed cost panel for one row with all of that row's ids. AddLandedCost works
    /// differently: it passes one id per fetched request.
    /// </summary>
    private void ShowLandedCostInfoDetailedPanel(ProductionScheduleListItemViewModel item)
    {
        var model = new LandedCostProductionInfoDetailedModel { ProductionRequestIds = item.Ids };
        LandedCostProductionInfoDetailedViewModel.Show(model);
    }

    private async Task AddLandedCost()
    {
        // The ticked rows' ids are asked for. Only the first id of each
        // returned request is passed to the landed cost panel, so with two requests carrying ids
        // [5, 6] and [9], the panel receives [5, 9].
        var ids = Items.Where(x => x.Selected).SelectMany(x => x.Ids).ToList();
        var requests = await _productionRequestService.GetListDto(ids);
        var model = new LandedCostProductionInfoDetailedModel
        {
            ProductionRequestIds = requests.Select(x => x.Ids.First()).ToList()
        };

        LandedCostProductionInfoDetailedViewModel.Show(model);
    }

    /// <summary>
    /// Runs when the landed cost panel raises Saved. Any "OutputParameter" list is read from
    /// ViewParams and entries without an Id are dropped. For example, ids 3, null and 7 unlink [3,
    /// 7]. Search(true) runs whether or not an output list was present.
    /// </summary>
    private async void LandedCostProductionInfoDetailedViewModelOnSaved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<LandedCostLinkedToOrderItemDocumentModel>>("OutputParameter"))
        {
            var landedCostRequests = ViewParams.Get<IList<LandedCostLinkedToOrderItemDocumentModel>>("OutputParameter");
            var models = landedCostRequests.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            await _service.UnlinkLandedCost(models);
        }

        await Search(true);
    }

    #endregion

    #region ScheduleListViewModel Overrides


    /// <summary>
    /// The wizard result is ignored. The list is reloaded without awaiting the search.
    /// </summary>
    public void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model)
    {
        Search().Forget();
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // This subscription is removed again in DestroyInternal before the panel is destroyed.
        LandedCostProductionInfoDetailedViewModel.Saved.Add(LandedCostProductionInfoDetailedViewModelOnSaved);
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // The two toggles are copied after the base fills the rest of the filter.
        Filter.OnlyShippingScheduled = OnlyShippingScheduled;
        Filter.Unread = Unread;
    }

    protected override async Task ClearFilter()
    {
        // The toggles are reset before base.ClearFilter runs. Any search that call triggers then
        // applies the cleared values through ApplySearchParams.
        OnlyShippingScheduled = false;
        Unread = false;

        await base.ClearFilter();
    }

    /// <summary>
    /// Unscheduling is never offered on Unscheduled, which shows unscheduled requests without group dates,
    /// and needs at least one selected row.
    /// </summary>
    protected override bool CanDeleteScheduling()
    {
        if (SelectedTab == ScheduleTabs.Unscheduled)
        {
            return false;
        }

        var selectedItems = Items.Where(x => x.Selected).ToList();

        return selectedItems.Count > 0;
    }

    /// <summary>
    /// Unschedules the production plans of every ticked row, then reloads.
    /// </summary>
    protected override async Task DeleteScheduling()
    {
        var selectedItems = Items.Where(x => x.Selected).ToList();

        // One row in production blocks the whole action. A null InProd counts as not in
        // production. For example, rows with InProd null, 0 and 2 show the error and nothing is
        // deleted.
        if (selectedItems.Any(x => x.InProd != null && x.InProd > 0))
        {
            MessageDialog.Show("You cannot unscheduled some orders because they are in production.", MessageType.Error);
            return;
        }

        // Plan ids from all ticked rows are flattened into one list. Rows with [1, 2] and [3] send
        // [1, 2, 3].
        await _service.DeleteSchedulings(selectedItems.SelectMany(x => x.Model.ProductionPlanIds).ToList());

        await Search();
    }

    /// <summary>
    /// A string passed in as "InputParameter" is taken as the order number.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<string>("InputParameter"))
        {
            // The base's backing field is written directly, so the change notification is raised
            // by hand on the next line.
            _orderNumber = ViewParams.Get<string>("InputParameter");
            RaisePropertyChanged(() => OrderNumber);
        }
    }

    /// <summary>
    /// The base initializes first, then the landed cost panel, then the start production panel. The
    /// base's result is returned unchanged.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        await LandedCostProductionInfoDetailedViewModel.Initialize();
        await StartProductionPanelViewModel.Initialize();
        return result;
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        // Rows are grouped by GroupDate, which MapSearchResultToItems sets only outside Unscheduled. On
        // those tabs the first and last row of each date are flagged, and the last row of each
        // group receives that day's performer and zone capacity.
        var dates = Items.Select(x => x.GroupDate).Distinct().ToList();
        // On Unscheduled every GroupDate is null, so no flags or capacity data are set there.
        if (SelectedTab != ScheduleTabs.Unscheduled)
        {
            foreach (var date in dates)
            {
                // For rows dated [D1, D1, D2], row 0 is first and row 1 is last for D1. Row 2 is
                // both first and last for D2.
                var firstItem = Items.FirstOrDefault(x => x.GroupDate == date);
                if (firstItem != null)
                    firstItem.FirstItemInGroup = true;

                var lastItem = Items.LastOrDefault(x => x.GroupDate == date);
                if (lastItem != null)
                    lastItem.LastItemInGroup = true;
            }

            // Null dates are removed before the call, so the service receives only real days.
            var dayPlans = await _service.GetDayPlanProductionPlaning(dates.Where(x => x.HasValue).Select(x => x!.Value).ToList());
            foreach (var item in Items.Where(x => x.LastItemInGroup))
            {
                // A group with no matching day plan keeps its performer and zone info unset.
                var dayPlan = dayPlans.FirstOrDefault(x => x.Date == item.GroupDate);
                if (dayPlan != null)
                {
                    item.PerformersInfo = dayPlan.PerformerDayCapacityInfo;
                    item.ZonesInfo = dayPlan.ZoneDayInfo;
                }
            }
        }
    }

    /// <summary>
    /// The projection is lazy, and each row gets this instance as its parent. GroupDate keeps only
    /// the date part, so schedule times of 09:00 and 14:30 on the same day fall into one group.
    /// </summary>
    protected override IEnumerable<ProductionScheduleListItemViewModel> MapSearchResultToItems(IEnumerable<ProductionScheduleListModel> items)
    {
        return items.Select(x =>
        {
            var item = new ProductionScheduleListItemViewModel(x, this, _transactionNavigationHelper);
            if (SelectedTab != ScheduleTabs.Unscheduled)
                item.GroupDate = x.ProductionScheduleDate?.Date;
            return item;
        });
    }

    /// <summary>
    /// Every column is resolved from the container and mapped as visible. The optional predicate is
    /// reevaluated against SelectedTab, and columns without one have no tab condition.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();

        void AddColumn(string name, Func<bool> isVisible = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(name, true, isVisible);
            items.Add(column);
        }

        AddColumn("Order #");
        AddColumn("Customer PO");
        AddColumn("Customer");
        AddColumn("Item");
        AddColumn("Ship to");
        AddColumn("Qty");
        AddColumn("Sched. Qty.", () => SelectedTab == ScheduleTabs.Unscheduled);
        AddColumn("In Prod.", () => SelectedTab != ScheduleTabs.Unscheduled);
        AddColumn("Pre-Shipping", () => SelectedTab == ScheduleTabs.Unscheduled);
        AddColumn("Shipping Sched.");
        AddColumn("Confirm.");
        AddColumn("By");
        AddColumn("Zone");
        AddColumn("Truck");
        AddColumn("Stop");
        AddColumn("Inventory");
        AddColumn("Picked Status", () => SelectedTab != ScheduleTabs.Unscheduled);
        AddColumn("Purchase Order #");
        AddColumn("Landed Cost");
        AddColumn("Expected from PO");
        AddColumn("Prod. Sched.", () => SelectedTab != ScheduleTabs.Unscheduled);
        // The machine column is hidden on both Unscheduled and Completed.
        AddColumn("Machine", () => SelectedTab != ScheduleTabs.Unscheduled && SelectedTab != ScheduleTabs.Completed);

        return await ColumnSelector.Init(items, PageName, true);
    }

    /// <summary>
    /// Each child panel is destroyed and then cleared once. The landed cost panel is unsubscribed
    /// from Saved before it is destroyed.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (CreateProductionMarkeredRequestPanelViewModel != null)
        {
            CreateProductionMarkeredRequestPanelViewModel.Destroy();
            CreateProductionMarkeredRequestPanelViewModel = null;
        }

        if (CreateProductionRequestPanelViewModel != null)
        {
            CreateProductionRequestPanelViewModel.Destroy();
            CreateProductionRequestPanelViewModel = null;
        }

        if (StartProductionPanelViewModel != null)
        {
            StartProductionPanelViewModel.Destroy();
            StartProductionPanelViewModel = null;
        }

        if (LandedCostProductionInfoDetailedViewModel != null)
        {
            LandedCostProductionInfoDetailedViewModel.Saved.Remove(LandedCostProductionInfoDetailedViewModelOnSaved);
            LandedCostProductionInfoDetailedViewModel.Destroy();
            LandedCostProductionInfoDetailedViewModel = null;
        }
    }

    #endregion

    #region Methods

    private void CreateProductionMarkeredRequest()
    {
        // The markered request panel opens with no input model.
        CreateProductionMarkeredRequestPanelViewModel.Show(null);
    }

    private void CreateProductionRequest()
    {
        // The plain request panel opens with an empty item list rather than null.
        var inputModel = new CreateProductionRequestInputModel
        {
            Items = new List<NameQtyDescriptionDto>()
        };

        CreateProductionRequestPanelViewModel.Show(inputModel);
    }

    /// <summary>
    /// Production can start only if every ticked row has Total inventory availability. Otherwise an
    /// error is shown and nothing is opened.
    /// </summary>
    private void StartProduction()
    {
        var selectedItems = Items.Where(x => x.Selected).ToList();

        if (selectedItems.Any(x => x.InventoryAvailability != InventoryAvailabilityType.Total))
        {
            _messageDialog.Show(Dictionary.m_cannotStartProductionWithoutInventory, MessageType.Error);
            return;
        }

        // The flattened production plan ids of the ticked rows are stored under "InputParameter"
        // before the panel is shown.
        ViewParams["InputParameter"] = selectedItems.SelectMany(x => x.Model.ProductionPlanIds).ToList();
        StartProductionPanelViewModel.Show(null);
    }

    /// <summary>
    /// Starting production with a schedule is offered only on Scheduled and needs at least one selected
    /// row.
    /// </summary>
    private bool CanStartProduction()
    {
        if (SelectedTab != ScheduleTabs.Scheduled)
            return false;

        List<ProductionScheduleListItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();

        return selectedItems.Count > 0;
    }

    /// <summary>
    /// Calls the service's MarkAsRead for the given ids and takes its result as the new UnRead
    /// value.
    /// </summary>
    public async Task MarkAsUnread(IList<long> ids)
    {
        var read = await _scheduleService.MarkAsRead(ids);

        // Without the unread filter, matching rows are updated in place by Id and "Report" is
        // raised. With the filter, the rows may no longer match it, so the list is searched again.
        if (Filter.Unread == false)
        {
            Items.Where(x => ids.Contains(x.Id)).ToList().ForEach(x => x.UnRead = read);
            RaisePropertyChanged("Report");
        }
        else
        {
            await Search();
        }
    }

    /// <summary>
    /// Clears the flag only on ticked unread rows in memory. No service call is made here.
    /// </summary>
    public override void MarkSelectedAsRead()
    {
        foreach (var item in Items.Where(x => x.Selected && x.UnRead))
        {
            item.UnRead = false;
        }
    }
    
    /// <summary>
    /// Reloads the list and restores the selection by id.
    /// </summary>
    public async Task RefreshWithSavingSelection()
    {
        List<long> ids = Items
            .Where(x => x.Selected)
            .SelectMany(x => x.Ids)
            .ToList();
        
        // The ids are captured before LoadInternalAsync(false) replaces the rows.
        await LoadInternalAsync(false);
        
        if (ids.Count == 0)
        {
            return;
        }
        
        // Any reloaded row whose Ids contain a remembered id is ticked. For example, if a ticked
        // row had [4, 8] and the reload splits it into [4] and [8], both new rows end up ticked.
        foreach (var id in ids)
        {
            var items = Items
                .Where(x => x.Selected == false && x.Ids.Contains(id));
            foreach (var productionScheduleListItemViewModel in items)
            {
                productionScheduleListItemViewModel.SetSelection(true);
            }
        }
        
        // Selection handling and command states are refreshed only when something was reselected.
        // The early return skips both calls.
        SelectionChanged(null);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Unlike CanStartProduction, this check ignores the current tab.
    /// </summary>
    private bool CanStartProductionWithoutScheduling()
    {
        var selectedItems = Items.Where(x => x.Selected).ToList();

        return selectedItems.Count > 0;
    }

    private async Task StartProductionWithoutScheduling()
    {
        var selectedItems = Items.Where(x => x.Selected).ToList();

        // The same Total inventory rule as StartProduction applies here.
        if (selectedItems.Any(x => x.InventoryAvailability != InventoryAvailabilityType.Total))
        {
            _messageDialog.Show(Dictionary.m_cannotStartProductionWithoutInventory, MessageType.Error);
            return;
        }

        Wait(true);
        var ids = selectedItems.SelectMany(x => x.Ids).ToList();
        // Sends every id of the ticked rows with the current local time and receives a batch
        // number.
        var productionBatchNumber = await _service.StartProductionWithoutScheduling(ids, DateTime.Now);
        // A null or empty batch number leaves the user on this page. Otherwise the new production
        // view opens filtered to that batch through "InputFilterParams".
        if (!string.IsNullOrEmpty(productionBatchNumber))
        {
            ViewParams["InputFilterParams"] = new NewProductionFilter
            {
                BatchNumber = productionBatchNumber
            };
            _scheduleNavigationExplorer.ShowNewProduction();
        }

        Wait(false);
    }

    /// <summary>
    /// The finally block clears the wait state even if creating the report throws. Ids come from
    /// Model.Ids rather than the row's Ids.
    /// </summary>
    private async void SaveSizeReport(BaseChildControl window)
    {
        var ids = Items.Where(x => x.Selected).SelectMany(x => x.Model.Ids).ToList();
        try
        {
            Wait(true);

            await _createProductionMarkeredRequestReportHelper.CreateSizeReport(ids);

        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// The window argument is not consulted; any ticked row enables the command.
    /// </summary>
    private bool CanSaveSizeReport(BaseChildControl window)
    {
        return Items.Count(x => x.Selected) > 0;
    }

    private async Task DeleteRequests()
    {
        // Ids are gathered before the confirmation. Answering no returns before the wait state is
        // set.
        var selectedIds = Items.Where(x => x.Selected).SelectMany(x => x.Ids).ToList();
        var confirm = await MessageDialog.ShowYesNoQuestion(Dictionary.m_deleteCertainScheduleQuestion);
        if (confirm == false)
            return;

        Wait(true);
        await _scheduleService.DeleteProductionRequests(selectedIds);
        await Search();
        Wait(false);
    }

    #endregion

    #region PrintLabel

    /// <summary>
    /// Any ticked row enables printing, even one without items. In that case the label service
    /// receives empty lists.
    /// </summary>
    private bool CanPrintLabel()
    {
        return Items.Count(x => x.Selected) > 0;
    }

    private async Task PrintLabelWithPrice()
    {
        // Only ticked rows that carry at least one item are used. Each item becomes an (Id, Qty)
        // pair: items (11, 2) and (12, 5) give the pairs 11→2 and 12→5.
        var selectedItems = Items.Where(x => x.Selected && x.Model.Items?.Count > 0).ToList();

        var items = selectedItems
            .SelectMany(x => x.Model.Items!)
            .Select(x => new KeyValuePair<long, decimal>(x.Id!.Value, x.Qty!.Value)).ToList();

        await _productionDoorStickerLabelService.PrintLabelWithPrice(items, GetMarkerLabelAprContext(selectedItems));
    }

    /// <summary>
    /// Builds the same items and context as PrintLabelWithPrice and calls the service's no-price
    /// variant.
    /// </summary>
    private async Task PrintLabelWithoutPrice()
    {
        var selectedItems = Items.Where(x => x.Selected && x.Model.Items?.Count > 0).ToList();

        var items = selectedItems
            .SelectMany(x => x.Model.Items!)
            .Select(x => new KeyValuePair<long, decimal>(x.Id!.Value, x.Qty!.Value)).ToList();

        await _productionDoorStickerLabelService.PrintLabelWithoutPrice(items, GetMarkerLabelAprContext(selectedItems));
    }

    /// <summary>
    /// Builds the context of the label document, typed as MarkerAssembly. Rows with null Model.Ids
    /// are skipped and duplicates are removed: [1, 2] and [2, 3] give [1, 2, 3].
    /// </summary>
    private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<ProductionScheduleListItemViewModel> selectedItems)
    {
        return new ProductionMarkerLabelAprContext
        {
            DocumentType = BusinessObjectType.MarkerAssembly,
            Ids = selectedItems
                .Where(x => x.Model.Ids != null)
                .SelectMany(x => x.Model.Ids)
                .Distinct()
                .ToList()
        };
    }
    #endregion
}
