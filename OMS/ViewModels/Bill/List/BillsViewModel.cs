/*
 * Runs the bill list screen. It holds the filter fields the user edits and turns them into one of
 * three filter objects. It hands that filter to the child list for the selected tab: open bills,
 * consignments or the general bill list, each created on its first search. Initialization reads
 * company settings and the user's roles, loads brands, categories, tags and attention-needed
 * reasons, and then asks for the first data load. Every search also starts, without awaiting them,
 * refreshes of the tab, tag and reason counters. When one of four item-picker panels is saved, its
 * chosen rows and the bills selected in the lists go into ViewParams and the landed-cost view
 * opens.
 */
namespace OMS.ViewModels.Bill.List
{
    using Dictionary = OMS.Resources.Dictionary;
    using Core.Base;
    using Core.Base.Interfaces;
    using Core.Locators;
    using Core.Navigation;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using Domain.Models.Bill;
    using Domain.Models.DocumentTags;
    using Domain.Models.Filter;
    using Helpers;
    using Microsoft.VisualStudio.Threading;
    using Models.Shared.Bill;
    using Models.Shared.Dictionaries.AttentionNeededReason;
    using Models.Shared.Dictionaries.Brand;
    using Models.Shared.Dictionaries.Category;
    using Models.Shared.Dictionaries.DocumentTag;
    using Models.Shared.Dictionaries.Label;
    using Models.Shared.Filter.Bill;
    using Models.Shared.LandedCost;
    using Models.Shared.Vendor;
    using OMS.Core.Base.Security;
    using OMS.Core.Providers;
    using OMS.Domain.Models.Filter;
    using OMS.Domain.Models.Vendor;
    using OMS.Helpers;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.ContainerLoadOrder;
    using OMS.Models.Shared.DocumentTag;
    using OMS.Models.Shared.Filter.Vendor;
    using OMS.Models.Shared.Item;
    using OMS.Models.Shared.PurchaseOrder;
    using OMS.Models.Shared.Settings;
    using OMS.Models.Shared.ShipOrder;
    using OMS.Models.Shared.Warehouse;
    using OMS.Remote.Services;
    using OMS.Remote.Services.Dictionaries;
    using OMS.Remote.Services.Orders.Bill;
    using OMS.Resources;
    using OMS.Shared.Common.DateRange;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.Bill;
    using OMS.Shared.Common.Enums.Item;
    using OMS.ViewModels.Bill.Helpers;
    using OMS.ViewModels.Bill.List.Consignments;
    using OMS.ViewModels.Bill.List.DetailedPanels;
    using OMS.ViewModels.Bill.QuickView;
    using OMS.ViewModels.Core.Managers;
    using OMS.ViewModels.ContainerLoadTracking.DetailedPanels;
    using OMS.ViewModels.ContainerLoadTracking.QuickView;
    using OMS.ViewModels.Item;
    using OMS.ViewModels.LandedCost.Managers;
    using OMS.ViewModels.PurchaseOrder.List.DetailedPanels;
    using OMS.ViewModels.PurchaseOrder.QuickView;
    using OMS.ViewModels.ShipOrders.DetailedPanels;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Utils;
    using Utils.Helpers.Messenger;
    using Utils.Settings;
    using View.Core.Controls.Dialog;

    /// <summary>
    ///	Класс модели представления списка счетов.
    /// </summary>
    public class BillsViewModel : BaseViewModel, IListViewModel
    {
        /// <summary>
        /// Backing fields for the filter. Each is exposed by a property whose setter raises a
        /// change notification. ClearFilter and InitViewParamsInternal write some of these fields
        /// directly and raise the notifications themselves, so their setters' side effects do not
        /// run.
        /// </summary>
        private string _vendorPhone;
        private string _poNumber;
        private string _soNumber;
        private string _billNumber;
        private DateRange _billDateRange;
        private DateRange _dueDateRange;
        private VendorListDto _selectedVendor;
        /// <summary>
        /// The selected tab. Setting it through SelectedType reruns Search when the value changes.
        /// SelectBucket and InitViewParamsInternal write the field directly, so no search starts
        /// from those writes.
        /// </summary>
        private BillTabType _selectedType;
        /// <summary>
        /// Replaced by a new collection when a vendor search asks for its first page, and appended
        /// to for later pages (see SearchVendorsByName).
        /// </summary>
        private OMS.Utils.ObservableRangeCollection<VendorListDto> _vendors;
        private Domain.Models.Customer.CustomerShortInfoModel _selectedCustomer;
        private OMS.Utils.ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private DateRange _discountDateRange;
        private bool _viewWithDiscount;
        /// <summary>
        /// Last counters returned by the bill service for the current filter; RefreshCounters
        /// replaces it on every search.
        /// </summary>
        private BillCounters _counters;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly BillService _billService;
        private readonly VendorService _vendorService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DocumentTagService _documentTagService;
        private readonly LabelService _labelService;
        private readonly BillGeneralTagAssignHelper _billGeneralTagAssignHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly INavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly UserSettings _userSettings;
        private readonly SecurityManager _securityManager;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly LandedCostManager _landedCostManager;
        /// <summary>
        /// Both child lists stay null until Search first runs on a tab that needs them. Code that
        /// reads OpenBillList or BillList must allow for null, as GetSourceOrders, ClearFilter and
        /// DestroyInternal do.
        /// </summary>
        private OpenBillListViewModel _openBillList;
        private BillListViewModel _billList;
        /// <summary>
        /// The panel fields are set in the constructor. They are copied to the public panel
        /// properties only at the end of their initialization in InitializeInternal.
        /// DestroyInternal nulls the properties but keeps using these fields to unsubscribe the
        /// Saved handlers.
        /// </summary>
        private readonly BillQuickViewDetailedPanelViewModel _billQuickViewDetailedPanel;
        private readonly PurchaseOrderQuickViewPanelViewModel _purchaseOrderQuickViewDetailedPanel;
        private readonly PurchaseOrderItemsListDetailedPanelViewModel _purchaseOrderItemsListDetailedPanelViewModel;
        private readonly BillItemsListDetailedPanelViewModel _billItemsListDetailedPanelViewModel;
        private readonly ContainerLoadOrderItemsListDetailedPanelViewModel _containerLoadOrderItemsListDetailedPanelViewModel;
        private readonly ShipOrderItemsListDetailedPanelViewModel _shipOrderItemsListDetailedPanelViewModel;
        private readonly ContainerLoadTrackingQuickViewPanelViewModel _containerLoadTrackingQuickViewPanel;
        /// <summary>
        /// Created on the first search made while the consignment tab is selected.
        /// </summary>
        private VendorConsignmentsViewModel _consignments;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        /// <summary>
        /// Only entries with an Id reach the filter's BrandIds; the same holds for
        /// _selectedCategories and CategoryIds.
        /// </summary>
        private ObservableCollection<BrandDto> _selectedBrands;
        /// <summary>
        /// Each tag is wrapped so that it carries a Selected flag and a Counter. BuildFilter reads
        /// the flags, and RefreshTagCounters fills the counters.
        /// </summary>
        private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
        private ObservableCollection<SelectableViewModel<LabelDto>> _generalTags;
        private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private string _referenceNumber;
        private string _bookingNumber;
        private string _containerNumber;
        /// <summary>
        /// The constructor starts this at BillTabType.All, so BuildFilter sends the All sub type
        /// until the user picks another one.
        /// </summary>
        private BillTabType _selectedSubType;
        /// <summary>
        /// The three sub counters are copied from _counters only while the Proforma tab is
        /// selected. On other tabs they keep their last values.
        /// </summary>
        private long _subAll;
        private long _subOpenCount;
        private long _subPaidCount;
        private string _memo;
        private bool _attentionNeededOnly;
        private bool _noAttentionNeededOnly;
        private bool _onlyNotFullyAppliedLandedCosts;
        private bool _showOnlyOrdersWithNotChangedPrice;
        /// <summary>
        /// Read from company settings during initialization. It chooses which item types the
        /// landed-cost manager returns for the item pickers.
        /// </summary>
        private bool _canApplyToNonInventoryAndServiceItems;
        /// <summary>
        /// Initializes a new instance of the <see cref="BillsViewModel"/> class.
        /// </summary>
        /// <param name="billService">The bill service.</param>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="vendorService">The vendor service.</param>
        /// <param name="messenger">Объект обмена сообщений между моделями представления.</param>
        /// <param name="viewParams">Параметры представления, используемые для навигации между моделями.</param>
        /// <param name="purchaseOrderItemsListDetailedPanelViewModel">Модель представления детализированной области содержимого, отображающего список строк заказов на закупку.</param>
        /// <param name="containerLoadOrderItemsListDetailedPanelViewModel">Модель представления детализированной области содержимого, отображающего список строк контейнер счета.</param>
        /// <param name="billItemsListDetailedPanelViewModel">Модель представления детализированной области содержимого, отображающего список строк заказа на счет.</param>
        /// <param name="searchItemViewModel">Модель представления для выбора номенклатурной позиции.</param>
        /// <param name="brandService">The brand service.</param>
        /// <param name="categoryService">The category service.</param>
        /// <param name="documentTagService">The document tag service.</param>
        /// <param name="labelService">The label service.</param>
        /// <param name="billGeneralTagAssignHelper">The label assign helper.</param>
        /// <param name="companySettingsProvider">The company settings provider.</param>
        /// <param name="navigationExplorer">The navigation explorer.</param>
        /// <param name="shipOrderItemsListDetailedPanelViewModel">Модель представления детализированной области содержимого, отображающего список строк заказа на выгрузку контейнера.</param>
        /// <param name="billQuickViewDetailedPanelViewModel">Модель представления детализированной области содержимого для быстрого просмотра счета.</param>
        /// <param name="purchaseOrderQuickViewPanelViewModel">The purchase order quick view panel view model.</param>
        /// <param name="containerLoadTrackingQuickViewPanelViewModel">The container load tracking quick view panel view model.</param>
        /// <param name="warehouseService">The warehouse service.</param>
        /// <param name="userSettings">The user settings.</param>
        /// <param name="securityManager">The security manager.</param>
        /// <param name="attentionNeededReasonService">The attention needed reason service.</param>
        /// <param name="landedCostManager">Менеджер по работе с допзатратами.</param>
        /// <param name="formBuilderSettingsManager">Форм-билдер менеджер.</param>
        public BillsViewModel(
            BillService billService,
            NavigationManager navigationManager,
            VendorService vendorService,
            Messenger messenger,
            ViewParams viewParams,
            PurchaseOrderItemsListDetailedPanelViewModel purchaseOrderItemsListDetailedPanelViewModel,
            ContainerLoadOrderItemsListDetailedPanelViewModel containerLoadOrderItemsListDetailedPanelViewModel,
            BillItemsListDetailedPanelViewModel billItemsListDetailedPanelViewModel,
            SearchItemViewModel searchItemViewModel,
            BrandService brandService,
            CategoryService categoryService,
            DocumentTagService documentTagService,
            LabelService labelService,
            BillGeneralTagAssignHelper billGeneralTagAssignHelper,
            CompanySettingsProvider companySettingsProvider,
            INavigationExplorer navigationExplorer,
            ShipOrderItemsListDetailedPanelViewModel shipOrderItemsListDetailedPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
            ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanelViewModel,
            WarehouseService warehouseService,
            UserSettings userSettings,
            SecurityManager securityManager,
            AttentionNeededReasonService attentionNeededReasonService,
            LandedCostManager landedCostManager,
            IFormBuilderSettingsManager formBuilderSettingsManager)
            : base(navigationManager, messenger, viewParams)
        {
            // Only stores the dependencies here. The detailed panels are not yet visible through
            // their public properties, and their Saved events are subscribed later in
            // AttachEvents.
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _billService = billService;
            _vendorService = vendorService;
            _brandService = brandService;
            _categoryService = categoryService;
            _documentTagService = documentTagService;
            _labelService = labelService;
            _billGeneralTagAssignHelper = billGeneralTagAssignHelper;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;

            // The item search view model gets this view model as its parent. DestroyInternal
            // clears that link again so the parent reference does not outlive this screen.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;

            _purchaseOrderItemsListDetailedPanelViewModel = purchaseOrderItemsListDetailedPanelViewModel;
            _billItemsListDetailedPanelViewModel = billItemsListDetailedPanelViewModel;

            _containerLoadOrderItemsListDetailedPanelViewModel = containerLoadOrderItemsListDetailedPanelViewModel;

            _billQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            _purchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            _containerLoadTrackingQuickViewPanel = containerLoadTrackingQuickViewPanelViewModel;
            _shipOrderItemsListDetailedPanelViewModel = shipOrderItemsListDetailedPanelViewModel;
            _warehouseService = warehouseService;
            _userSettings = userSettings;
            _securityManager = securityManager;
            _attentionNeededReasonService = attentionNeededReasonService;
            _landedCostManager = landedCostManager;

            // Written to the field rather than the property, so no search starts while the object
            // is still being built.
            _selectedSubType = BillTabType.All;
        }

        /// <summary>
        /// Очищает фильтр.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => this.ClearFilterCommand, ClearFilter);

        /// <summary>
        /// Поиск вендоров по имени.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => this.SearchVendorsByNameCommand, SearchVendorsByName);

        /// <summary>
        /// Открытие представления детализированной области содержимого для добавления строк к заказам на закупку.
        /// </summary>
        public DelegateCommand AddPurchaseOrderItemsCommand => GetCommand(() => this.AddPurchaseOrderItemsCommand, AddPurchaseOrderItems);

        /// <summary>
        /// Открытие представления детализированной области содержимого для добавления строк к заказам на счет.
        /// </summary>
        public DelegateCommand AddBillItemsCommand => GetCommand(() => this.AddBillItemsCommand, AddBillItems);

        /// <summary>
        /// Открытие представления детализированной области содержимого для добавления строк к конейнер счетам.
        /// </summary>
        public DelegateCommand AddContainerLoadOrderItemsCommand => GetCommand(() => this.AddContainerLoadOrderItemsCommand, AddContainerLoadOrdersItems);

        /// <summary>
        /// Открытие представления детализированной области содержимого для добавления строк к заказам на выгрузку контейнеров.
        /// </summary>
        public DelegateCommand AddShipOrderOrderItemsCommand => GetCommand(() => this.AddShipOrderOrderItemsCommand, AddShipOrderItems);

        /// <summary>
        /// Поиск складов по имени.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => this.SearchWarehouseByNameCommand, SearchWarehouses);

        /// <summary>
        /// Модель представления детализированной области содержимого для быстрого просмотра счета.
        /// </summary>
        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; private set; }

        /// <summary>
        /// Модель представления детализированной области содержимого для быстрого просмотра заказа на закупку.
        /// </summary>
        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; private set; }

        /// <summary>
        /// Модель представления детализированной области содержимого, отображающего контейнер счет.
        /// </summary>
        public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel { get; set; }
        /// <summary>
        /// Модель представления детализированной области содержимого, отображающего список строк заказа на закупку.
        /// </summary>
        public PurchaseOrderItemsListDetailedPanelViewModel PurchaseOrderItemsListDetailedPanelViewModel { get; private set; }

        /// <summary>
        /// Модель представления детализированной области содержимого, отображающего список строк контейнер счета.
        /// </summary>
        public ContainerLoadOrderItemsListDetailedPanelViewModel ContainerLoadOrderItemsListDetailedPanelViewModel { get; private set; }

        /// <summary>
        /// Модель представления детализированной области содержимого, отображающего список строк заказа на выгрузку контейнера.
        /// </summary>
        public ShipOrderItemsListDetailedPanelViewModel ShipOrderItemsListDetailedPanelViewModel { get; private set; }

        /// <summary>
        /// Модель представления детализированной области содержимого, отображающего список строк заказа на счет.
        /// </summary>
        public BillItemsListDetailedPanelViewModel BillItemsListDetailedPanelViewModel { get; private set; }

        /// <summary>
        ///	Получает открытые счета на оплату.
        /// </summary>
        public OpenBillListViewModel OpenBillList => _openBillList;

        /// <summary>
        ///	Получает счета на оплату.
        /// </summary>
        public BillListViewModel BillList => _billList;
        /// <summary>
        /// Null until the first search made on the consignment tab.
        /// </summary>
        public VendorConsignmentsViewModel Consignments => _consignments;
        /// <summary>
        /// Модель представления для выбора номенклатурной позиции.
        /// </summary>
        public SearchItemViewModel SearchItemViewModel { get; }

        /// <summary>
        /// Gets номер PO.
        /// </summary>
        public string PONumber { get => _poNumber; set { _poNumber = value; RaisePropertyChanged(() => PONumber); } }

        /// <summary>
        /// Gets номер SO.
        /// </summary>
        public string SONumber { get => _soNumber; set { _soNumber = value; RaisePropertyChanged(() => SONumber); } }

        /// <summary>
        /// Gets номер счета.
        /// </summary>
        public string BillNumber { get => _billNumber; set { _billNumber = value; RaisePropertyChanged(() => BillNumber); } }

        /// <summary>
        /// Gets номер Reference.
        /// </summary>
        public string ReferenceNumber { get => _referenceNumber; set { _referenceNumber = value; RaisePropertyChanged(() => ReferenceNumber); } }

        /// <summary>
        /// Gets номер Booking.
        /// </summary>
        public string BookingNumber { get => _bookingNumber; set { _bookingNumber = value; RaisePropertyChanged(() => BookingNumber); } }

        /// <summary>
        /// Gets номер контейнера.
        /// </summary>
        public string ContainerNumber { get => _containerNumber; set { _containerNumber = value; RaisePropertyChanged(() => ContainerNumber); } }

        /// <summary>
        /// Gets примечание.
        /// </summary>
        public string Memo { get => _memo; set { _memo = value; RaisePropertyChanged(() => Memo); } }

        /// <summary>
        /// Gets диапазон выставления счета.
        /// </summary>
        public DateRange BillDateRange { get => _billDateRange; set { _billDateRange = value; RaisePropertyChanged(() => BillDateRange); } }

        /// <summary>
        /// Gets диапазон даты оплаты.
        /// </summary>
        public DateRange DueDateRange { get => _dueDateRange; set { _dueDateRange = value; RaisePropertyChanged(() => DueDateRange); } }

        /// <summary>
        /// Gets or sets выбранный клиент.
        /// </summary>
        public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

        /// <summary>
        /// Gets список складов.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;

        /// <summary>
        /// Gets or sets выбранный склад.
        /// </summary>
        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }

        /// <summary>
        /// Gets or sets телефон клиента.
        /// </summary>
        public string VendorPhone { get => _vendorPhone; set { _vendorPhone = value; RaisePropertyChanged(() => VendorPhone); } }

        /// <summary>
        ///	Получает выбранный тип счетов для фильтрации.
        /// </summary>
        public BillTabType SelectedType { get => _selectedType; set { if (SetProperty(() => SelectedType, ref _selectedType, value)) Search().Forget(); } }

        /// <summary>
        ///	Получает клиентов.
        /// </summary>
        public ObservableRangeCollection<VendorListDto> Vendors => _vendors;

        /// <summary>
        ///	Gets or sets выбранного клиента.
        /// </summary>
        public Domain.Models.Customer.CustomerShortInfoModel SelectedCustomer => _selectedCustomer;

        /// <summary>
        ///	Получает сообщение при отсутствии счетов.
        /// </summary>
        public string NoItemsMessage => Dictionary.l_billsNotFound;

        /// <summary>
        /// Gets or sets счетчики.
        /// </summary>
        public BillCounters Counters => _counters;

        /// <summary>
        /// Gets всего офсетов.
        /// </summary>
        public long SubAll => _subAll;

        /// <summary>
        /// Gets количество открытых офсетов.
        /// </summary>
        public long SubOpenCount => _subOpenCount;

        /// <summary>
        /// Gets количество платных компенсаций.
        /// </summary>
        public long SubPaidCount => _subPaidCount;
        /// <summary>
        /// Brands and Categories stay null unless company settings enable them. They are replaced,
        /// not edited in place, so the change notification raised after loading is what updates the
        /// view.
        /// </summary>
        public ObservableCollection<BrandDto> Brands => _brands;
        public ObservableCollection<NameDescriptionDto> Categories => _categories;
        public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }
        /// <summary>
        /// After loading, Tags always ends with one extra entry whose Id is -1. Selecting it puts
        /// -1 into TagIds like any other tag.
        /// </summary>
        public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags => _tags;
        public ObservableCollection<SelectableViewModel<LabelDto>> GeneralTags => _generalTags;

        /// <summary>
        /// Loaded once during initialization and again by each RefreshFilterDictionaries. Every
        /// reload creates new wrappers, so earlier Selected flags are not carried over.
        /// </summary>
        public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons =>
            _attentionNeededReasons;

        /// <summary>
        /// Показываем ли фильтр по причинам, требующим внимания: только если есть причины у счетов.
        /// </summary>
        public bool HasVisibleAttentionNeededReasons =>
            AttentionNeededReasons?.Any(x => x.Counter != 0 || x.Selected) == true;
        /// <summary>
        /// Unlike the bill and due date ranges, this range is passed to the filters without an
        /// IsEmpty check. Only a null range produces null bounds.
        /// </summary>
        public DateRange DiscountDateRange { get => _discountDateRange; set { _discountDateRange = value; RaisePropertyChanged(() => DiscountDateRange); } }
        public bool ViewWithDiscount { get => _viewWithDiscount; set { _viewWithDiscount = value; RaisePropertyChanged(() => ViewWithDiscount); } }
        public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }
        /// <summary>
        /// The three Use flags are set during initialization, and a change notification is raised
        /// for each after it is set. CanViewSlt is set from the user's roles without a
        /// notification.
        /// </summary>
        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }
        public bool UseConsignments { get; set; }
        public bool CanViewSlt { get; set; }
        /// <summary>
        /// Like SelectedType, a changed value starts a search whose result is not awaited.
        /// BuildFilter converts this enum to BillType by its underlying integer value.
        /// </summary>
        public BillTabType SelectedSubType { get => _selectedSubType; set { if (SetProperty(() => SelectedSubType, ref _selectedSubType, value)) Search().Forget(); } }

        /// <summary>
        /// Показывать Все ордера.
        /// </summary>
        public bool ViewAll
        {
            // Stored on the UserSettings instance rather than in a field here, so every holder of
            // that instance reads the same value.
            get => _userSettings.ViewAll;
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
        }
        /// <summary>
        /// These two flags are independent; nothing in this class stops both from being true at
        /// once, and both are sent to the filters as they are.
        /// </summary>
        public bool AttentionNeededOnly { get => _attentionNeededOnly; set { _attentionNeededOnly = value; RaisePropertyChanged(() => AttentionNeededOnly); } }
        public bool NoAttentionNeededOnly { get => _noAttentionNeededOnly; set { _noAttentionNeededOnly = value; RaisePropertyChanged(() => NoAttentionNeededOnly); } }

        /// <summary>
        /// Показать только счета с не полностью распределенными допзатратами.
        /// </summary>
        public bool OnlyNotFullyAppliedLandedCosts { get => _onlyNotFullyAppliedLandedCosts; set { _onlyNotFullyAppliedLandedCosts = value; RaisePropertyChanged(() => OnlyNotFullyAppliedLandedCosts); } }

        /// <summary>
        /// Показывать только заказы с не согласованной ценой.
        /// </summary>
        public bool ShowOnlyOrdersWithNotChangedPrice { get => _showOnlyOrdersWithNotChangedPrice; set { _showOnlyOrdersWithNotChangedPrice = value; RaisePropertyChanged(() => ShowOnlyOrdersWithNotChangedPrice); } }

        /// <summary>
        /// Получает признак, нужно ли применять допзатраты к неинвентаризируемым и сервисным позициям.
        /// </summary>
        public bool CanApplyToNonInventoryAndServiceItems => _canApplyToNonInventoryAndServiceItems;

        /// <summary>
        /// Генерирует и возвращает идентификатор представления модели на основе параметров представления.
        /// </summary>
        /// <param name="viewParams">Параметры представления, используемые для создания идентификатора представления модели. Необходимо использовать также и при навигации.</param>
        /// <returns>Идентификатор представления модели.</returns>
        public override object GetHashId(ViewParams viewParams) => string.Empty;

        /// <summary>
        /// Генерирует и возвращает идентификатор представления модели на основе состояния модели.
        /// </summary>
        /// <returns>Идентификатор представления модели.</returns>
        public override object GetHashId() => string.Empty;

        /// <summary>
        /// Создает файл фильтра.
        /// </summary>
        /// <returns>Файл фильтра.</returns>
        public BillFilter BuildFilter()
        {
            // Every value comes from the current properties. A list field is null when its source
            // collection is null and empty when nothing is selected. For example, tags {5
            // selected, 7 not selected, -1 selected} give TagIds [5, -1].
            BillFilter filter = new BillFilter
                                    {
                                        BillNumber = BillNumber,
                                        ItemId = SearchItemViewModel.SelectedItem?.Id,
                                        PONumber = PONumber,
                                        SONumber = SONumber,
                                        Memo = Memo,
                                        ReferenceNumber = ReferenceNumber,
                                        BookingNumber = BookingNumber,
                                        ContainerNumber = ContainerNumber,
                                        SubType = (BillType)SelectedSubType,
                                        VendorId = SelectedVendor?.Id,
                                        BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                                        CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                                        TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList(),
                                        GeneralTagIds = GeneralTags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList(),
                                        VendorPhone = VendorPhone,
                                        WarehouseId = SelectedWarehouse?.Id,
                                        ViewAll = ViewAll,
                                        AttentionNeededOnly = AttentionNeededOnly,
                                        NoAttentionNeededOnly = NoAttentionNeededOnly,
                                        AttentionNeededReasonIds = AttentionNeededReasons?
                                            .Where(x => x.Selected && x.Value?.Id != null)
                                            .Select(x => x.Value.Id.Value)
                                            .ToList(),
                                        DiscountDateFrom = DiscountDateRange?.StartDate,
                                        DiscountDateTo = DiscountDateRange?.EndDate,
                                        ViewWithDiscount = ViewWithDiscount,
                                        OnlyNotFullyAppliedLandedCosts = OnlyNotFullyAppliedLandedCosts,
                                        ShowOnlyOrdersWithNotChangedPrice = ShowOnlyOrdersWithNotChangedPrice
                                    };

            // A specific tab becomes a single status, converted by its underlying value. All and
            // Consignment send an empty list instead. For example, the Open tab gives Statuses
            // [(BillType)Open].
            if (SelectedType != BillTabType.All
                && SelectedType != BillTabType.Consignment)
            {
                filter.Statuses = new List<BillType> { (BillType)SelectedType };
            }
            else
            {
                filter.Statuses = new List<BillType>();
            }

            // Dates are sent only for a range that exists and is not empty. Otherwise both bounds
            // are set to null, so a cleared range removes the date condition.
            if (BillDateRange != null && !BillDateRange.IsEmpty)
            {
                filter.BillDateFrom = BillDateRange.StartDate;
                filter.BillDateTo = BillDateRange.EndDate;
            }
            else
            {
                filter.BillDateFrom = filter.BillDateTo = null;
            }

            // Same rule as the bill date range: a missing or empty due date range sends null for
            // both bounds.
            if (DueDateRange != null && !DueDateRange.IsEmpty)
            {
                filter.DueDateFrom = DueDateRange.StartDate;
                filter.DueDateTo = DueDateRange.EndDate;
            }
            else
            {
                filter.DueDateFrom = filter.DueDateTo = null;
            }

            return filter;
        }

        /// <summary>
        /// Used for the open-bills tab. It carries the same field values as BuildFilter, except
        /// that it has no sub type, no status list and no general tag ids.
        /// </summary>
        public UnpaidBillFilter BuildUnpaidFilter()
        {
            UnpaidBillFilter filter = new UnpaidBillFilter
                   {
                       BillNumber = BillNumber,
                       ReferenceNumber = ReferenceNumber,
                       BookingNumber = BookingNumber,
                       ContainerNumber = ContainerNumber,
                       WarehouseId = SelectedWarehouse?.Id,
                       ItemId = SearchItemViewModel.SelectedItem?.Id,
                       PONumber = PONumber,
                       SONumber = SONumber,
                       Memo = Memo,
                       VendorId = SelectedVendor?.Id,
                       BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                       CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                       TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList(),
                       AttentionNeededOnly = AttentionNeededOnly,
                       NoAttentionNeededOnly = NoAttentionNeededOnly,
                       AttentionNeededReasonIds = AttentionNeededReasons?
                           .Where(x => x.Selected && x.Value?.Id != null)
                           .Select(x => x.Value.Id.Value)
                           .ToList(),
                       VendorPhone = VendorPhone,
                       ViewAll = ViewAll,
                       DiscountDateFrom = DiscountDateRange?.StartDate,
                       DiscountDateTo = DiscountDateRange?.EndDate,
                       ViewWithDiscount = ViewWithDiscount,
                       OnlyNotFullyAppliedLandedCosts = OnlyNotFullyAppliedLandedCosts,
                       ShowOnlyOrdersWithNotChangedPrice = ShowOnlyOrdersWithNotChangedPrice
                   };

            // Applies the same null-or-empty date rule as BuildFilter, so both filters treat the
            // ranges alike.
            if (BillDateRange != null && !BillDateRange.IsEmpty)
            {
                filter.BillDateFrom = BillDateRange.StartDate;
                filter.BillDateTo = BillDateRange.EndDate;
            }
            else
            {
                filter.BillDateFrom = filter.BillDateTo = null;
            }

            if (DueDateRange != null && !DueDateRange.IsEmpty)
            {
                filter.DueDateFrom = DueDateRange.StartDate;
                filter.DueDateTo = DueDateRange.EndDate;
            }
            else
            {
                filter.DueDateFrom = filter.DueDateTo = null;
            }

            return filter;
        }

        /// <summary>
        /// The consignment list is filtered only by item, PO number, vendor and vendor phone; all
        /// other filter fields are ignored on that tab.
        /// </summary>
        public VendorConsignmentFilter BuildConsignmentFilter()
        {
            return new VendorConsignmentFilter
            {
                ItemId = SearchItemViewModel.SelectedItem?.Id,
                PONumber = PONumber,
                VendorId = SelectedVendor?.Id,
                Phone = VendorPhone
            };
        }

        /// <summary>
        ///	Выполняет поиск счетов на оплату.
        /// </summary>
        /// <param name="forceLoader">Не используется.</param>
        /// <returns>Задача выполнения.</returns>
        public async Task Search(bool forceLoader = false)
        {
            // Shows the busy state for the whole search. It is cleared at the end, after the
            // branch for the selected tab has run.
            Wait(true);

            // The three counter refreshes start without being awaited, so they run alongside the
            // list search. Each one builds its filter when it is called, so it sees the same field
            // values as this search.
            RefreshCounters().Forget();
            RefreshTagCounters().Forget();
            RefreshAttentionNeededReasonCounters().Forget();

            // Only one child list is searched per call. Lists for other tabs keep their last
            // results until their tab is selected again.
            if (SelectedType == BillTabType.Open)
            {
                if (OpenBillList == null)
                {
                    // The open-bills list is resolved from the container and initialized, then its
                    // parent is set. After that the property change is raised so the view binds to
                    // it, and finally its column selector is refreshed.
                    OpenBillListViewModel vm = DependencyLocatorBase.DependencyContainer
                        .Resolve<OpenBillListViewModel>();
                    await vm.Initialize();
                    vm.ParentViewModel = this;
                    _openBillList = vm;
                    this.RaisePropertyChanged(nameof(OpenBillList));
                    OpenBillList.ColumnSelector?.Refresh();
                }

                // The open-bills list receives the narrower unpaid filter, not the general one.
                await OpenBillList.Search(BuildUnpaidFilter());
            }
            else if (SelectedType == BillTabType.Consignment)
            {
                if (Consignments == null)
                {
                    // Created on first use in the same way as the open-bills list, but without a
                    // column selector refresh.
                    VendorConsignmentsViewModel vm = DependencyLocatorBase.DependencyContainer
                        .Resolve<VendorConsignmentsViewModel>();
                    await vm.Initialize();
                    vm.ParentViewModel = this;
                    _consignments = vm;
                    this.RaisePropertyChanged(nameof(Consignments));
                }

                // The consignment list gets only the four fields of the consignment filter.
                await Consignments.Search(BuildConsignmentFilter());
            }
            else
            {
                if (BillList == null)
                {
                    // For this list the parent is assigned before Initialize, while the other two
                    // lists get their parent after it.
                    BillListViewModel vm = DependencyLocatorBase.DependencyContainer
                        .Resolve<BillListViewModel>();
                    vm.ParentViewModel = this;
                    await vm.Initialize();
                    _billList = vm;
                    this.RaisePropertyChanged(nameof(BillList));
                }

                // Every tab other than Open and Consignment goes to this list; which bills come
                // back depends on the statuses chosen in BuildFilter. The call is not awaited.
                BillList.Search(BuildFilter());
            }

            Wait(false);
        }

        /// <summary>
        /// Hides the purchase order and container load tracking quick views before showing the
        /// chosen bill.
        /// </summary>
        public void ShowQuickView(long billId)
        {
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
            BillQuickViewDetailedPanel.Show(billId);
        }

        /// <summary>
        /// Hides the bill items list panel and the container load tracking quick view, then shows
        /// the chosen purchase order.
        /// </summary>
        public void ShowPurchaseOrderQuickView(long purchaseOrderId)
        {
            BillItemsListDetailedPanelViewModel.IsVisiblePanel = false;
            ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.Show(purchaseOrderId);
        }

        /// <summary>
        /// Hides the bill items list panel and the purchase order quick view, then shows the chosen
        /// container load tracking record.
        /// </summary>
        public void ShowSltQuickView(long containerLoadTrackingId)
        {
            BillItemsListDetailedPanelViewModel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ContainerLoadTrackingQuickViewPanel.Show(containerLoadTrackingId);
        }

        /// <summary>
        ///	Выполняет инициализацию параметров представления.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // When navigation passes a BillFilter, only its SO number and bill number are copied.
            // The tab is forced to All through the field, so the property setter does not start a
            // search during setup.
            if (ViewParams.HasValue<BillFilter>(VNames.InputFilterParams))
            {
                BillFilter filter = ViewParams.Get<BillFilter>(VNames.InputFilterParams);
                if (filter != null)
                {
                    _soNumber = filter.SONumber;
                    this.RaisePropertyChanged(() => SONumber);

                    _billNumber = filter.BillNumber;
                    this.RaisePropertyChanged(() => BillNumber);

                    _selectedType = BillTabType.All;
                    this.RaisePropertyChanged(() => SelectedType);
                }
            }
        }

        /// <summary>
        /// Присоединяет обработчики событий.
        /// </summary>
        protected override void AttachEvents()
        {
            // Subscribes to the Saved event of each of the four item-picker panels.
            // DestroyInternal removes the same handlers through the same fields.
            base.AttachEvents();
            _purchaseOrderItemsListDetailedPanelViewModel.Saved += PurchaseOrderItemsListDetailedPanelViewModel_Saved;
            _billItemsListDetailedPanelViewModel.Saved += BillItemsListDetailedPanelViewModel_Saved;
            _containerLoadOrderItemsListDetailedPanelViewModel.Saved += ContainerLoadOrderItemsListDetailedPanelViewModel_Saved;
            _shipOrderItemsListDetailedPanelViewModel.Saved += ShipOrderItemsListDetailedPanelViewModelOnSaved;
        }

        /// <summary>
        /// Raises the change for HasVisibleAttentionNeededReasons when a reason wrapper reports a
        /// change to Counter or Selected, the two values that property reads.
        /// </summary>
        private void OnAttentionNeededReasonPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectableViewModel<AttentionNeededReasonListItemDto>.Counter)
                || e.PropertyName == nameof(SelectableViewModel<AttentionNeededReasonListItemDto>.Selected))
            {
                this.RaisePropertyChanged(() => HasVisibleAttentionNeededReasons);
            }
        }

        /// <summary>
        /// All four Saved handlers follow one pattern. If ViewParams holds, under OutputParameter,
        /// a list of the panel's row type, the rows are copied into a LandedCostInputParameter
        /// together with the selected source bills. That parameter is stored under InputParameter,
        /// and the landed-cost view is opened. If no such list is there, nothing happens.
        /// </summary>
        private void ShipOrderItemsListDetailedPanelViewModelOnSaved(object sender, EventArgs e)
        {
            if (ViewParams.HasValue<IList<ShipOrderItemListDto>>(VNames.OutputParameter))
            {
                IList<ShipOrderItemListDto> list = ViewParams.Get<IList<ShipOrderItemListDto>>(VNames.OutputParameter);
                // The spread expression copies the rows into the parameter's own collection.
                ViewParams[VNames.InputParameter] = new LandedCostInputParameter
                {
                    SourceOrders = GetSourceOrders(),
                    ShipOrderItems = [.. list]
                };
                _navigationExplorer.ShowLandedCost();
            }
        }

        /// <summary>
        /// Same flow for purchase order rows, which go into PurchaseItems.
        /// </summary>
        private void PurchaseOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            if (ViewParams.HasValue<IList<PurchaseOrderItemListItemDto>>(VNames.OutputParameter))
            {
                IList<PurchaseOrderItemListItemDto> list = ViewParams.Get<IList<PurchaseOrderItemListItemDto>>(VNames.OutputParameter);
                ViewParams[VNames.InputParameter] = new LandedCostInputParameter
                {
                    SourceOrders = GetSourceOrders(),
                    PurchaseItems = [.. list]
                };
                _navigationExplorer.ShowLandedCost();
            }
        }

        /// <summary>
        /// Same flow for bill rows, which go into BillItems.
        /// </summary>
        private void BillItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            if (ViewParams.HasValue<IList<BillItemListItemDto>>(VNames.OutputParameter))
            {
                IList<BillItemListItemDto> list = ViewParams.Get<IList<BillItemListItemDto>>(VNames.OutputParameter);
                ViewParams[VNames.InputParameter] = new LandedCostInputParameter
                {
                    SourceOrders = GetSourceOrders(),
                    BillItems = [.. list]
                };
                _navigationExplorer.ShowLandedCost();
            }
        }

        /// <summary>
        /// Same flow for container load order rows, which go into ContainerLoadOrderItems.
        /// </summary>
        private void ContainerLoadOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            if (ViewParams.HasValue<IList<ContainerLoadOrderItemListItemModel>>(VNames.OutputParameter))
            {
                IList<ContainerLoadOrderItemListItemModel> list = ViewParams.Get<IList<ContainerLoadOrderItemListItemModel>>(VNames.OutputParameter);
                ViewParams[VNames.InputParameter] = new LandedCostInputParameter
                {
                    SourceOrders = GetSourceOrders(),
                    ContainerLoadOrderItems = [.. list]
                };
                _navigationExplorer.ShowLandedCost();
            }
        }

        /// <summary>
        /// Prefers the selection in the general bill list and falls back to the open-bills list.
        /// For example, 0 selected there and 2 selected in open bills gives those 2 bills. A list
        /// that was never created counts as an empty selection.
        /// </summary>
        private List<NameDto> GetSourceOrders()
        {
            List<NameDto> bills = BillList?.GetSelectedBills() ?? [];
            List<NameDto> openBills = OpenBillList?.GetSelectedBills() ?? [];
            return bills.Any() ? bills : (openBills.Any() ? openBills : []);
        }

        /// <summary>
        ///	Запускает процесс инициализации представления.
        /// </summary>
        /// <returns>Задача выполнения.</returns>
        protected override async Task<bool> InitializeInternal()
        {
            // Runs before the base initialization and the first search. Users without the
            // all-bills role therefore start on the Open tab.
            SelectBucket();
            await base.InitializeInternal();
            // The panels are initialized one after another. They are published through their
            // properties only after all of them have finished.
            await _billQuickViewDetailedPanel.Initialize();
            await _purchaseOrderQuickViewDetailedPanel.Initialize();

            await _purchaseOrderItemsListDetailedPanelViewModel.Initialize();
            await _billItemsListDetailedPanelViewModel.Initialize();

            await _containerLoadOrderItemsListDetailedPanelViewModel.Initialize();
            await _shipOrderItemsListDetailedPanelViewModel.Initialize();
            await _containerLoadTrackingQuickViewPanel.Initialize();

            BillQuickViewDetailedPanel = _billQuickViewDetailedPanel;
            PurchaseOrderQuickViewDetailedPanel = _purchaseOrderQuickViewDetailedPanel;

            PurchaseOrderItemsListDetailedPanelViewModel = _purchaseOrderItemsListDetailedPanelViewModel;
            BillItemsListDetailedPanelViewModel = _billItemsListDetailedPanelViewModel;

            ContainerLoadOrderItemsListDetailedPanelViewModel = _containerLoadOrderItemsListDetailedPanelViewModel;
            ShipOrderItemsListDetailedPanelViewModel = _shipOrderItemsListDetailedPanelViewModel;
            ContainerLoadTrackingQuickViewPanel = _containerLoadTrackingQuickViewPanel;

            // Each bill the editor announces (saved, or closed by its actions manager) updates the
            // matching row in place and then reloads tags and reruns the search.
            Messenger.Register<BillModel>(
                OMS.Utils.Helpers.Messenger.EventMessageTypes.BillEdited,
                AddedNewModel,
                this);

            // Company settings decide whether brands and categories are loaded, whether landed
            // costs may target non-inventory and service items, and whether consignments are used.
            CompanySettingsDto settings = await _companySettingsProvider.Get();
            UseBrands = settings.VendorUseBrands;
            this.RaisePropertyChanged(() => UseBrands);
            UseCategories = settings.VendorUseCategories;
            this.RaisePropertyChanged(() => UseCategories);
            _canApplyToNonInventoryAndServiceItems = settings.AllowApplyLandedCostToNonInventoryOrServiceItems;
            this.RaisePropertyChanged(nameof(CanApplyToNonInventoryAndServiceItems));
            // CanViewSlt depends only on the current user's roles; this method sets it once.
            IList<UserRoles> roles = _securityManager.CurrentUser.Roles;
            CanViewSlt = roles.Contains(UserRoles.SltViewAccess);
            // Brands are fetched only when enabled. Otherwise Brands stays null and BuildFilter
            // sends whatever SelectedBrands holds.
            if (UseBrands)
            {
                IList<BrandDto> brands = await _brandService.GetAll();
                _brands = [.. brands];
                this.RaisePropertyChanged(nameof(Brands));
            }

            // The categories returned by the service fill the category collection only when
            // company settings enable categories.
            if (UseCategories)
            {
                IList<Models.Shared.Dictionaries.Category.CategoryDto> categories = await _categoryService.GetAll(false, false);

                _categories = new ObservableCollection<NameDescriptionDto>(categories);
                this.RaisePropertyChanged(nameof(Categories));
            }

            // The filter dictionaries are loaded in sequence before the first data load, so the
            // first search already has tags and reasons to read.
            await LoadBillTags();
            await LoadGeneralTags();
            await LoadAttentionNeededReasons();
            UseConsignments = settings.VendorConsignment;
            this.RaisePropertyChanged(() => UseConsignments);

            // The first data load is requested last, after every setting and dictionary above has
            // been set.
            await base.RefreshData();
            return true;
        }

        /// <summary>
        /// Handles an edited bill from the messenger. A null model is ignored.
        /// </summary>
        protected void AddedNewModel(BillModel model)
        {
            if (model is null)
            {
                return;
            }

            // SingleOrDefault throws if two rows share the model's Id. If no row matches, or the
            // list was never created, no row is updated.
            BillList?.Items.SingleOrDefault(x => x.Id == model.Id)?.Map(model);
            // Runs without being awaited, so the caller returns before the dictionaries reload and
            // the search reruns.
            RefreshFilterDictionariesAndSearch().Forget();
        }

        /// <summary>
        /// Обновляет справочники фильтра (теги).
        /// </summary>
        public async Task RefreshFilterDictionaries()
        {
            // Every loader replaces its collection with new wrappers. Tag, label and reason
            // selections made before the call are therefore dropped.
            await LoadBillTags();
            await LoadGeneralTags();
            await LoadAttentionNeededReasons();
        }

        /// <summary>
        /// Reloads the dictionaries first, so the search that follows builds its filter from the
        /// fresh collections.
        /// </summary>
        private async Task RefreshFilterDictionariesAndSearch()
        {
            await RefreshFilterDictionaries();
            await Search();
        }

        /// <summary>
        /// Every data refresh is a plain Search, whatever the value of externalRefresh.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false) => await Search();

        /// <summary>
        /// Writes the backing fields directly and raises their notifications, so no setter starts
        /// its own search; one Search runs at the end. The tab and sub type are not touched.
        /// ViewAll, OnlyNotFullyAppliedLandedCosts and ShowOnlyOrdersWithNotChangedPrice keep their
        /// values.
        /// </summary>
        protected void ClearFilter()
        {
            SearchItemViewModel.Clear();
            _poNumber = null;
            this.RaisePropertyChanged(nameof(PONumber));
            _billNumber = null;
            this.RaisePropertyChanged(nameof(BillNumber));
            _billDateRange = null;
            this.RaisePropertyChanged(nameof(BillDateRange));
            _dueDateRange = null;
            this.RaisePropertyChanged(nameof(DueDateRange));
            _selectedVendor = null;
            this.RaisePropertyChanged(nameof(SelectedVendor));
            _vendorPhone = null;
            this.RaisePropertyChanged(nameof(VendorPhone));
            _soNumber = null;
            this.RaisePropertyChanged(nameof(SONumber));
            _referenceNumber = null;
            this.RaisePropertyChanged(nameof(ReferenceNumber));
            _bookingNumber = null;
            this.RaisePropertyChanged(nameof(BookingNumber));
            _containerNumber = null;
            this.RaisePropertyChanged(nameof(ContainerNumber));
            // Brands and categories are reset to empty collections rather than null, so the next
            // filter sends empty id lists.
            _selectedBrands = [];
            this.RaisePropertyChanged(nameof(SelectedBrands));
            _selectedCategories = [];
            this.RaisePropertyChanged(nameof(SelectedCategories));
            // Tags, labels and reasons are deselected on their existing wrappers rather than
            // reloaded, so their counters stay until the next refresh.
            if (Tags != null)
            {
                foreach (SelectableViewModel<DocumentTagDto> tag in Tags)
                {
                    tag.Selected = false;
                }
            }

            if (GeneralTags != null)
            {
                foreach (SelectableViewModel<LabelDto> tag in GeneralTags)
                {
                    tag.Selected = false;
                }
            }

            _memo = null;
            this.RaisePropertyChanged(nameof(Memo));
            _selectedWarehouse = null;
            this.RaisePropertyChanged(nameof(SelectedWarehouse));
            _attentionNeededOnly = false;
            this.RaisePropertyChanged(nameof(AttentionNeededOnly));
            _noAttentionNeededOnly = false;
            this.RaisePropertyChanged(nameof(NoAttentionNeededOnly));
            if (AttentionNeededReasons != null)
            {
                foreach (SelectableViewModel<AttentionNeededReasonListItemDto> reason in AttentionNeededReasons)
                {
                    reason.Selected = false;
                }
            }

            _discountDateRange = null;
            this.RaisePropertyChanged(nameof(DiscountDateRange));
            _viewWithDiscount = false;
            this.RaisePropertyChanged(nameof(ViewWithDiscount));
            // Clears the select-all state on whichever child lists have been created.
            if (BillList != null)
            {
                BillList.SelectAll = false;
            }

            if (OpenBillList != null)
            {
                OpenBillList.SelectAll = false;
            }

            if (Consignments != null)
            {
                Consignments.SelectAll = false;
            }

            Search().Forget();
        }

        /// <summary>
        /// Loads the counters for the current filter and publishes them. For example, on the
        /// Proforma tab a response with SubAll 10, SubPaidCount 4 and SubOpenCount 6 copies those
        /// three values. On any other tab only Counters changes.
        /// </summary>
        public async Task RefreshCounters()
        {
            _counters = await _billService.LoadCounters(BuildFilter());
            this.RaisePropertyChanged(nameof(Counters));
            if (SelectedType == BillTabType.Proforma)
            {
                _subAll = Counters.SubAll;
                this.RaisePropertyChanged(nameof(SubAll));
                _subPaidCount = Counters.SubPaidCount;
                this.RaisePropertyChanged(nameof(SubPaidCount));
                _subOpenCount = Counters.SubOpenCount;
                this.RaisePropertyChanged(nameof(SubOpenCount));
            }
        }

        /// <summary>
        /// Drops inactive tags, and treats a null response as an empty list. Then it appends the
        /// entry with Id -1, named by the form builder for bills, so Tags is never empty after a
        /// load.
        /// </summary>
        private async Task LoadBillTags()
        {
            List<SelectableViewModel<DocumentTagDto>> items = (await _documentTagService.GetAll(BusinessObjectType.Bill))?
                .Where(t => !t.Inactive)
                .Select(t => new SelectableViewModel<DocumentTagDto> { Value = t, IsNotNeedRefresh = true })
                .ToList() ?? [];
            items.Add(new SelectableViewModel<DocumentTagDto>
            {
                Value = new DocumentTagDto
                {
                    Id = -1,
                    Name = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.Bill),
                    BusinessObjectType = BusinessObjectType.Bill
                },
                IsNotNeedRefresh = true
            });
            // A new collection replaces the old one, so the notification below is needed for the
            // view to pick it up.
            _tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(items);
            this.RaisePropertyChanged(nameof(Tags));
        }

        /// <summary>
        /// Keeps only labels that are active, marked for document list filters, and that have an
        /// Id. The last check keeps Value.Id.Value in BuildFilter from reading a missing Id.
        /// </summary>
        private async Task LoadGeneralTags()
        {
            List<SelectableViewModel<LabelDto>> items = (await _labelService.GetAll())?
                .Where(l => !l.IsInactive && l.IncludeInDocumentListFilters && l.Id.HasValue)
                .Select(l => new SelectableViewModel<LabelDto> { Value = l, IsNotNeedRefresh = true })
                .ToList() ?? [];
            _generalTags = new ObservableCollection<SelectableViewModel<LabelDto>>(items);
            this.RaisePropertyChanged(nameof(GeneralTags));
        }

        /// <summary>
        /// Skips the request when there are neither tags nor labels. Because LoadBillTags always
        /// adds one entry, the request runs once tags have been loaded.
        /// </summary>
        public async Task RefreshTagCounters()
        {
            bool hasDocTags = Tags != null && Tags.Count > 0;
            bool hasGeneralTags = GeneralTags != null && GeneralTags.Count > 0;
            if (!hasDocTags && !hasGeneralTags)
            {
                return;
            }

            // One request returns the counters for both kinds. A null response leaves the previous
            // counters as they were.
            IList<DocumentTagCounterDto> counters = await _billService.LoadTagCounters(BuildFilter());
            if (counters == null)
            {
                return;
            }

            if (hasDocTags)
            {
                foreach (SelectableViewModel<DocumentTagDto> tag in Tags)
                {
                    // Matching uses both kind and Id, so a tag and a label with the same Id get
                    // their own counts. For example, {Document, 5, 3} and {General, 5, 7} give the
                    // tag 3 and the label 7. A tag with no match gets 0.
                    DocumentTagCounterDto counter = counters.FirstOrDefault(c => c.Kind == TagKind.Document && c.Id == tag.Value?.Id);
                    tag.Counter = counter?.Count ?? 0;
                }
            }

            if (hasGeneralTags)
            {
                foreach (SelectableViewModel<LabelDto> tag in GeneralTags)
                {
                    DocumentTagCounterDto counter = counters.FirstOrDefault(c => c.Kind == TagKind.General && c.Id == tag.Value?.Id);
                    tag.Counter = counter?.Count ?? 0;
                }
            }
        }

        /// <summary>
        /// Выполняет действия при разрушении модели представления.
        /// </summary>
        protected override void DestroyInternal()
        {
            // Detaches the item search from this parent and destroys the child lists that were
            // created.
            SearchItemViewModel.ParentViewModel = null;
            OpenBillList?.Destroy();
            BillList?.Destroy();

            // Each panel is unsubscribed through its field and destroyed through its property,
            // then the property is nulled. A second call finds null properties and skips these
            // blocks.
            if (PurchaseOrderItemsListDetailedPanelViewModel != null)
            {
                _purchaseOrderItemsListDetailedPanelViewModel.Saved -= PurchaseOrderItemsListDetailedPanelViewModel_Saved;
                PurchaseOrderItemsListDetailedPanelViewModel.Destroy();
                PurchaseOrderItemsListDetailedPanelViewModel = null;
            }

            if (BillItemsListDetailedPanelViewModel != null)
            {
                _billItemsListDetailedPanelViewModel.Saved -= BillItemsListDetailedPanelViewModel_Saved;
                BillItemsListDetailedPanelViewModel.Destroy();
                BillItemsListDetailedPanelViewModel = null;
            }

            if (ContainerLoadOrderItemsListDetailedPanelViewModel != null)
            {
                _containerLoadOrderItemsListDetailedPanelViewModel.Saved -= ContainerLoadOrderItemsListDetailedPanelViewModel_Saved;
                ContainerLoadOrderItemsListDetailedPanelViewModel.Destroy();
                ContainerLoadOrderItemsListDetailedPanelViewModel = null;
            }
            if (ShipOrderItemsListDetailedPanelViewModel != null)
            {
                _shipOrderItemsListDetailedPanelViewModel.Saved -= ShipOrderItemsListDetailedPanelViewModelOnSaved;
                ShipOrderItemsListDetailedPanelViewModel.Destroy();
                ShipOrderItemsListDetailedPanelViewModel = null;
            }

            // The quick-view panels have no event subscriptions here, so they are only destroyed
            // and cleared.
            if (BillQuickViewDetailedPanel != null)
            {
                BillQuickViewDetailedPanel.Destroy();
                BillQuickViewDetailedPanel = null;
            }

            if (PurchaseOrderQuickViewDetailedPanel != null)
            {
                PurchaseOrderQuickViewDetailedPanel.Destroy();
                PurchaseOrderQuickViewDetailedPanel = null;
            }

            if (ContainerLoadTrackingQuickViewPanel != null)
            {
                ContainerLoadTrackingQuickViewPanel.Destroy();
                ContainerLoadTrackingQuickViewPanel = null;
            }

            // Base cleanup runs last, after every child and panel held by this view model has been
            // released.
            base.DestroyInternal();
        }

        /// <summary>
        ///  Поиск клиентов по имени.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Searches only active vendors whose name matches the text in the search filter.
            var items = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));
            // Paging: Skip 0 starts a new collection, and a later page is appended. For example, a
            // first page of 20 gives 20 vendors, and a second page of 5 makes 25. The result is
            // true when the page returned any vendor, and false for an empty page.
            if (filter.Skip == 0)
            {
                _vendors = new ObservableRangeCollection<VendorListDto>(items);
                this.RaisePropertyChanged(nameof(Vendors));
            }
            else
            {
                Vendors.AddRange(items);
            }

            return items.Any();
        }

        private void AddPurchaseOrderItems()
        {
            // The allowed item types come from the landed-cost manager and depend on the company
            // setting read during initialization.
            IList<ItemType> itemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

            // Offers purchase order rows only from orders that are Received or Closed, and
            // excludes rows the panel marks as not taking landed cost. Saving the panel leads to
            // the purchase order Saved handler above.
            PurchaseOrderItemsListDetailedPanelViewModel.Show(new OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models.PurchaseOrderItemsListDetailedPanelModel
            {
                ItemTypes = itemTypes,
                PurchaseOrderStatuses =
                [
                    OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderStatus.Received,
                    OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderStatus.Closed
                ],
                ExcludeNotLandedCostItems = true
            });
        }

        private void AddBillItems()
        {
            // Uses the same item type rule as the purchase order picker.
            IList<ItemType> itemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

            // Offers bill rows from bills in Proforma, Open, Closed or Historical status.
            BillItemsListDetailedPanelViewModel.Show(new DetailedPanels.Models.BillItemsListDetailedPanelModel
                                                       {
                                                           ItemTypes = itemTypes,
                                                           BillStatuses = [BillType.Proforma, BillType.Open, BillType.Closed, BillType.Historical],
                                                           ExcludeNotLandedCostItems = true
                                                       });
        }

        private void AddContainerLoadOrdersItems()
        {
            // No status restriction is passed for container load orders; only the item types and
            // the landed-cost exclusion apply.
            IList<ItemType> itemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

            ContainerLoadOrderItemsListDetailedPanelViewModel.Show(new OMS.ViewModels.ContainerLoadTracking.DetailedPanels.Models.ContainerLoadOrderItemsListDetailedPanelModel
                                                                    {
                                                                        ItemTypes = itemTypes,
                                                                        ExcludeNotLandedCostItems = true
                                                                    });
        }
        /// <summary>
        /// Unlike the other three pickers, the item types here are fixed to inventory items and
        /// services instead of being taken from the landed-cost manager.
        /// </summary>
        private void AddShipOrderItems()
        {
            ShipOrderItemsListDetailedPanelViewModel.Show(new OMS.ViewModels.ShipOrders.DetailedPanels.Models.ShipOrderItemsListDetailedPanelModel
                                                                    {
                                                                        ItemTypes = [ItemType.InventoryItem, ItemType.Service],
                                                                        ExcludeNotLandedCostItems = true
                                                                    });
        }
        /// <summary>
        /// Users with the all-bills role keep the tab already set. Others are moved to the Open tab
        /// through the field, so no search starts during initialization.
        /// </summary>
        private void SelectBucket()
        {
            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.AccessToAllBills))
            {
                _selectedType = BillTabType.Open;
            }
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Uses the same paging pattern as the vendor search: the first page replaces the
            // warehouse collection, later pages are appended, and the result tells whether this
            // page had any warehouses.
            var items = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);
            if (filter.Skip == 0)
            {
                _warehouses = new ObservableRangeCollection<WarehouseDto>(items);
                this.RaisePropertyChanged(nameof(Warehouses));
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        private async Task LoadAttentionNeededReasons()
        {
            // Asks for every bill reason in one page by using int.MaxValue as the page size.
            // Unlike tags and labels, no inactive filtering is applied here.
            IList<AttentionNeededReasonListItemDto> reasons = await _attentionNeededReasonService.Search(
                new Models.Shared.Filter.AttentionNeededReasonFilter
                {
                    BusinessObjectType = BusinessObjectType.Bill,
                    Skip = 0,
                    Take = int.MaxValue
                });

            // A null response becomes an empty collection, so the counter refresh returns early
            // without calling the service.
            List<SelectableViewModel<AttentionNeededReasonListItemDto>> items = reasons?
                .Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto> { Value = r, IsNotNeedRefresh = true })
                .ToList() ?? [];
            _attentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(items);
            this.RaisePropertyChanged(nameof(AttentionNeededReasons));
        }

        /// <summary>
        /// Matches counters to reasons by Id. A reason with no counter gets 0, and a null response
        /// leaves the previous counters.
        /// </summary>
        public async Task RefreshAttentionNeededReasonCounters()
        {
            if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
            {
                return;
            }

            IList<Models.Shared.Base.NameCountDto> counters = await _billService.LoadAttentionNeededReasonCounters(BuildFilter());
            if (counters == null)
            {
                return;
            }

            foreach (SelectableViewModel<AttentionNeededReasonListItemDto> reason in AttentionNeededReasons)
            {
                Models.Shared.Base.NameCountDto counter = counters.FirstOrDefault(c => c.Id == reason.Value?.Id);
                reason.Counter = counter?.Count ?? 0;
            }
        }

        /// <summary>
        /// Opens the tag dialog for the given bills. The input model is placed in ViewParams before
        /// the dialog is created. A null result means nothing is assigned.
        /// </summary>
        public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
        {
            AssignDocumentTagDialogInputModel input = new AssignDocumentTagDialogInputModel
            {
                EntityType = BusinessObjectType.Bill,
                EntityIds = ids,
                SingleEntityNumber = singleEntityNumber
            };
            ViewParams[VNames.InputModel] = input;
            AssignDocumentTagDialogResult result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(UserControls.DocumentTags.Dialogs.AssignDocumentTagDialog)).ShowDialog();
            if (result == null)
            {
                return;
            }

            // A general tag result with a label id is applied by the helper, which receives Wait
            // to show the busy state. After that the dictionaries reload and the list is searched
            // again.
            if (result.Kind == AssignTagKind.General && result.LabelId.HasValue)
            {
                await _billGeneralTagAssignHelper.AssignAsync(result, ids, Wait);
                await RefreshFilterDictionaries();
                await Search();
                return;
            }

            // A general result without a label id falls through to this point. Without a document
            // tag, the method returns having changed nothing.
            if (result.Tag == null)
            {
                return;
            }

            // Assigns the document tag, with the dialog's task and linked-task options, while the
            // busy state is shown. Then the dictionaries are reloaded so the new counts and tags
            // appear, and the list is searched again.
            await _billService.AssignTag(new AssignDocumentTagModel
            {
                EntityType = BusinessObjectType.Bill,
                EntityIds = ids,
                DocumentTagId = result.Tag.Id,
                Task = result.Task,
                CompleteLinkedTasks = result.CompleteLinkedTasks
            }).ShowLoading(Wait);
            await RefreshFilterDictionaries();
            await Search();
        }
    }
}
