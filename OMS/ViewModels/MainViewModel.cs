/*
 * Main-window view model that gathers the application shell's state: app name and version,
 * user-task, sale-order and notification counters, menu and report visibility flags, and the
 * commands and hot keys bound to them. The constructor only stores dozens of injected services.
 * The InitializeInternal override does the startup in a fixed order: load settings, derive flags
 * and report names from CompanySettings, register Messenger handlers, start the version and alert
 * checkers, bind hot keys, then start dispatcher timers. OnInitialized then opens the start
 * screen. UserTaskUpdated turns task messages received through the Messenger into pop-up
 * notifications.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Core.Providers.CheckLastVersion;
using OMS.Core.Providers.SaleOrder;
using OMS.Core.Providers.UserTask;
using OMS.Core.Settings;
using OMS.Domain.Enums;
using OMS.Domain.Models.User;
using OMS.Locators;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Hubs;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Navigation.Listener.Navigation;
using OMS.Quoting.Navigation;
using OMS.Remote.Hubs;
using OMS.Remote.Hubs.Interfaces;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Notification;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Schedule.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Notification;
using OMS.View.Core.Helpers.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Managers;
using Key = System.Windows.Input.Key;
using ModifierKeys = System.Windows.Input.ModifierKeys;

namespace OMS.ViewModels
{
	public partial class MainViewModel : BaseViewModel
	{
		/// <summary>
		/// Every service field below is readonly, so it is set once in the constructor and then
		/// only read, by this file's methods and by other parts of this partial class.
		/// </summary>
		private readonly NavigationExplorer _explorer;

		private readonly QuotingNavigationExplorer _quotingNavigationExplorer;

		private readonly ScheduleNavigationExplorer _scheduleNavigationExplorer;

		/// <summary>
		/// A second QuotingNavigationExplorer, filled from its own constructor parameter
		/// (quotingExplorer), separate from _quotingNavigationExplorer.
		/// </summary>
		private readonly QuotingNavigationExplorer _quotingExplorer;

		private readonly MessageDialog _messageDialog;

		private readonly SecurityManager _securityManager;

		private readonly AuthService _authService;

		private readonly IAppConfig _appConfig;

		private readonly INavigationListener _navigationListener;

		private readonly HotKeysService _hotKeysService;

		private readonly UserTaskAlertProvider _userTaskAlertProvider;

		private readonly UserTaskService _userTaskService;

		private readonly SaleOrderAlertProvider _saleOrderAlertProvider;

		private readonly SaleOrderService _saleOrderService;

		private readonly ItemReceiptService _itemReceiptService;

		private readonly UserOrderActivityService _userOrderActivityService;

		private readonly CompanySettingsProvider _companySettingsProvider;

		private readonly CheckLastVersionProvider _checkLastVersionProvider;

		private readonly ISendNotificationManager _sendNotificationManager;

		private readonly ModulesSettingsStorage _modulesSettingsStorage;

		private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

		private readonly IHubManager _hubManager;

		private readonly HttpErrorManager _httpErrorManager;

		private readonly WarehouseService _warehouseService;

		private readonly ITransactionNavigationHelper _transactionNavigationHelper;

		private readonly INotificationManager _notificationManager;

		private readonly IOfflineManager _offlineManager;

		private readonly IActiveManager _activeManager;

		private readonly ILostServerConnectionHelper _lostServerConnectionHelper;

		private readonly IGetDownloadFilePathByUrlHelper _getDownloadFilePathByUrlHelper;

		private readonly TransferOrderService _transferOrderService;

		private readonly IRepositoryFactory _repositoryFactory;

		private readonly PickOrderService _pickOrderService;

		private readonly QBNotificationService _qBNotificationService;

		private readonly DynamicDictionaryService _dynamicDictionaryService;

		private readonly TestStatusService _testStatusService;

		private readonly DialogHelper _dialogHelper;

		private readonly ShipOrderService _shipOrderService;

		private readonly TimeZoneHelper _timeZoneHelper;

		private readonly PrintStationManager _printStationManager;

		private readonly UserNotificationService _userNotificationService;

		private readonly UiSettingStorage _uiSettingStorage;

		private readonly IDispatchInvoker _dispatchInvoker;

		private readonly VersionsService _versionsService;

		private readonly UserService _userService;

		private readonly ViewProfileService _viewProfileService;

		private readonly UserSettingsSaveHelper _userSettingsSaveHelper;

		private readonly OMS.ViewModels.Notification.NotificationHistoryObserver _notificationObserver;

		/// <summary>
		/// Set from the ProductVersion of the executing assembly's file during initialization, then
		/// passed to the version checker.
		/// </summary>
		private string _currentVersion;

		private SyncerStatus _syncerStatus;

		private int _userTasksCount;

		private bool _userTaskAlert;

		private int _unReadSaleOrdersCount;

		private bool _unReadSaleOrderAlert;

		private int _unreadNotificationsCount;

		private bool _unreadNotificationAlert;

		private bool _isNotificationListOpen;

		private bool _isLastVersion;

		private bool _isOffline;

		private string _lastVersionUri;

		/// <summary>
		/// Copied from CompanySettings.ShowGlobalErrorMessage during initialization; unlike the
		/// flags next to it, it is not exposed through a property.
		/// </summary>
		private bool _showErrorMessage;

		private bool _errorMesssageOpen;

		private bool _showShipOrderList;

		private bool _lockedScreen;

		private bool _canViewTransfers;

		private bool _canViewProductionManage;

		private bool _canViewStores;

		private string _supportTicketLink;

		private string _remoteConnectLink;

		private bool _hideSupportChat;

		/// <summary>
		/// Starts true, so the call panel button stays hidden until InitializeInternal sets it to
		/// the inverse of CompanySettings.PhoneIntegrationEnabled.
		/// </summary>
		private bool _hideCallPanelButton = true;

		/// <summary>
		/// Starts true and is exposed read-only through HideGcCollect.
		/// </summary>
		private bool _hideGcCollect = true;

		private bool _trackQuickBooksStatus;

		private bool _canViewItems;

		private bool _canViewCustomers;

		private bool _canViewVendors;

		private bool _canViewCashRegister;

		private bool _canViewSettings;

		private bool _canViewSettingsLeftMenu;

		private bool _canViewCrm;

		private bool _canViewCustomersLeftMenu;

		private bool _canViewDictionaries;

		private bool _hideSalesByColorSummaryReport;

		private bool _hideSalesBySizeSummaryReport;

		private string _colorDictionaryName;

		private string _sizeDictionaryName;

		private string _salesByColorSummaryReportName;

		private string _salesBySizeSummaryReportName;

		private InternetConnectionStatus _internetConnectionStatus;

		/// <summary>
		/// InitializeInternal creates this timer only when the app runs in ApplicationMode.Default,
		/// with a one-minute tick routed to OnTimerTick.
		/// </summary>
		private DispatcherTimer _timer;

		private DispatcherTimer _autoLogOffTimer;

		/// <summary>
		/// InitializeInternal creates this timer in every mode; its period comes from
		/// IAppConfig.CheckOpenTransferOrdersInterval, read as milliseconds.
		/// </summary>
		private DispatcherTimer _notificationTimer;

		private DateTime _lastCheckAutoLogOffTime;

		private readonly IPrintStationHub _printStationHub;

		private readonly TabSessionRestoreManager _tabSessionRestoreManager;

		private bool _showPointOfSale;

		private bool _showEstimates;

		private bool _serialNumberEnabled;

		private DateTime? _lastFailedCheckTime;

		private bool _showPosSalesReports;

		private bool _showOpenSalesOrderReports;

		private bool _showSalesReports;

		private bool _showSalesByItemsReports;

		private bool _showSalesByRepsReports;

		private bool _showAccountReceivableReports;

		private bool _showPaymentsByCustomerReports;

		private bool _showCommissionReports;

		private bool _showInventoryReports;

		private bool _showPurchaseOrdersReports;

		private bool _showShipmentLoadTrackingReports;

		private bool _showReceivingReports;

		private bool _showAccountPayableReports;

		private bool _showPaymentsByVendorsReports;

		private bool _showOtherReports;

		private bool _showQuickBooksReports;

		private bool _showOrderDeleteLogsReports;

		/// <summary>
		/// AppName and AppMode are read from IAppConfig on each get rather than copied at
		/// initialization.
		/// </summary>
		public string AppName => _appConfig.AppName;

		/// <summary>
		/// Read from SecurityManager on every access, so it always reflects the user the security
		/// manager holds at that moment.
		/// </summary>
		public CurrentUserModel CurrentUser => _securityManager.CurrentUser;

		/// <summary>
		/// Public state for the view uses private setters, so only this class writes it, mostly
		/// from CompanySettings in InitializeInternal.
		/// </summary>
		public string CurrentVersion
		{
			get => _currentVersion;
			private set => _currentVersion = value;
		}

		/// <summary>
		/// Has only a getter over the field; nothing outside the class can change it.
		/// </summary>
		public SyncerStatus SyncerStatus => _syncerStatus;

		public int UserTasksCount
		{
			get => _userTasksCount;
			private set => _userTasksCount = value;
		}

		public bool UserTaskAlert
		{
			get => _userTaskAlert;
			private set => _userTaskAlert = value;
		}

		public int UnReadSaleOrdersCount
		{
			get => _unReadSaleOrdersCount;
			private set => _unReadSaleOrdersCount = value;
		}

		public bool UnReadSaleOrderAlert
		{
			get => _unReadSaleOrderAlert;
			private set => _unReadSaleOrderAlert = value;
		}

		public int UnreadNotificationsCount
		{
			get => _unreadNotificationsCount;
			private set => _unreadNotificationsCount = value;
		}

		public bool UnreadNotificationAlert
		{
			get => _unreadNotificationAlert;
			private set => _unreadNotificationAlert = value;
		}

		public bool IsNotificationListOpen
		{
			get => _isNotificationListOpen;
			private set => _isNotificationListOpen = value;
		}

		public ApplicationMode AppMode => _appConfig.AppMode;

		/// <summary>
		/// Built through the base class's GetCommand helper, which receives the property expression
		/// and the Download method.
		/// </summary>
		public DelegateCommand DownloadCommand => GetCommand<DelegateCommand>(() => DownloadCommand, Download);

		public SimpleAsyncDelegateCommand ShowStartScreenCommand
		{
			get
			{
				// Wraps ShowStartScreenAsync as an async command; OnInitialized executes it once
				// initialization is over.
				return GetAsyncCommand(() => ShowStartScreenCommand, ShowStartScreenAsync);
			}
		}

		public bool ShowPointOfSale
		{
			get => _showPointOfSale;
			private set => _showPointOfSale = value;
		}

		public bool ShowEstimates
		{
			get => _showEstimates;
			private set => _showEstimates = value;
		}

		public bool ShowShipOrderList
		{
			get => _showShipOrderList;
			private set => _showShipOrderList = value;
		}

		public bool IsLastVersion
		{
			get => _isLastVersion;
			private set => _isLastVersion = value;
		}

		public bool IsOffline
		{
			get => _isOffline;
			private set => _isOffline = value;
		}

		public string LastVersionUri
		{
			get => _lastVersionUri;
			private set => _lastVersionUri = value;
		}

		public bool LockedScreen
		{
			get => _lockedScreen;
			private set => _lockedScreen = value;
		}

		public string SupportTicketLink
		{
			get => _supportTicketLink;
			private set => _supportTicketLink = value;
		}

		public string RemoteConnectLink
		{
			get => _remoteConnectLink;
			private set => _remoteConnectLink = value;
		}

		public bool HideSupportChat
		{
			get => _hideSupportChat;
			private set => _hideSupportChat = value;
		}

		public bool HideCallPanelButton
		{
			get => _hideCallPanelButton;
			private set => _hideCallPanelButton = value;
		}

		public bool HideGcCollect => _hideGcCollect;

		public bool HideSalesByColorSummaryReport
		{
			get => _hideSalesByColorSummaryReport;
			private set => _hideSalesByColorSummaryReport = value;
		}

		public bool HideSalesBySizeSummaryReport
		{
			get => _hideSalesBySizeSummaryReport;
			private set => _hideSalesBySizeSummaryReport = value;
		}

		public string ColorDictionaryName
		{
			get => _colorDictionaryName;
			private set => _colorDictionaryName = value;
		}

		public string SalesByColorSummaryReportName
		{
			get => _salesByColorSummaryReportName;
			private set => _salesByColorSummaryReportName = value;
		}

		public string SizeDictionaryName
		{
			get => _sizeDictionaryName;
			private set => _sizeDictionaryName = value;
		}

		public string SalesBySizeSummaryReportName
		{
			get => _salesBySizeSummaryReportName;
			private set => _salesBySizeSummaryReportName = value;
		}

		public bool TrackQuickBooksStatus
		{
			get => _trackQuickBooksStatus;
			private set => _trackQuickBooksStatus = value;
		}

		public bool SerialNumberEnabled
		{
			get => _serialNumberEnabled;
			private set => _serialNumberEnabled = value;
		}

		public InternetConnectionStatus InternetConnectionStatus
		{
			get => _internetConnectionStatus;
			private set => _internetConnectionStatus = value;
		}

		/// <summary>
		/// Nullable and publicly settable, unlike the privately set flags around it.
		/// </summary>
		public int? AutoLogoutInterval { get; set; }

		/// <summary>
		/// Get-only; assigned in the constructor and initialized right after the base step in
		/// InitializeInternal.
		/// </summary>
		public IFormBuilderSettingsManager FormBuilderSettingsManager { get; }

		/// <summary>
		/// Loaded in InitializeInternal from CompanySettingsProvider. It is protected, so derived
		/// view models can read it and also replace it.
		/// </summary>
		protected CompanySettingsDto CompanySettings { get; set; }

		/// <summary>
		/// Menu visibility flags; each starts false and has a private setter.
		/// </summary>
		public bool CanViewTransfers
		{
			get => _canViewTransfers;
			private set => _canViewTransfers = value;
		}

		public bool CanViewProductionManage
		{
			get => _canViewProductionManage;
			private set => _canViewProductionManage = value;
		}

		public bool CanViewStores
		{
			get => _canViewStores;
			private set => _canViewStores = value;
		}

		public bool CanViewItems
		{
			get => _canViewItems;
			private set => _canViewItems = value;
		}

		public bool CanViewCustomers
		{
			get => _canViewCustomers;
			private set => _canViewCustomers = value;
		}

		public bool CanViewCustomersLeftMenu
		{
			get => _canViewCustomersLeftMenu;
			private set => _canViewCustomersLeftMenu = value;
		}

		public bool CanViewVendors
		{
			get => _canViewVendors;
			private set => _canViewVendors = value;
		}

		public bool CanViewCashRegister
		{
			get => _canViewCashRegister;
			private set => _canViewCashRegister = value;
		}

		public bool CanViewSettings
		{
			get => _canViewSettings;
			private set => _canViewSettings = value;
		}

		public bool CanViewSettingsLeftMenu
		{
			get => _canViewSettingsLeftMenu;
			private set => _canViewSettingsLeftMenu = value;
		}

		public bool CanViewCRM
		{
			get => _canViewCrm;
			private set => _canViewCrm = value;
		}

		public bool CanViewDictionaries
		{
			get => _canViewDictionaries;
			private set => _canViewDictionaries = value;
		}

		/// <summary>
		/// Filled in InitializeInternal from VersionsService.GetLastReleaseNotesUri, after the
		/// current version has been read.
		/// </summary>
		protected string ReleaseNotesFileName { get; set; }

		/// <summary>
		/// Only stores the injected services; network, messenger and timer work all wait for
		/// InitializeInternal. NavigationManager, Messenger and ViewParams go straight to the base
		/// class and are not kept in fields here. The two QuotingNavigationExplorer parameters fill
		/// two separate fields.
		/// </summary>
		public MainViewModel(NavigationExplorer explorer,
			QuotingNavigationExplorer quotingNavigationExplorer,
			ScheduleNavigationExplorer scheduleNavigationExplorer,
			NavigationManager navigationManager,
			SecurityManager securityManager,
			VersionsService versionsService,
			MessageDialog messageDialog,
			ViewParams viewParams,
			Messenger messenger,
			AuthService authService,
			IAppConfig appConfig,
			QuotingNavigationExplorer quotingExplorer,
			INavigationListener navigationListener,
			HotKeysService hotKeysService,
			UserTaskAlertProvider userTaskAlertProvider,
			UserTaskService userTaskService,
			UserOrderActivityService userOrderActivityService,
			CompanySettingsProvider companySettingsProvider,
			CheckLastVersionProvider checkLastVersionProvider,
			ISendNotificationManager sendNotificationManager,
			ModulesSettingsStorage modulesSettingsStorage,
			SaleOrderAlertProvider saleOrderAlertProvider,
			SaleOrderService saleOrderService,
			WebPortalNavigationHelper webPortalNavigationHelper,
			IHubManager hubManager,
			HttpErrorManager httpErrorManager,
			WarehouseService warehouseService,
			ITransactionNavigationHelper transactionNavigationHelper,
			INotificationManager notificationManager,
			IOfflineManager offlineManager,
			IActiveManager activeManager,
			ILostServerConnectionHelper lostServerConnectionHelper,
			IGetDownloadFilePathByUrlHelper getDownloadFilePathByUrlHelper,
			IFormBuilderSettingsManager formBuilderSettingsManager,
			TransferOrderService transferOrderService,
			IRepositoryFactory repositoryFactory,
			ItemReceiptService itemReceiptService,
			PickOrderService pickOrderService,
			QBNotificationService qBNotificationService,
			DynamicDictionaryService dynamicDictionaryService,
			TestStatusService testStatusService,
			DialogHelper dialogHelper,
			ShipOrderService shipOrderService,
			TimeZoneHelper timeZoneHelper,
			IPrintStationHub printStationHub,
			PrintStationManager printStationManager,
			UserNotificationService userNotificationService,
			UiSettingStorage uiSettingStorage,
			TabSessionRestoreManager tabSessionRestoreManager,
			IDispatchInvoker dispatchInvoker,
			UserService userService,
			ViewProfileService viewProfileService,
			UserSettingsSaveHelper userSettingsSaveHelper,
			OMS.ViewModels.Notification.NotificationHistoryObserver notificationObserver)
			: base(navigationManager, messenger, viewParams)
		{
			_explorer = explorer;
			_quotingNavigationExplorer = quotingNavigationExplorer;
			_scheduleNavigationExplorer = scheduleNavigationExplorer;
			_securityManager = securityManager;
			_messageDialog = messageDialog;
			_versionsService = versionsService;
			_authService = authService;
			_appConfig = appConfig;
			_navigationListener = navigationListener;
			_hotKeysService = hotKeysService;
			_userTaskAlertProvider = userTaskAlertProvider;
			_userTaskService = userTaskService;
			_userOrderActivityService = userOrderActivityService;
			_companySettingsProvider = companySettingsProvider;
			_quotingExplorer = quotingExplorer;
			_checkLastVersionProvider = checkLastVersionProvider;
			_sendNotificationManager = sendNotificationManager;
			_modulesSettingsStorage = modulesSettingsStorage;
			_saleOrderAlertProvider = saleOrderAlertProvider;
			_saleOrderService = saleOrderService;
			_webPortalNavigationHelper = webPortalNavigationHelper;
			_hubManager = hubManager;
			_httpErrorManager = httpErrorManager;
			_warehouseService = warehouseService;
			_transactionNavigationHelper = transactionNavigationHelper;
			_notificationManager = notificationManager;
			_offlineManager = offlineManager;
			_activeManager = activeManager;
			_lostServerConnectionHelper = lostServerConnectionHelper;
			_getDownloadFilePathByUrlHelper = getDownloadFilePathByUrlHelper;
			_transferOrderService = transferOrderService;
			_repositoryFactory = repositoryFactory;
			_itemReceiptService = itemReceiptService;
			_pickOrderService = pickOrderService;
			_dynamicDictionaryService = dynamicDictionaryService;
			FormBuilderSettingsManager = formBuilderSettingsManager;
			_qBNotificationService = qBNotificationService;
			_testStatusService = testStatusService;
			_dialogHelper = dialogHelper;
			_shipOrderService = shipOrderService;
			_timeZoneHelper = timeZoneHelper;
			_printStationHub = printStationHub;
			_printStationManager = printStationManager;
			_userNotificationService = userNotificationService;
			_uiSettingStorage = uiSettingStorage;
			_tabSessionRestoreManager = tabSessionRestoreManager;
			_dispatchInvoker = dispatchInvoker;
			_userService = userService;
			_viewProfileService = viewProfileService;
			_userSettingsSaveHelper = userSettingsSaveHelper;
			_notificationObserver = notificationObserver;
		}

		/// <summary>
		/// Runs the one-time startup sequence and returns true when every step has finished. There
		/// is no try/catch, so an awaited call that throws ends the sequence there, and the later
		/// handlers, hot keys and timers are not set up.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
		{
			await base.InitializeInternal();
			// Form builder settings, price levels and UI settings are each awaited in turn, one
			// after another, before company settings are requested.
			await FormBuilderSettingsManager.Initialize();
			await DependencyLocator.PriceLevels.Initialize();
			await _uiSettingStorage.Init();
			// Starts optimistic: the flag is set true before _checkLastVersionProvider is started
			// further down.
			IsLastVersion = true;
			// Every later read of CompanySettings in this method, including SerialNumberEnabled
			// and the visibility flags, depends on this assignment coming first.
			CompanySettings = await _companySettingsProvider.Get();
			await CheckTimezoneSettings();
			// Either company switch turns serial numbers on: all-items false with some-items true
			// still gives true; only both false gives false.
			SerialNumberEnabled = CompanySettings.EnableSerializedNumberForAllInventoryItems || CompanySettings.EnableSerializedNumberForSomeInventoryItems;
			_printStationManager.Initialize();
			InitReports();
			await InitNavigationMenu();
			// A snapshot of the offline state at this moment; later changes come through the
			// OfflineStatusChanged registration below and UpdateIsOffline.
			IsOffline = _offlineManager.IsOffline;
			// Each registration passes this as the recipient and a method of this class as the
			// handler, so these messages come back into this view model.
			Messenger.Register<bool>(EventMessageTypes.CurrentUserPermissionsUpdated, PermissionsUpdated, this);
			Messenger.Register<bool>(EventMessageTypes.OfflineStatusChanged, UpdateIsOffline, this);
			Messenger.Register<UserTaskHubModel>(EventMessageTypes.UserTaskUpdatedNotificationReceived, UserTaskUpdated, this);
			Messenger.Register<UserNotificationHubModel>(EventMessageTypes.UserNotificationReceived, OnUserNotificationReceived, this);
			Messenger.Register<bool>(EventMessageTypes.UserNotificationsMarkedAsRead, OnNotificationsMarkedAsRead, this);
			Messenger.Register<NotificationMessage>(EventMessageTypes.NotificationMessagePublished, OnNotificationMessagePublished, this);
			Messenger.Register<CallHubModel>(EventMessageTypes.IncomingCallReceived, OnIncomingCallReceived, this);
			// Every InternetConnectionStatus value published on this message goes to
			// OnServerConnectionLost, not only the one for a lost connection.
			Messenger.Register<InternetConnectionStatus>(EventMessageTypes.InternetConnectionStatus, OnServerConnectionLost, this);
			_showErrorMessage = CompanySettings.ShowGlobalErrorMessage;
			ShowPointOfSale = CompanySettings.ShowPointOfSale;
			ShowShipOrderList = CompanySettings.ShowShipOrderList;
			ShowEstimates = CompanySettings.ShowEstimates;
			SupportTicketLink = CompanySettings.SupportTicketLink;
			RemoteConnectLink = CompanySettings.RemoteConnectLink;
			HideSupportChat = CompanySettings.HideSupportChat;
			// The call panel button is hidden exactly when phone integration is off:
			// PhoneIntegrationEnabled true gives HideCallPanelButton false.
			HideCallPanelButton = !CompanySettings.PhoneIntegrationEnabled;
			TrackQuickBooksStatus = CompanySettings.TrackQuickBooksStatus;
			// Color and size dictionaries come back from one call. FirstOrDefault keeps the first
			// entry of each type, so a duplicate of a type is ignored and a missing type gives
			// null.
			var dictionaries = await _dynamicDictionaryService.GetByTypes(new[] { DynamicDictionaryType.Color, DynamicDictionaryType.Size });
			var colorDictionary = dictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Color);
			var sizeDictionary = dictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Size);
			// A found dictionary supplies the report title; for example, a color dictionary named
			// Shade gives "Sales by Shade Summary". With no color dictionary, the report is hidden
			// and both name properties stay unset.
			if (colorDictionary != null)
			{
				ColorDictionaryName = colorDictionary.Name;
				SalesByColorSummaryReportName = "Sales by " + ColorDictionaryName + " Summary";
			}
			else
			{
				HideSalesByColorSummaryReport = true;
			}
			// Size follows the same rule on its own, so either summary report can be hidden
			// without the other.
			if (sizeDictionary != null)
			{
				SizeDictionaryName = sizeDictionary.Name;
				SalesBySizeSummaryReportName = "Sales by " + SizeDictionaryName + " Summary";
			}
			else
			{
				HideSalesBySizeSummaryReport = true;
			}
			// The version comes from the version resource of the file holding this assembly, using
			// ProductVersion rather than the assembly version.
			var assembly = Assembly.GetExecutingAssembly();
			CurrentVersion = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
			_navigationListener.Initialize();
			ReleaseNotesFileName = await _versionsService.GetLastReleaseNotesUri();
			// The version checker starts in every case, online or offline, and receives the
			// version just read together with VersionsService.
			_checkLastVersionProvider.Start(CurrentVersion, _versionsService);
			// The task and sale-order alert providers start only if the client is online at this
			// point; coming online later does not start them from this method.
			if (!_offlineManager.IsOffline)
			{
				_userTaskAlertProvider.Start(_userTaskService);
				_saleOrderAlertProvider.Start(_saleOrderService);
			}
			_hotKeysService.Register(this, KeyboardShortcutsCommand, Key.F1, null, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowQuickSearchCommand, Key.F, ModifierKeys.Control | ModifierKeys.Shift, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowNewSaleOrdersCommand, Key.S, ModifierKeys.Alt, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowSaleOrdersCommand, Key.S, ModifierKeys.Alt | ModifierKeys.Control, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowNewEstimateCommand, Key.E, ModifierKeys.Alt, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowNewPurchaseOrderCommand, Key.P, ModifierKeys.Alt, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowPurchaseOrdersCommand, Key.P, ModifierKeys.Alt | ModifierKeys.Control, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowNewCustomerCommand, Key.C, ModifierKeys.Alt, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowCustomersCommand, Key.C, ModifierKeys.Alt | ModifierKeys.Control, throwIfRegistered: true);
			if (_securityManager.CurrentUser.Roles.Contains(UserRoles.CanAddNewItem))
			{
				_hotKeysService.Register(this, ShowNewInventoryItemCommand, Key.I, ModifierKeys.Alt, throwIfRegistered: true);
			}
			_hotKeysService.Register(this, ShowItemsCommand, Key.I, ModifierKeys.Alt | ModifierKeys.Control, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowNewVendorCommand, Key.V, ModifierKeys.Alt, throwIfRegistered: true);
			_hotKeysService.Register(this, ShowVendorsCommand, Key.V, ModifierKeys.Alt | ModifierKeys.Control, throwIfRegistered: true);
			_hotKeysService.Register(this, CloseActiveWindowCommand, Key.Escape, null, throwIfRegistered: true);
			Messenger.Register<CompanySettingsDto>(EventMessageTypes.CompanySettingsSaved, CompanySettingsUpdatedAsync, this);
			Messenger.Register<WarehouseDto>(EventMessageTypes.AddedWarehouse, WarehouseUpdated, this);
			Messenger.Register<UserModel>(EventMessageTypes.AddedUser, UserUpdated, this);
			// These checks run one after another, each awaited before the next; control settings
			// are then applied without awaiting.
			await CheckTransferNotifications();
			await CheckSaleOrderNotifications();
			await UpdateAutoLogoutSettings();
			UpdateControlsSettings();
			if (_appConfig.AppMode == ApplicationMode.Default)
			{
				_timer = new DispatcherTimer
				{
					Interval = TimeSpan.FromMinutes(1.0)
				};
				// Removing before adding keeps a single OnTimerTick subscription. The weak event
				// manager holds the handler weakly, so the running timer does not keep this view
				// model alive.
				WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_timer, "Tick", OnTimerTick);
				WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_timer, "Tick", OnTimerTick);
				_timer.Start();
			}
			// Created in every mode; with an interval setting of 60000, NotificationTimerOnTick
			// runs every 60 seconds.
			_notificationTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromMilliseconds(_appConfig.CheckOpenTransferOrdersInterval)
			};
			WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_notificationTimer, "Tick", NotificationTimerOnTick);
			_notificationTimer.Start();
			// No path in this method returns false; failures surface as exceptions from the
			// awaited calls instead.
			return true;
		}

		/// <summary>
		/// After the base step, opens the start screen by executing ShowStartScreenCommand with no
		/// parameter, which runs ShowStartScreenAsync.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();
			ShowStartScreenCommand.Execute(null);
		}

		/// <summary>
		/// Handles UserTaskUpdatedNotificationReceived messages by turning a status into an info
		/// notification. Completed fills the task name and user into m_taskCompletedByUser, and
		/// Overdue fills just the name into m_taskNotCompletedOnTime. Any other status shows
		/// nothing. The two checks are separate ifs, but one status can match only one of them.
		/// </summary>
		private void UserTaskUpdated(UserTaskHubModel model)
		{
			if (model.Status == UserTaskNotificationState.Completed)
			{
				_sendNotificationManager.Info(string.Format(Resources.Dictionary.m_taskCompletedByUser, model.Name, model.User));
			}
			if (model.Status == UserTaskNotificationState.Overdue)
			{
				_sendNotificationManager.Info(string.Format(Resources.Dictionary.m_taskNotCompletedOnTime, model.Name));
			}
		}
	}
}
