/*
 * Drives the assembly-order list screen: the bucket, the view-all user setting, the selected item,
 * the order number and the date range are copied into Filter before each search, and the counters
 * are loaded for the current Filter. The list reloads when any user setting changes or when an
 * assembly-order update message arrives. The screen also hosts a quick-view panel, navigation to
 * linked documents and an Excel export of item barcodes. InitializeInternal subscribes to the
 * setting and message sources, and DestroyInternal removes the setting handler, unlinks the item
 * search and tears down the panel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Models.Shared.AssemblyOrder;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.AssemblyOrder.DetailedPanels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

#region ========= AssemblyOrderListViewModel =========

namespace OMS.ViewModels.AssemblyOrder.List
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class AssemblyOrderListViewModel : ListViewModel<AssemblyOrderListItemDto, AssemblyOrderFilter, AssemblyOrderListItemDto>
    {
        #region ========= FIELDS =========

        private readonly NavigationExplorer _navigationExplorer;
        private readonly AssemblyOrderService _assemblyOrderService;
        private readonly UserSettings _userSettings;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ReportDataSourceService _reportService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly DialogHelper _dialogHelper;

        /// <summary>
        /// Starts as All in the constructor.
        /// </summary>
        private AssemblyOrderBucket _bucket;
        private string _aoNumber;
        /// <summary>
        /// A null range leaves both date bounds of the filter empty.
        /// </summary>
        private DateRange? _aoDateRange;
        /// <summary>
        /// Filled by RefreshCounters from the current Filter.
        /// </summary>
        private AssemblyOrderCounters _counters;

        #endregion

        #region ========= CONSTRUCTORS =========

        /// <summary>
        /// The quick-view panel is initialized here and destroyed in DestroyInternal; the item
        /// search is linked back to this view model until then.
        /// </summary>
        public AssemblyOrderListViewModel(
            ViewParams viewParams,
            AssemblyOrderService service,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            UserSettings userSettings,
            ColumnSelectorViewModel columnSelector,
            SearchItemViewModel searchItemViewModel,
            NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            AssemblyOrderQuickViewDetailedPanelViewModel assemblyOrderQuickViewDetailedPanelViewModel,
            ReportDataSourceService reportService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DialogHelper dialogHelper)
            : base(viewParams, service, navigationManager, messenger)
        {
            _assemblyOrderService = service;
            _userSettings = userSettings;
            _navigationExplorer = navigationExplorer;
            ColumnSelector = columnSelector;
            _transactionNavigationHelper = transactionNavigationHelper;
            _reportService = reportService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _dialogHelper = dialogHelper;

            AssemblyOrderQuickViewDetailedPanel = assemblyOrderQuickViewDetailedPanelViewModel;
            AssemblyOrderQuickViewDetailedPanel.Initialize();

            _bucket = AssemblyOrderBucket.All;
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
        }

        #endregion

        #region ========= COMMANDS =========

        /// <summary>
        /// The command parameter is the linked document's name model.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        public DelegateCommand ShowQuickViewPanelCommand => GetCommand(() => ShowQuickViewPanelCommand, ShowQuickViewPanel);
        /// <summary>
        /// Runs the barcode export asynchronously.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);

        #endregion

        #region ========= PROPERTIES =========

        public AssemblyOrderQuickViewDetailedPanelViewModel AssemblyOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Bucket, AONumber and AODateRange only take effect at the next search, when
        /// ApplySearchParams copies them into Filter.
        /// </summary>
        public AssemblyOrderBucket Bucket { get => _bucket; set { _bucket = value; RaisePropertyChanged(() => Bucket); } }
        public SearchItemViewModel SearchItemViewModel { get; }
        public string AONumber { get => _aoNumber; set { _aoNumber = value; RaisePropertyChanged(() => AONumber); } }
        public DateRange AODateRange { get => _aoDateRange; set { _aoDateRange = value; RaisePropertyChanged(() => AODateRange); } }

        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            // The value lives in the shared user settings, so a change reaches this view through
            // UserSettings_PropertyChanged, which reloads the list.
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value, false, false);
        }

        public override string NoItemsMessage => Dictionary.l_assemblyOrdersNotFound;
        public AssemblyOrderCounters Counters { get => _counters; set => _counters = value; }

        #endregion

        #region ========= METHODS =========

        /// <summary>
        /// Defines six columns and hands them to the column selector under the "AssemblyOrders"
        /// key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var cols = new List<ColumnSelectorItemViewModel>();

            void AddColumn(string caption)
            {
                // Each column gets its own instance resolved from the container.
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(caption, true);
                cols.Add(column);
            }

            AddColumn("AO #");
            AddColumn("Status");
            AddColumn("AO Date");
            AddColumn("Due Date");
            AddColumn("Amount");
            AddColumn("Sales Order #");

            return await ColumnSelector.Init(cols, "AssemblyOrders", true);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // An empty property name subscribes to every property of the settings object through
            // the weak event manager.
            PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            // Any assembly-order update message reloads the list.
            Messenger.Register<AssemblyOrderModel>(EventMessageTypes.AssemblyOrdersUpdate, AssemblyOrdersUpdated, this);
            return true;
        }

        protected override async Task RefreshCounters()
        {
            Counters = await _assemblyOrderService.LoadCounters(Filter);
        }

        /// <summary>
        /// Search results already have the list item type, so they pass through unchanged.
        /// </summary>
        protected override IEnumerable<AssemblyOrderListItemDto> MapSearchResultToItems(IEnumerable<AssemblyOrderListItemDto> items)
        {
            return items;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Bucket = Bucket;
            Filter.ViewAll = ViewAll;
            // No selected item leaves the item filter null.
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.AssemblyOrderNumber = AONumber;
            Filter.AssemblyOrderDateFrom = AODateRange?.StartDate;
            Filter.AssemblyOrderDateTo = AODateRange?.EndDate;
        }

        /// <summary>
        /// Resets the item, number and date range but keeps Bucket and ViewAll, then searches
        /// again; the fields are written directly and notifications raised by name.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            _aoNumber = null;
            RaisePropertyChanged(nameof(AONumber));
            _aoDateRange = null;
            RaisePropertyChanged(nameof(AODateRange));

            await Search(true);
        }

        protected override void DestroyInternal()
        {
            // Uses the same empty property name as the registration so the handler is actually
            // removed.
            PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

            SearchItemViewModel.ParentViewModel = null;
            if (AssemblyOrderQuickViewDetailedPanel != null)
            {
                AssemblyOrderQuickViewDetailedPanel.Destroy();
                // Nulling the panel makes a second destroy skip it.
                AssemblyOrderQuickViewDetailedPanel = null;
            }

            base.DestroyInternal();
        }

        /// <summary>
        /// Fires for any settings property, not only ViewAll, and reloads each time.
        /// </summary>
        private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => ViewAll);
            RefreshData();
        }

        /// <summary>
        /// The message model is ignored; the whole list is reloaded.
        /// </summary>
        private void AssemblyOrdersUpdated(AssemblyOrderModel model)
        {
            RefreshData();
        }

        #endregion

        #region ========= COMMAND METHODS =========

        /// <summary>
        /// Saves the item barcodes of the orders matching the current filter as an Excel file the
        /// user picks; cancelling the dialog exports nothing.
        /// </summary>
        private async Task ExportItemBarcodes()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel files (*.xlsx)|*.xlsx",
                RestoreDirectory = true
            };

            // ShowDialog returns false or null when the user cancels or closes the dialog, and
            // nothing is built then.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The report is built only after a file is chosen, from the current Filter.
            await using var report = await _reportService.BuildAssemblyOrderBarcodesExcelReport(Filter);
            // FileMode.Create overwrites an existing file of the same name; both streams are
            // disposed when the method ends.
            await using var fs = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            await report.CopyToAsync(fs);
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowAssemblyOrderEdit();
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A missing model or a model without an Id is ignored.
            if (model?.Id is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        private void ShowQuickViewPanel()
        {
            // Needs a selected row; the panel opens for its Id.
            AssemblyOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
        }

        #endregion
    }
}

#endregion
