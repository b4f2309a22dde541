/*
 * Drives the ecommerce shipping schedule list. The user fills filter fields here,
 * ApplySearchParams copies them into the base list's Filter, and MapSearchResultToItems wraps each
 * row found in an item view model. Most commands act on the rows whose Selected flag is set.
 * InitializeInternal loads lookup lists, company settings and role defaults before calling the
 * base initializer, and ClearFilter resets the backing fields and reloads. Commands assign
 * carriers, packages and weights, cancel and print labels, send to pick, ship in bulk, resync and
 * export to Excel, and most of them reload the list afterwards. LastSelectedSaleOrderIds carries a
 * selection across a reload, and ActionAfterLoad restores it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using MoreLinq;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.Channel;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.ECommerce.Models.EcommerceShippingSchedule.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Packing.ECommerce.FedEx;
using OMS.Models.Shared.Packing.ECommerce.UPS;
using OMS.Models.Shared.Packing.ECommerce.USPS;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Printing;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.ShipOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.View.Core.Windows.Base;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.Orders.ViewItemsPanel.Models;
using OMS.ViewModels.ShipOrders;
using OMS.Domain.Enums;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers;
using OMS.UserControls.EcommerceShippingSchedule.Dialogs;
using OMS.UserControls.Orders;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// Модель представления расписания ShipOrder для электронной коммерции.
    /// Поддерживает фильтрацию, сортировку и другие операции, предназначенные для управления заказами на доставку в контексте электронной коммерции.
    /// </summary>
    public class EcommerceShippingScheduleViewModel : ListViewModel<EcommerceShippingScheduleItemDto, EcommerceShippingScheduleFilter, EcommerceShippingScheduleItemViewModel>
    {
        #region GetCommands

        /// <summary>
        /// Асинхронно поиск складских товаров, доступных для продажи по заданным критериям.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);

        /// <summary>
        /// Асинхронный поиск перевозчиков по заданным критериям.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);

        /// <summary>
        /// Асинхронный поиск электронных сервисов по заданным критериям.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchServicesByNameCommand => GetAsyncCommand(() => SearchServicesByNameCommand, SearchServicesByName);

        /// <summary>
        /// Команда для поиска упаковок.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPackagesCommand => GetAsyncCommand(() => SearchPackagesCommand, SearchPackages);

        /// <summary>
        /// Команда для поиска складов
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehousesByName);

        /// <summary>
        /// Команда для поиска клиентов в базе данных.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        /// <summary>
        /// Команда для объединения заказов.
        /// </summary>
        public SimpleAsyncDelegateCommand MergeCommand => GetAsyncCommand(() => MergeCommand, Merge, CanViewItems);

        /// <summary>
        /// Команда для поиска типа клиента по имени.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypeByNameCommand => GetAsyncCommand(() => SearchCustomerTypeByNameCommand, SearchCustomerTypeName);

        #endregion GetCommands

        #region SimpleAsyncDelegateCommands

        /// <summary>
        /// Enabled only when at least one selected row has a ship order id and OrderTotalWeight
        /// holds a value. The dialog it opens is seeded with that weight.
        /// </summary>
        public SimpleAsyncDelegateCommand AssignShipOrderTotalWeightCommand => GetAsyncCommand(() => AssignShipOrderTotalWeightCommand, AssignShipOrderTotalWeight, CanAssignShipOrderTotalWeight);

        /// <summary>
        /// Enabled when any selected row has a ship order id. The command asks for confirmation
        /// before anything is cleared on the server.
        /// </summary>
        public SimpleAsyncDelegateCommand UnassignShipOrderTotalWeightCommand => GetAsyncCommand(() => UnassignShipOrderTotalWeightCommand, UnassignShipOrderTotalWeight, CanUnassignShipOrderTotalWeight);

        /// <summary>
        /// Enabled when any row is selected. SendToPick then takes one of two paths, chosen by the
        /// company's auto picking setting.
        /// </summary>
        public SimpleAsyncDelegateCommand SendToPickCommand => GetAsyncCommand(() => SendToPickCommand, SendToPick, CanSendToPick);
        #endregion

        #region DelegateCommands

        /// <summary>
        /// Команда для назначения упаковки AssignPackageCommand, поддерживает асинхронное выполнение.
        /// </summary>
        public DelegateCommand AssignPackageCommand => GetCommand(() => AssignPackageCommand, AssignPackage, CanAssignPackage);
        
        /// <summary>
        /// Асинхронная команда для назначения перевозчика.
        /// </summary>
        public SimpleAsyncDelegateCommand AssignCarrierCommand => GetAsyncCommand(() => AssignCarrierCommand, AssignCarrier, CanAssign);

        /// <summary>
        /// Открывает окно для поиска.
        /// </summary>
        public DelegateCommand OpenSearchOrderCommand => GetCommand(() => OpenSearchOrderCommand, OpenSearchOrder);

        /// <summary>
        /// UnassignCarrierCommand - это команда, которая отменяет сопоставление выбранных элементов с перевозчиком.
        /// </summary>
        public SimpleAsyncDelegateCommand UnassignCarrierCommand => GetAsyncCommand(() => UnassignCarrierCommand, UnassignCarrier, CanUnassignCarrier);

        /// <summary>
        /// Отображает информацию о статусе отслеживания заказа магазина с заданным идентификатором.
        /// </summary>
        public DelegateCommand ShowTrackingInfoCommand => GetCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);

        /// <summary>
        /// Команда показа панели калькуляции упаковок.
        /// </summary>
        public DelegateCommand ShowCalculatePackagesPanelCommand => GetCommand(() => ShowCalculatePackagesPanelCommand, ShowCalculatePackagesPanel, CanShowCalculatePackagesPanel);

		/// <summary>
		/// Команда показа окна ручной обработки отгрузочных ордеров.
		/// </summary>
		public DelegateCommand ShowSendToPickCommand => GetCommand(() => ShowSendToPickCommand, ShowSendToPick, CanShowSendToPick);

        /// <summary>
		/// Команда для поиска торгового представителя по имени.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand => GetAsyncCommand(() => SearchSalesRepByNameCommand, SearchSalesRepByName);

		/// <summary>
        /// Команда для экспорта в Excel таблицу, содержащую данные о доставках EcommerceShippingSchedule.
        /// </summary>
        public DelegateCommand ExportToExcelCommand => GetCommand(() => ExportToExcelCommand, ExportToExcel);

        /// <summary>
		/// Команда экспорта в Excel только проблемных элементов расписания EcommerceShippingSchedule
		/// </summary>
		public SimpleAsyncDelegateCommand ExportExcelAttentionItemsCommand => GetAsyncCommand(() => ExportExcelAttentionItemsCommand, ExportExcelAttentionItems);
		
		/// <summary>
		/// Команда для экспорта в Excel таблицу содержащую данные о доставках EcommerceShippingSchedule с подробной информацией о треке посылок.
		/// </summary>
		public SimpleAsyncDelegateCommand ExportExcelWithTrackingDetailsCommand => GetAsyncCommand(() => ExportExcelWithTrackingDetailsCommand, ExportExcelWithTrackingDetails);

        /// <summary>
        /// Команда для печати ярлыка и накладной.
        /// </summary>
        public DelegateCommand PrintLabelCommand => GetCommand(() => PrintLabelCommand, (window) => PrintLabel(window), CanPrintLabel);

        /// <summary>
        /// Команда для печати ярлыка без накладной.
        /// </summary>
        public DelegateCommand PrintLabelWithoutPackingSlipCommand => GetCommand(() => PrintLabelWithoutPackingSlipCommand, (window) => PrintLabel(window, true), CanPrintLabel);

        /// <summary>
        /// Команда для групповой отмены ярлыков.
        /// </summary>
        public SimpleAsyncDelegateCommand BulkCancelLabelCommand => GetAsyncCommand(() => BulkCancelLabelCommand, BulkCancelLabels, CanBulkCancelLabel);

        /// <summary>
        /// Команда для просмотра товаров.
        /// </summary>
        public DelegateCommand ViewItemsCommand => GetCommand(() => ViewItemsCommand, ViewItems, CanViewItems);

        /// <summary>
        /// Команда для отмены бронирования заказа.
        /// </summary>
        public SimpleAsyncDelegateCommand UnReserveCommand => GetAsyncCommand(() => UnReserveCommand, UnReserve, CanViewItems);

        /// <summary>
		/// Массовая отправка Ship Orders и печать для них необходимых документов асинхронно.
		/// </summary>
		public SimpleAsyncDelegateCommand BulkShipAndPrintCommand => GetAsyncCommand(() => BulkShipAndPrintCommand, BulkShipAndPrint, CanBulkShipAndPrint);

        /// <summary>
		/// Массовая отправка Ship Orders асинхронно.
		/// </summary>
		public SimpleAsyncDelegateCommand BulkShipCommand => GetAsyncCommand(() => BulkShipCommand, BulkShipOrders);

        /// <summary>
        /// Команда для массовой повторной отправки уведомлений об отгрузке
        /// </summary>
        public SimpleAsyncDelegateCommand BulkReSyncCommand => GetAsyncCommand(() => BulkReSyncCommand, BulkReSync, CanBulkReSync);

        /// <summary>
        /// Команда для массовой повторной синхронизации статусов для ECommerce заказов
        /// </summary>
        public SimpleAsyncDelegateCommand BulkReSyncToECommerceCommand => GetAsyncCommand(() => BulkReSyncToECommerceCommand, BulkReSyncToECommerce, CanBulkReSync);

        /// <summary>
        /// Команда для массового повторного перетягивания заказов из канала
        /// </summary>
        public SimpleAsyncDelegateCommand BulkRePullOrdersFromChannelCommand => GetAsyncCommand(() => BulkRePullOrdersFromChannelCommand, BulkRePullOrdersFromChannel, CanBulkReSync);

        #endregion DelegateCommands

        #region Services

        /// <summary>
        /// Each service below is set once from a constructor argument. Being readonly, none of them
        /// can be replaced afterwards.
        /// </summary>
        private readonly ItemService _itemService;
        private readonly SaleOrderService _saleOrderService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly CarrierService _carrierService;
        private readonly ECommerceServiceTypeService _serviceTypeService;
        /// <summary>
        /// This is the same object the base list receives as its service, kept with its concrete
        /// type for calls such as LoadCounters, AssignPackage, ShipExecute and the Excel reports.
        /// </summary>
        private readonly EcommerceShippingScheduleService _eCommerceShippingScheduleService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly WarehouseService _warehouseService;
        private readonly ShipOrderService _shipOrderService;
        private readonly MessageDialog _messageDialog;
        private readonly DialogHelper _dialogHelper;
        private readonly UserService _userService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CountryService _countryService;
        private readonly ShippingTypeService _shippingTypeService;
        private readonly CategoryService _categoryService;
        /// <summary>
        /// Holds the ViewParams given to the constructor. PickItems writes the InputParameter entry
        /// into it before it opens the send-to-pick dialog.
        /// </summary>
        private readonly ViewParams _viewParams;
        /// <summary>
        /// ExtendedShippingForECommerce has no field of its own; it reads and writes this settings
        /// object directly.
        /// </summary>
        private readonly UserSettings _userSettings;
        private readonly CustomerService _customerService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SecurityManager _securityManager;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly ModulesSettingsStorage _modulesSettingsStorage;
        private readonly HotKeysService _hotKeysService;
        private readonly CreateLtlLabelManager _createLtlLabelManager;
        /// <summary>
        /// Supplies the Store column title in InitColumnPicker. The title is read through a
        /// function, so it reflects the form builder settings at the moment it is asked for.
        /// </summary>
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        #endregion Services

        #region Child VMs

        /// <summary>
		/// Модель представления панели ECommerceOrderPickItems.
		/// </summary>
		public OrderListViewItemsPanelViewModel SaleOrderListViewItemsPanelViewModel { get; private set; }
        /// <summary>
        /// Детализированный вид панели ECommerceTrackingInfo
        /// </summary>
        public OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.ECommerceTrackingInfoDetailedPanelViewModel TrackingInfoPanel { get; set; }
        /// <summary>
        /// Детализированный вид панели SaleOrderQuickView
        /// </summary>
        public OMS.ViewModels.SaleOrder.QuickView.SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Детализированный вид панели CustomerQuickView
        /// </summary>
        public OMS.ViewModels.Customer.DetailedPanels.CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }
        /// <summary>
        /// Детализированный вид панели TransferOrderQuickView
        /// </summary>
        public OMS.ViewModels.TransferOrder.DetailedPanels.TransferOrderQuickViewPanelViewModel TransferOrderQuickViewPanel { get; set; }
        /// <summary>
        /// Детализированный вид панели ShipOrderQuickView
        /// </summary>
        public OMS.ViewModels.ShipOrders.DetailedPanels.ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Opened by ShowCalculatePackagesPanel with the distinct ship order ids of the selection.
        /// Like the other child panels, it is initialized in InitializeInternal and destroyed in
        /// DestroyInternal.
        /// </summary>
        public OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.ECommerceCalculatePackagesDetailedPanelViewModel CalculatePackagesPanel { get; set; }

        #endregion Services


        #region Fields

        /// <summary>
        /// These are the backing fields of the filter and assign properties. ClearFilter writes
        /// most of them directly and raises one change notification for all, so setter side effects
        /// do not run during a reset. For example, clearing _selectedAssignCarrier does not rebuild
        /// PackageTypes.
        /// </summary>
        private ObservableCollection<NameDto> _channels;
        private ObservableCollection<NameDto> _selectedChannels;
        private ObservableCollection<ShipOrderItemPackageDeliveryStatus> _deliveryStatuses;
        private ObservableCollection<ShipOrderItemPackageDeliveryStatus> _selectedDeliveryStatuses;
        private bool _withNoChannels;
        /// <summary>
        /// Taken from the company's PickAndGenerateLabelDoNotPrintPackingSlip setting during
        /// initialization.
        /// </summary>
        private bool _printWithoutPackingSlipByDefault;
        private bool _newChannelStatus;
        private bool _acknowledgedChannelStatus;
        private bool _canceledChannelStatus;
        /// <summary>
        /// Together with the two fields below, these three inventory status flags are copied into
        /// Filter.InventoryStatus* one by one. A flag left false adds no condition of its own.
        /// </summary>
        private bool _notReservedInventoryStatus;
        private bool _readyToShipInventoryStatus;
        private bool _notReadyToShipInventoryStatus;
        /// <summary>
        /// Filled by SearchCarriersByName. ApplySearchParams also reads it to build the
        /// small-parcel carrier list when no single carrier is chosen.
        /// </summary>
        private ObservableRangeCollection<CarrierDto> _carriers;
        private NameDto _selectedFilterCarrier;
        private bool _withNoCarrier;
        /// <summary>
        /// The optional weight range. A null bound is passed on as null.
        /// </summary>
        private decimal? _weightFrom;
        private decimal? _weightTo;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private bool _singleItemOrdersType;
        private bool _multipleQtyOrdersType;
        private bool _multipleItemsOrdersType;
        private ObservableCollection<ShippingTypeDto> _shippingTypes;
        private ObservableCollection<ShippingTypeDto> _selectedShippingTypes;
        private bool _myCountry;
        private bool _international;
        private bool _singlePackage;
        private bool _multiplyPackage;
        private DateRange _orderDate;
        private string _orderNumber;
        private string _shipOrderNumber;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _filterCustomer;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private CustomerTypeDto _filterCustomerType;
        private string _customerPO;
        private string _shipTo;
        private DateRange _latestDelivery;
        private string _trackingNumber;
        private ObservableRangeCollection<SellingItemModel> _inventoryItems;
        private SellingItemModel _selectedInventoryItem;
        private ObservableRangeCollection<PackageItemDto> _packagingTypes;
        /// <summary>
        /// This is the package the assign command sends. _filterPackageType below is a separate
        /// choice that only narrows the search.
        /// </summary>
        private PackageItemDto _packageTypeToAssign;
        private PackageItemDto _filterPackageType;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _filterWarehouse;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        /// <summary>
        /// Set only for users with the SalesRep role. ClearFilter restores the selected sales rep
        /// to this value, so such a user returns to their own rep after a reset.
        /// </summary>
        private SalesRepresentativeDto _defaultSalesRep;
        private SalesRepresentativeDto _selectedSalesRep;
        private AddressClassificationType? _addressClassification;
        private bool _multiDeliveryStatus;
        private bool _hasLabel;
        private bool _hasNotLabel;
        private bool _hasPartialLabel;
        private bool _showOnlyHold;
        private decimal? _orderTotalWeight;
        private EcommerceShippingScheduleCounters _counters;
        private ObservableRangeCollection<ECommerceServiceTypeDto> _services;
        /// <summary>
        /// Rebuilt by LoadPackageTypes each time the carrier to assign changes.
        /// </summary>
        private IList<NameDto> _packageTypes;
        private CarrierDto _selectedAssignCarrier;
        private ECommerceServiceTypeDto _selectedAssignService;
        private NameDto _selectedAssignPackageType;
        private string _paymentAccount;
        /// <summary>
        /// The bucket the list shows. ApplySearchParams copies it into Filter.Bucket.
        /// </summary>
        private ECommerceShippingScheduleBucket _selectedBucket;
        /// <summary>
        /// Mirrors whether every loaded row is selected. CheckSelectAll writes it without going
        /// through the setter.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// The filter passed in through ViewParams under InputFilterParams, if any.
        /// InitViewParamsInternal copies part of it into the filter fields.
        /// </summary>
        private EcommerceShippingScheduleFilter _initFilter;

        #endregion Fields

        #region Properties

        #region externalProperties

        /// <summary>
        /// Every ecommerce channel, loaded once in InitializeInternal with a single unbounded page.
        /// </summary>
        public ObservableCollection<NameDto> Channels
        {
            get => _channels;
            set { _channels = value; RaisePropertyChanged(() => Channels); }
        }

        /// <summary>
        /// Exposes the company default for printing labels without a packing slip.
        /// </summary>
        public bool PrintWithoutPackingSlipByDefault
        {
            get => _printWithoutPackingSlipByDefault;
            set { _printWithoutPackingSlipByDefault = value; RaisePropertyChanged(() => PrintWithoutPackingSlipByDefault); }
        }

        /// <summary>
        /// The channels the filter keeps. ApplySearchParams passes on only entries that have an Id.
        /// When ShowOnlyChannelOrders is on, both initialization and ClearFilter fill this with
        /// every channel.
        /// </summary>
        public ObservableCollection<NameDto> SelectedChannels
        {
            get => _selectedChannels;
            set { _selectedChannels = value; RaisePropertyChanged(() => SelectedChannels); }
        }

        /// <summary>
        /// Holds every value of ShipOrderItemPackageDeliveryStatus, as filled in
        /// InitializeInternal.
        /// </summary>
        public ObservableCollection<ShipOrderItemPackageDeliveryStatus> DeliveryStatuses
        {
            get => _deliveryStatuses;
            set { _deliveryStatuses = value; RaisePropertyChanged(() => DeliveryStatuses); }
        }

        /// <summary>
        /// Copied into Filter.DeliveryStatuses. InitViewParamsInternal may preset it from an
        /// incoming filter.
        /// </summary>
        public ObservableCollection<ShipOrderItemPackageDeliveryStatus> SelectedDeliveryStatuses
        {
            get => _selectedDeliveryStatuses;
            set { _selectedDeliveryStatuses = value; RaisePropertyChanged(() => SelectedDeliveryStatuses); }
        }

        /// <summary>
        /// Forced to true for users without the CanUseEcommerce role, both in InitializeInternal
        /// and in ClearFilter.
        /// </summary>
        public bool WithNoChannels
        {
            get => _withNoChannels;
            set { _withNoChannels = value; RaisePropertyChanged(() => WithNoChannels); }
        }

        /// <summary>
        /// Maps to Filter.ChanelStatusNew. Together with the acknowledged and canceled flags, it
        /// selects by the order's channel status.
        /// </summary>
        public bool NewChannelStatus
        {
            get => _newChannelStatus;
            set { _newChannelStatus = value; RaisePropertyChanged(() => NewChannelStatus); }
        }

        /// <summary>
        /// Maps to Filter.ChanelStatusAcknowledged.
        /// </summary>
        public bool AcknowledgedChannelStatus
        {
            get => _acknowledgedChannelStatus;
            set { _acknowledgedChannelStatus = value; RaisePropertyChanged(() => AcknowledgedChannelStatus); }
        }

        /// <summary>
        /// Maps to Filter.ChanelStatusCanceled.
        /// </summary>
        public bool CanceledChannelStatus
        {
            get => _canceledChannelStatus;
            set { _canceledChannelStatus = value; RaisePropertyChanged(() => CanceledChannelStatus); }
        }

        /// <summary>
        /// Maps to Filter.InventoryStatusNotReserved.
        /// </summary>
        public bool NotReservedInventoryStatus
        {
            get => _notReservedInventoryStatus;
            set { _notReservedInventoryStatus = value; RaisePropertyChanged(() => NotReservedInventoryStatus); }
        }

        /// <summary>
        /// Maps to Filter.InventoryStatusReadyToShip.
        /// </summary>
        public bool ReadyToShipInventoryStatus
        {
            get => _readyToShipInventoryStatus;
            set { _readyToShipInventoryStatus = value; RaisePropertyChanged(() => ReadyToShipInventoryStatus); }
        }

        /// <summary>
        /// Maps to Filter.InventoryStatusNotReadyToShip.
        /// </summary>
        public bool NotReadyToShipInventoryStatus
        {
            get => _notReadyToShipInventoryStatus;
            set { _notReadyToShipInventoryStatus = value; RaisePropertyChanged(() => NotReadyToShipInventoryStatus); }
        }

        /// <summary>
        /// When ShowOnlySmallParcel is on, SearchCarriersByName limits this list to FedEx, UPS,
        /// USPSClassic and DhlGlobalMail carriers.
        /// </summary>
        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            set { _carriers = value; RaisePropertyChanged(() => Carriers); }
        }

        /// <summary>
        /// A chosen carrier takes precedence over the small-parcel list in ApplySearchParams, so
        /// the filter then carries that one id only.
        /// </summary>
        public NameDto SelectedFilterCarrier
        {
            get => _selectedFilterCarrier;
            set { _selectedFilterCarrier = value; RaisePropertyChanged(() => SelectedFilterCarrier); }
        }

        /// <summary>
        /// Copied into Filter.WithNoCarrier through its backing field.
        /// </summary>
        public bool WithNoCarrier
        {
            get => _withNoCarrier;
            set { _withNoCarrier = value; RaisePropertyChanged(() => WithNoCarrier); }
        }

        /// <summary>
        /// Lower bound of the weight filter. Null leaves the range open at the bottom.
        /// </summary>
        public decimal? WeightFrom
        {
            get => _weightFrom;
            set { _weightFrom = value; RaisePropertyChanged(() => WeightFrom); }
        }

        /// <summary>
        /// Upper bound of the weight filter. Null leaves the range open at the top.
        /// </summary>
        public decimal? WeightTo
        {
            get => _weightTo;
            set { _weightTo = value; RaisePropertyChanged(() => WeightTo); }
        }

        /// <summary>
        /// Loaded only when the company setting UseCategories is on; otherwise it stays null.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        /// <summary>
        /// ApplySearchParams passes the ids of these categories, skipping any entry without an Id.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        /// <summary>
        /// This flag and the two after it map one to one to Filter.SingleItemOrders,
        /// MultipleQtyOrders and MultipleItemOrders.
        /// </summary>
        public bool SingleItemOrdersType
        {
            get => _singleItemOrdersType;
            set { _singleItemOrdersType = value; RaisePropertyChanged(() => SingleItemOrdersType); }
        }

        /// <summary>
        /// Maps to Filter.MultipleQtyOrders.
        /// </summary>
        public bool MultipleQtyOrdersType
        {
            get => _multipleQtyOrdersType;
            set { _multipleQtyOrdersType = value; RaisePropertyChanged(() => MultipleQtyOrdersType); }
        }

        /// <summary>
        /// Maps to Filter.MultipleItemOrders.
        /// </summary>
        public bool MultipleItemsOrdersType
        {
            get => _multipleItemsOrdersType;
            set { _multipleItemsOrdersType = value; RaisePropertyChanged(() => MultipleItemsOrdersType); }
        }

        /// <summary>
        /// Every shipping type, loaded once in InitializeInternal.
        /// </summary>
        public ObservableCollection<ShippingTypeDto> ShippingTypes
        {
            get => _shippingTypes;
            set { _shippingTypes = value; RaisePropertyChanged(() => ShippingTypes); }
        }

        /// <summary>
        /// Entries without an Id are dropped when ApplySearchParams copies the selection into
        /// Filter.ShippingTypeIds.
        /// </summary>
        public ObservableCollection<ShippingTypeDto> SelectedShippingTypes
        {
            get => _selectedShippingTypes;
            set { _selectedShippingTypes = value; RaisePropertyChanged(() => SelectedShippingTypes); }
        }

        /// <summary>
        /// Maps to Filter.MyCountry. MyCountryTitle gives its caption.
        /// </summary>
        public bool MyCountry
        {
            get => _myCountry;
            set { _myCountry = value; RaisePropertyChanged(() => MyCountry); }
        }

        /// <summary>
        /// Set once during initialization to the two-letter code of the company's country, or null
        /// when that country is not found. It has no backing field, so its change is raised by
        /// hand.
        /// </summary>
        public string MyCountryTitle { get; set; }

        /// <summary>
        /// Maps to Filter.International.
        /// </summary>
        public bool International
        {
            get => _international;
            set { _international = value; RaisePropertyChanged(() => International); }
        }

        /// <summary>
        /// Maps to Filter.SinglePackage.
        /// </summary>
        public bool SinglePackage
        {
            get => _singlePackage;
            set { _singlePackage = value; RaisePropertyChanged(() => SinglePackage); }
        }

        /// <summary>
        /// Maps to Filter.MultiplyPackage.
        /// </summary>
        public bool MultiplyPackage
        {
            get => _multiplyPackage;
            set { _multiplyPackage = value; RaisePropertyChanged(() => MultiplyPackage); }
        }

        /// <summary>
        /// A null range sends null for both OrderDateFrom and OrderDateTo. InitViewParamsInternal
        /// builds the range when either end arrives in the incoming filter.
        /// </summary>
        public DateRange OrderDate
        {
            get => _orderDate;
            set { _orderDate = value; RaisePropertyChanged(() => OrderDate); }
        }

        /// <summary>
        /// Sent as Filter.SourceOrderNumber.
        /// </summary>
        public string OrderNumber
        {
            get => _orderNumber;
            set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); }
        }

        /// <summary>
        /// Sent as Filter.ShipOrderNumber. An incoming filter may preset it when its number is not
        /// empty.
        /// </summary>
        public string ShipOrderNumber
        {
            get => _shipOrderNumber;
            set { _shipOrderNumber = value; RaisePropertyChanged(() => ShipOrderNumber); }
        }

        /// <summary>
        /// Filled page by page by SearchCustomersByName.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        /// <summary>
        /// Only its Id reaches the filter, as Filter.CustomerId.
        /// </summary>
        public CustomerShortDto FilterCustomer
        {
            get => _filterCustomer;
            set { _filterCustomer = value; RaisePropertyChanged(() => FilterCustomer); }
        }

        /// <summary>
        /// Filled page by page by SearchCustomerTypeName.
        /// </summary>
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
        }

        /// <summary>
        /// Starts as the default filter customer type from the customer type service. ClearFilter
        /// sets it to null rather than back to that default.
        /// </summary>
        public CustomerTypeDto FilterCustomerType
        {
            get => _filterCustomerType;
            set { _filterCustomerType = value; RaisePropertyChanged(() => FilterCustomerType); }
        }

        /// <summary>
        /// Sent as Filter.CustomerPoNumber.
        /// </summary>
        public string CustomerPO
        {
            get => _customerPO;
            set { _customerPO = value; RaisePropertyChanged(() => CustomerPO); }
        }

        /// <summary>
        /// Sent as Filter.ShipTo.
        /// </summary>
        public string ShipTo
        {
            get => _shipTo;
            set { _shipTo = value; RaisePropertyChanged(() => ShipTo); }
        }

        /// <summary>
        /// Split into Filter.LatestDeliveryDateFrom and LatestDeliveryDateTo. A null range gives
        /// two nulls.
        /// </summary>
        public DateRange LatestDelivery
        {
            get => _latestDelivery;
            set { _latestDelivery = value; RaisePropertyChanged(() => LatestDelivery); }
        }

        /// <summary>
        /// Sent as Filter.TrackingNumber.
        /// </summary>
        public string TrackingNumber
        {
            get => _trackingNumber;
            set { _trackingNumber = value; RaisePropertyChanged(() => TrackingNumber); }
        }

        /// <summary>
        /// Filled by SearchItemsByName, which includes assembly items.
        /// </summary>
        public ObservableRangeCollection<SellingItemModel> InventoryItems
        {
            get => _inventoryItems;
            set { _inventoryItems = value; RaisePropertyChanged(() => InventoryItems); }
        }

        /// <summary>
        /// Only its Id reaches the filter, as Filter.ItemId.
        /// </summary>
        public SellingItemModel SelectedInventoryItem
        {
            get => _selectedInventoryItem;
            set { _selectedInventoryItem = value; RaisePropertyChanged(() => SelectedInventoryItem); }
        }

        /// <summary>
        /// Filled by SearchPackages. It serves both the package filter and the package to assign.
        /// </summary>
        public ObservableRangeCollection<PackageItemDto> PackagingTypes
        {
            get => _packagingTypes;
            set { _packagingTypes = value; RaisePropertyChanged(() => PackagingTypes); }
        }

        /// <summary>
        /// Required by CanAssignPackage whenever the command is not splitting by rules.
        /// </summary>
        public PackageItemDto PackageTypeToAssign
        {
            get => _packageTypeToAssign;
            set { _packageTypeToAssign = value; RaisePropertyChanged(() => PackageTypeToAssign); }
        }

        /// <summary>
        /// Sent as Filter.ItemPackageId.
        /// </summary>
        public PackageItemDto FilterPackageType
        {
            get => _filterPackageType;
            set { _filterPackageType = value; RaisePropertyChanged(() => FilterPackageType); }
        }

        /// <summary>
        /// Filled by SearchWarehousesByName.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        /// <summary>
        /// Preset to the user's default warehouse for users with the UserWarehouse role.
        /// ClearFilter resets it to DefaultWarehouse as well.
        /// </summary>
        public WarehouseDto FilterWarehouse
        {
            get => _filterWarehouse;
            set { _filterWarehouse = value; RaisePropertyChanged(() => FilterWarehouse); }
        }

        /// <summary>
        /// Filled by SearchSalesRepByName.
        /// </summary>
        public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
        {
            get => _salesReps;
            set { _salesReps = value; RaisePropertyChanged(() => SalesReps); }
        }

        /// <summary>
        /// Sent as Filter.SalesRepId. A sales rep user starts with their own rep here.
        /// </summary>
        public SalesRepresentativeDto SelectedSalesRep
        {
            get => _selectedSalesRep;
            set { _selectedSalesRep = value; RaisePropertyChanged(() => SelectedSalesRep); }
        }

        /// <summary>
        /// A null value becomes the enum's default when copied into Filter.ClassificationType.
        /// </summary>
        public AddressClassificationType? AddressClassification
        {
            get => _addressClassification;
            set { _addressClassification = value; RaisePropertyChanged(() => AddressClassification); }
        }

        /// <summary>
        /// Maps to Filter.MultiDeliveryStatus.
        /// </summary>
        public bool MultiDeliveryStatus
        {
            get => _multiDeliveryStatus;
            set { _multiDeliveryStatus = value; RaisePropertyChanged(() => MultiDeliveryStatus); }
        }

        /// <summary>
        /// This flag and the next two map to Filter.HasLabel, HasNotLabel and HasPartialLabel.
        /// </summary>
        public bool HasLabel
        {
            get => _hasLabel;
            set { _hasLabel = value; RaisePropertyChanged(() => HasLabel); }
        }

        /// <summary>
        /// Maps to Filter.HasNotLabel.
        /// </summary>
        public bool HasNotLabel
        {
            get => _hasNotLabel;
            set { _hasNotLabel = value; RaisePropertyChanged(() => HasNotLabel); }
        }

        /// <summary>
        /// Maps to Filter.HasPartialLabel.
        /// </summary>
        public bool HasPartialLabel
        {
            get => _hasPartialLabel;
            set { _hasPartialLabel = value; RaisePropertyChanged(() => HasPartialLabel); }
        }

        /// <summary>
        /// Maps to Filter.ShowOnlyHold.
        /// </summary>
        public bool ShowOnlyHold
        {
            get => _showOnlyHold;
            set { _showOnlyHold = value; RaisePropertyChanged(() => ShowOnlyHold); }
        }

        /// <summary>
        /// Not part of the filter. It is the weight the total-weight dialog starts from, and the
        /// assign command is disabled while it is null.
        /// </summary>
        public decimal? OrderTotalWeight
        {
            get => _orderTotalWeight;
            set { _orderTotalWeight = value; RaisePropertyChanged(() => OrderTotalWeight); }
        }

        /// <summary>
        /// Replaced by RefreshCounters with the counts the service computes for the current Filter.
        /// </summary>
        public EcommerceShippingScheduleCounters Counters
        {
            get => _counters;
            set { _counters = value; RaisePropertyChanged(() => Counters); }
        }

        /// <summary>
        /// Filled only once a carrier to assign is chosen, because SearchServicesByName needs that
        /// carrier's id.
        /// </summary>
        public ObservableRangeCollection<ECommerceServiceTypeDto> Services
        {
            get => _services;
            set { _services = value; RaisePropertyChanged(() => Services); }
        }

        /// <summary>
        /// Rebuilt from the carrier type in LoadPackageTypes.
        /// </summary>
        public IList<NameDto> PackageTypes
        {
            get => _packageTypes;
            set { _packageTypes = value; RaisePropertyChanged(() => PackageTypes); }
        }

        /// <summary>
        /// Setting it also rebuilds PackageTypes for the new carrier's type.
        /// </summary>
        public CarrierDto SelectedAssignCarrier
        {
            get => _selectedAssignCarrier;
            set
            {
                _selectedAssignCarrier = value;
                RaisePropertyChanged(() => SelectedAssignCarrier);
                // Runs after the change notification, so PackageTypes is replaced on every set,
                // including a set to null.
                LoadPackageTypes();
            }
        }

        /// <summary>
        /// The service to assign. Its candidates come from SearchServicesByName for the chosen
        /// carrier.
        /// </summary>
        public ECommerceServiceTypeDto SelectedAssignService
        {
            get => _selectedAssignService;
            set { _selectedAssignService = value; RaisePropertyChanged(() => SelectedAssignService); }
        }

        /// <summary>
        /// The package type to assign, picked from PackageTypes.
        /// </summary>
        public NameDto SelectedAssignPackageType
        {
            get => _selectedAssignPackageType;
            set { _selectedAssignPackageType = value; RaisePropertyChanged(() => SelectedAssignPackageType); }
        }

        /// <summary>
        /// Sent as Filter.PaymentAccount.
        /// </summary>
        public string PaymentAccount
        {
            get => _paymentAccount;
            set { _paymentAccount = value; RaisePropertyChanged(() => PaymentAccount); }
        }

        /// <summary>
        /// The titles the exported lists carry: the schedule with the chosen bucket, and the
        /// attention bucket.
        /// </summary>
        public EcommerceShippingScheduleListModel ListModel => new EcommerceShippingScheduleListModel(SelectedBucket);

        /// <summary>
        /// Besides feeding Filter.Bucket, it decides whether the Shipping Account # column applies,
        /// which it does only in the Purchased bucket.
        /// </summary>
        public ECommerceShippingScheduleBucket SelectedBucket
        {
            get => _selectedBucket;
            set { _selectedBucket = value; RaisePropertyChanged(() => SelectedBucket); }
        }

        /// <summary>
        /// Setting it pushes the same value to every loaded row, so it is a bulk select or
        /// deselect, not just a display flag.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                _selectAll = value;
                // Items may be null before the first load; the null-conditional call then does
                // nothing.
                Items?.ForEach(x => x.SetSelectionInternal(value));
                RaisePropertyChanged(() => SelectAll);
            }
        }

        /// <summary>
        /// Получает или устанавливает значение, указывающее, использовать ли расширенную доставку для электронной коммерции.
        /// </summary>
        /// <value>
        /// <возвращает><c>true</c> если используется расширенная доставка для электронной коммерции; в противном случае возвращает <c>false</c>.</возвращает>
        /// </value>
        public bool ExtendedShippingForECommerce
        {
            // Stored in the user settings rather than a local field.
            get => _userSettings.ExtendedShippingForECommerce;
            // SetProperty is given the settings object and a getter for its property, so the value
            // is written into the user settings.
            set => SetProperty(() => ExtendedShippingForECommerce, () => _userSettings.ExtendedShippingForECommerce, _userSettings, value);
        }

        /// <summary>
        /// Sale order ids to select again after the next load. ActionAfterLoad consumes them and
        /// then empties the list.
        /// </summary>
        public IList<long> LastSelectedSaleOrderIds { get; set; }

        /// <summary>
        /// Company setting. When on, every channel is preselected at startup and after ClearFilter.
        /// </summary>
        public bool ShowOnlyChannelOrders { get; set; }

        /// <summary>
        /// Company setting. It gates loading categories and the Category column.
        /// </summary>
        public bool UseCategories { get; set; }

        /// <summary>
        /// Company setting. It limits carrier search to small-parcel types and, when no carrier is
        /// chosen, filters the list to carriers other than LTLShipping and Sendle.
        /// </summary>
        public bool ShowOnlySmallParcel { get; set; }
        /// <summary>
        /// Company setting passed to customer search to choose how customer names are shown.
        /// </summary>
        public bool ShowCustomerDisplayName { get; set; }

        /// <summary>
        /// Company setting read in InitializeInternal. Its change is raised by hand because it is
        /// an auto-property.
        /// </summary>
        public bool ShowAttentionBucket { get; set; }
        #endregion

        #region internalProperties
        /// <summary>
        /// The user's default warehouse, loaded only for the UserWarehouse role. It is what
        /// ClearFilter returns the warehouse filter to.
        /// </summary>
        public WarehouseDto DefaultWarehouse { get; set; }

        /// <summary>
        /// Copied from the company's SupportNegativeInventory setting during initialization.
        /// </summary>
        protected bool SupportNegativeInventory { get; set; }

        /// <summary>
        /// The inverse of the company's ShowSalesTypeStoreInAllocationStoreDropdown setting, passed
        /// to warehouse search.
        /// </summary>
        protected bool ExcludeSalesTypeInAllocationStores { get; set; }

        #endregion internalProperties
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Only stores the injected services and child panels. All loading happens later in
        /// InitializeInternal.
        /// </summary>
        public EcommerceShippingScheduleViewModel(ViewParams viewParams,
            EcommerceShippingScheduleService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            ECommerceChannelService eCommerceChannelService,
            CarrierService carrierService,
            ColumnSelectorViewModel columnSelector,
            NavigationExplorer navigationExplorer,
            ShipOrderPrintManager shipOrderPrintManager,
            SaleOrderService saleOrderService,
            WarehouseService warehouseService,
            OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.ECommerceTrackingInfoDetailedPanelViewModel trackingInfoPanel,
            OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.ECommerceCalculatePackagesDetailedPanelViewModel calculatePackagesPanel,
            ShipOrderService shipOrderService,
            ECommerceServiceTypeService serviceTypeService,
            MessageDialog messageDialog,
            DialogHelper dialogHelper,
            OMS.ViewModels.SaleOrder.QuickView.SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
            OMS.ViewModels.Customer.DetailedPanels.CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
            OMS.ViewModels.TransferOrder.DetailedPanels.TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel,
            OMS.ViewModels.ShipOrders.DetailedPanels.ShipOrderQuickViewPanelViewModel shipOrderQuickViewPanelViewModel,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            CountryService countryService,
            ShippingTypeService shippingTypeService,
            OrderListViewItemsPanelViewModel saleOrderListViewItemsPanelViewModel,
            CategoryService categoryService,
            UserSettings userSettings,
            CustomerService customerService,
            CustomerTypeService customerTypeService,
            ISendNotificationManager sendNotificationManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            SecurityManager securityManager,
            SalesRepresentativeService salesRepService,
            ModulesSettingsStorage modulesSettingsStorage,
            HotKeysService hotKeysService,
            CreateLtlLabelManager createLtlLabelManager,
			ICheckAdminVerificationManager checkAdminVerificationManager,
            IFormBuilderSettingsManager formBuilderSettingsManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _itemService = itemService;
            _eCommerceChannelService = eCommerceChannelService;
            _carrierService = carrierService;
            _navigationExplorer = navigationExplorer;
            _eCommerceShippingScheduleService = service;
            _shipOrderPrintManager = shipOrderPrintManager;
            _saleOrderService = saleOrderService;
            _warehouseService = warehouseService;
            _messageDialog = messageDialog;
            _dialogHelper = dialogHelper;
            _userService = userService;
            _companySettingsProvider = companySettingsProvider;
            _countryService = countryService;
            _shippingTypeService = shippingTypeService;
            _viewParams = viewParams;
            _shipOrderService = shipOrderService;
            _serviceTypeService = serviceTypeService;
            _customerService = customerService;
            _customerTypeService = customerTypeService;
            _sendNotificationManager = sendNotificationManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _securityManager = securityManager;
            _salesRepService = salesRepService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            // ColumnSelector belongs to the base class. InitColumnPicker fills it with this list's
            // columns.
            ColumnSelector = columnSelector;
            // The child panels are kept as public properties so the view can bind to them.
            // DestroyInternal tears each one down.
            TrackingInfoPanel = trackingInfoPanel;
            CalculatePackagesPanel = calculatePackagesPanel;
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            TransferOrderQuickViewPanel = transferOrderQuickViewPanelViewModel;
            ShipOrderQuickViewDetailedPanel = shipOrderQuickViewPanelViewModel;
            SaleOrderListViewItemsPanelViewModel = saleOrderListViewItemsPanelViewModel;
            _categoryService = categoryService;
            _userSettings = userSettings;
            _modulesSettingsStorage = modulesSettingsStorage;
            _hotKeysService = hotKeysService;
            _createLtlLabelManager = createLtlLabelManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Called when row selection changes, so the header checkbox follows the rows.
        /// </summary>
        public void CheckSelectAll()
        {
            // The field is written directly because the SelectAll setter would push the value back
            // onto every row. With no rows, All gives true.
            _selectAll = Items.All(x => x.Selected);

            // The notification is raised on the UI thread because this may be called from a row's
            // selection change.
            RaisePropertyChanged(() => SelectAll, onUIThread: true);
        }

        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Counts come from the service for the same Filter the list uses, so they follow every
        /// filter change that has been applied.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            Counters = await _eCommerceShippingScheduleService.LoadCounters(Filter);
        }

        /// <summary>
        /// The Select is lazy, so a new item view model is resolved each time the result is
        /// enumerated. Each one gets its DTO and a link back to this list.
        /// </summary>
        protected override IEnumerable<EcommerceShippingScheduleItemViewModel> MapSearchResultToItems(IEnumerable<EcommerceShippingScheduleItemDto> items) => items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.Resolve<EcommerceShippingScheduleItemViewModel>();
            viewModel.Model = x;
            viewModel.ParentViewModel = this;

            return viewModel;
        });

        /// <summary>
        /// Editing a row opens its sale order, not its ship order, through the transaction
        /// navigation helper.
        /// </summary>
        protected override void EditModel() => _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SelectedModel.SaleOrder?.Id);

        /// <summary>
        /// The property pattern needs both a non-null SaleOrder and a non-null Id, so rows without
        /// a sale order cannot be edited.
        /// </summary>
        protected override bool CanEditModel() => SelectedModel.SaleOrder is { Id: not null };

        /// <summary>
        /// Tears down in a fixed order: the Saved handler is removed before its panel is destroyed,
        /// each child panel is destroyed and nulled, the hot keys go next, and the base teardown
        /// runs last.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (SaleOrderListViewItemsPanelViewModel != null)
            {
                // Unsubscribes the handler added in InitializeInternal, so a late Saved event
                // cannot start a reload on a destroyed list.
                SaleOrderListViewItemsPanelViewModel.Saved.Remove(SaleOrderListViewItemsPanelViewModel_Saved);
                SaleOrderListViewItemsPanelViewModel.Destroy();
                SaleOrderListViewItemsPanelViewModel = null;
            }

            if (TrackingInfoPanel != null)
            {
                TrackingInfoPanel.Destroy();
                TrackingInfoPanel = null;
            }

            if (CalculatePackagesPanel != null)
            {
                CalculatePackagesPanel.Destroy();
                CalculatePackagesPanel = null;
            }
            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }
            if (CustomerQuickViewDetailedPanel != null)
            {
                CustomerQuickViewDetailedPanel.Destroy();
                CustomerQuickViewDetailedPanel = null;
            }
            if (TransferOrderQuickViewPanel != null)
            {
                TransferOrderQuickViewPanel.Destroy();
                TransferOrderQuickViewPanel = null;
            }
            if (ShipOrderQuickViewDetailedPanel != null)
            {
                ShipOrderQuickViewDetailedPanel.Destroy();
                ShipOrderQuickViewDetailedPanel = null;
            }

            // Disposes the hot key service with which InitializeInternal registered F3 for send to
            // pick.
            _hotKeysService.Dispose();

            base.DestroyInternal();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the column list anew on each call, resolving a fresh column object from the
        /// container for each one. Where a column's state depends on a role, the bucket or a
        /// setting, Map receives a function instead of a value, so the check reads the state at the
        /// time it is called.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Date", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Name", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("SO #", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("SHO #", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Depends on whether the current user holds the CompanyFinanceStaff role.
            column.Map("Customer PO", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.CompanyFinanceStaff));
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("SHO Store", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Ship To", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Item SKU", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Description", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Qty", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("UOM", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Notes", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Shipping Type", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Carrier", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Weight", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Package", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Address Type", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Service Type", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Applies only while SelectedBucket is Purchased.
            column.Map("Shipping Account #", true, () => SelectedBucket == ECommerceShippingScheduleBucket.Purchased);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Country", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Buyer Name", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Status", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Label Status", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // No condition is given, but a function supplies the title from the form builder's
            // ship order store display name. The ?. chain yields null when those settings are
            // absent.
            column.Map("Store", true, null, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Store?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Passes ShowCategoryColumn, which returns UseCategories, so the column follows the
            // company's category setting.
            column.Map("Category", true, ShowCategoryColumn);
            columns.Add(column);

            // The column set is registered under the EcommerceShippingSchedule key. The result of
            // the base ColumnSelector.Init is returned as is.
            return await ColumnSelector.Init(columns, "EcommerceShippingSchedule", true);
        }

        /// <summary>
        /// Copies every filter property into the shared Filter just before a search. Collections
        /// become id lists, and objects become their ids.
        /// </summary>
        protected override void ApplySearchParams()
        {
            // A null selection gives a null list, not an empty one. Entries whose Id has no value
            // are skipped.
            Filter.ChanelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Reads the backing field; the value is the same as WithNoChannels.
            Filter.WithNoChannels = _withNoChannels;
            Filter.ShippingTypeIds = SelectedShippingTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ChanelStatusNew = NewChannelStatus;
            Filter.ChanelStatusAcknowledged = AcknowledgedChannelStatus;
            Filter.ChanelStatusCanceled = CanceledChannelStatus;
            Filter.InventoryStatusReadyToShip = ReadyToShipInventoryStatus;
            Filter.InventoryStatusNotReadyToShip = NotReadyToShipInventoryStatus;
            Filter.InventoryStatusNotReserved = NotReservedInventoryStatus;
            Filter.WeightFrom = WeightFrom;
            Filter.WeightTo = WeightTo;
            Filter.SingleItemOrders = SingleItemOrdersType;
            Filter.MultipleQtyOrders = MultipleQtyOrdersType;
            Filter.MultipleItemOrders = MultipleItemsOrdersType;
            // The null-conditional gives null for both ends when no range is set.
            Filter.OrderDateFrom = OrderDate?.StartDate;
            Filter.OrderDateTo = OrderDate?.EndDate;
            Filter.LatestDeliveryDateFrom = LatestDelivery?.StartDate;
            Filter.LatestDeliveryDateTo = LatestDelivery?.EndDate;
            Filter.ItemId = SelectedInventoryItem?.Id;
            Filter.ItemPackageId = _filterPackageType?.Id;
            Filter.Bucket = SelectedBucket;
            Filter.WarehouseId = FilterWarehouse?.Id;
            Filter.MultiDeliveryStatus = MultiDeliveryStatus;
            Filter.HasLabel = HasLabel;
            Filter.HasNotLabel = HasNotLabel;
            Filter.HasPartialLabel = HasPartialLabel;
            Filter.MyCountry = MyCountry;
            Filter.International = International;
            Filter.SourceOrderNumber = OrderNumber;
            Filter.ShipOrderNumber = ShipOrderNumber;
            Filter.CustomerPoNumber = CustomerPO;
            Filter.ShipTo = ShipTo;
            Filter.SinglePackage = SinglePackage;
            Filter.MultiplyPackage = MultiplyPackage;
            // A null classification is sent as the enum's default value.
            Filter.ClassificationType = AddressClassification ?? default;
            Filter.CustomerId = FilterCustomer?.Id;
            Filter.CustomerTypeId = FilterCustomerType?.Id;
            Filter.TrackingNumber = TrackingNumber;
            Filter.SalesRepId = SelectedSalesRep?.Id;
            Filter.DeliveryStatuses = SelectedDeliveryStatuses;
            Filter.PaymentAccount = PaymentAccount;
            Filter.ShowOnlyHold = ShowOnlyHold;
            // Category ids are built the same way as channels: entries without an Id are dropped,
            // and null stays null.
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // There are three cases. A chosen carrier sends just its id, or 0 when it has none.
            // Otherwise, with ShowOnlySmallParcel, every loaded carrier with an id that is neither
            // LTLShipping nor Sendle is sent: loaded FedEx 1, LTL 2 and UPS 3 give [1, 3].
            // Otherwise null is sent. Only carriers already in Carriers are considered.
            Filter.Carriers = SelectedFilterCarrier != null ?
                [SelectedFilterCarrier.Id ?? 0] :
                ShowOnlySmallParcel ?
                    Carriers.Where(x => x.Id.HasValue && EnumEx.NotIn<CarrierType>(x.Type, CarrierType.LTLShipping, CarrierType.Sendle)).Select(x => x.Id!.Value).ToList() :
                    null;
            // Reads the backing field; the value is the same as WithNoCarrier.
            Filter.WithNoCarrier = _withNoCarrier;
        }

        /// <summary>
        /// An incoming filter under InputFilterParams presets delivery statuses, order dates, ship
        /// order number, channels and bucket. Without one, the list opens on the ReadyToShip
        /// bucket.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<EcommerceShippingScheduleFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<EcommerceShippingScheduleFilter>("InputFilterParams");

                if (_initFilter != null)
                {
                    // Only a non-empty status list replaces the current selection.
                    if (_initFilter.DeliveryStatuses.Count > 0)
                    {
                        SelectedDeliveryStatuses = [.. _initFilter.DeliveryStatuses];
                    }

                    // Either end alone is enough to build the range. The missing end stays null.
                    if (_initFilter.OrderDateFrom != null || _initFilter.OrderDateTo != null)
                    {
                        OrderDate = new DateRange(_initFilter.OrderDateFrom, _initFilter.OrderDateTo);
                    }

                    // An empty number leaves the current value untouched.
                    if (!string.IsNullOrEmpty(_initFilter.ShipOrderNumber))
                    {
                        ShipOrderNumber = _initFilter.ShipOrderNumber;
                    }

                    // The channel entries made here carry only an Id, with no name.
                    // ApplySearchParams needs only the Id.
                    if (_initFilter.ChanelIds is { Count: > 0 })
                    {
                        var list = new ObservableCollection<NameDto>();
                        foreach (var id in _initFilter.ChanelIds)
                        {
                            list.Add(new NameDto { Id = id });
                        }
                        SelectedChannels = list;
                    }

                    // The bucket is always taken from the incoming filter when one is present,
                    // even if its value is the enum default.
                    SelectedBucket = _initFilter.Bucket;
                }
            }
            else
            {
                // Written to the field without a notification, since this runs before the view
                // shows the value.
                _selectedBucket = ECommerceShippingScheduleBucket.ReadyToShip;
            }
        }

        #endregion Private Methods

        #region Initialization

        /// <summary>
        /// Initializes the child panels first. It then loads channels, company settings, role
        /// defaults, carriers, categories, the warehouse, the country and the shipping types. Only
        /// after all filter defaults are in place does it call the base initializer, and it hooks
        /// the items panel's Saved event last.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await TrackingInfoPanel.Initialize();
            await CalculatePackagesPanel.Initialize();
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();
            await TransferOrderQuickViewPanel.Initialize();
            await ShipOrderQuickViewDetailedPanel.Initialize();
            await SaleOrderListViewItemsPanelViewModel.Initialize();

            // Skip 0 with Take int.MaxValue loads every channel in one page.
            var channels = await _eCommerceChannelService.Search(new SearchFilterModel { Skip = 0, Take = int.MaxValue });

            // Reuses the result when it is already an array, so the sequence is enumerated only
            // once.
            var eCommerceChannelListItemDtos = channels as ECommerceChannelListItemDto[] ?? channels.ToArray();
            Channels = [.. eCommerceChannelListItemDtos.ToList()];

            CompanySettingsDto settings = await _companySettingsProvider.Get();

            // Users without the CanUseEcommerce role see only orders with no channel by default.
            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.CanUseEcommerce))
            {
                WithNoChannels = true;
            }

            PrintWithoutPackingSlipByDefault = settings.PickAndGenerateLabelDoNotPrintPackingSlip;
            SupportNegativeInventory = settings.SupportNegativeInventory;
            // The setting tells when to show sales-type stores, so the flag sent to warehouse
            // search is its inverse.
            ExcludeSalesTypeInAllocationStores = !settings.ShowSalesTypeStoreInAllocationStoreDropdown;
            ShowOnlyChannelOrders = settings.ECommerceShippingScheduleShowOnlyChannelOrders;
            ShowOnlySmallParcel = settings.ShowOnlySmallParcelOnShippingScheduleForEcommerce;
            ShowAttentionBucket = settings.ShippingScheduleShowAttentionBucket;
            // These settings are auto-properties, so each change notification is raised by hand
            // after the assignment.
            RaisePropertyChanged(() => ShowAttentionBucket);
            UseCategories = settings.CustomerUseCategories;
            RaisePropertyChanged(() => UseCategories);
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);
            
            // F3 runs the same command as the send-to-pick button, with the same CanExecute check.
            _hotKeysService.Register(this, ShowSendToPickCommand, Key.F3);
            
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.SalesRep))
            {
                // Sets both the selected and the default rep, so ClearFilter brings a sales rep
                // user back to their own rep. The field is written and then the notification is
                // raised.
                _selectedSalesRep = _defaultSalesRep = _securityManager.CurrentSalesRep;
                RaisePropertyChanged(() => SelectedSalesRep);
            }

            // The default customer type is fetched once here and set through the field with a
            // manual notification.
            _filterCustomerType = await _customerTypeService.GetDefaultFilterCustomerType();
            RaisePropertyChanged(() => FilterCustomerType);

            // Loads the first page of carriers with an empty filter. The small-parcel branch of
            // ApplySearchParams reads Carriers, so the list must exist before the first search.
            await SearchCarriersByName(new SearchFilterModel());

            if (ShowOnlyChannelOrders)
            {
                // With ShowOnlyChannelOrders on, every loaded channel starts out selected.
                _selectedChannels = [.. eCommerceChannelListItemDtos];
                RaisePropertyChanged(() => SelectedChannels);
            }

            if (UseCategories)
            {
                // Categories are loaded only when the company uses them; the false argument goes
                // to GetAll as is.
                var categories = await _categoryService.GetAll(false);
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }

            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.UserWarehouse))
            {
                // The default warehouse is also kept in DefaultWarehouse, so ClearFilter can
                // return to it.
                DefaultWarehouse = await _warehouseService.GetDefaultByUserOrEmpty();
                FilterWarehouse = DefaultWarehouse;
            }

            OMS.Models.Shared.Dictionaries.Country.CountryDto myCountry = await _countryService.GetMyCountry();
            // A missing country leaves the title null.
            MyCountryTitle = myCountry?.TwoLettersCountryCode;
            RaisePropertyChanged(() => MyCountryTitle);

            var shippingTypes = await _shippingTypeService.GetAll();
            ShippingTypes = new ObservableCollection<ShippingTypeDto>(shippingTypes);

            // Offers every delivery status value as a filter option.
            var deliveryStatuses = Enum.GetValues<ShipOrderItemPackageDeliveryStatus>().ToList();
            DeliveryStatuses = new ObservableCollection<ShipOrderItemPackageDeliveryStatus>(deliveryStatuses);

            // Runs after all defaults above are set, so the base initializer starts from them.
            await base.InitializeInternal();
			
            if (SaleOrderListViewItemsPanelViewModel != null)
            {
                // Subscribes only after the panel has been initialized. DestroyInternal removes
                // this handler.
                SaleOrderListViewItemsPanelViewModel.Saved.Add(SaleOrderListViewItemsPanelViewModel_Saved);
                // Tells the items panel that it works on ecommerce ship orders.
                SaleOrderListViewItemsPanelViewModel.OrderListViewItemsPageType = OrderListViewItemsPageType.ShipOrderEcommerce;
            }

			return true;
        }

        /// <summary>
        /// Resets the backing fields without triggering setters, raises one change notification for
        /// all properties, then reloads. Channel and warehouse resets follow the same rules as
        /// initialization: all channels when ShowOnlyChannelOrders is on, and DefaultWarehouse,
        /// which is null for users without the warehouse role.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // Copies the channel list rather than sharing it, so later edits to the selection do
            // not touch Channels.
            _selectedChannels = ShowOnlyChannelOrders ? [.. Channels] : [];

            _selectedShippingTypes = [];
            _selectedDeliveryStatuses = [];
            _newChannelStatus = false;
            _acknowledgedChannelStatus = false;
            _canceledChannelStatus = false;
            _readyToShipInventoryStatus = false;
            _notReadyToShipInventoryStatus = false;
            _notReservedInventoryStatus = false;
            _selectedFilterCarrier = null;
            _weightFrom = null;
            _weightTo = null;
            _singleItemOrdersType = false;
            _multipleQtyOrdersType = false;
            _multipleItemsOrdersType = false;
            _orderDate = null;
            _latestDelivery = null;
            _selectedInventoryItem = null;
            _filterPackageType = null;
            // Returns to the user's default warehouse, not to an empty warehouse filter.
            _filterWarehouse = DefaultWarehouse;
            _hasLabel = false;
            _myCountry = false;
            _international = false;
            _hasNotLabel = false;
            _customerPO = null;
            _shipTo = null;
            _orderNumber = null;
            _shipOrderNumber = null;
            _orderTotalWeight = null;
            _addressClassification = null;
            _trackingNumber = null;
            _packageTypeToAssign = null;
            // Setting the field directly skips LoadPackageTypes, so PackageTypes keeps its
            // previous entries.
            _selectedAssignCarrier = null;
            _selectedAssignService = null;
            _selectedAssignPackageType = null;
            _filterCustomer = null;
            _filterCustomerType = null;
            _paymentAccount = null;
            _singlePackage = false;
            _multiplyPackage = false;
            _withNoCarrier = false;
            _showOnlyHold = false;
            // Recomputed from the role, the same way as in InitializeInternal.
            _withNoChannels = !_securityManager.CurrentUser.Roles.Contains(UserRoles.CanUseEcommerce);

            // Returns a sales rep user to their own rep; for other users this is null.
            _selectedSalesRep = _defaultSalesRep;
            _selectedCategories = [];

            // Only the flag is reset. The rows are reloaded by RefreshData below anyway.
            _selectAll = false;

            // Emptied so that no earlier selection is restored after the reload.
            LastSelectedSaleOrderIds = [];

            // One notification for all properties replaces the per-setter notifications skipped
            // above.
            RaisePropertiesChanged();

            await RefreshData();
        }

        /// <summary>
        /// Reselects rows after a load when a previous action left sale order ids behind. Saved ids
        /// [10, 12] against loaded rows for sale orders 10, 11 and 12 select the rows of 10 and 12.
        /// CheckSelectAll then leaves SelectAll false, and the id list is emptied so the next load
        /// starts fresh. The concat flag is not read.
        /// </summary>
        protected override Task ActionAfterLoad(bool concat)
        {
            if (LastSelectedSaleOrderIds != null && LastSelectedSaleOrderIds.Any())
            {
                // Every row of a listed sale order is selected, so a sale order split over several
                // ship orders comes back fully selected.
                Items.Where(item => LastSelectedSaleOrderIds.Any(selectedSaleOrderId => selectedSaleOrderId == item.SaleOrder?.Id))
                    .ForEach(item => item.SetSelectionInternal(true));

                CheckSelectAll();

                LastSelectedSaleOrderIds = [];
            }

            return Task.CompletedTask;
        }
        #endregion Initialization

        #region Assign Filters

        /// <summary>
        /// Follows the paging contract shared by the search methods here: Skip 0 replaces the list,
        /// and a later page appends to it. The return value says whether the page had any entries,
        /// which tells the caller whether more may follow.
        /// </summary>
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            // Assembly items are included in the item search.
            var salesOrdersShortDtos = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take) { IncludeAssemblyItems = true });

            if (filter.Skip == 0)
                InventoryItems = new ObservableRangeCollection<SellingItemModel>(salesOrdersShortDtos);
            else
                InventoryItems.AddRange(salesOrdersShortDtos);

            return salesOrdersShortDtos.Any();
        }

        /// <summary>
        /// Uses the same paging rule: the first page replaces PackagingTypes, and later pages
        /// append.
        /// </summary>
        private async Task<bool> SearchPackages(SearchFilterModel filter)
        {
            var packagingTypes = await _itemService.SearchPackageItems(filter.GetNameFilter());

            if (filter.Skip == 0)
                PackagingTypes = new ObservableRangeCollection<PackageItemDto>(packagingTypes);
            else
                PackagingTypes.AddRange(packagingTypes);

            return packagingTypes.Any();
        }

        /// <summary>
        /// With ShowOnlySmallParcel on, only FedEx, UPS, USPSClassic and DhlGlobalMail carriers are
        /// requested. Otherwise the type list is null.
        /// </summary>
        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            var filterTypes = ShowOnlySmallParcel ?
                new List<CarrierType>
                {
                    CarrierType.FedEx,
                    CarrierType.UPS,
                    CarrierType.USPSClassic,
                    CarrierType.DhlGlobalMail,
                } :
                null;

            // Materialized once, since the result is both stored and checked with Any.
            var carriers = (await _carrierService.Search(filter.GetNameFilter(), filterTypes)).ToList();

            if (filter.Skip == 0)
                Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
            else
                Carriers.AddRange(carriers);

            return carriers.Any();
        }

        /// <summary>
        /// Service types depend on the carrier to assign. Without one, the method returns false and
        /// leaves Services unchanged.
        /// </summary>
        private async Task<bool> SearchServicesByName(SearchFilterModel filter)
        {
            if (SelectedAssignCarrier?.Id != null)
            {
                var services = await _serviceTypeService.Search(filter.GetNameFilter(), SelectedAssignCarrier.Id.Value);

                if (filter.Skip == 0)
                    Services = new ObservableRangeCollection<ECommerceServiceTypeDto>(services);
                else
                    Services.AddRange(services);

                return services.Any();
            }
            return false;
        }

        /// <summary>
        /// The exclude flag comes from the company setting read in InitializeInternal; the two
        /// literal flags are passed as they are.
        /// </summary>
        private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
        {
            var warehouseShortDtos = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, true);

            if (filter.Skip == 0)
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouseShortDtos);
            else
                Warehouses.AddRange(warehouseShortDtos);

            return warehouseShortDtos.Any();
        }

        /// <summary>
        /// Passes ShowCustomerDisplayName so the names listed match how orders show customers.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter, true, null, null, ShowCustomerDisplayName);

            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            else
                Customers.AddRange(customers);

            return customers.Any();
        }

        #endregion Assign Filters

        #region Assign Total Weight

        /// <summary>
        /// The comparison with true turns the null from Items?. into false, so the command is
        /// disabled before the first load.
        /// </summary>
        private bool CanAssignShipOrderTotalWeight() => Items?.Any(x => x.ShipOrder is { Id: not null } && x.Selected) == true && OrderTotalWeight != null;

        /// <summary>
        /// Назначение общего веса заказа перевозки.
        /// </summary>
        private async Task AssignShipOrderTotalWeight()
        {
            // The dialog window is disposed when the method ends, whichever way the dialog closes.
            using var window = DependencyLocatorBase.Resolve<ShipOrderTotalWeightDialogWindow>();

            // Only selected rows that have a ship order id are sent; rows with only a sale order
            // are skipped.
            var selectedOrderIds = Items.Where(x => x.ShipOrder is { Id: not null } && x.Selected).Select(x => x.ShipOrder.Id!.Value).ToList();

            OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.AssignTotalWeightEcommerceDetailedPanelViewModel vm = DependencyLocatorBase.Resolve<OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.AssignTotalWeightEcommerceDetailedPanelViewModel>();
            // The fallback 0 applies only if OrderTotalWeight is null, which
            // CanAssignShipOrderTotalWeight normally rules out.
            vm.FillData(selectedOrderIds, OrderTotalWeight ?? 0);
            window.ViewModel = vm;

            // The list is reloaded only when the dialog reports success.
            if (await window.Show())
            {
                await RefreshData();
            }
        }

        /// <summary>
        /// The same selection rule as for assigning, without the weight check.
        /// </summary>
        private bool CanUnassignShipOrderTotalWeight()
        {
            return Items?.Any(x => x.ShipOrder is { Id: not null } && x.Selected) == true;
        }

        private async Task UnassignShipOrderTotalWeight()
        {
            // The question is asked first. The selection is read afterwards, so it reflects the
            // rows selected when the answer was given.
            var confirmed = await _messageDialog.ShowAsync(Labels.QuestionUnAssignTotalWeight, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            // The query stays lazy and is enumerated when the service reads it.
            var selectedList = Items.Where(x => x.ShipOrder is { Id: not null } && x.Selected).Select(x => x.ShipOrder.Id!.Value);

            if (confirmed)
            {
                var unAssignResult = await _eCommerceShippingScheduleService.UnassignShipOrderTotalWeight(selectedList);

                // A false result leaves the list as it is, without a reload.
                if (unAssignResult)
                {
                    await RefreshData();
                }
            }
        }

        #endregion Assign Total Weight

        #region Assign Carrier

        /// <summary>
        /// Opens the assign-carrier dialog for the selected rows' ship orders and reloads only when
        /// the dialog returns true.
        /// </summary>
        private async Task AssignCarrier()
        {
            var window = DependencyLocatorBase.Resolve<EcommerceAssignCarrierDialogWindow>();

            var vm = DependencyLocatorBase.Resolve<EcommerceAssignCarrierDetailedPanelViewModel>();

            // Rows without a ship order id are left out of the ids handed to the dialog.
            var shipOrderIds = Items.Where(x => x.Selected && x.Model.ShipOrder?.Id != null).Select(x => x.Model.ShipOrder.Id!.Value).ToList();

            // Hands the dialog a copy of the channel list along with the ship order ids.
            vm.FillData(Channels.ToList(), shipOrderIds);

            window.ViewModel = vm;

            if (await window.Show())
            {
                await RefreshData();
            }
        }

        #endregion

        #region Unassign Carrier

        /// <summary>
        /// Assigning needs at least one selected row with a sale order: the assign dialog works
        /// on the sale orders of the selection.
        /// </summary>
        private bool CanAssign()
        {
            return Items?.Any(x => x.Selected && x.Model.SaleOrder?.Id != null) == true;
        }

        /// <summary>
        /// Определяет, можно ли удалить ассоциацию перевозчика с доставкой.
        /// </summary>
        private bool CanUnassignCarrier()
        {
            // Uses the same predicate UnassignCarrier uses to pick rows: a selected row with a
            // ship order id, a carrier and no label. A row that already has a label cannot lose
            // its carrier here.
            return Items?.Any(x => x.Selected && x.Model.ShipOrder is { Id: not null } && x.Model.Carrier != null && !x.HasLabel) == true;
        }

        /// <summary>
        /// Sets OrderType in the shared ViewParams before opening the search dialog, so the dialog
        /// searches ship orders.
        /// </summary>
        private void OpenSearchOrder()
        {
            ViewParams["OrderType"] = BusinessObjectType.ShipOrder;
            _navigationExplorer.ShowSearchOrderDialog();
        }

        /// <summary>
        /// Needs CreateLabel access, then a Yes answer. Rows are filtered exactly as in
        /// CanUnassignCarrier. The sale order ids of all selected rows are remembered so the
        /// selection survives the reload.
        /// </summary>
        private async Task UnassignCarrier()
        {
            // Stops quietly when the access check fails; no confirmation is asked.
            if (!await _dialogHelper.CheckAccess(ManageInventoryTypes.CreateLabel)) return;
            
            var confirmed = await _messageDialog.ShowAsync(Labels.QuestionUnAssignCarrier, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            List<EcommerceShippingScheduleItemViewModel> selectedItems = Items.Where(x => x.Selected && x.Model.ShipOrder is { Id: not null } && x.Model.Carrier != null && !x.HasLabel).ToList();

            if (confirmed)
            {
                // Taken from every selected row, including rows the unassign skips, so the whole
                // selection is restored after the reload.
                LastSelectedSaleOrderIds = Items.Where(x => x.Selected).Select(x => x.Model.SaleOrder.Id!.Value).ToList();

                var unassignResult = await _eCommerceShippingScheduleService.UnassignCarrierAndService(selectedItems.Select(x => x.Model.ShipOrder.Id!.Value).ToList());

                // A reload follows only a successful call, and only while the list holds rows.
                if (unassignResult && Items?.Count > 0)
                {
                    await RefreshData();
                }
            }
        }

        /// <summary>
        /// A null ship order id does nothing. Otherwise the tracking panel opens with a one-element
        /// list.
        /// </summary>
        private void ShowTrackingInfo(long? shipOrderId)
        {
            if (shipOrderId == null)
                return;

            TrackingInfoPanel.Show(new List<long> { shipOrderId.Value });
        }

        #endregion UnassignCarrier

        #region Assign Package

        /// <summary>
        /// With splitByRules true, any selected row with a ship order id is enough. With false, a
        /// package to assign with an Id is also needed. For example, a selected row and no package
        /// enables only the split-by-rules variant.
        /// </summary>
        private bool CanAssignPackage(bool splitByRules) => Items?.Any(
            x => x.Selected && x.Model.ShipOrder?.Id != null) == true
                                                            &&
                                                            (splitByRules
                                                                ? true
                                                                : PackageTypeToAssign?.Id != null);

        /// <summary>
        /// The DelegateCommand calls this synchronously, so it runs as async void. The selection is
        /// remembered for restoring after the reload, the ship orders are assigned, and a success
        /// or error message follows.
        /// </summary>
        private async void AssignPackage(bool splitByRules)
        {
            // Only rows with a ship order id are sent to the service.
            List<EcommerceShippingScheduleItemViewModel> selectedItems = Items.Where(x => x.Selected && x.Model.ShipOrder?.Id != null).ToList();

            // Remembers every selected sale order, so ActionAfterLoad can restore the selection
            // after RefreshData.
            LastSelectedSaleOrderIds = Items.Where(x => x.Selected).Select(x => x.Model.SaleOrder.Id!.Value).ToList();

            // These sale order ids are used only to build the success message.
            var saleOrderIds = selectedItems.Where(x => x.SaleOrder?.Id != null).Select(x => x.SaleOrder.Id!.Value).ToList();
            
            // With splitByRules set, the package may be null. CanAssignPackage requires a
            // package only when splitByRules is false.
            var assigned = await _eCommerceShippingScheduleService.AssignPackage(selectedItems.Select(x => x.Model.ShipOrder.Id!.Value).ToList(), PackageTypeToAssign, splitByRules);
            // On success the message comes before the reload. On failure only the error is shown
            // and the list is not reloaded.
            if (assigned)
            {
                _ = await _messageDialog.ShowAsync(Labels.SaleOrdersSuccesfullyReassignedWithPackageMessage(saleOrderIds), MessageType.Info, MessageBoxButton.OK);

                await RefreshData();
            }
            else
            {
                _ = await _messageDialog.ShowAsync(Labels.AnErrorOccuredWhileReassigningSaleOrdersWithPackage, MessageType.Error, MessageBoxButton.OK);
            }
        }

        #endregion Assign Package

        #region Reprints Print/Cancel

        /// <summary>
        /// Looks at the selected rows or, when none are selected, at all rows. It is enabled if any
        /// of them can create a label. When Items is null, the count check is false and the method
        /// returns false.
        /// </summary>
        private bool CanShowSendToPick(BaseChildControl window)
        {
            List<EcommerceShippingScheduleItemViewModel> items = Items?.Where(x => x.Selected).ToList();

            if (items?.Count == 0)
            {
                items = Items?.ToList();
            }

            return items?.Any(x => x.Model.CanCreateLabel) == true;
        }

        /// <summary>
        /// Определяет, можно ли отменить ярлык для выбранных элементов
        /// </summary>
        private bool CanBulkCancelLabel()
        {
            // A label can be cancelled only on a selected row that has one.
            return Items?.Any(x => x.Selected && x.HasLabel) == true;
        }

        /// <summary>
        /// Uses the same rule as cancel: at least one selected row with a label. The window
        /// argument is not read.
        /// </summary>
        private bool CanPrintLabel(BaseChildControl window)
        {
            return Items?.Any(x => x.Selected && x.HasLabel) == true;
        }

        /// <summary>
        /// Distinct guards against the same ship order appearing in several rows.
        /// </summary>
        private void ShowCalculatePackagesPanel()
        {
            List<long> ids = Items
                .Where(x => x.Selected && x.ShipOrder?.Id != null)
                .Select(x => x.ShipOrder.Id!.Value)
                .Distinct()
                .ToList();

            CalculatePackagesPanel.Show(ids);
        }

        /// <summary>
        /// Cancels the labels of the selected labelled rows. A clean success, or a result made only
        /// of LTL shipments, reloads silently. Any other outcome goes to the message method.
        /// </summary>
        private async Task BulkCancelLabels()
        {
            // The query is lazy and is enumerated by the label manager.
            var selectedList = Items.Where(x => x.Selected && x.HasLabel && x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id!.Value);

            CancelShipmentResult result = await _createLtlLabelManager.CancelShipmentsAsync(selectedList);
                
            // Counts as success only when at least one shipment was cancelled and none failed.
            var isSuccessful = result.SuccessfulShipIds.Count > 0 && result.FailedCancelShipIds.Count == 0;
            // Counts as LTL-only when nothing is listed as cancelled, something failed, and both
            // the success and the error groupings hold exactly one carrier, LTLShipping. That case
            // also just reloads.
            var isOnlyLtl = result.SuccessfulShipIds.Count == 0 && result.FailedCancelShipIds.Count > 0 
                                                                && result.Successes.CarriersGroupedTrackingNumbers.ContainsKey(CarrierType.LTLShipping)
                                                                && result.Errors.CarriersGroupedTrackingNumbers.ContainsKey(CarrierType.LTLShipping)
                                                                && result.Successes.CarriersGroupedTrackingNumbers.Count == 1 
                                                                && result.Errors.CarriersGroupedTrackingNumbers.Count == 1;
                
            if (isSuccessful || isOnlyLtl)
            {
                await RefreshData();
                return;
            }
            
            // The message task is started without awaiting it. The method returns once the task
            // reaches its first await, and the task finishes on its own.
            _ = CheckAndShowCancelShipmentResultMessagesAsync(result);
        }

        /// <summary>
        /// Tells the outcome of a label cancel that was not a plain success: the tracking numbers
        /// cancelled and those that failed, by carrier, with the server's messages. The list is
        /// reloaded when any cancel went through.
        /// </summary>
        private async Task CheckAndShowCancelShipmentResultMessagesAsync(CancelShipmentResult result)
        {
            // Builds one line per carrier group, successes first and then failures, followed by
            // the per-number error messages. For example, FedEx cancelling A and B while UPS fails
            // on C gives "FedEx: cancelled A, B" and "UPS: not cancelled C".
            var lines = new List<string>();

            foreach (KeyValuePair<CarrierType, List<string>> group in result.Successes.CarriersGroupedTrackingNumbers)
            {
                lines.Add($"{group.Key}: cancelled {string.Join(", ", group.Value)}");
            }

            foreach (KeyValuePair<CarrierType, List<string>> group in result.Errors.CarriersGroupedTrackingNumbers)
            {
                lines.Add($"{group.Key}: not cancelled {string.Join(", ", group.Value)}");
            }

            // A null error list is treated as empty.
            foreach (CancelShipmentResultCarrierTrackingNumbers error in result.ErrorTrackingNumbers ?? [])
            {
                // Errors without a message add no line.
                if (!string.IsNullOrEmpty(error.Message))
                {
                    lines.Add($"{error.CarrierType}: {error.Message}");
                }
            }

            if (lines.Count > 0)
            {
                // Shown as a warning when any shipment failed, otherwise as information.
                await _messageDialog.ShowAsync(string.Join("\n", lines), result.FailedCancelShipIds.Count > 0 ? MessageType.Warning : MessageType.Info);
            }

            // Reloads when at least one cancel went through, even if others failed.
            if (result.SuccessfulShipIds.Count > 0)
            {
                await RefreshData();
            }
        }

        /// <summary>
        /// Prints labels for the selected rows that have labels. The packing slip is included
        /// unless doNotPrintPackingSlip is set.
        /// </summary>
        private async Task PrintLabel(BaseChildControl window, bool doNotPrintPackingSlip = false)
        {
            ShipOrderBulkPrintSettings printSettings = new();

            if (doNotPrintPackingSlip)
            {
                // Zero copies is how the packing slip is left out of a bulk print.
                printSettings.PackingSlip.Copies = 0;
            }

            // Only selected rows with a label and a ship order id are printed.
            await _shipOrderPrintManager.PrintLabELative(Items.Where(x => x.Selected && x.HasLabel && x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id!.Value), printSettings);
        }

        #endregion Reprints Print/Cancel

        /// <summary>
        /// When nothing is selected, every row is selected and used, so the action covers the whole
        /// list. The DelegateCommand calls it synchronously, so it runs as async void.
        /// </summary>
        private async void ShowSendToPick(BaseChildControl window)
        {
            List<EcommerceShippingScheduleItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();
            if (selectedItems.Count == 0)
            {
                Items.ForEach(x => x.SetSelectionInternal(true));
                selectedItems = Items.ToList();
            }

            // Only rows that can create a label are sent to the send-to-pick window.
            var shipOrderIds = selectedItems.Where(x => x.Model.CanCreateLabel).Select(x => x.ShipOrder.Id!.Value).ToList();

            // Passes the hosting window, the base Wait member and the ship order ids as an array.
            await _createLtlLabelManager.ShowSendToPick(window, Wait, shipOrderIds.ToArray());
        }

        #region Search

        /// <summary>
        /// Search Sales Rep by name
        /// </summary>
        private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
        {
            // The false flag goes to the sales rep search as is; paging follows the rule in
            // SearchItemsByName.
            IList<SalesRepresentativeDto> salesReps = (await _salesRepService.Search(filter.GetNameFilter(), false));

            // Reuses the result when it is already an array, so it is enumerated once.
            SalesRepresentativeDto[] salesRepresentativeDtos = salesReps as SalesRepresentativeDto[] ?? salesReps.ToArray();
            if (filter.Skip == 0)
                SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesRepresentativeDtos);
            else
                SalesReps.AddRange(salesRepresentativeDtos);

            return salesRepresentativeDtos.Any();
        }

        #endregion Search

        #region Excel

        /// <summary>
        /// Export to Excel
        /// </summary>
        private async void ExportToExcel()
        {
            // Exports the list in its current bucket. The three export methods differ only in the
            // flags they pass to WriteExcelReport.
            SaveFileDialog saveDialog = new()
            {
                FileName = Labels.SaveFileExcelText,
                DefaultExt = "xlsx",
                Filter = Labels.SaveReportExcel
            };

            // ShowDialog returns a nullable bool, so cancel and close both skip the export.
            if (saveDialog.ShowDialog() == true)
            {
                // The stream is disposed before the success message is shown, so the file is
                // closed by then.
                await using (Stream attentionStream = saveDialog.OpenFile())
                {
                    await WriteExcelReport(attentionStream);
                }

                await _dialogHelper.Show(Labels.SuccesMessageExportToFileTitle, MessageType.Info, MessageBoxButton.OK);
            }
        }

        /// <summary>
		/// Экспорт в Excel только проблемных элементов расписания
		/// </summary>
		private async Task ExportExcelAttentionItems()
        {
            // Same save flow as ExportToExcel, but only the Attention bucket is written.
            SaveFileDialog saveDialog = new()
            {
                FileName = Labels.SaveFileExcelText,
                DefaultExt = "xlsx",
                Filter = Labels.SaveReportExcel
            };

            if (saveDialog.ShowDialog() == true)
            {
                await using (Stream attentionStream = saveDialog.OpenFile())
                {
                    // attentionOnly switches Filter.Bucket for the report and restores it
                    // afterwards.
                    await WriteExcelReport(attentionStream, attentionOnly: true);
                }

                await _dialogHelper.Show(Labels.SuccesMessageExportToFileTitle, MessageType.Info, MessageBoxButton.OK);
            }
        }

        private async Task ExportExcelWithTrackingDetails()
        {
            // Same save flow, but the report comes from the by-delivery-status export with
            // tracking details.
            SaveFileDialog saveDialog = new()
            {
                FileName = Labels.SaveFileExcelText,
                DefaultExt = "xlsx",
                Filter = Labels.SaveReportExcel
            };

            if (saveDialog.ShowDialog() == true)
            {
                await using (Stream attentionStream = saveDialog.OpenFile())
                {
                    await WriteExcelReport(attentionStream, withTrackingDetails: true);
                }

                await _dialogHelper.Show(Labels.SuccesMessageExportToFileTitle, MessageType.Info, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Writes the schedule's Excel report of what the filter finds into the stream: by delivery
        /// status with the packages' tracking details, or of the attention bucket alone.
        /// </summary>
        private async Task WriteExcelReport(Stream stream, bool attentionOnly = false, bool withTrackingDetails = false)
        {
            // The current bucket is saved because Filter is shared with the list. It is put back
            // in finally, so even a failed export leaves the list in its bucket.
            var bucket = Filter.Bucket;
            if (attentionOnly)
            {
                // For an attention-only export, the bucket is switched just for the report
                // request.
                Filter.Bucket = ECommerceShippingScheduleBucket.Attention;
            }

            try
            {
                // All three exports use the column set from AttentionColumsHelper, not the columns
                // visible on screen.
                var filter = new OMS.Models.Shared.Item.Filters.ReportFilter<EcommerceShippingScheduleFilter> { ObjectFilter = Filter, VisibleColumns = AttentionColumsHelper.GetEcommerceShippingScheduleAttentionExportParams() };
                // withTrackingDetails chooses the by-delivery-status report; otherwise the plain
                // list report is made. The returned stream is disposed at the end of the block.
                await using var report = withTrackingDetails
                    ? await _eCommerceShippingScheduleService.CreateShippingScheduleListByDeliveryStatusExcelReport(filter)
                    : await _eCommerceShippingScheduleService.CreateShippingScheduleListExcelReport(filter);
                // The whole report stream is copied into the file before the finally block
                // restores the bucket.
                await report.CopyToAsync(stream);
            }
            finally
            {
                Filter.Bucket = bucket;
            }
        }

        #endregion Excel

        #region Show Actions

        #region Merge

        /// <summary>
        /// Only selected rows with both ids that are neither shipped nor ApprovedCanceled qualify.
        /// They must share one sale order and one store, and then the items panel opens with their
        /// ids. Rows on sale order 5 in store A pass. Adding a row of sale order 6 stops the merge
        /// with the multi sale order warning.
        /// </summary>
        private async Task Merge()
        {
            List<EcommerceShippingScheduleItemViewModel> SelectedItems = Items.Where(x => x.Selected
                                                                                     && x.ShipOrder?.Id != null
                                                                                     && x.SaleOrder?.Id != null
                                                                                     && !x.Status.IsShipped()
                                                                                     && x.Status != ShipOrderStatus.ApprovedCanceled).ToList();
            // A warning is shown when no selected row qualifies.
            if (SelectedItems.Count == 0)
            {
                _messageDialog.Show(Labels.ShippingScheduleSelectOrderItemText, MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            EcommerceShippingScheduleItemViewModel firstOrder = SelectedItems.FirstOrDefault();
            // Compares every row with the first, so a single different sale order stops the merge.
            if (SelectedItems.Any(x => x.SaleOrder.Id != firstOrder.SaleOrder?.Id))
            {
                _messageDialog.Show(Labels.ShippingScheduleMultiSaleOrderText, MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            // Rows of one sale order must also share a store.
            if (SelectedItems.Any(x => x.Store != firstOrder.Store))
            {
                _messageDialog.Show(Labels.ShippingScheduleMultiStoreText, MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            // Create and open view for Merging SaleOrders
            List<long> sos = SelectedItems.Where(x => x.SaleOrder?.Id != null).Select(x => x.SaleOrder.Id!.Value).ToList();
            // Ship order ids of the same rows go along with the sale order ids.
            List<long> ShipIds = SelectedItems.Where(x => x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id!.Value).ToList();

            // The panel's Saved event reloads this list through
            // SaleOrderListViewItemsPanelViewModel_Saved.
            SaleOrderListViewItemsPanelViewModel.Show(new OrderListViewItemsPanelModel
            {
                SaleOrderIds = sos,
                ShipOrderIds = ShipIds
            });
        }
        #endregion

        /// <summary>
		///  Показать панель просмотра товаров выбранных заказов.
		/// </summary>
		private void ViewItems()
        {
            // Only selected rows with a sale order id are used.
            var selectedItems = Items
                .Where(x => x.Selected && x.SaleOrder?.Id != null)
                .ToList();

            // Shows a warning instead of opening an empty panel.
            if (selectedItems.Count == 0)
            {
                _messageDialog.Show("At least one Sale Order must be selected.", MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            var SaleOrdersIds = selectedItems.Select(x => x.SaleOrder.Id!.Value).ToList();

            // Ship order ids are taken from the same rows as the sale order ids.
            var ShipIds = selectedItems.Select(x => x.ShipOrder.Id!.Value).ToList();

            SaleOrderListViewItemsPanelViewModel.Show(new OrderListViewItemsPanelModel
            {
                SaleOrderIds = SaleOrdersIds,
                ShipOrderIds = ShipIds
            });
        }

        /// <summary>
        /// Any selected row enables it. Merge and UnReserve share this check.
        /// </summary>
        private bool CanViewItems()
        {
            return Items?.Any(x => x.Selected) == true;
        }

        #region Un Reserve

        /// <summary>
        /// Unreserves the selected ship orders and reports the numbers that failed. The other views
        /// are told of the change, and the list is reloaded.
        /// </summary>
        private async Task UnReserve()
        {
            var ids = Items.Where(x => x.Selected && x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id!.Value).ToList();

            // A selection without ship order ids gets a warning and no server call.
            if (ids.Count == 0)
            {
                _messageDialog.Show(Labels.ShippingScheduleSelectOrderItemText, MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            // One result per order comes back, each saying whether that order was unreserved.
            IList<OrderUnReserveResult> unReserveResults = await _shipOrderService.UnReserveOrders(ids);

            // Collects the numbers of the orders that were not unreserved, for the warning text.
            var unreservedOrders = unReserveResults.Where(x => !x.UnReserved).Select(x => x.Number).ToList();

            if (unreservedOrders.Count > 0)
            {
                _messageDialog.Show("Failed orders:\n" + string.Join("\n", unreservedOrders), MessageType.Warning, MessageBoxButton.OK);
            }
            else
            {
                _messageDialog.Show("Unreserved successfully", MessageType.Info, MessageBoxButton.OK);
            }

            // NotifyChanges reads the selected rows, so it runs before RefreshData reloads the
            // list.
            NotifyChanges(ItemStatus.Updated);
            await RefreshData();
        }
        #endregion LockItems/UnReserve

        #endregion Show Actions

        #region Bulk Pick and Qc

        /// <summary>
        /// Any selected row enables send to pick; the checks for what can be picked come later.
        /// </summary>
        private bool CanSendToPick()
        {
            return Items?.Any(x => x.Selected) == true;
        }

        /// <summary>
        /// With auto picking and packing on, the selection goes straight to ship-and-print.
        /// Otherwise the server says which orders can be picked: pickable ones open the pick
        /// dialog, and if none can be picked, the blocking reasons are listed as an error.
        /// </summary>
        private async Task SendToPick()
        {
            List<EcommerceShippingScheduleItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();

            CompanySettingsDto settings = await _companySettingsProvider.Get();
            // The company setting is fetched again here, so a change made since startup applies.
            if (settings.PickAndGenerateLabelAutoPickingAndPacking)
            {
                foreach (EcommerceShippingScheduleItemViewModel item in selectedItems)
                {
                    item.SetSelectionInternal(true);
                }

                // Runs ship-and-print on the selection, then reloads the list.
                await BulkShipAndPrintInternal();
                await RefreshData();
            }
            else
            {
                // Uses each row model's own Id; rows without one are skipped.
                List<long> selectedShipOrderIds = Items.Where(x => x.Selected && x.Model.Id.HasValue).Select(x => x.Model.Id!.Value).ToList();
                IList<CanPickShipOrderModel> canPickShipOrderModel = await _shipOrderService.CanPick(selectedShipOrderIds);
                // Null when the server returns nothing, true when any order can be picked, and
                // false when none can. With null, no dialog or message is shown.
                bool? canPick = canPickShipOrderModel?.Count > 0 ? canPickShipOrderModel.Any(x => x.CanPick) : null;

                if (canPick == true)
                {
                    // Only the pickable orders go on; blocked ones are left out without a message.
                    List<long> shipOrderIds = canPickShipOrderModel.Where(x => x.CanPick).Select(x => x.ShipOrderId).ToList();
                    // The warehouse id passed on is that of the first warehouse returned, or null
                    // when the list is empty.
                    IList<NameDto> warehouseNames = await _warehouseService.GetByShipOrderIds(shipOrderIds);

                    await PickItems(shipOrderIds, warehouseNames.FirstOrDefault()?.Id);
                }

                else if (canPick == false)
                {
                    // A set, so each reason is listed once however many orders share it.
                    var reasons = new HashSet<ShipOrderCanPickBlockingReason>();
                    foreach (CanPickShipOrderModel item in canPickShipOrderModel)
                    {
                        if (item.BlockingReasons == null)
                        {
                            // An order that cannot be picked but gives no reasons is reported as
                            // not having the correct status.
                            reasons.Add(ShipOrderCanPickBlockingReason.OrdersDontHaveCorrectStatus);
                        }
                        else
                        {
                            foreach (ShipOrderCanPickBlockingReason reason in item.BlockingReasons)
                            {
                                reasons.Add(reason);
                            }
                        }
                    }

                    string formattedReasons = string.Empty;
                    foreach (ShipOrderCanPickBlockingReason reason in reasons)
                    {
                        // The allocation lock reason adds the distinct names of the users holding
                        // locks, comma separated, after its display name.
                        var text = reason == ShipOrderCanPickBlockingReason.AllocationLockUsers 
                            ? $"{reason.GetDisplayName()} : {string.Join(',', canPickShipOrderModel.Where(x => x.BlockingReasons != null && x.BlockingReasons.Contains(ShipOrderCanPickBlockingReason.AllocationLockUsers)).SelectMany(x => x.LockUserNames ?? []).Distinct())}"
                            : reason.GetDisplayName();
                        // Each reason becomes one line beginning with a dash.
                        formattedReasons += "-" + text + "\n";
                    }

                    _messageDialog.Show(formattedReasons, MessageType.Error, MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// Opens the pick preferences for the ship orders that can be picked; the pick orders
        /// created there are printed as chosen, and the list is reloaded. The warehouse is the one
        /// the orders ship from; the pick orders are made where the ship orders are, so it is not
        /// asked for again.
        /// </summary>
        private async Task PickItems(IList<long> shipOrderIds, long? warehouseId)
        {
            // The ship order ids are passed to the dialog through the InputParameter entry of the
            // shared ViewParams.
            _viewParams["InputParameter"] = shipOrderIds;

            // A closed dialog, or one that returns another result type, ends the method without
            // printing or reloading.
            if (_navigationExplorer.ShowSendToPickDialog()?.OutputResult is not SendToPickDialogResultModel result)
            {
                return;
            }

            // Prints what the dialog result asks for, for these ship orders, before reloading.
            await _shipOrderPrintManager.PrintByDialogResult(result, shipOrderIds);
            await RefreshData();
        }

        /// <summary>
        /// Tells the other open views that the ship orders of the selection changed.
        /// </summary>
        private void NotifyChanges(ItemStatus status)
        {
            // Only updates are broadcast; any other status sends nothing.
            if (status != ItemStatus.Updated)
            {
                return;
            }

            foreach (long shipOrderId in Items.Where(x => x.Selected && x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id!.Value))
            {
                // One ShipOrderSaved message goes out per selected ship order.
                Messenger.Send(EventMessageTypes.ShipOrderSaved, shipOrderId);
            }
        }

        /// <summary>
        /// Ships and prints the selected ship orders that still have unpicked items. The company
        /// setting decides whether a print dialog is shown. Shipping runs only when status change
        /// is on: pallets first, then the ship check, then shipping the allowed orders. Printing
        /// follows, and the list is reloaded unless a cancel returned early.
        /// </summary>
        public async Task BulkShipAndPrintInternal()
        {
            // Only selected rows with a ship order id that still have unpicked items are included.
            List<long> shipOrderIds = Items.Where(x => x.Selected && x.ShipOrder?.Id != null).Where(x => x.Model.HasNotPickedItems).Select(x => x.ShipOrder.Id!.Value).ToList();
            List<OrderPrintDialogTypes> printTypes = [];

            CompanySettingsDto settings = await _companySettingsProvider.Get();
            // When on, the status option is set or offered, which is what makes the method ship
            // orders and not only print.
            bool useAutoShipOrders = settings.PickAndGenerateLabelAutoChangeStatus;
            // The LabelPackingSlip print mode skips the dialog and always prints labels and
            // packing slips.
            bool printPackingSlipAfterLabel = settings.PickAndGenerateLabelHowPrint == OrderPrintType.LabelPackingSlip;

            // pack starts equal to the setting, so the no-dialog path prints packing slips and the
            // dialog path overwrites it.
            bool labels = false, status = false, pack = printPackingSlipAfterLabel, bulk = false;
            // For example, with LabelPackingSlip and auto status change on, labels, pack and
            // status are true and bulk is false, and no dialog appears.
            if (printPackingSlipAfterLabel)
            {
                labels = true;
                status = useAutoShipOrders;

                printTypes.Add(OrderPrintDialogTypes.Labels);
                printTypes.Add(OrderPrintDialogTypes.PackingSlip);
            }
            else
            {
                // In the dialog path, labels, packing slip and bulk print are always offered;
                // status is added when auto status change is on.
                printTypes.Add(OrderPrintDialogTypes.Labels);
                printTypes.Add(OrderPrintDialogTypes.PackingSlip);
                printTypes.Add(OrderPrintDialogTypes.BulkPrint);

                if (useAutoShipOrders)
                {
                    printTypes.Add(OrderPrintDialogTypes.Status);
                }

                var dialog = new DialogControl<IEnumerable<OrderPrintDialogTypes>>(typeof(OrderPrintDialog));

                IEnumerable<OrderPrintDialogTypes> window = await dialog.ShowDialog<object>(new OrderPrintDialogModel
                {
                    Mode = ControlMode.Default,
                    PrintTypes = printTypes
                });

                // A cancelled dialog gives null.
                if (window == null)
                {
                    // Cancelling the dialog ends the method: nothing is shipped or printed, and
                    // the list is not reloaded.
                    return;
                }

                List<OrderPrintDialogTypes> responsePrintTypes = window.ToList();
                // Each flag reflects whether the user kept that option in the dialog.
                labels = responsePrintTypes.Any(x => x == OrderPrintDialogTypes.Labels);
                bulk = responsePrintTypes.Any(x => x == OrderPrintDialogTypes.BulkPrint);
                pack = responsePrintTypes.Any(x => x == OrderPrintDialogTypes.PackingSlip);
                status = responsePrintTypes.Any(x => x == OrderPrintDialogTypes.Status);
            }

            if (status)
            {
                // The server says which orders need LTL pallets before shipping. The pallet dialog
                // is shown for each in turn.
                IList<ShipOrderLtlPalletsInfoModel> info = await _shipOrderService.NeedCreatePallets(shipOrderIds);
                if (info != null)
                {
                    foreach (ShipOrderLtlPalletsInfoModel ltl in info)
                    {
                        SaveShipOrderLtlPalletsModel ltlResult = await _createLtlLabelManager.ShowAndSaveLtlPalletsAsync(ltl);
                        if (ltlResult == null)
                        {
                            // Cancelling any pallet dialog stops the whole run before anything
                            // ships or prints.
                            return;
                        }
                    }
                }

                // The ship check runs once for all ids. Allowed and refused orders are handled
                // separately below.
                IList<CanShipShipOrderResult> canShips = await _shipOrderService.CanShip(shipOrderIds);
                if (canShips != null && canShips.Any(x => x.CanShip))
                {
                    // Only allowed orders ship. The label and packing slip flags are inverted into
                    // the skip and without-slip arguments.
                    await _eCommerceShippingScheduleService.ShipExecute(
                        shipOrderIds: canShips.Where(x => x.CanShip).Select(x => x.ShipOrderId).ToList(),
                        skipSavingLabel: !labels,
                        printWithoutPackingSlip: !pack);
                }

                if (canShips != null && canShips.Any(x => !x.CanShip))
                {
                    // The refused orders' save results are fetched so the reasons can be shown.
                    IList<long> failedShips = [.. canShips.Where(x => !x.CanShip).Select(x => x.ShipOrderId)];
                    IList<ShipOrderSaveResult> saveResults = await _eCommerceShippingScheduleService.GetSaveResults(failedShips);
                    if (saveResults?.Count > 0)
                    {
                        // Shows the reasons only when save results came back.
                        ProcessResults(canShips, saveResults);
                    }
                }
            }

            // Printing runs when labels, packing slips or bulk print are on, whether or not
            // anything shipped.
            if (labels || pack || bulk)
            {
                var printSettings = new ShipOrderBulkPrintSettings();

                if (!pack)
                {
                    // Zero copies leaves the packing slip out of the print.
                    printSettings.PackingSlip.Copies = 0;
                }

                // Passes the printTypes list built above together with the bulk flag and the print
                // settings.
                await _shipOrderPrintManager.PrintAll(shipOrderIds, printTypes, bulk, printSettings: printSettings);
            }

            // The list is reloaded at the end, after shipping and printing.
            await RefreshData();
        }

        /// <summary>
        /// Tells why the orders the ship check turned away did not ship: each order's check
        /// message, followed by the lock message and the errors of its save result.
        /// </summary>
        private void ProcessResults(IList<CanShipShipOrderResult> canShips, IList<ShipOrderSaveResult> saveResults)
        {
            var messages = new List<string>();

            foreach (CanShipShipOrderResult canShip in canShips.Where(x => !x.CanShip))
            {
                // The save result is matched by ship order id and may be missing; then only the
                // check's own message is used.
                ShipOrderSaveResult saveResult = saveResults.FirstOrDefault(x => x.ShipOrderId == canShip.ShipOrderId);
                var lines = new List<string>();

                if (!string.IsNullOrEmpty(canShip.FormattedErrorMessage))
                {
                    lines.Add(canShip.FormattedErrorMessage);
                }

                // The lock message is added only when the result says the account lock blocked the
                // save and the message is not blank.
                if (saveResult?.AccountLockBlocked == true && !string.IsNullOrWhiteSpace(saveResult.AccountLockBlockMessage))
                {
                    lines.Add(saveResult.AccountLockBlockMessage);
                }

                if (saveResult?.Errors?.Count > 0)
                {
                    lines.AddRange(saveResult.Errors);
                }

                if (lines.Count > 0)
                {
                    // Each order becomes a block: its name, a line break, then its lines. An order
                    // with no lines is left out.
                    messages.Add($"{canShip.Name}:\n{string.Join("\n", lines)}");
                }
            }

            if (messages.Count > 0)
            {
                // Blocks are separated by a blank line and shown together in one warning.
                _messageDialog.Show(string.Join("\n\n", messages), MessageType.Warning, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// The command goes through this private wrapper; SendToPick calls the public
        /// BulkShipAndPrintInternal directly.
        /// </summary>
        private async Task BulkShipAndPrint()
        {
            await BulkShipAndPrintInternal();
        }

        /// <summary>
        /// Enabled when the list has rows and at least one of them is selected.
        /// </summary>
        private bool CanBulkShipAndPrint()
        {
            if (Items == null || Items.Count == 0)
                return false;

            List<EcommerceShippingScheduleItemViewModel> items = Items.Where(x => x.Selected).ToList();
            if (items.Count == 0)
                return false;

            return items.Any();
        }

        /// <summary>
        /// Any selected row enables it. The sync, ecommerce resync and re-pull commands all share
        /// this check.
        /// </summary>
        private bool CanBulkReSync()
        {
            if (Items == null || Items.Count == 0)
                return false;

            List<EcommerceShippingScheduleItemViewModel> items = Items.Where(x => x.Selected).ToList();
            return items.Count != 0;
        }

        /// <summary>
        /// Asks first; only Yes proceeds, so No and Cancel both stop. The notifications are sent
        /// only when none of the selected sale orders is already shipped or transferred.
        /// </summary>
        private async Task BulkReSync()
        {
            var confirmed = await _messageDialog.ShowAsync(Labels.QuestionBulkReSyncStatusToEcomMessageText, MessageType.Question, MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes;
            if (!confirmed)
                return;

            // Sale order ids of the selected rows. Rows without a sale order or its id are
            // skipped.
            List<long> selectedSaleOrderList = Items.Where(x => x.Selected && x.SaleOrder != null).Where(x => x.SaleOrder.Id.HasValue).Select(x => x.SaleOrder.Id!.Value).ToList();
            // One shipped or transferred order blocks the whole batch with a warning.
            if (!await _shipOrderService.IsNotShippedOrTransferred(selectedSaleOrderList))
            {
                _messageDialog.Show(Labels.OneOfTheSelectedSOOrAlreadyShippedWarningText, MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            await _sendNotificationManager.ReSendShipOrderNotification(selectedSaleOrderList);
        }

        /// <summary>
        /// Same confirmation as BulkReSync, but it sends ship order ids and runs no shipped check.
        /// </summary>
        private async Task BulkReSyncToECommerce()
        {
            var confirmed = await _messageDialog.ShowAsync(Labels.QuestionBulkReSyncStatusToEcomMessageText, MessageType.Question, MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes;
            if (!confirmed)
                return;

            // Only selected rows that have a sale order and a ship order id are included.
            List<long> selectedShipOrderList = Items.Where(x => x.Selected && x.SaleOrder != null).Where(x => x.ShipOrder.Id.HasValue).Select(x => x.ShipOrder.Id!.Value).ToList();
            await _sendNotificationManager.ReSendEcommerceNotification(selectedShipOrderList);
        }

        /// <summary>
        /// Asks for confirmation, then asks the server to pull the selected sale orders from their
        /// channel again. The list is not reloaded afterwards.
        /// </summary>
        private async Task BulkRePullOrdersFromChannel()
        {
            var confirmed = await _messageDialog.ShowAsync(Labels.QuestionBulkRePullOrderFromChannelMessageText, MessageType.Question, MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes;

            if (!confirmed)
            {
                return;
            }

            // Sale order ids only; rows without one are skipped.
            List<long> saleOrderIds = Items.Where(x => x.Selected && x.SaleOrder != null).Where(x => x.SaleOrder.Id.HasValue).Select(x => x.SaleOrder.Id!.Value).ToList();

            await _saleOrderService.RePullOrdersFromChannel(saleOrderIds);
        }

        /// <summary>
        /// Same paging rule as the other searches: the first page replaces CustomerTypes, and later
        /// pages append.
        /// </summary>
        private async Task<bool> SearchCustomerTypeName(SearchFilterModel filter)
        {
            IList<CustomerTypeDto> customerTypes = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

            CustomerTypeDto[] customerTypeArr = customerTypes as CustomerTypeDto[] ?? customerTypes.ToArray();
            if (filter.Skip == 0)
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypeArr);
            else
                CustomerTypes.AddRange(customerTypeArr);

            return customerTypeArr.Any();
        }

        #endregion Bulk Pick and Qc

        #region ShowCalculatePackagesPanel

        /// <summary>
        /// Needs a selected row with a ship order id, since the panel works on ship order ids.
        /// </summary>
        private bool CanShowCalculatePackagesPanel()
        {
            return Items?.Any(x => x.Selected && x.ShipOrder?.Id != null) == true;
        }

        #endregion

        #region Method

        /// <summary>
        /// Event handlers cannot be awaited, so the reload is started with Forget from the
        /// threading library.
        /// </summary>
        private void SaleOrderListViewItemsPanelViewModel_Saved(object sender, EventArgs e)
        {
            RefreshData().Forget();
        }

        /// <summary>
        /// Used as the Category column's condition, so the column follows the company's
        /// UseCategories setting.
        /// </summary>
        private bool ShowCategoryColumn() => UseCategories;

        /// <summary>
        /// Builds the package choices for the carrier to assign. An empty NameDto always comes
        /// first. USPSClassic, FedEx and UPS add their own package enums, with the enum value as Id
        /// and its display name as Name. Any other carrier, or none, gets only the empty entry.
        /// </summary>
        private void LoadPackageTypes()
        {
            var packageTypes = new List<NameDto> { new NameDto() };

            if (SelectedAssignCarrier == null)
            {
                PackageTypes = packageTypes;
                return;
            }

            switch (SelectedAssignCarrier.Type)
            {
                case CarrierType.USPSClassic:
                    // For example, a USPSClassic carrier adds one entry per UspsPackageType value,
                    // after the empty one.
                    packageTypes.AddRange(Enum.GetValues(typeof(UspsPackageType)).OfType<UspsPackageType>().Select(x => new NameDto { Id = (long)x, Name = x.GetDisplayName() }));
                    break;
                case CarrierType.FedEx:
                    packageTypes.AddRange(Enum.GetValues(typeof(FedExPackingType)).OfType<FedExPackingType>().Select(x => new NameDto { Id = (long)x, Name = x.GetDisplayName() }));
                    break;
                case CarrierType.UPS:
                    packageTypes.AddRange(Enum.GetValues(typeof(UpsPackageType)).OfType<UpsPackageType>().Select(x => new NameDto { Id = (long)x, Name = x.GetDisplayName() }));
                    break;
            }

            // Replaced as a new list each time, so bindings receive one change notification.
            PackageTypes = packageTypes;
        }

        #region BulkShipAndPrint

        /// <summary>
        /// Ships every selected row whose model has an Id, with no ship check, pallet step or
        /// printing, then reloads. The command has no CanExecute condition.
        /// </summary>
        private async Task BulkShipOrders()
        {
            await _eCommerceShippingScheduleService.ShipExecute(Items.Where(x => x.Selected).Select(x => x.Model).Where(x => x.Id != null).Select(x => x.Id!.Value));

            await RefreshData();
        }

        #endregion BulkShipAndPrint

        #endregion Method
    }
}
