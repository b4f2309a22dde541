/*
 * Backs a quick-view panel for one container load, with editable arrival and delivery dates,
 * per-line rows, totals, attachments, a tag and attention strip, and print, export and email
 * actions. InitData reads company settings, loads the load by id into Model, builds one row view
 * model per line, then sums the totals and syncs attachments, in that order, because each step
 * reads what the one before set. The date properties write straight into Model and are checked by
 * ActionRule validators. Save sends back only the id and three dates. Search handlers fill the
 * dropdown collections page by page, and the report helpers all build their input from Model and
 * the current rows.
 */
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.DocumentTags;

namespace OMS.ViewModels.ContainerLoadTracking.QuickView
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ContainerLoadTrackingQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<ContainerLoadTrackingModel>
    {
        /// <summary>
        /// Rows shown in the panel. UpdateModel replaces the whole collection rather than editing
        /// it in place, and ClearDataInternal sets it to null, so readers must allow for null.
        /// </summary>
        private ObservableRangeCollection<ContainerLoadTrackingQuickItemViewPanelViewModel> _items;
        private decimal? _totalShipmentQty;
        /// <summary>
        /// Backing field for TotalCBM. It has no setter, so RecalculateTotals assigns this field
        /// directly and raises the notification itself.
        /// </summary>
        private decimal? _totalCBM;
        private decimal? _totalCOGS;
        private decimal? _totalLandedCost;
        /// <summary>
        /// Dropdown sources filled by the search handlers below. A search with Skip 0 replaces the
        /// collection and later pages are appended to it.
        /// </summary>
        private ObservableRangeCollection<NameDescriptionDto> _shipmentContainers;
        private ObservableRangeCollection<ShipmentPortDto> _shipmentImportPorts;
        private ObservableRangeCollection<ShipmentPortDto> _shipmentExportPorts;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        /// <summary>
        /// Loads the load by id, saves the quick-view edits, and supplies the user info that holds
        /// the print preferences.
        /// </summary>
        private readonly ContainerLoadOrderService _containerLoadOrderService;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly ShipmentPortService _shipmentPortService;
        private readonly ShipmentContainerService _shipmentContainerService;

        /// <summary>
        /// Read in InitData for the SLT tag switch and in PrintReportAsync for the company's
        /// print-currency default.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ISendNotificationManager _sendNotificationManager;

        /// <summary>
        /// The standard report service is used for preview, printer, PDF-style save, XLS export and
        /// email. The two services below each produce an Excel workbook and an email for their own
        /// 3PL report.
        /// </summary>
        private readonly ContainerLoadTrackingPrintService _containerLoadTrackingPrintService;
        private readonly ContainerLoadTracking3PlPrintService _containerLoadTracking3PlPrintService;
        private readonly ContainerLoadTrackingSoldaVia3PlPrintService _containerLoadTrackingSoldaVia3PlPrintService;
        private readonly DialogHelper _dialogHelper;
        private readonly SecurityManager _securityManager;

        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        /// <summary>
        /// Used here to open the attention-needed dialog, and also passed into TagAttention so both
        /// work through the same controller.
        /// </summary>
        private readonly DocumentTagAttentionController _tagAttentionController;
        public DocumentTagAttentionViewModel TagAttention { get; }

        private readonly NavigationExplorer _navigationExplorer;
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        private bool _suppressTagAssign;

        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;
        /// <summary>
        /// Set in InitData before the load is shown. It falls back to false when company settings
        /// come back null.
        /// </summary>
        private bool _enableSltTags;

        // The constructor, which the panel's services and its tag and attention-needed strip
        // need.
        public ContainerLoadTrackingQuickViewPanelViewModel(
            OMS.ViewModels.Core.Validation.IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ContainerLoadOrderService containerLoadOrderService,
            VendorService vendorService,
            WarehouseService warehouseService,
            ShipmentPortService shipmentPortService,
            ShipmentContainerService shipmentContainerService,
            CompanySettingsProvider companySettingsProvider,
            ITransactionNavigationHelper transactionNavigationHelper,
            ISendNotificationManager sendNotificationManager,
            ContainerLoadTrackingPrintService containerLoadTrackingPrintService,
            ContainerLoadTracking3PlPrintService containerLoadTracking3PlPrintService,
            ContainerLoadTrackingSoldaVia3PlPrintService containerLoadTrackingSoldaVia3PlPrintService,
            DialogHelper dialogHelper,
            SecurityManager securityManager,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            NavigationExplorer navigationExplorer,
            OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _containerLoadOrderService = containerLoadOrderService;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _shipmentPortService = shipmentPortService;
            _shipmentContainerService = shipmentContainerService;
            _companySettingsProvider = companySettingsProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
            _sendNotificationManager = sendNotificationManager;
            _containerLoadTrackingPrintService = containerLoadTrackingPrintService;
            _containerLoadTracking3PlPrintService = containerLoadTracking3PlPrintService;
            _containerLoadTrackingSoldaVia3PlPrintService = containerLoadTrackingSoldaVia3PlPrintService;
            _dialogHelper = dialogHelper;
            _securityManager = securityManager;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            _navigationExplorer = navigationExplorer;
            // The tag and attention strip is built from the same services the panel holds, so both
            // act on the same data sources.
            TagAttention = new DocumentTagAttentionViewModel(documentTagService, attentionNeededReasonService, tagAttentionController, navigationExplorer, viewParams);
            // The model is passed as a getter lambda, so the strip always reads the current Model
            // even after InitData replaces it. The callbacks let the strip broadcast header
            // tagging, show the wait state, and refresh the entry count.
            TagAttention.Initialize(() => TagAttentionModel, BusinessObjectType.ContainerLoadOrder, OnHeaderAttentionTagged, Wait, OnTagAttentionChanged);
        }

        /// <summary>
        /// Shows the loaded load: its lines (one row per line) and every property of the panel.
        /// </summary>
        private void UpdateModel(ContainerLoadTrackingModel model)
        {
            // The rows are built into a new collection and assigned once, so the view sees a
            // single replacement instead of one change per line.
            var rows = new ObservableRangeCollection<ContainerLoadTrackingQuickItemViewPanelViewModel>();

            // A null model or a null Items list falls back to an empty list. That gives zero rows
            // and leaves Items as an empty collection, not null.
            foreach (var item in model?.Items ?? new List<ContainerLoadTrackingItemModel>())
            {
                // Each row is resolved from the dependency container so it gets its own
                // dependencies. Its Model is set only after resolution.
                var row = OMS.ViewModels.Core.Locators.DependencyLocatorBase.DependencyContainer.Resolve<ContainerLoadTrackingQuickItemViewPanelViewModel>();
                row.Model = item;
                rows.Add(row);
            }

            Items = rows;
            // The properties are refreshed after Items is set, because most panel properties read
            // straight from Model and need the view to re-read them.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Sums the quantity, CBM, cost of goods and landed cost of the lines.
        /// </summary>
        private void RecalculateTotals()
        {
            // Items is null after ClearDataInternal. The empty fallback makes every total 0 rather
            // than null in that case.
            var items = Items ?? new ObservableRangeCollection<ContainerLoadTrackingQuickItemViewPanelViewModel>();

            // A null line quantity counts as 0. For example, rows with 10, null and 5 give a total
            // of 15.
            TotalShipmentQty = items.Sum(x => x.CltQty ?? 0);
            // TotalCBM is read-only, so the field is set here and the change is raised by hand.
            _totalCBM = items.Sum(x => x.CBM ?? 0);
            RaisePropertyChanged(() => TotalCBM);
            // COGS is summed per row as given, while landed cost below is scaled by the row
            // quantity.
            TotalCOGS = items.Sum(x => x.Cogs);
            // Landed cost is per unit, so it is multiplied by the line quantity, with a null
            // quantity counting as 0. For example, rows of (2.50 × 4) and (1.00 × 6) give 10.00 +
            // 6.00 = 16.00.
            TotalLandedCost = items.Sum(x => x.LandedCost * (x.CltQty ?? 0));
        }

        /// <summary>
        /// The user's print choices for the print type: the user's own choice when made, otherwise
        /// printing directly and the given print-currency default.
        /// </summary>
        private UserPrintPreferencesModel GetUserPrintPreferences(PrintType printType, UserOrderPreferencesModel preferences, bool printCurrency)
        {
            // Each field falls back on its own. A user who set only a default print action still
            // gets the company currency default passed in.
            return new UserPrintPreferencesModel
            {
                PrintType = printType,
                PrintCurrency = preferences?.UserPrintCurrencyValue ?? printCurrency,
                OrderPrintAction = preferences?.UserDefaultPrintValue ?? OrderPrintAction.Print
            };
        }

        /// <summary>
        /// Opens the load's report in the print preview.
        /// </summary>
        private Task<bool> PrintPreview(bool quickPrint)
        {
            // Currency printing is off here whatever the preferences say. The quickPrint flag
            // travels to the report as its QuickSave value.
            return _containerLoadTrackingPrintService.Print(GetReportParamModel(false, quickPrint), false, PrintAction.Preview);
        }

        /// <summary>
        /// Sends the load's report to the printer.
        /// </summary>
        private Task<bool> Print(bool quickPrint)
        {
            return _containerLoadTrackingPrintService.PrintWithPrinter(GetReportParamModel(false, quickPrint));
        }

        /// <summary>
        /// The data of a line that a restriction is checked against.
        /// </summary>
        private ContainerLoadTrackingItemModel GetLineDataModel(ContainerLoadTrackingQuickItemViewPanelViewModel line)
        {
            // CheckSecuritySettings passes the row's model to the restriction scope check.
            return line.Model;
        }

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        public bool EnableSltTags => _enableSltTags;

        /// <summary>
        /// Counts the rows flagged as needing attention, and reads 0 when Items is null.
        /// </summary>
        public int LineAttentionCount => Items?.Count(x => x.HasAttentionNeeded) ?? 0;

        public bool HasLineAttention => LineAttentionCount > 0;

        public bool HasAnyAttention => TagAttention.HasAttentionNeededReason || HasLineAttention;

        /// <summary>
        /// The header reason counts as one entry and each flagged line as one more. For example, a
        /// header reason plus 3 flagged lines gives 4.
        /// </summary>
        public int AttentionEntriesCount => (TagAttention.HasAttentionNeededReason ? 1 : 0) + LineAttentionCount;

        /// <summary>
        /// Exposes Model through the interface the tag strip reads it by.
        /// </summary>
        private IDocumentTagAttentionModel TagAttentionModel => Model;

        private void OnHeaderAttentionTagged()
        {
            // Broadcasts the load id so listeners for container load tracking changes can refresh
            // that load.
            Messenger.Send(EventMessageTypes.ItemsChanged_ContainerLoadTracking, (long?)Model.Id);
        }

        private void OnTagAttentionChanged()
        {
            // Only the entry count is refreshed here. OpenAttentionNeededDialog refreshes the
            // line-based counts itself.
            RaisePropertyChanged(() => AttentionEntriesCount);
        }

        /// <summary>
        /// Attachments are keyed by this source type and the load id. The id is null until a load
        /// is set, so attachments have no source before InitData.
        /// </summary>
        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.ShipmentLoadTracking;

        protected override long? AttachmentsSourceId => Model?.Id;

        public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand>(() => OpenItemCommand, OpenItem);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchShipmentContainersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShipmentContainersCommand, SearchShipmentContainers);

        public AsyncDelegateCommand<SearchFilterModel> SearchShipmentExportPortCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShipmentExportPortCommand, SearchShipmentExportPort);

        public AsyncDelegateCommand<SearchFilterModel> SearchShipmentImportPortCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShipmentImportPortCommand, SearchShipmentImportPort);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        public ObservableRangeCollection<ContainerLoadTrackingQuickItemViewPanelViewModel> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public string TitleNumber => Model?.Number;

        /// <summary>
        /// Status through ContainerSize dereference Model without a null check, so they may only be
        /// read once a load is set, unlike TitleNumber.
        /// </summary>
        public ContainerLoadOrderStatus Status => Model.Status;

        public ContainerLoadOrderSubStatus SubStatus => Model.SubStatus;

        public VendorListDto Vendor => Model.Vendor;

        public WarehouseDto Warehouse => Model.Warehouse;

        public string BookingNumber => Model.Booking;

        public string ContainerNumber => Model.ContainerNumber;

        public bool IsDeleted => Model.IsDeleted;

        public DateTime? EstimateDepartureDate => Model.EstimateDepartureDate;

        /// <summary>
        /// Writes straight into Model.VesselArriveDate through SetProperty, so Save picks up the
        /// edited value from Model. The rule passes when either date is missing.
        /// </summary>
        [ActionRule(ErrorMessage = "Est. Arrive Date must be equal or greater than Departed Date", Action = nameof(ValidateArrivedDate))]
        public DateTime? EstArrivedDate { get => Model.VesselArriveDate; set => SetProperty(() => EstArrivedDate, () => Model.VesselArriveDate, Model, value); }

        /// <summary>
        /// Two rules apply: the delivery date must not fall before the arrival date, nor before the
        /// departure date. Each rule passes when one of its dates is missing.
        /// </summary>
        [ActionRule(ErrorMessage = "Sched. Delivery Date must be equal or greater than Est. Arrive Date", Action = nameof(ValidateDeliveryDate))]
        [ActionRule(ErrorMessage = "Sched. Delivery Date must be equal or greater than Departed Date", Action = nameof(ValidateDeliveryDateByDepartedDate))]
        public DateTime? ScheduledDeliveryDate { get => Model.ScheduledDeliveryDate; set => SetProperty(() => ScheduledDeliveryDate, () => Model.ScheduledDeliveryDate, Model, value); }

        public ShipmentPortDto ExportPort => Model.ShipmentExportPort;

        public ShipmentPortDto ImportPort => Model.ShipmentImportPort;

        public NameDescriptionDto ContainerSize => Model.ShipmentContainer;

        public ObservableRangeCollection<NameDescriptionDto> ShipmentContainers
        {
            get => _shipmentContainers;
            private set
            {
                _shipmentContainers = value;
                RaisePropertyChanged(() => ShipmentContainers);
            }
        }

        public ObservableRangeCollection<ShipmentPortDto> ShipmentImportPorts
        {
            get => _shipmentImportPorts;
            private set
            {
                _shipmentImportPorts = value;
                RaisePropertyChanged(() => ShipmentImportPorts);
            }
        }

        public ObservableRangeCollection<ShipmentPortDto> ShipmentExportPorts
        {
            get => _shipmentExportPorts;
            private set
            {
                _shipmentExportPorts = value;
                RaisePropertyChanged(() => ShipmentExportPorts);
            }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            private set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            private set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public decimal? TotalShipmentQty
        {
            get => _totalShipmentQty;
            private set
            {
                _totalShipmentQty = value;
                RaisePropertyChanged(() => TotalShipmentQty);
            }
        }

        public decimal? TotalCBM => _totalCBM;

        public decimal? TotalCOGS
        {
            get => _totalCOGS;
            private set
            {
                _totalCOGS = value;
                RaisePropertyChanged(() => TotalCOGS);
            }
        }

        public decimal? TotalLandedCost
        {
            get => _totalLandedCost;
            private set
            {
                _totalLandedCost = value;
                RaisePropertyChanged(() => TotalLandedCost);
            }
        }

        /// <summary>
        /// Passed as the vendor type filter in SearchVendorsByName, which narrows the vendor
        /// dropdown to that type.
        /// </summary>
        public long? ForwarderTypeId { get; set; }

        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            // Shows a success notice after the base copy of the title text.
            _sendNotificationManager.Success(Dictionary.m_OrderNumberWasCopied);
        }

        protected override async Task InitData(object param)
        {
            // The parameter must be a boxed long. Any other type, or null, throws when it is
            // unboxed.
            var id = (long)param;

            var companySettings = await _companySettingsProvider.Get();
            _enableSltTags = companySettings?.EnableSltTags ?? false;

            var model = await _containerLoadOrderService.Load(id);
            // Model is assigned before UpdateModel, so the pass-through properties already read
            // the new load when it raises their changes.
            Model = model;
            UpdateModel(model);

            // Totals come after the rows exist because they sum the rows. Attachments come after
            // Model because their source id reads Model.Id.
            RecalculateTotals();
            await SyncAttachments();
        }

        protected override async Task Save()
        {
            // Only the id and the three dates are sent. The departure date has no setter on this
            // panel, so it goes back exactly as it was loaded.
            var result = await _containerLoadOrderService.SaveForQuickView(new ContainerLoadTrackingModel
            {
                Id = Model.Id,
                EstimateDepartureDate = EstimateDepartureDate,
                VesselArriveDate = EstArrivedDate,
                ScheduledDeliveryDate = ScheduledDeliveryDate
            });
            // The save result decides whether the strip still lets the user edit document tags.
            TagAttention.CanEditTags = result.CanEditDocumentTags;
        }

        protected override void ClearDataInternal()
        {
            // Rows and the three settable totals are reset. With Items null, the line attention
            // count reads 0.
            Items = null;
            TotalShipmentQty = null;
            TotalCOGS = null;
            TotalLandedCost = null;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The strip is destroyed after the base cleanup. The null-conditional covers a strip
            // that was never built.
            TagAttention?.Destroy();
        }

        private void OpenItem()
        {
            // The wait state covers the navigation to the full transaction, and the panel closes
            // once that view has been asked to open.
            Wait(true);
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder, Model.Id);
            ClosePanel();
            Wait(false);
        }

        private bool ValidateArrivedDate()
        {
            // A missing date passes. Only calendar dates are compared, so an arrival earlier in
            // the day on the same day as departure still passes.
            if (!EstimateDepartureDate.HasValue || !EstArrivedDate.HasValue)
                return true;

            return EstArrivedDate.Value.Date >= EstimateDepartureDate.Value.Date;
        }

        private bool ValidateDeliveryDate()
        {
            // Same pattern as ValidateArrivedDate: a missing date passes, and only the date parts
            // are compared.
            if (!EstArrivedDate.HasValue || !ScheduledDeliveryDate.HasValue)
                return true;

            return ScheduledDeliveryDate.Value.Date >= EstArrivedDate.Value.Date;
        }

        private bool ValidateDeliveryDateByDepartedDate()
        {
            if (!EstimateDepartureDate.HasValue || !ScheduledDeliveryDate.HasValue)
                return true;

            return ScheduledDeliveryDate.Value.Date >= EstimateDepartureDate.Value.Date;
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Searches active vendors only, by name and narrowed by ForwarderTypeId.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(
                  filter.GetNameFilter(),
                  activeState: ActiveState.Active,
                  vendorTypeId: ForwarderTypeId));

            // Skip 0 marks a new search, so the list is replaced. Any other value appends the next
            // page. The returned flag is true only when this page had results.
            if (filter.Skip == 0)
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            else
                Vendors.AddRange(vendors);

            return vendors.Any();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Warehouses are searched by the name part of the filter, using the same
            // replace-or-append paging as the vendor search.
            var warehouses = await _warehouseService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            else
                Warehouses.AddRange(warehouses);

            return warehouses.Any();
        }

        private async Task<bool> SearchShipmentContainers(SearchFilterModel filter)
        {
            // The container search takes the dropdown filter unchanged, paging included.
            var shipmentContainers = await _shipmentContainerService.Search(filter);

            if (filter.Skip == 0)
                ShipmentContainers = new ObservableRangeCollection<NameDescriptionDto>(shipmentContainers);
            else
                ShipmentContainers.AddRange(shipmentContainers);

            return shipmentContainers.Any();
        }

        private async Task<bool> SearchShipmentExportPort(SearchFilterModel filter)
        {
            // Copies the search text and paging into a port filter restricted to export ports.
            var gridFilter = new ShipmentPortFilter()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                Type = ShipmentPortType.ExportPort
            };

            // Holds the awaited list of ports, not a task.
            var portsTask = await _shipmentPortService.Search(gridFilter);

            if (filter.Skip == 0)
                ShipmentExportPorts = new ObservableRangeCollection<ShipmentPortDto>(portsTask);
            else
                ShipmentExportPorts.AddRange(portsTask);

            return portsTask.Any();
        }

        private async Task<bool> SearchShipmentImportPort(SearchFilterModel filter)
        {
            // Import ports are also narrowed to the load's warehouse. When no warehouse is set,
            // the id is null.
            var gridFilter = new ShipmentPortFilter()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                WarehouseId = Warehouse?.Id,
                Type = ShipmentPortType.ImportPort
            };

            var portsTask = await _shipmentPortService.Search(gridFilter);

            if (filter.Skip == 0)
                ShipmentImportPorts = new ObservableRangeCollection<ShipmentPortDto>(portsTask);
            else
                ShipmentImportPorts.AddRange(portsTask);

            return portsTask.Any();
        }

        private async Task<bool> PrintReportAsync()
        {
            // User info and company settings are fetched on each call, so a preference change
            // takes effect on the next print.
            var userInfo = await _containerLoadOrderService.GetUserInfo();
            var company = await _companySettingsProvider.Get();
            // Only the print action is used from the preferences. PreviewAndSave opens the
            // preview, and any other value sends the report to the printer.
            var preferedAction = GetUserPrintPreferences(PrintType.ClOrder, userInfo?.OrderPreferences, company?.PrintCurrency ?? false).OrderPrintAction;

            if (preferedAction == OrderPrintAction.PreviewAndSave)
                await PrintPreview(false);
            else
                await Print(false);
            // Returns true whatever the preview or print call reported.
            return true;
        }

        private async Task<bool> QuickPrintReportAsync()
        {
            var userInfo = await _containerLoadOrderService.GetUserInfo();
            // With no stored preference the value is PreviewAndSave. Only Preview opens the
            // preview, so users with no preference print straight to the printer.
            var preferedAction = userInfo?.OrderPreferences?.UserDefaultQuickPrintValue ?? QuickPrintAction.PreviewAndSave;

            if (preferedAction == QuickPrintAction.Preview)
                await PrintPreview(true);
            else
                await Print(true);
            return true;
        }

        private async Task<bool> SaveReportAsync()
        {
            // Success means the service returned file data. A null result reports failure.
            var fileByted = await _containerLoadTrackingPrintService.SaveReport(GetReportParamModel(false, false), false);
            return fileByted != null;
        }

        private async Task<bool> QuickSaveReportAsync()
        {
            // Same as SaveReportAsync, but with the quick-save flag set in the report parameters.
            var fileByted = await _containerLoadTrackingPrintService.SaveReport(GetReportParamModel(false, true), false);
            return fileByted != null;
        }

        private async Task<bool> SaveXlsReportAsync()
        {
            // Reloads the load from the service, so the XLS reflects stored data rather than
            // unsaved panel edits. It needs Model.Id to have a value.
            var report = await _containerLoadOrderService.Load(Model.Id.Value);

            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"{report.Number}.xls",
                Filter = Dictionary.m_xlsFilter
            };

            // A cancelled or closed dialog returns false before any report is built.
            if (saveFileDialog.ShowDialog() != true)
                return false;

            // Both streams are disposed when the method ends. FileMode.Create overwrites an
            // existing file of the same name.
            await using var stream = await _containerLoadTrackingPrintService.SaveXlsReport(report, report.Items);
            await using var file = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
            await stream.CopyToAsync(file);

            return true;
        }

        private async Task<bool> Save3PlExcelReportAsync()
        {
            // Unlike the XLS export, this uses the panel's current Model and rows without
            // reloading them.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"{Model.Number}.xlsm",
                Filter = "Excel Files|*.xlsm*"
            };

            var result = saveFileDialog.ShowDialog();

            bool succeeded = false;

            // ShowDialog returns a nullable bool, and only an explicit true goes on to build and
            // write the workbook.
            if (result != null && result == true)
            {
                var modelForReport = GetReportParamModel(false, false);
                modelForReport.Items = Items.Select(x => x.Model).ToList();
                // Builds the 3PL workbook from the current load and its line models, then copies
                // it into the chosen file.
                await using var stream = await _containerLoadTracking3PlPrintService.Create3PlExcelReport(modelForReport.Model, modelForReport.Items);
                await using var file = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                await stream.CopyToAsync(file);
                succeeded = true;
            }

            return succeeded;
        }

        private async Task<bool> SaveSoldaVia3PlExcelReportAsync()
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"{Model.Number}.xlsx",
                Filter = "Excel Files|*.xlsx*"
            };

            var result = saveFileDialog.ShowDialog();

            bool succeeded = false;

            // Same flow as the 3PL export, using the other 3PL service and an .xlsx file.
            if (result != null && result == true)
            {
                var modelForReport = GetReportParamModel(false, false);
                modelForReport.Items = Items.Select(x => x.Model).ToList();
                await using var stream = await _containerLoadTrackingSoldaVia3PlPrintService.Create3PlExcelReport(modelForReport.Model, modelForReport.Items);
                await using var file = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                await stream.CopyToAsync(file);
                succeeded = true;
            }
            return succeeded;
        }

        private async Task<bool> EmailTo3PlAsync()
        {
            // Each email method returns the print service's own result, with currency printing and
            // quick save both off.
            return await _containerLoadTracking3PlPrintService.EmailReport(GetReportParamModel(false, false));
        }

        private async Task<bool> EmailToSoldaVia3PlAsync()
        {
            return await _containerLoadTrackingSoldaVia3PlPrintService.EmailReport(GetReportParamModel(false, false));
        }

        private async Task<bool> EmailReportAsync()
        {
            return await _containerLoadTrackingPrintService.EmailReport(GetReportParamModel(false, false));
        }

        private BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> GetReportParamModel(bool printCurrency, bool quickSave)
        {
            // Items is a new list of the row models, so later changes to the row collection do not
            // change this report input.
            var modelForReport = new BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>
            {
                Model = Model,
                Items = Items.Select(x => x.Model).ToList(),
                PrintCurrency = printCurrency,
                QuickSave = quickSave,
            };

            return modelForReport;
        }

        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            // Only rows flagged for attention become line inputs, each tagged with the line
            // business-object type.
            var lines = Items
                .Where(x => x.HasAttentionNeeded)
                .Select(x => new AttentionNeededLineInput
                {
                    LineId = x.Model.Id,
                    ItemLabel = x.AttentionLineLabel,
                    Reason = x.AttentionNeededReasonName,
                    Description = x.AttentionNeededReasonDescription,
                    CreatedDate = x.AttentionNeededCreatedDate,
                    UserName = x.AttentionNeededUserName,
                    LineBusinessObjectType = (int)BusinessObjectType.ContainerLoadOrderItem
                });

            // The builder gets the header attention flag, the header reason details taken from
            // Model, and the line inputs, and returns the combined entry list.
            return AttentionNeededEntryBuilder.Build(
                hasWholeDocumentAttention: TagAttention.HasAttentionNeededReason,
                documentId: Model.Id,
                reasonName: Model.AttentionNeededReasonName,
                reasonDescription: Model.AttentionNeededReasonDescription,
                createdDate: Model.AttentionNeededCreatedDate,
                userName: Model.AttentionNeededUserName,
                lineInputs: lines,
                documentType: BusinessObjectType.ContainerLoadOrder,
                lineType: BusinessObjectType.ContainerLoadOrderItem);
        }

        private async Task OpenAttentionNeededDialog()
        {
            // The dialog gets the entries as they stand now and returns the entries it changed, or
            // null.
            var updatedAttention = await _tagAttentionController.OpenAttentionNeededDialog(
                BuildAttentionEntries(), BusinessObjectType.ContainerLoadOrder);

            // A whole-bill entry in the result means the header attention was changed, so the
            // strip's header reason fields are cleared locally.
            if (updatedAttention != null && updatedAttention.Any(x => x.IsWholeBill))
            {
                TagAttention.AttentionNeededReasonId = null;
                TagAttention.AttentionNeededReasonName = null;
                TagAttention.AttentionNeededReasonDescription = null;
                TagAttention.ClearHeaderAttention();
            }

            // Any non-empty result refreshes the line-based counts and broadcasts the load id so
            // other views can reload it.
            if (updatedAttention != null && updatedAttention.Count > 0)
            {
                RaisePropertyChanged(() => LineAttentionCount);
                RaisePropertyChanged(() => HasLineAttention);
                RaisePropertyChanged(() => HasAnyAttention);
                RaisePropertyChanged(() => AttentionEntriesCount);
                Messenger.Send(EventMessageTypes.ItemsChanged_ContainerLoadTracking, (long?)Model.Id);
            }
        }

        private bool CheckSecuritySettings()
        {
            // Gets the access strategy for the RecCust member, then checks every row model against
            // the restriction for its level.
            var recSecurity = _securityManager.GetAccessStrategy(SecurityMembers.RecCust);
            var checkedRows = _securityManager.GetRestriction(recSecurity.RestrictionLevel).IsInRestrictionScope(Items.Select(GetLineDataModel));
            if (!checkedRows)
            {
                // The warning text starts with the strategy's name, followed by the permission
                // message, and the check returns false.
                _dialogHelper.ShowWarning($"{recSecurity.Name}" + Dictionary.m_YouHaveNoPermissionsForPrintingRestrictedDataOrCompleteLines);
                return false;
            }

            return true;
        }
    }
}
