/*
 * Backs an invoice's profit-and-loss cost grid. Initialization builds the column list, sets up a
 * detailed cost panel, reads a company setting and then loads data. A refresh loads the invoice
 * model by Id, wraps each line in a row view model, links group headers to their member rows,
 * numbers the rows and installs a filtered collection view over Items. Changing the search text
 * schedules a delayed re-filter, and CalculateTotalAmounts asks the invoice service for fresh
 * totals and writes them into Model.Summary.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Invoice.Cost;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Invoice.ProfitAndLoss;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Managers.Invoice.Models;
using OMS.Shared.Common.Modules;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Orders.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Invoice.Cost
{
    /// <summary>
    /// Edit view model for the invoice profit-and-loss grid. Rows live in Items, and the grid binds
    /// to OrderItemsView, which is the default collection view of Items with FilterItems applied.
    /// </summary>
    public class InvoiceProfitAndLossViewModel : EditViewModel<InvoiceProfitAndLossModel>, IProfitAndLossViewModel
    {
        #region Fields

        private readonly SecurityManager _securityManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ColorSelectorService _colorSelectorService;
        private readonly InvoiceService _invoiceService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// Weak references to the owning cost view model and the invoice view model. The getters
        /// use ?., so they return null when the setter has never been called.
        /// </summary>
        private WeakReferenceEx<InvoiceCostViewModel> _parentViewModel;
        private WeakReferenceEx<Edit.InvoiceViewModel> _invoiceViewModel;

        private bool _selectedAll;
        private string _searchQuery;
        /// <summary>
        /// Set once in the constructor. InitColumnPicker fills it with the grid's columns, and it
        /// is refreshed after each data load.
        /// </summary>
        private ColumnSelectorViewModel _columnSelector;
        private bool _hasUom;
        private bool _canShowChannels;
        private InvoiceProfitAndLossItemViewModel _selectedModel;
        /// <summary>
        /// Default view of Items, created in RefreshDataInternal. RefreshView calls Refresh on it,
        /// so it must exist before the search text changes.
        /// </summary>
        private ICollectionView _orderItemsView;
        private bool _showCommission;

        #endregion Fields

        #region Constructor

        public InvoiceProfitAndLossViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            SecurityManager securityManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            CompanySettingsProvider companySettingsProvider,
            ColorSelectorService colorSelectorService,
            ModulesViewModel modulesViewModel,
            InvoiceService invoiceService,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Each injected dependency is stored as-is. Items, CostDetailedPanel and
            // ColorSelectors stay null until InitializeInternal and the first refresh have run.
            _columnSelector = columnSelector;
            _securityManager = securityManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _companySettingsProvider = companySettingsProvider;
            _colorSelectorService = colorSelectorService;
            ModulesViewModel = modulesViewModel;
            _invoiceService = invoiceService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #endregion Constructor

        #region Commands

        /// <summary>
        /// Setting SearchQuery to null goes through its setter, which raises the change and
        /// re-filters. FilterItems treats a null query like an empty one, so every row becomes
        /// visible again.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand<DelegateCommand>(() => ClearFilterCommand, () => { SearchQuery = null; });

        #endregion Commands

        #region Properties

        /// <summary>
        /// Returns null once the reference no longer yields a target. Callers must handle a missing
        /// parent.
        /// </summary>
        public InvoiceCostViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InvoiceCostViewModel>(value);
        }

        public Edit.InvoiceViewModel InvoiceView
        {
            get => _invoiceViewModel?.Target;
            set => _invoiceViewModel = new WeakReferenceEx<Edit.InvoiceViewModel>(value);
        }

        /// <summary>
        /// Private setter with no notification. InitializeInternal raises the change by hand after
        /// resolving the panel.
        /// </summary>
        public SaleOrderCostItemsDetailedPanelViewModel CostDetailedPanel { get; private set; }

        /// <summary>
        /// Read straight from Model, so it reflects whichever model the last refresh loaded.
        /// </summary>
        public CustomerShortDto Customer => Model.Customer;

        public InvoiceType InvoiceStatus => Model.Status;

        public bool SelectedAll => _selectedAll;

        /// <summary>
        /// The summary properties below all pass through to Model.Summary without raising change
        /// notifications. Model.Summary must be non-null before any of them is read or written.
        /// </summary>
        public decimal TotalSalePrice { get => Model.Summary.TotalSalePrice; set => Model.Summary.TotalSalePrice = value; }

        public decimal ActualTotalCost { get => Model.Summary.ActualTotalCost; set => Model.Summary.ActualTotalCost = value; }

        public decimal ActualTotalNetValue { get => Model.Summary.ActualTotalNetValue; set => Model.Summary.ActualTotalNetValue = value; }

        public decimal ActualTotalNetPercent { get => Model.Summary.ActualTotalNetPercent; set => Model.Summary.ActualTotalNetPercent = value; }

        public decimal EstimatedTotalCost { get => Model.Summary.EstimatedTotalCost; set => Model.Summary.EstimatedTotalCost = value; }

        public decimal EstimatedTotalNetValue { get => Model.Summary.EstimatedTotalNetValue; set => Model.Summary.EstimatedTotalNetValue = value; }

        public decimal EstimatedTotalNetPercent { get => Model.Summary.EstimatedTotalNetPercent; set => Model.Summary.EstimatedTotalNetPercent = value; }

        public ColumnSelectorViewModel ColumnSelector => _columnSelector;

        /// <summary>
        /// The ObservableRangeCollection instance is created once in InitializeInternal. Later
        /// refreshes replace its contents rather than the collection itself, so the view over it
        /// stays attached.
        /// </summary>
        public ObservableRangeCollection<InvoiceProfitAndLossItemViewModel> Items { get; set; }

        public InvoiceProfitAndLossItemViewModel SelectedModel => _selectedModel;

        /// <summary>
        /// Plain backing-field properties with no change notification. ShowUomColumn and
        /// ShowChannelColumn read them when deciding column visibility.
        /// </summary>
        public bool HasUom { get => _hasUom; set => _hasUom = value; }

        public bool CanShowChannels { get => _canShowChannels; set => _canShowChannels = value; }

        /// <summary>
        /// Every assignment raises the change and starts a 50 ms delayed re-filter without awaiting
        /// it. Rapid typing therefore schedules one refresh per change.
        /// </summary>
        public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView().Forget(); } }

        public ICollectionView OrderItemsView { get => _orderItemsView; set => _orderItemsView = value; }

        public bool ShowCommission => _showCommission;

        /// <summary>
        /// Loaded on every data refresh, with the change raised manually because the auto-property
        /// does not notify.
        /// </summary>
        public IList<ColorSelectorDto> ColorSelectors { get; set; }

        public ModulesViewModel ModulesViewModel { get; }

        public bool CanShowActualCost => true;

        public BusinessObjectType BusinessObjectType => BusinessObjectType.Invoice;

        public bool UseMarkupForCommissions { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Numbers visible data rows from 1 in collection order. Empty rows get null, and header
        /// rows are skipped, keeping whatever number they already had. For rows [A, empty, header,
        /// B], A becomes 1, the empty row null and B 2.
        /// </summary>
        public void UpdateItemIndexes()
        {
            var rowNumber = 0;

            foreach (var model in Items)
            {
                if (model.IsEmptyItem)
                {
                    model.RowOrderNumber = null;
                }
                else
                {
                    if (model.IsHeader)
                    {
                        continue;
                    }
                    model.RowOrderNumber = ++rowNumber;
                }
            }

            // Second pass: each group header's end number is its own number plus its group size. A
            // header numbered 3 with 4 group items ends at 7, and a header with no number gets no
            // end number.
            foreach (var header in Items.Where(x => x.IsGroupHeader).ToList())
            {
                var rowOrderNumber = header.RowOrderNumber;
                var count = header.GroupItems.Count;
                // GetValueOrDefault is safe here because HasValue was checked first. new int?() is
                // simply null.
                int? groupEndNumber = rowOrderNumber.HasValue ? rowOrderNumber.GetValueOrDefault() + count : new int?();
                header.RowOrderNumberGroupEndNumber = groupEndNumber;
            }
        }

        /// <summary>
        /// Does nothing when no row is selected. Otherwise the value, which may be null, goes to
        /// the selected row only.
        /// </summary>
        public void SetEstimateCost(decimal? estimateCost)
        {
            if (SelectedModel == null)
            {
                return;
            }

            SelectedModel.EstimateCost = estimateCost;
        }

        /// <summary>
        /// Recomputes the grid totals on the invoice service from short models of all non-empty
        /// rows. It passes the current ShowCommission flag, so the summary matches the commission
        /// mode used when loading.
        /// </summary>
        public async Task CalculateTotalAmounts(bool forceLoading = false)
        {
            // The busy indicator is shown only when the caller asks for it. The finally block
            // clears it on every path.
            if (forceLoading)
            {
                Wait();
            }

            try
            {
                // Empty rows are excluded here. Each remaining row is converted to an
                // InvoiceProfitAndLossItemShortModel before the call.
                var summary = await _invoiceService.LoadProfitAndLossItemSummaryByModels(Items.Where(x => !x.IsEmptyItem).Select(x => new InvoiceProfitAndLossItemShortModel(x)).ToList(), ShowCommission);
                // The summary is copied field by field into Model.Summary through the pass-through
                // setters. No property change is raised here.
                TotalSalePrice = summary.TotalSalePrice;
                ActualTotalCost = summary.ActualTotalCost;
                ActualTotalNetValue = summary.ActualTotalNetValue;
                ActualTotalNetPercent = summary.ActualTotalNetPercent;
                EstimatedTotalCost = summary.EstimatedTotalCost;
                EstimatedTotalNetValue = summary.EstimatedTotalNetValue;
                EstimatedTotalNetPercent = summary.EstimatedTotalNetPercent;
            }
            catch (Exception)
            {
            }
            finally
            {
                // If the service call throws, the exception is swallowed and the previous totals
                // stay in Model.Summary.
                if (forceLoading)
                {
                    Wait(false);
                }
            }
        }

        #endregion Methods

        protected override void InitViewParamsInternal()
        {
            // The Id read here drives both InitializeInternal, which takes Id.Value, and
            // RefreshDataInternal, which loads data only when Id is set.
            Id = ViewParams.Get<long?>("Id");
        }

        /// <summary>
        /// Initialization order matters. The column picker is built before the first
        /// ColumnSelector.Refresh, and Items must exist before RefreshData runs, because
        /// RefreshDataInternal reads Items.Count and fills that collection.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await InitColumnPicker();

            // Id.Value throws if the "Id" view parameter was absent, so this view needs an Id to
            // initialize. The model assigned here is later replaced by the one RefreshDataInternal
            // loads.
            Model.OrderId = Id.Value;

            ColumnSelector.Refresh();
            // The panel gets this view model as its parent before its own Initialize is awaited.
            // The change is then raised because CostDetailedPanel's setter does not notify.
            CostDetailedPanel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderCostItemsDetailedPanelViewModel>();
            CostDetailedPanel.ParentViewModel = this;
            await CostDetailedPanel.Initialize();
            RaisePropertyChanged(() => CostDetailedPanel);
            var companySettings = await _companySettingsProvider.Get();
            // Read once per initialization from the company settings provider. It is not reloaded
            // on later refreshes.
            UseMarkupForCommissions = companySettings.UseMarkupForCommissions;
            Items = new ObservableRangeCollection<InvoiceProfitAndLossItemViewModel>();
            await RefreshData();

            return true;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Returns at once while IsDataLoading is set, so overlapping refreshes are dropped
            // rather than queued.
            if (IsDataLoading)
                return;

            Wait();

            // The finally block clears the busy state even if a service call or row initialization
            // throws.
            try
            {
                var items = new List<InvoiceProfitAndLossItemViewModel>();
                ColorSelectors = await _colorSelectorService.GetAll();
                RaisePropertyChanged(() => ColorSelectors);

                if (ModulesViewModel != null)
                {
                    await ModulesViewModel.InitCoreModules();

                    // True only when the enabled modules include ReplenishmentOrdersAndInventory.
                    // A null module list makes the comparison with true fail, giving false.
                    CanShowChannels = ModulesViewModel.EnabledModules?.Where(x => x == ModuleType.ReplenishmentOrdersAndInventory)?.Any() == true;
                }

                // With no Id, nothing is loaded and the list passed to Items below is empty.
                if (Id != null)
                {
                    Wait();

                    // Replaces the whole Model, including Summary, with the loaded profit-and-loss
                    // data for the current commission mode.
                    Model = await _invoiceService.LoadProfitAndLoss(Id.Value, ShowCommission);

                    if (!Model.ProfitAndLossItems.IsEmpty())
                    {
                        foreach (var invoiceItem in Model.ProfitAndLossItems)
                        {
                            // Each row is a fresh container-resolved view model. Its parent, model
                            // and header flag are set before the awaited Initialize, and it is
                            // added to the list in source order.
                            var item = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceProfitAndLossItemViewModel>();
                            item.Initialize().Forget();
                            item.ParentViewModel = this;
                            item.Model = invoiceItem;
                            // The header flag comes from the row's item and defaults to false when
                            // the row has no item.
                            item.IsHeader = item.Item?.IsHeader ?? false;
                            await item.Initialize();
                            items.Add(item);
                        }
                    }

                    // Runs after all rows exist, because a header's group is found among rows
                    // created in the loop above. GroupItems holds every row whose GroupId equals
                    // the header model's Id. The visibility argument is always true here, since
                    // only group headers are iterated.
                    foreach (var groupHeader in items.Where(x => x.IsGroupHeader).ToList())
                    {
                        groupHeader.GroupItems = items.Where(x => x.GroupId == groupHeader.Model.Id).ToList();
                        groupHeader.ChangeItemsVisibility(groupHeader.IsGroupHeader);
                    }

                    Wait(false);
                }

                // Swaps the contents of the existing Items collection instead of assigning a new
                // one, so the default view and bindings built on Items keep pointing at the same
                // instance.
                if (Items.Count > 0)
                    Items.ReplaceRange(items);
                else
                    Items.AddRange(items);

                // Numbering runs after Items is filled and the groups are linked, because group
                // end numbers depend on GroupItems.Count.
                UpdateItemIndexes();

                // GetDefaultView returns the shared default view for Items, so every control bound
                // to Items sees the same filter.
                OrderItemsView = CollectionViewSource.GetDefaultView(Items);
                OrderItemsView.Filter = FilterItems;
                // HasUom is recomputed from the new rows before the column selector refresh.
                // ShowUomColumn reads HasUom, and ShowChannelColumn reads the CanShowChannels
                // value set above.
                UpdateHasUom();

                ColumnSelector.Refresh();
            }
            finally
            {
                Wait(false);
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Refreshes the columns again once base initialization has completed.
            ColumnSelector.Refresh();
        }

        #region Other Methods

        /// <summary>
        /// Row filter for OrderItemsView. Objects that are not profit-and-loss rows are hidden,
        /// while empty rows and rows without an item are always shown.
        /// </summary>
        private bool FilterItems(object obj)
        {
            if (obj is InvoiceProfitAndLossItemViewModel model)
            {
                if (model.IsEmptyItem)
                    return true;

                if (model.Item == null)
                    return true;

                // Case-insensitive substring match made by upper-casing both sides. The query
                // "bolt" matches the name "Hex Bolt", since "HEX BOLT" contains "BOLT".
                var nameFilter = string.IsNullOrEmpty(SearchQuery) || model.Item.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
                // Because && binds tighter than ||, a non-empty query needs at least one
                // description and one non-empty description text containing it. An empty query
                // passes every row.
                var descriptionFilter = string.IsNullOrEmpty(SearchQuery) || model.Descriptions?.Count > 0 && model.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()));

                // A row stays visible if either its name or any of its description texts matches.
                return nameFilter || descriptionFilter;
            }

            return false;
        }

        public void UpdateHasUom()
        {
            // True when any row with an item has a unit of measure. Rows without an item are
            // ignored, and an empty Items gives false.
            HasUom = Items.Where(x => x.Item != null).Any(x => x.Item.UnitOfMeasureId.HasValue);
        }

        /// <summary>
        /// The UOM column needs both conditions: the data has units of measure and the invoice cost
        /// form setting allows display. A missing setting gives false.
        /// </summary>
        private bool ShowUomColumn()
        {
            if (HasUom)
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Uom?.DisplayOnUi == true;
            }

            return false;
        }

        /// <summary>
        /// Same rule for the channel column: the replenishment module must be enabled and the form
        /// setting must allow display.
        /// </summary>
        private bool ShowChannelColumn()
        {
            if (CanShowChannels)
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Channel?.DisplayOnUi == true;
            }

            return false;
        }

        /// <summary>
        /// Waits 50 ms and then re-runs FilterItems over all rows. Calls are not cancelled, so
        /// several may overlap.
        /// </summary>
        private async Task RefreshView()
        {
            await Task.Delay(50);
            OrderItemsView.Refresh();
        }

        /// <summary>
        /// Builds the column list in the order the columns are added. Visibility and display-name
        /// rules are passed as delegates rather than fixed values, so they read the current form
        /// builder settings whenever the column selector calls them.
        /// </summary>
        private async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // The "Line #" and "Ind" columns get no visibility or name delegate.
            var lineColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            lineColumn.Map("Line #", true);
            columns.Add(lineColumn);

            var quickViewColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Item Quick View is visible only to users whose roles include CanSeeItemTab.
            quickViewColumn.Map("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.CanSeeItemTab));
            columns.Add(quickViewColumn);

            var upcColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            upcColumn.Map("UPC", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.UPC?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.UPC?.DisplayName);
            columns.Add(upcColumn);

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Item", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Item?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Item?.DisplayName);
            columns.Add(item);

            var description = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            description.Map("Description", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Description?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Description?.DisplayName);
            columns.Add(description);

            var available = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            available.Map("Available", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Available?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Available?.DisplayName);
            columns.Add(available);

            var quantity = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            quantity.Map("Qty", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Qty?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Qty?.DisplayName);
            columns.Add(quantity);

            var uomColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // UOM and Channel use the member methods above, which combine the data-derived flags
            // with the form setting.
            uomColumn.Map("UOM", true, ShowUomColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Uom?.DisplayName);
            columns.Add(uomColumn);

            var estCost = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            estCost.Map("Est. Cost", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.EstCost?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.EstCost?.DisplayName);
            columns.Add(estCost);

            var costDiff = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            costDiff.Map("Cost Diff", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.CostDiff?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.CostDiff?.DisplayName);
            columns.Add(costDiff);

            var actualCost = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            actualCost.Map("Actual Cost", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.ActualCost?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.ActualCost?.DisplayName);
            columns.Add(actualCost);

            var itemCost = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemCost.Map("Item Cost", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.ItemCost?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.ItemCost?.DisplayName);
            columns.Add(itemCost);

            var otherExpense = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            otherExpense.Map("Other Expense", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.OtherExpense?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.OtherExpense?.DisplayName);
            columns.Add(otherExpense);

            var commission = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Commission needs the form setting to allow display and ShowCommission to be true.
            commission.Map("Commission", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Commission?.DisplayOnUi == true && ShowCommission, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Commission?.DisplayName);
            columns.Add(commission);

            var totalCostPerItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalCostPerItem.Map("Total cost Per Item", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalCostPerItem?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalCostPerItem?.DisplayName);
            columns.Add(totalCostPerItem);

            var totalCost = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalCost.Map("Total Cost", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalCost?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalCost?.DisplayName);
            columns.Add(totalCost);

            var salePrice = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            salePrice.Map("Sale price", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.SalePrice?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.SalePrice?.DisplayName);
            columns.Add(salePrice);

            var discountPercent = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            discountPercent.Map("Discount %", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.DiscountPercent?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.DiscountPercent?.DisplayName);
            columns.Add(discountPercent);

            var totalSalePrice = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalSalePrice.Map("Total Sale Price", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalSalePrice?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalSalePrice?.DisplayName);
            columns.Add(totalSalePrice);

            var netPercentColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            netPercentColumn.Map("Net %", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.NetPercent?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.NetPercent?.DisplayName);
            columns.Add(netPercentColumn);

            var netDollarColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            netDollarColumn.Map("Net $", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.NetDollar?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.NetDollar?.DisplayName);
            columns.Add(netDollarColumn);

            var totalNetDollar = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalNetDollar.Map("Total Net $", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalNetDollar?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.TotalNetDollar?.DisplayName);
            columns.Add(totalNetDollar);

            var channelColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            channelColumn.Map("Channel", true, ShowChannelColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InvoiceCost?.Channel?.DisplayName);
            columns.Add(channelColumn);

            var changeIndicator = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            changeIndicator.Map("Ind", true);
            columns.Add(changeIndicator);

            // Hands the list to the column selector under the key "Invoice_Cost" and returns the
            // result of its Init.
            return await ColumnSelector.Init(columns, "Invoice_Cost", true);
        }

        #endregion
    }
}
