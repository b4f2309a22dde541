/*
 * Backs a panel for scheduling one work order's production flows onto production lines. InitData
 * loads the order's flows as tabs sorted by stage, the per-line scheduling info for a five-day
 * window, and the performers that can be picked. Checking a tab goes through ChangeChecked, which
 * unchecks the other tabs, reloads the ticket number and recomputes the total, remaining and
 * available quantities for that stage from the previous stage's output. Scheduling sends the
 * selected line and every tab model to the schedule service for the parent work order and for the
 * related orders the service reports, can print a label, then refreshes the parent list and closes
 * the panel. ParentViewModel, with its WorkOrder and Filter, and ProductionDate must be set before
 * InitData runs, because both are read there without null checks.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule.Production;
using OMS.Models.Schedule.Production.Scheduling;
using OMS.Models.Shared.Performer;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Schedule.Common;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Production.ViewModels.ProductionSchedule;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Schedule.Common.SchedulingPanel;
using OMS.Schedule.Production.UserControls.Dialogs;
using OMS.Utils.Exceptions;
using OMS.View.Core.Models;
using System.Windows;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel
{
    public class ProductionLineSchedulingPanelViewModel : DetailedPanelViewModel
    {
        #region Variable declarations

        /// <summary>
        /// Length of the day window loaded by InitData and ViewNextDays; the end date is
        /// ProductionDate plus ViewNextDaysCount - 1, so a date of the 10th covers the 10th through
        /// the 14th inclusive.
        /// </summary>
        protected const int ViewNextDaysCount = 5;

        private readonly ProductionSchedulingService _productionSchedulingService;
        private readonly ScheduleService _scheduleService;
        private readonly PerformerService _performerService;
        private readonly MessageDialog _messageDialog;
        private readonly WorkOrderService _workOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly WorkOrderLabelPrintProvider _workOrderLabelPrintProvider;

        /// <summary>
        /// Set from the parameter given to InitData; ClosePanel resets it to null.
        /// </summary>
        private long? _id;

        /// <summary>
        /// Held weakly so the panel does not keep the list view model alive; ParentViewModel
        /// returns null once the target is collected or was never set.
        /// </summary>
        private WeakReferenceEx<ProductionLineScheduleListViewModel> _parentViewModel;

        private ObservableRangeCollection<ProductionLineSchedulingGroupItemViewModel> _items;

        /// <summary>
        /// One row per production line returned for the work order; CanSchedule needs at least one
        /// row and all rows valid.
        /// </summary>
        private List<SchedulingLineInfoViewModel> _infoItems;

        private SchedulingLineInfoViewModel _selectedItem;

        /// <summary>
        /// Only flows with paper become tabs, sorted by Order, so a tab's index is its stage and
        /// index - 1 is the stage before it in RefreshInfo.
        /// </summary>
        private List<ProductionLineSchedulingPanelTabViewModel> _tabs;

        private DateTime? _productionDate;

        private string _ticketNumber;
        /// <summary>
        /// TotalQty, RemainingQty and AvailableQty describe the checked tab and are recomputed by
        /// RefreshInfo.
        /// </summary>
        private decimal _totalQty;

        private decimal _remainingQty;

        private decimal _availableQty;
        
        private ObservableRangeCollection<PerformerDto> _performers;

        private PerformerDto _selectedPerformer;

        private bool _isViewNextDaysVisible;

        #endregion

        #region Properties

        /// <summary>
        /// Only stores the services; no data is loaded until InitData runs.
        /// </summary>
        public ProductionLineSchedulingPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger, 
            ProductionSchedulingService productionSchedulingService, 
            ScheduleService scheduleService, 
            WorkOrderService workOrderService,
            ITransactionNavigationHelper transactionNavigationHelper, 
            PerformerService performerService, 
            MessageDialog messageDialog, WorkOrderLabelPrintProvider workOrderLabelPrintProvider) : 
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _productionSchedulingService = productionSchedulingService;
            _scheduleService = scheduleService;
            _workOrderService = workOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _performerService = performerService;
            _messageDialog = messageDialog;
            _workOrderLabelPrintProvider = workOrderLabelPrintProvider;
        }
        
        /// <summary>
        /// Loads the next page of date groups; the view offers it only when IsViewNextDaysVisible
        /// is true.
        /// </summary>
        public SimpleAsyncDelegateCommand ViewNextDaysCommand => GetAsyncCommand(() => ViewNextDaysCommand, ViewNextDays);

        public DelegateCommand OpenWorkOrderCommand => GetCommand<DelegateCommand, long?>(() => OpenWorkOrderCommand, OpenWorkOrder);

        public AsyncDelegateCommand<SearchFilterModel> SearchPerformersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchPerformersByNameCommand, SearchPerformersByNameAsync);

        /// <summary>
        /// Date groups for the checked flow; ClearFlowItems sets it to null and ViewNextDays
        /// recreates it empty before appending.
        /// </summary>
        public ObservableRangeCollection<ProductionLineSchedulingGroupItemViewModel> ProductionScheduleItems
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(() => ProductionScheduleItems);
            }
        }

        public List<SchedulingLineInfoViewModel> InfoLineItems
        {
            get => _infoItems;
            private set
            {
                _infoItems = value;
                RaisePropertyChanged(() => InfoLineItems);
            }
        }

        public SchedulingLineInfoViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

        public List<ProductionLineSchedulingPanelTabViewModel> Tabs
        {
            get => _tabs;
            private set
            {
                _tabs = value;
                RaisePropertyChanged(() => Tabs);
            }
        }

        /// <summary>
        /// Null when no tab is checked or any link in the chain is null; RefreshTicketNumber raises
        /// its change because every tab check passes through there.
        /// </summary>
        public string KniveType => Tabs?.FirstOrDefault(x => x.IsChecked)?.Model?.MachineSubType?.Value;

        public string TicketNumber
        {
            get => _ticketNumber;
            private set
            {
                _ticketNumber = value;
                RaisePropertyChanged(() => TicketNumber);
            }
        }

        public decimal TotalQty
        {
            get => _totalQty;
            private set
            {
                _totalQty = value;
                RaisePropertyChanged(() => TotalQty);
            }
        }

        public decimal RemainingQty
        {
            get => _remainingQty;
            private set
            {
                _remainingQty = value;
                RaisePropertyChanged(() => RemainingQty);
            }
        }

        public decimal AvailableQty
        {
            get => _availableQty;
            private set
            {
                _availableQty = value;
                RaisePropertyChanged(() => AvailableQty);
            }
        }

        public PerformerDto SelectedPerformer => _selectedPerformer;

        public ProductionLineScheduleListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ProductionLineScheduleListViewModel>(value);
        }

        public DateTime? ProductionDate
        {
            get => _productionDate;
            set
            {
                _productionDate = value;
                RaisePropertyChanged(() => ProductionDate);
            }
        }
        
        public ObservableRangeCollection<PerformerDto> Performers => _performers;

        /// <summary>
        /// Whether the next days can be viewed (only where the panel is the deepest view).
        /// </summary>
        public bool IsViewNextDaysVisible
        {
            get => _isViewNextDaysVisible;
            private set
            {
                _isViewNextDaysVisible = value;
                RaisePropertyChanged(() => IsViewNextDaysVisible);
            }
        }

        /// <summary>
        /// True when the panel is the deepest view shown, false when it is shown inside another
        /// view that pages the days itself.
        /// </summary>
        public bool IsDeepestView { get; set; } = true;

        /// <summary>
        /// Enabled only while a ProductionDate is set, since the method reads ProductionDate.Value.
        /// </summary>
        public SimpleAsyncDelegateCommand CheckAvailabilityByProductionCommand =>
            GetAsyncCommand(() => CheckAvailabilityByProductionCommand, CheckAvailabilityByProduction, CanCheckAvailabilityByProduction);

        public SimpleAsyncDelegateCommand ScheduleCommand => GetAsyncCommand(() => ScheduleCommand, Schedule, CanSchedule);

        /// <summary>
        /// ScheduleAndPrint and PrintBomLabel are both enabled by CanPrintLabel, which checks the
        /// selected line, not by CanSchedule.
        /// </summary>
        public SimpleAsyncDelegateCommand ScheduleAndPrintCommand => GetAsyncCommand(() => ScheduleAndPrintCommand, ScheduleAndPrint, CanPrintLabel);

        public SimpleAsyncDelegateCommand PrintBomLabelCommand => GetAsyncCommand(() => PrintBomLabelCommand, PrintBomLabel, CanPrintLabel);

        #endregion

        #region Methods

        protected async Task CheckAvailabilityByProduction()
        {
            // The range starts and ends on ProductionDate, so only that single day is queried.
            var filter = new ProductionLineSchedulingFilterModel()
            {
                From = ProductionDate.Value,
                To = ProductionDate.Value.AddDays(0)
            };

            try
            {
                // Flattens the date groups into their items and keeps only knife-production items.
                var items = (await _productionSchedulingService.GetSchedulingDataAsync(filter)).SelectMany(x => x.Items).Where(x => x.ProductionFlowType == ProductionFlowType.KnifeProduction).ToList();

                // With no such items the method returns without opening a dialog.
                if (items.Count == 0)
                    return;
                
                // The dialog's view model is resolved from the container, linked back to this
                // panel and initialized before the dialog is shown, so it opens with its data
                // loaded.
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ProductionLineCheckAvailabilityByProductionPanelViewModel>();

                viewModel.ParentViewModel = this;
                viewModel.Model = items;

                await viewModel.Initialize();

                NavigationManager.ShowDialogContainer<ProductionLineCheckAvailabilityByProductionPanel>(new OpenDialogSettings
                {
                    Title = "Check Availability By Production",
                    DataContext = viewModel
                });
            }
            catch (DomainException)
            {
                // A missing target order surfaces as the server's domain error and is reported in
                // a dialog instead of propagating.
                _messageDialog.Show("Целевой заказ не найден", MessageBoxButton.OKCancel);
            }
        }

        private bool CanCheckAvailabilityByProduction()
        {
            return ProductionDate.HasValue;
        }

        protected bool CanSchedule()
        {
            // No info lines gives false; otherwise every line must validate as Successful.
            return InfoLineItems?.Count > 0 ? InfoLineItems.All(x => x.Validate() == ValidationResult.Successful) : false;
        }

        private async Task Schedule()
        {
            await ScheduleInternal();
        }

        private async Task ScheduleAndPrint()
        {
            await ScheduleInternal(true);
        }

        protected async Task ScheduleInternal(bool needPrint = false)
        {
            // The tab with the lowest Order; First throws if Tabs is empty.
            var firstTab = Tabs.OrderBy(x => x.Model.Order).First();

            // Every other tab's ScheduledQty is zeroed before the tab models are sent, so only the
            // first stage carries a scheduled quantity.
            foreach (var tab in Tabs)
                if (tab != firstTab)
                    tab.Model.ScheduledQty = 0;

            // Ids of work orders tied to the parent order that the service reports as needing
            // scheduling without BP; when none come back, only the parent order is scheduled, in
            // the else branch.
            var onlyNeedWithoutBP = await _workOrderService.GetWorkOrderIdsWithoutBPAsync(ParentViewModel.WorkOrder.Id.Value);

            if (onlyNeedWithoutBP.Count() > 0)
            {
                var added = new List<long>();

                // Each id is sent once: added holds the ids already processed and a repeated id is
                // skipped; the same selected line and the full tab model list go with each call.
                foreach (var ownerId in onlyNeedWithoutBP)
                {
                    if (added.FirstOrDefault(x => x == ownerId) > 0)
                        continue;
                    
                    await _scheduleService.ProcessWorkOrderScheduleItemsAsync(
                        ownerId,
                        SelectedItem.Model, 
                        Tabs.Select(x => x.Model).ToList());

                    added.Add(ownerId);
                }

                // The parent order is sent separately unless its id is the last one in the
                // returned list.
                if (ParentViewModel.WorkOrder.Id.Value != onlyNeedWithoutBP.Last())
                {
                    await _scheduleService.ProcessWorkOrderScheduleItemsAsync(
                        ParentViewModel.WorkOrder.Id.Value,
                        SelectedItem.Model,
                        Tabs.Select(x => x.Model).ToList());
                }

                // A label is printed only when ScheduleAndPrint asked for it and the selected line
                // has PrintAfterSchedule set, and only after the scheduling calls finish.
                if (needPrint && SelectedItem.PrintAfterSchedule)
                    await _workOrderLabelPrintProvider.PrintLabelByEnterpriseFlowModelAsync(SelectedItem.Model);
            }
            else
            {
                await _scheduleService.ProcessWorkOrderScheduleItemsAsync(
                    ParentViewModel.WorkOrder.Id.Value,
                    SelectedItem.Model,
                    Tabs.Select(x => x.Model).ToList());
                if (needPrint && SelectedItem.PrintAfterSchedule)
                    await _workOrderLabelPrintProvider.PrintLabelByEnterpriseFlowModelAsync(SelectedItem.Model);
            }
            
            // The parent runs DoAfterSearch after its search, so the panel closes only once the
            // list has been refreshed.
            ParentViewModel.DoAfterSearch = () =>
            {
                ClosePanel();
            };
            Search();
        }

        /// <summary>
        /// Refreshes the list the panel schedules for.
        /// </summary>
        private void Search()
        {
            // Fire-and-forget; with no parent a completed task is passed instead.
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(ParentViewModel?.Search() ?? Task.CompletedTask);
        }

        protected override void ClearDataInternal()
        {
            // Clears the date and all three collections through their setters, so the view is
            // notified of each.
            ProductionDate = null;
            ClearItems();
        }

        protected override async Task InitData(object param)
        {
            // The parameter must be a boxed long or null; any other type fails the cast.
            _id = (long?)param;

            // Copied once here, so IsDeepestView has to be set before InitData runs.
            IsViewNextDaysVisible = IsDeepestView;

            // ProductionDate.Value throws if no date was set.
            var filter = new ProductionLineSchedulingFilterModel()
            {
                From = ProductionDate.Value,
                To = ProductionDate.Value.AddDays(ViewNextDaysCount - 1)
            };

            // The parent order's flows feed both the enrichment of the info rows and the building
            // of the tabs.
            var flows = await _workOrderService.LoadWorkOrderProductionFlowsAsync(ParentViewModel.WorkOrder.Id.Value);

            // Assigns the backing field directly, so no change notification fires until the end of
            // InitData.
            _infoItems = ((await _productionSchedulingService.GetSchedulingDataForWorkOrderAsync(filter, ParentViewModel.WorkOrder.Id.Value))).Select(x =>
            {
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SchedulingLineInfoViewModel>();

                    viewModel.Model = x;
                    viewModel.ParentViewModel = this;
                    // Initialize is called without awaiting its result.
                    viewModel.Initialize();

                    if (x.MachineSubType != null)
                    {
                        // Pairs the row with the flow that has the same machine sub-type id.
                        var flow = flows.FirstOrDefault(x => x.MachineSubType?.Id == viewModel.Model.MachineSubType?.Id);

                        if (flow != null)
                        {   
                            // Only the flow with the highest Order needs packaging: with flows
                            // ordered 1, 2 and 3, only the row matching the order-3 flow gets
                            // NeedPackaging true.
                            x.NeedPackaging = flow.Order == flows.Max(x => x.Order);
                            // The cast to int drops any fractional part of AdditionalPacking.
                            x.AdditionalPacking = (int)flow.AdditionalPacking;
                        }
                    }
                    
                    return viewModel;
                }).ToList();
            
            // Flows without paper get no tab; sorting by Order fixes the stage order RefreshInfo
            // relies on.
            _tabs = flows.Where(x => x.Paper != null).OrderBy(x => x.Order).Select(x =>
            {
                var viewModel = new ProductionLineSchedulingPanelTabViewModel();

                // Upper-cases the name in place on the flow DTO, so every holder of that DTO sees
                // the change.
                x.Name = x.Name.ToUpperInvariant();

                viewModel.Model = x;
                viewModel.ParentViewModel = this;

                return viewModel;
            }).ToList();

            // Started without awaiting, so TicketNumber fills in later; First throws if no flow
            // had paper.
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(RefreshTicketNumber(_tabs.First()));

            // Starts with one empty date group per tab.
            _items = new ObservableRangeCollection<ProductionLineSchedulingGroupItemViewModel>(_tabs.Select(x => new ProductionLineSchedulingGroupItemViewModel(new ProductionLineDateGroupDto(), this)));

            // ChangeChecked acts only if the first tab already reports IsChecked, and then
            // computes its quantities.
            ChangeChecked(_tabs.First());
            
            var settings = OMSSettings.Instance;

            var performers = new List<WorkOrderPerformerDto>();

            // Performers are gathered only when a knives production department is configured, once
            // for each tab whose sub-type has a role.
            if (settings.KnivesProductionDepartment != null)
                foreach (var item in Tabs)
                {
                    if (item.Model.MachineSubType?.Role != null)
                    {
                        performers.AddRange(await _workOrderService.GetAvailablePerformersAsync(settings.KnivesProductionDepartment, item.Model.MachineSubType.Role));
                    }
                }

            // Performers returned for more than one tab are reduced to one entry by
            // QueuePerformerEqualityComparer.
            _performers = new ObservableRangeCollection<PerformerDto>(performers.Distinct(new QueuePerformerEqualityComparer()));

            // Recommended performers are requested only for a saved order that is Approved or
            // Prepared.
            if (ParentViewModel.WorkOrder.Id.HasValue && (ParentViewModel.WorkOrder.OrderStatus == OrderStatus.Approved || ParentViewModel.WorkOrder.OrderStatus == OrderStatus.Prepared))
            {
                var searchFilter = new SearchFilterModel()
                {
                    DepartmentId = settings.KnivesProductionDepartment?.Id
                };

                var entities = await _workOrderService.GetRecommendedPerformersAsync(ParentViewModel.WorkOrder.Id.Value, searchFilter);

                if (entities != null && entities.Any())
                {
                    // At most three are taken: five recommendations add the first three, two add
                    // both.
                    for (var i = 0; i < ((entities.Count < 3) ? entities.Count : 3); i++)
                    {
                        // Each one is passed with a predicate that matches a recommended performer
                        // with the same id already in the list.
                        _performers.AddItems(x => (x as RecommendedPerformerDto)?.Id == entities[i].Id, new List<PerformerDto> { entities[i] });
                    }
                }
            }

            // When the parent list is filtered by department, performers of any other department,
            // or with no department, are removed.
            if (ParentViewModel.Filter.DepartmentId.HasValue)
            {
                _performers.Remove(x => x.Department?.Id != ParentViewModel.Filter.DepartmentId);
            }

            // Announces the lists that were written to backing fields above.
            RaisePropertyChanged(() => InfoLineItems);
            RaisePropertyChanged(() => Tabs);
        }

        private async Task RefreshTicketNumber(ProductionLineSchedulingPanelTabViewModel firstTab)
        {
            // Model.Id.Value throws for a flow without an id.
            var number = await _workOrderService.GetTicketNumberByFlow(firstTab.Model.Id.Value);
            
            TicketNumber = number;

            // KniveType depends on which tab is checked, so it is re-announced together with the
            // ticket number.
            RaisePropertyChanged(() => KniveType);
        }

        private void ClearItems()
        {
            ClearFlowItems();
            InfoLineItems = null;
            Tabs = null;
        }

        private void ClearFlowItems()
        {
            ProductionScheduleItems = null;
        }
        
        private async Task ViewNextDays()
        {
            // Recreated empty after ClearFlowItems, so paging starts again from the first group.
            if (ProductionScheduleItems == null)
                ProductionScheduleItems = new ObservableRangeCollection<ProductionLineSchedulingGroupItemViewModel>();

            // Skip is the number of groups already shown, so each call asks for the next page
            // inside the same five-day window.
            var filter = new ProductionLineSchedulingFilterModel()
            {
                From = ProductionDate.Value,
                To = ProductionDate.Value.AddDays(ViewNextDaysCount - 1),
                Skip = ProductionScheduleItems.ItemsCount
            };

            var items = (await _productionSchedulingService.GetSchedulingDataAsync(filter)).Select(x => new ProductionLineSchedulingGroupItemViewModel(x, this)).ToList();
            
            foreach (var item in items)
            {
                // Each child with a machine sub-type takes its group's AdditionalPacking.
                foreach (var child in item.Data)
                    if (child.Model.MachineSubType != null)
                        child.Model.AdditionalPacking = item.AdditionalPacking;
                        
                // The predicate matches an existing group with the same Date as the new one.
                ProductionScheduleItems.AddItems(x => (x as ProductionLineSchedulingGroupItemViewModel).Date == item.Date, new[] { item });
            }
        }

        protected override void ClosePanel()
        {
            // The base close runs first; then the id and data are cleared and the parent list is
            // asked to search again.
            base.ClosePanel();

            _id = null;
            ClearData();

            ParentViewModel?.Search();
        }
        
        public void ChangeChecked(ProductionLineSchedulingPanelTabViewModel viewModel)
        {
            // Returns when the tabs are not loaded yet or the tab was unchecked, so only a newly
            // checked tab drives the update.
            if (_tabs == null || !viewModel.IsChecked)
                return;
            
            // The date groups belong to the previously checked flow, so they are dropped.
            ClearFlowItems();
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(RefreshTicketNumber(viewModel));
            
            // ToList copies the other tabs before they are unchecked one by one.
            foreach (var tab in _tabs.Where(x => x != viewModel).ToList())
            {
                tab.SetIsChecked(false, false);
            }

            RefreshInfo();
        }

        private void RefreshInfo()
        {
            // Nothing is recomputed when no tab is checked or there are no info rows.
            var item = Tabs?.FirstOrDefault(x => x.IsChecked);

            if (item != null)
            {
                if (InfoLineItems?.Count > 0)
                {
                    TotalQty = item.Model.Qty ?? 0;

                    // Whichever of scheduled and produced is larger counts as used: Qty 100,
                    // ScheduledQty 30 and ProducedQty 40 give RemainingQty 60.
                    var scheduledQty = item.Model.ScheduledQty > item.Model.ProducedQty 
                        ? item.Model.ScheduledQty 
                        : item.Model.ProducedQty;

                    RemainingQty =  item.Model.Qty == null 
                        ? default 
                        : item.Model.Qty.Value - scheduledQty;

                    // Tabs are sorted by Order, so index 0 is the first stage, which has no
                    // earlier stage to limit it.
                    var index = Tabs.IndexOf(item);

                    if (index == 0)
                    {
                        // The first stage can use everything it still needs.
                        AvailableQty = RemainingQty;

                        // Each info row gets the tab's ordered quantity and has its entered Qty
                        // cleared.
                        foreach (var x in InfoLineItems)
                        {
                            x.Model.OrderedQty = item.Model.Qty;
                            x.Qty = null;
                        }

                            
                        return;
                    }

                    var previous = Tabs[index - 1];

                    foreach (var x in InfoLineItems)
                    {
                        x.Model.OrderedQty = item.Model.Qty;
                        x.Qty = null;
                    }
                            
                    // A later stage can use only what the previous stage produced beyond this
                    // stage's own output and schedule: previous ProducedQty 80, own ProducedQty 20
                    // and ScheduledQty 10 give AvailableQty 50.
                    AvailableQty = previous.Model.ProducedQty - item.Model.ProducedQty - item.Model.ScheduledQty;
                }
            }
        }
        
        private void OpenWorkOrder(long? id)
        {
            // A null id opens nothing.
            if (id.HasValue)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.WorkOrder, id, null, null);
            }
        }

        private async Task<bool> SearchPerformersByNameAsync(SearchFilterModel filter)
        {
            // Forces the filter to the knives production department; the Id read throws if none is
            // configured.
            filter.DepartmentId = OMSSettings.Instance.KnivesProductionDepartment.Id;

            // The list is cleared first, so the search results replace the performers loaded by
            // InitData.
            _performers.Clear();

            foreach (var flow in Tabs)
            {
                _performers.AddItems(await _performerService.SearchByName(filter.GetNameFilter()).ConfigureAwait(true));
            }

            return true;
        }

        /// <summary>
        /// Whether the selected line can be printed (it passes validation); a line that cannot is
        /// told to the user.
        /// </summary>
        private bool CheckPrintable()
        {
            if (CanPrintLabel())
                return true;

            _messageDialog.ShowWarning("The selected line cannot be printed: check its performer, quantity and date.");
            return false;
        }

        private bool CanPrintLabel()
        {
            // Validation runs only when a line is selected.
            return SelectedItem != null && SelectedItem?.Validate() == ValidationResult.Successful;
        }
        
        private async Task<bool> PrintBomLabel()
        {
            CheckPrintable();

            // Prints the BOM label for the selected line's model through the label print provider.
            await _workOrderLabelPrintProvider.PrintBomLabelByEnterpriseFlowLineHistoricalModelAsync(SelectedItem.Model);

            return true;
        }
        
        private ProductionLineSchedulingGroupItemViewModel CreateGroupItemViewModel(ProductionLineDateGroupDto x)
        {
            // Wraps a date group with this panel as its parent.
            return new ProductionLineSchedulingGroupItemViewModel(x, this);
        }

        private ProductionLineSchedulingPanelTabViewModel CreateFlowItemViewModel(WorkOrderProductionFlowDto x)
        {
            // Builds a tab the same way InitData does: upper-cases the flow name in place and
            // links the tab to this panel.
            var viewModel = new ProductionLineSchedulingPanelTabViewModel();

            x.Name = x.Name.ToUpperInvariant();

            viewModel.Model = x;
            viewModel.ParentViewModel = this;

            return viewModel;
        }

        private SchedulingLineInfoViewModel CreateInfoViewModel(ProductionLineSchedulingInfoModel x)
        {
            // Resolves the row from the container, links it to this panel and starts Initialize
            // without awaiting it.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SchedulingLineInfoViewModel>();

            viewModel.Model = x;
            viewModel.ParentViewModel = this;
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(viewModel.Initialize());

            return viewModel;
        }

        private ProductionLineSchedulingGroupItemViewModel CreatePaperGroupItemViewModel(
            ProductionLineDateGroupDto x)
        {
            return new ProductionLineSchedulingGroupItemViewModel(x, this);
        }

        #endregion
    }
}
