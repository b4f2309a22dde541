/*
 * Shows one customer credit in a quick-view panel and lets the user change its return date,
 * customer PO, carrier, shipping zone and requested pickup date, save them, print the credit, open
 * the full editor and manage attention-needed reasons. InitData parses the id and starts the
 * settings reads, the credit load and the carrier and zone picker searches side by side, then
 * joins them before it sets column visibility, fills tag suggestions, subscribes to progress
 * events and loads the routing display state. Unsaved changes are found by comparing the Model
 * with a snapshot in the _saved fields, which HasChanges = false retakes after a load and after a
 * successful update. Save sends routing planning first, and only when that succeeds does it check
 * the return date and update the credit. Printing goes from the print dialog through a layout
 * lookup by report type to the credit print service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Core;
using OMS.Core.Providers;
using OMS.Domain.Extensions;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using DocumentTagSettings = OMS.Models.Shared.Dictionaries.DocumentTag.DocumentTagSettings;
using ShippingRouteStatus = OMS.Shared.Common.Enums.ShipOrders.ShippingRouteStatus;
using OMS.ViewModels.DocumentTags;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Reports;
using ReportTypes = OMS.Models.Shared.Enums.ReportTypes;
using OMS.Remote.Services.Reports;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CustomerCredit.QuickView
{
    public partial class CustomerCreditQuickViewPanelViewModel : QuickViewPrintablePanelViewModel<CustomerCreditModel, CustomerCreditItemModel>, IQuickViewUnsavedChanges
    {
        #region Private Instances

        /// <summary>
        /// Services for loading and updating the credit, searching zones and carriers, and reading
        /// and saving routing planning and routing state.
        /// </summary>
        private readonly CustomerCreditService _customerCreditService;
        private readonly ZoneService _zoneService;
        private readonly CarrierService _carrierService;
        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly QuickViewRoutingStateLoader _quickViewRoutingStateLoader;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Picker lists; a search with Skip 0 replaces the list, and a later page is appended to
        /// it.
        /// </summary>
        private ObservableRangeCollection<NameDto> _shippingZones;
        private ObservableRangeCollection<CarrierDto> _carriers;
        /// <summary>
        /// Snapshot of the editable values. HasUnsavedRoutingChanges compares the zone id and
        /// pickup date with it, and HasUnsavedCreditChanges compares the return date, customer PO
        /// and carrier id. Setting HasChanges to false retakes it, and ClearDataInternal resets it
        /// to null.
        /// </summary>
        private long? _savedShippingZoneId;
        private DateTime? _savedRequestedPickupDate;
        private DateTime? _savedReturnDate;
        private string _savedCustomerPO;
        private long? _savedCarrierId;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly CustomerCreditPrintService _customerCreditPrintService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        private ObservableRangeCollection<CustomerCreditQuickViewPanelItemViewModel> _orderItems;
        private bool _showTax;
        /// <summary>
        /// Tag and attention-reason suggestion lists. InitData fills the two lists only when
        /// customer credit tags are enabled in the company settings.
        /// </summary>
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        private bool _suppressTagAssign;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;
        private bool _enableCustomerCreditTags;
        /// <summary>
        /// Routing display state. LoadRoutingState writes these fields on init and on every
        /// progress event for the credit.
        /// </summary>
        private string _routePickupStageName;
        private bool _isRouteInTransit;
        private string _routePickupTagColor;
        private readonly CustomReportService _customReportService;

        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the injected services. The base class receives the validation, navigation,
        /// messenger, attachment list and print service.
        /// </summary>
        public CustomerCreditQuickViewPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            AttachFilesListViewModel attachFilesListViewModel,
            CustomerCreditPrintService customerCreditPrintService,
            CustomerCreditService customerCreditService,
            ZoneService zoneService,
            CarrierService carrierService,
            ShippingScheduleService shippingScheduleService,
            QuickViewRoutingStateLoader quickViewRoutingStateLoader,
            MessageDialog messageDialog,
            ITransactionNavigationHelper transactionNavigationHelper,
            ISendNotificationManager sendNotificationManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            CompanySettingsProvider companySettingsProvider,
            DynamicDictionaryService dynamicDictionaryService,
            CustomReportService customReportService,
            NavigationExplorer navigationExplorer,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            DocumentTagAttentionViewModel tagAttention)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel, customerCreditPrintService)
        {
            _customerCreditService = customerCreditService;
            _zoneService = zoneService;
            _carrierService = carrierService;
            _shippingScheduleService = shippingScheduleService;
            _quickViewRoutingStateLoader = quickViewRoutingStateLoader;
            _messageDialog = messageDialog;
            _transactionNavigationHelper = transactionNavigationHelper;
            _sendNotificationManager = sendNotificationManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _companySettingsProvider = companySettingsProvider;
            _dynamicDictionaryService = dynamicDictionaryService;
            _customerCreditPrintService = customerCreditPrintService;
            _customReportService = customReportService;
            _navigationExplorer = navigationExplorer;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            TagAttention = tagAttention;
            // The tag and attention block works on the shown credit; a change there refreshes the
            // attention summary of the panel.
            TagAttention.Initialize(() => Model, BusinessObjectType.CustomerCredit, () => RaisePropertyChanged(() => HasAnyAttention), Wait);
        }

        #endregion

        #region Commands

        public DelegateCommand OpenCustomerCreditEditCommand => GetCommand(() => OpenCustomerCreditEditCommand, OpenCustomerCreditEdit);

        public DelegateCommand SaveCustomerCreditNoteCommand => GetCommand(() => SaveCustomerCreditNoteCommand, SaveCustomerCreditNote);

        /// <summary>
        /// Paged searches behind the carrier and zone pickers. Each returns whether the requested
        /// page held any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCarriersByNameCommand, SearchCarriersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchShippingZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippingZonesCommand, SearchShippingZones);

        /// <summary>
        /// The picker passes the text the user typed, and it becomes the name of the new zone.
        /// </summary>
        public DelegateCommand AddNewShippingZoneCommand => GetCommand<DelegateCommand, string>(() => AddNewShippingZoneCommand, AddShippingZone);

        #endregion

        #region Properties

        /// <summary>
        /// Searches carriers by the filter's name with an empty carrier-type list. The result is
        /// made into an array once, so AddRange and Any enumerate it only a single time.
        /// </summary>
        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            var items = await _carrierService.Search(filter.GetNameFilter(), new List<CarrierType>());
            var entities = items as CarrierDto[] ?? items.ToArray();
            
            // Skip 0 starts a new search and replaces the list. Skip 20, for example, appends the
            // next page to the rows already shown.
            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(entities);
            }
            else
            {
                // Appending needs a list already made by a Skip 0 call, which LoadCreditOrder
                // makes during init.
                Carriers.AddRange(entities);
            }

            return entities.Any();
        }
        /// <summary>
        /// TitleNumber and SelectedCarrier allow a null Model. The other getters below read Model
        /// directly and so expect a loaded credit.
        /// </summary>
        public string TitleNumber => Model?.Number;
        public string CustomerName => Model.Customer?.DisplayName;
        public string RepName => Model.SalesRepresentative?.Name;
        public string Store => Model.Warehouse?.Name;
        public CarrierDto SelectedCarrier => Model?.Carrier;

        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            set
            {
                _carriers = value;
                RaisePropertyChanged(() => Carriers);
            }
        }

        /// <summary>
        /// The setter writes straight into Model, so HasUnsavedRoutingChanges sees the new zone
        /// without any separate field.
        /// </summary>
        public NameDto ShippingZone
        {
            get => Model?.ShippingZone;
            set
            {
                Model.ShippingZone = value;
                RaisePropertyChanged(() => ShippingZone);
            }
        }

        public ObservableRangeCollection<NameDto> ShippingZones
        {
            get => _shippingZones;
            set
            {
                _shippingZones = value;
                RaisePropertyChanged(() => ShippingZones);
            }
        }

        /// <summary>
        /// Reports unsaved changes only while the credit is editable. A deleted credit, or one with
        /// status Deleting, never reports any.
        /// </summary>
        public bool HasUnsavedChanges => CanEditQuickView && HasUnsavedQuickViewChanges;

        /// <summary>
        /// Only active zones are listed. Paging follows the same Skip 0 replace, otherwise append
        /// rule as the carrier search.
        /// </summary>
        private async Task<bool> SearchShippingZones(SearchFilterModel filter)
        {
            var filterData = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));
            if (filter.Skip == 0)
            {
                ShippingZones = new ObservableRangeCollection<NameDto>(filterData);
            }
            else
            {
                ShippingZones.AddRange(filterData);
            }

            return filterData.Any();
        }

        /// <summary>
        /// Opens the zone edit dialog for a new zone: ViewParams Id is null and AddNewSearch
        /// carries the typed name. A dialog that returns true yields the created ZoneDto, which
        /// becomes the credit's zone and so counts as an unsaved routing change.
        /// </summary>
        private void AddShippingZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            DialogResult result = _navigationExplorer.ShowZoneEditDialog();
            if (result.Result != null && result.Result.Value)
            {
                ZoneDto zone = result.GetOutputResult<ZoneDto>();
               
                // An inactive zone is not assigned, matching the zone search, which lists only
                // active zones.
                if (zone.Inactive)
                {
                    return;
                }

                ShippingZone = new NameDto { Id = zone.Id, Name = zone.Name };
            }
        }

        /// <summary>
        /// These setters raise their change on every set. LoadRoutingState writes the backing
        /// fields directly instead and raises the changes itself.
        /// </summary>
        public string RoutePickupStageName
        {
            get => _routePickupStageName;
            set
            {
                _routePickupStageName = value;
                RaisePropertyChanged(() => RoutePickupStageName);
            }
        }

        public string RoutePickupTagColor
        {
            get => _routePickupTagColor;
            set
            {
                _routePickupTagColor = value;
                RaisePropertyChanged(() => RoutePickupTagColor);
            }
        }

        public bool IsRouteInTransit
        {
            get => _isRouteInTransit;
            set
            {
                _isRouteInTransit = value;
                RaisePropertyChanged(() => IsRouteInTransit);
            }
        }

        /// <summary>
        /// Derived from IsRouteInTransit: Started while the route is in transit, otherwise null.
        /// LoadRoutingState raises its change after updating the flag.
        /// </summary>
        public ShippingRouteStatus? RouteStatusForDisplay => IsRouteInTransit ? Shared.Common.Enums.ShipOrders.ShippingRouteStatus.Started : null;

        public DateTime? RequestedPickupDate => Model?.RequestedPickupDate;

        public bool HasUnsavedQuickViewChanges => HasUnsavedRoutingChanges || HasUnsavedCreditChanges;

        public bool HasUnsavedRoutingChanges
        {
            get
            {
                if (Model == null)
                {
                    return false;
                }

                // Zones are compared by id, so a different NameDto with the same id is not a
                // change. Clearing a saved zone 5 to null gives null != 5, which counts as a
                // change.
                return Model.ShippingZone?.Id != _savedShippingZoneId
                       || Model.RequestedPickupDate != _savedRequestedPickupDate;
            }
        }

        public bool HasUnsavedCreditChanges
        {
            get
            {
                if (Model == null)
                {
                    return false;
                }

                // The customer PO is compared with string equality, so null against "" counts as a
                // change.
                return Model.ReturnDate != _savedReturnDate
                       || Model.CustomerPO != _savedCustomerPO
                       || Model.Carrier?.Id != _savedCarrierId;
            }
        }

        /// <summary>
        /// Also makes the attachments read-only whenever it is false.
        /// </summary>
        public bool CanEditQuickView => !IsDeleted && Status != CustomerCreditStatus.Deleting;

        public string CustomerPO => Model?.CustomerPO;
        public CustomerCreditStatus Status => Model.Status;
        public DateTime? ReturnDate => Model?.ReturnDate;
        public OrderAddressDto BillingAddress => Model.OrderBillingAddress;
        public OrderAddressDto ShippingAddress => Model.OrderShippingAddress;
        public decimal SubTotal => Model.SubTotal;
        public decimal? DiscountAmount => Model.DiscountAmount;

        public decimal TaxAmount => Model.TaxAmount;
        public decimal Total => Model.Total;
        public bool NotTrackableInventoryOrder => Model.NotTrackableInventoryOrder;
        public CurrencyDto Currency => Model.Currency;
        public bool IsDeleted => Model.IsDeleted;

        public DeletionInfoDto DeletionInfo => Model.DeletionInfo;
        public bool HasNotes => !string.IsNullOrWhiteSpace(Model.DeletionInfo?.Notes);
        public bool HasReason => !string.IsNullOrWhiteSpace(Model.DeletionInfo?.DeletionReasonName);

        /// <summary>
        /// Multiplies the total by the exchange rate and rounds away from zero. For example, Total
        /// 100 at rate 1.25 gives 125 before rounding. A missing rate yields 0, not null.
        /// </summary>
        public decimal? CurrencyTotal
        {
            get
            {
                var total = Model.Total;
                var exchangeRate = Model.ExchangeRate;
                var result = exchangeRate == null ? null : total * exchangeRate;
                return RoundHelper.RoundTotal(result ?? 0, System.MidpointRounding.AwayFromZero);
            }
        }

        public ObservableRangeCollection<CustomerCreditQuickViewPanelItemViewModel> OrderItems
        {
            get => _orderItems;
            set
            {
                _orderItems = value;
                RaisePropertyChanged(() => OrderItems);
            }
        }

        /// <summary>
        /// Bound directly to the Model's note collection, so it changes whenever that collection
        /// does.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        /// <summary>
        /// InitData sets these column flags once per load, from form-builder field availability
        /// combined with component flags.
        /// </summary>
        public bool ShowUnitPerCaseColumn { get; set; }

        public bool ShowNumOfCasesColumn { get; set; }

        public bool ShowDiscountColumn { get; set; }

        public bool ShowRestockingFeeColumn { get; set; }

        /// <summary>
        /// Backed by the ShowTax component flag that InitData reads.
        /// </summary>
        public bool ShowTax => _showTax;

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Shows a success notice after the base class copies the title.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Resources.Dictionary.m_OrderNumberWasCopied);
        }

        /// <summary>
        /// Attachments belong to the shown credit. They have no source id while no credit is
        /// loaded, and are read-only when the quick view cannot be edited.
        /// </summary>
        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.CustomerCredit;

        protected override long? AttachmentsSourceId => Model?.Id;

        protected override bool AttachmentsReadOnly => !CanEditQuickView;

        /// <summary>
        /// Writes the three backing fields first and then raises all four notifications, including
        /// the derived RouteStatusForDisplay, so bindings read a consistent state.
        /// </summary>
        private async Task LoadRoutingState(long entityId)
        {
            var state = await _quickViewRoutingStateLoader.Load(
                BusinessObjectType.CustomerCredit,
                entityId);

            _routePickupStageName = state.TagName;
            _routePickupTagColor = state.TagColor;
            _isRouteInTransit = state.IsRouteInTransit;
            RaisePropertyChanged(() => RoutePickupStageName);
            RaisePropertyChanged(() => RoutePickupTagColor);
            RaisePropertyChanged(() => IsRouteInTransit);
            RaisePropertyChanged(() => RouteStatusForDisplay);
        }

        /// <summary>
        /// A param that does not parse as a long, such as null or "abc", loads nothing. The report
        /// type is picked before any await, so printing uses the credit report type.
        /// </summary>
        protected override async Task InitData(object param)
        {
            if (!long.TryParse(param?.ToString(), out var entityId))
            {
                return;
            }

            ReadQuickViewSetting("CustomerCredit");

            var companySettingsDto = await _companySettingsProvider.Get();

            // Both form-builder reads use the retail order form type. The component read asks for
            // only the listed flags.
            var formBuilderSettingsTask =
                _formBuilderSettingsManager.GetSettings(FormBuilderType.RetailOrder, entityId);

            var componentSettingsTask =
                _formBuilderSettingsManager.GetComponentSettings(FormBuilderType.RetailOrder, OrderType.RetailOrder,
                    FormBuilderFlags.Component.ShowThreeDecimalPlaces | FormBuilderFlags.Component.ShowTax);

            var loadTask = _customerCreditService.Get(entityId);
            // LoadCustomerCredit awaits loadTask itself. Listing loadTask in WhenAll as well does
            // no harm, since a task can be awaited more than once.
            var customerCreditLoadTask = LoadCustomerCredit(loadTask);
            var creditOrderLoadTask = LoadCreditOrder();

            // ShowTax depends only on the component settings, so it is set before the credit and
            // the pickers finish loading.
            var componentSettings = await componentSettingsTask;

            _showTax = componentSettings.Contains(FormBuilderFlags.Component.ShowTax);

            // After this join, Model and OrderItems are set, so the tag code below can read
            // Model.TagId.
            await Task.WhenAll(loadTask, customerCreditLoadTask, creditOrderLoadTask);

            _enableCustomerCreditTags = companySettingsDto?.EnableCustomerCreditTags ?? false;
            var formBuilderSettings = await formBuilderSettingsTask;

            // The four field settings for the credit order are read from the form-builder
            // settings.
            var (unitPerCaseFieldSetting, numberOfCasesFieldSetting, discountFieldSetting, restockingFeeFieldSetting) =
                FormBuilderSettingsCalculator
                    .GetCreditOrderFieldSettings(formBuilderSettings, true);

            ShowUnitPerCaseColumn = unitPerCaseFieldSetting.IsAvailable;
            ShowNumOfCasesColumn = numberOfCasesFieldSetting.IsAvailable;
            ShowDiscountColumn = discountFieldSetting.IsAvailable;
            ShowRestockingFeeColumn = restockingFeeFieldSetting.IsAvailable;

            // A column shows if its form field is available or its component flag is set. For
            // example, a discount field that is not available plus the ShowItemDiscount flag still
            // shows the discount column.
            ShowUnitPerCaseColumn |= componentSettings.Contains(FormBuilderFlags.Component.ShowUnitPerCaseColumn);
            ShowNumOfCasesColumn |= componentSettings.Contains(FormBuilderFlags.Component.ShowNumOfCasesColumn);
            ShowDiscountColumn |= componentSettings.Contains(FormBuilderFlags.Component.ShowItemDiscount);
            ShowRestockingFeeColumn |= componentSettings.Contains(FormBuilderFlags.Component.ShowRestockingFee);

            // The area column needs WarehouseArea to be both available and visible. Null settings
            // or a missing WarehouseArea give false and a null dictionary name.
            ShowArea = formBuilderSettings?.ReturnOrderSettings.WarehouseArea is { IsAvailable: true, IsVisible: true };
            AreaDictionaryName = formBuilderSettings?.ReturnOrderSettings.WarehouseArea?.DictionaryName;

            if (_enableCustomerCreditTags)
            {
                // The credit's current tag id, if it has one, is passed to the tag search along
                // with the credit type; otherwise an empty list is passed.
                var tagIds = Model?.TagId is long tagId ? new List<long> { tagId } : new List<long>();
                var tagSuggestions = await _documentTagService.FindSettingsTags(DocumentTagSettings.NotTerminal(BusinessObjectType.CustomerCredit, tagIds));
                _tagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tagSuggestions);
                var reasonSuggestions = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter());
                _attentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(reasonSuggestions);
                // Runs after both suggestion lists are filled, so TagAttention can set its inline
                // selections from them.
                TagAttention.PopulateInlineAssignmentSelections();
            }

            // Progress events for this credit reach EntityProgressChanged, which reloads the
            // routing display. The load that follows gives the initial routing state.
            await NotificationService.QuickViewSubscribeAsync(EntityName.CustomerCredit, entityId, OnEntityProgressChanged);
            await LoadRoutingState(entityId);
        }

        /// <summary>
        /// Resets the lines, the snapshot and the routing display. The routing values go through
        /// their setters, so bindings refresh.
        /// </summary>
        protected override void ClearDataInternal()
        {
            OrderItems = null;
            _savedShippingZoneId = null;
            _savedRequestedPickupDate = null;
            _savedReturnDate = null;
            _savedCustomerPO = null;
            _savedCarrierId = null;
            RoutePickupStageName = null;
            RoutePickupTagColor = null;
            IsRouteInTransit = false;
        }
        
        /// <summary>
        /// Saving the routing planning comes first. A false result stops the save before the credit
        /// is updated.
        /// </summary>
        protected override async Task Save()
        {
            var saved = await SaveRoutingPlanning();
            if (saved)
            {
                // ORs the DataChanged flag of every line.
                var itemChanged = OrderItems
                    .Select(item => item.DataChanged)
                    .Aggregate((a, b) => a || b);

                // Blocks the update when the return date is missing or default and either a line
                // changed or a return date had been saved. For example, clearing a previously
                // saved return date shows the warning. The routing planning sent above stays
                // saved.
                if ((!Model.ReturnDate.HasValue || Model.ReturnDate == default(DateTime)) && (itemChanged || _savedReturnDate.HasValue))
                {
                    _sendNotificationManager.Warning(Resources.Dictionary.m_CustomerCreditShouldContainReturnDate);
                    return;
                }
                var response = await _customerCreditService.Update(Model);
                if (response.IsSuccessful)
                {
                    // Keeps the new version on the Model, because the next routing request and
                    // update send Model.Version.
                    Model.Version = response.Data.Version;
                    // Retakes the snapshot, so the current values count as saved.
                    HasChanges = false;
                    OrderItems?.ToList().ForEach(item =>
                    {
                        // Each line takes the version of the response item with the same id. A
                        // line missing from the response keeps its own version.
                        item.Model.Version = response.Data.Items.SingleOrDefault(itemVersion => itemVersion.Id == item.Model.Id)?.Version ?? item.Model.Version;
                    });
                    _sendNotificationManager.Success(Resources.Dictionary.m_DataSavedMsg);
                }
                else
                {
                    _sendNotificationManager.Error(response.Exception.Message);
                }
            }
        }
        
        /// <summary>
        /// Sends the planned zone id and pickup date with the credit's id and current version. Its
        /// bool result decides whether Save goes on.
        /// </summary>
        private async Task<bool> SaveRoutingPlanning()
        {
            var request = new QuickViewRoutingPlanningRequest
            {
                EntityId = Model.Id,
                EntityType = BusinessObjectType.CustomerCredit,
                EntityVersion = Model.Version,
                PlannedShippingDate = Model.RequestedPickupDate,
                PlannedShippingZoneId = Model.ShippingZone?.Id
            };
            return await _quickViewRoutingStateLoader.SaveRoutingPlanningAsync(request);
        }

        /// <summary>
        /// Opens the credit in the full transaction view and then closes this panel, with the wait
        /// indicator shown for the whole step.
        /// </summary>
        private void OpenCustomerCreditEdit()
        {
            Wait(true);

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CustomerCredit, Model.Id);

            ClosePanel();

            Wait(false);
        }
        /// <summary>
        /// Despite its name, this prints the credit. Changed lines are saved first. A total
        /// quantity of zero or less stops with an error, and a cancelled print dialog stops
        /// silently.
        /// </summary>
        private async void SaveCustomerCreditNote()
        {
            var grabDataChanges = OrderItems.Select(item => item.DataChanged).Aggregate((a, b) => a || b);

            if (grabDataChanges)
            {
                await Save();
            }

            if (Model.TotalQuantity <= 0)
            {
                _sendNotificationManager.Error(Resources.Dictionary.m_OrderMustHasPositiveQuantity);
                return;
            }

            var dialogResult = _navigationExplorer.ShowCustomerCreditPrintDialog(CanBePrinted);
            if (dialogResult.Result == null || !dialogResult.Result.Value)
            {
                return;
            }

            var templateModel = dialogResult.GetOutputResult<CustomerCreditPrintTemplateModel>();
            // The chosen inventory visibility is stored in the shared print parameters that go to
            // the print service.
            PrintTemplateHelper.Parameters.InventoryVisibility = templateModel.InventoryVisibility;

            // Quick print needs inventory visibility off and the group areas unchanged. With
            // visibility on, quickPrint is false and the layouts are read again.
            var quickPrint = !templateModel.InventoryVisibility && !PrintTemplateHelper.Parameters.IsGroupAreasChanged;

            await ReadPrintPreviewSettings(!quickPrint);

            await PrintReport(false, quickPrint);
        }

        /// <summary>
        /// The credit's own line models, not the panel's line view models, are the items of the
        /// report.
        /// </summary>
        protected override IList<CustomerCreditItemModel> ReportItems => Model?.OrderItems;

        #region Load

        /// <summary>
        /// Shows the loaded credit: its lines become the panel's line view models, numbered from 1,
        /// the editable values are kept as the saved snapshot and the attachments point at it.
        /// </summary>
        private async Task LoadCustomerCredit(Task<CustomerCreditModel> loadTask)
        {
            var customerCredit = await loadTask;
            Model = customerCredit;

            var items = new ObservableRangeCollection<CustomerCreditQuickViewPanelItemViewModel>();
            var lineNumber = 0;
            foreach (var itemModel in customerCredit?.OrderItems ?? new List<CustomerCreditItemModel>())
            {
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditQuickViewPanelItemViewModel>();
                await itemViewModel.Initialize();
                itemViewModel.Model = itemModel;
                itemViewModel.LineNumber = ++lineNumber;
                items.Add(itemViewModel);
            }

            OrderItems = items;
            HasChanges = false;
            RaisePropertiesChanged();
            await SyncAttachments();
        }

        /// <summary>
        /// Fills the carrier and shipping zone pickers of the credit order, so the panel can show
        /// and change them as soon as the credit is there.
        /// </summary>
        private async Task LoadCreditOrder()
        {
            await SearchCarriersByName(new SearchFilterModel());
            await SearchShippingZones(new SearchFilterModel());
        }

        /// <summary>
        /// Whether the routing or credit values differ from the saved snapshot. Setting it to false
        /// takes the current values as the new snapshot, as after a load or a save; true cannot be
        /// set, changes come from the values themselves.
        /// </summary>
        public bool HasChanges
        {
            get => HasUnsavedQuickViewChanges;
            set
            {
                if (value)
                {
                    return;
                }

                _savedShippingZoneId = Model?.ShippingZone?.Id;
                _savedRequestedPickupDate = Model?.RequestedPickupDate;
                _savedReturnDate = Model?.ReturnDate;
                _savedCustomerPO = Model?.CustomerPO;
                _savedCarrierId = Model?.Carrier?.Id;
                RaisePropertyChanged(() => HasUnsavedChanges);
            }
        }

        #endregion

        #region Print Template

        /// <summary>
        /// Print options of the panel, filled from the print dialog.
        /// </summary>
        private PrintTemplateHelper PrintTemplateHelper { get; } = new PrintTemplateHelper();

        /// <summary>
        /// Custom report layout the credit is printed with; null prints with the first layout of
        /// the report type or the built-in report.
        /// </summary>
        private long? CurrentTemplateId { get; set; }

        /// <summary>
        /// Report type whose layouts the panel prints with.
        /// </summary>
        private ReportTypes ReportTabSelected { get; set; } = ReportTypes.CustomerCreditReport;

        /// <summary>
        /// A loaded credit that is not deleted can be printed.
        /// </summary>
        private bool CanBePrinted => Model != null && !IsDeleted;

        /// <summary>
        /// Picks the report the quick view prints: the report type named after the quick view
        /// ("CustomerCredit" gives CustomerCreditReport). An unknown name keeps the current one.
        /// </summary>
        private void ReadQuickViewSetting(string quickViewName)
        {
            if (Enum.TryParse<ReportTypes>(quickViewName + "Report", out var reportType))
            {
                ReportTabSelected = reportType;
                CurrentTemplateId = null;
            }
        }

        /// <summary>
        /// Picks the layout to print with: the first custom layout of the selected report type, as
        /// the credit print service does. The layouts are read again when reload is set or no
        /// layout was picked yet.
        /// </summary>
        private async Task ReadPrintPreviewSettings(bool reload)
        {
            if (CurrentTemplateId.HasValue && !reload)
            {
                return;
            }

            var layouts = await _customReportService.Load(new CustomReportFilter { Type = ReportTabSelected });
            // When no layout is found, CurrentTemplateId stays null, so the next call reads the
            // layouts again.
            CurrentTemplateId = layouts.FirstOrDefault()?.Id;
        }

        private Task PrintReport(bool printCurrency, bool quickPrint) => PrintReportInternal(printCurrency, quickPrint);

        #endregion

        /// <summary>
        /// Nothing is printed without a loaded credit. The print service receives the picked
        /// layout, the report type, the currency flag, the dialog parameters and the quick-print
        /// flag, with the wait indicator shown around the call.
        /// </summary>
        protected override async Task PrintReportInternal(bool printCurrency, bool quickPrint = false)
        {
            if (Model == null)
            {
                return;
            }

            Wait(true);

            var isValid = await _customerCreditPrintService.PrintCustomerSalesOrder(
                Model.Id,
                CurrentTemplateId,
                ReportTabSelected,
                printCurrency,
                PrintTemplateHelper.Parameters,
                quickPrint);

            if (isValid)
            {
                _sendNotificationManager.Warning(Resources.Dictionary.m_TemplateIsNotValidMsg);
            }

            Wait(false);
        }

        public DocumentTagAttentionViewModel TagAttention { get; }

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand => GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        public bool EnableCustomerCreditTags => _enableCustomerCreditTags;
        /// <summary>
        /// Counts the lines flagged for attention, or 0 when no lines are loaded.
        /// </summary>
        public int LineAttentionCount => OrderItems?.Count(x => x.HasAttention) ?? 0;
        public bool HasLineAttention => LineAttentionCount > 0;
        /// <summary>
        /// Header reason or any flagged line. TagAttention raises this property's change through
        /// the callback passed to it in the constructor.
        /// </summary>
        public bool HasAnyAttention => TagAttention.HasAttentionNeededReason || HasLineAttention;

        /// <summary>
        /// Builds one input per flagged line, holding the line id, its single item id and its
        /// reason details, and adds the header reason details from the Model. The builder receives
        /// both, together with the credit and credit-item business types.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            var lineInputs = OrderItems
                .Where(x => x.HasAttention)
                .Select(x => new AttentionNeededLineInput
                {
                    ItemLineId = x.Model.Id,
                    Items = new List<long> { x.Model.ItemId },
                    AttentionNeededReasonId = x.AttentionReason.Id,
                    AttentionNeededReasonName = x.AttentionReason.Name,
                    AttentionNeededReasonDescription = x.AttentionReason.Description,
                    AttentionNeededCreatedDate = x.AttentionReason.AttentionNeededCreatedDate,
                    AttentionNeededUserName = x.AttentionReason.UserName,
                });

            return AttentionNeededEntryBuilder.Build(
                TagAttention.HasAttentionNeededReason,
                Model.Id,
                Model.AttentionNeededReasonName,
                Model.AttentionNeededReasonDescription,
                Model.AttentionNeededCreatedDate,
                Model.AttentionNeededUserName,
                lineInputs,
                BusinessObjectType.CustomerCredit,
                BusinessObjectType.CustomerCreditItem);
        }

        private async Task OpenAttentionNeededDialog()
        {
            // A null result changes nothing in the panel.
            var result = await _tagAttentionController.OpenAttentionNeededDialog(BuildAttentionEntries(), BusinessObjectType.CustomerCredit);
            if (result != null)
            {
                // When any returned entry is a whole-bill one, the header reason is cleared on
                // TagAttention.
                if (result.Any(x => x.IsWholeBill))
                {
                    TagAttention.AttentionNeededReasonId = null;
                    TagAttention.AttentionNeededReasonName = null;
                    TagAttention.AttentionNeededReasonDescription = null;
                    TagAttention.ClearHeaderAttention();
                }
            }

            // A non-empty result refreshes the attention counts and sends an OrderAttentionNeeded
            // message for the Model.
            if (result != null && result.Count > 0)
            {
                RaisePropertyChanged(() => LineAttentionCount);
                RaisePropertyChanged(() => HasLineAttention);
                RaisePropertyChanged(() => HasAnyAttention);
                _tagAttentionController.NotifyModelChanged(EventMessageTypes.OrderAttentionNeeded, Model);
            }
        }

        #endregion

        /// <summary>
        /// Each progress event reloads only the routing display, using the id carried by the event.
        /// </summary>
        protected override async Task EntityProgressChanged(OrderStateChangedEvent entityDto, bool statusChanged)
        {
            await LoadRoutingState(entityDto.Id);
        }
    }

}
