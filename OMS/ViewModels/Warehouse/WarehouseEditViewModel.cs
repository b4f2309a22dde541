/*
 * Backs the warehouse edit screen. It loads a warehouse by the Id taken from the view parameters,
 * exposes its fields for binding, and owns nine child editors for the warehouse's notification
 * settings. InitializeInternal loads the warehouse and checks its uid against the server. It then
 * fetches each settings record and wraps it in an editor through CreateNotificationSettings, and
 * eight of those records get a default sender mailbox matched on the warehouse email. CanSave
 * allows a save only when the base checks and every child editor pass, and Save stores the
 * warehouse first, then writes each settings record under the returned id. The search methods fill
 * the lookup lists behind the dropdowns, and AddZone opens the zone dialog and can set the
 * shipping zone from its result.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.View;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.Attributes;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Remote.Services;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Warehouse;

/// <summary>
/// Of the properties that map to Model fields, only Name, Email, Phone, Website,
/// PalletNumberPrefix, WarehouseUid and ShippingZone have setters here. The rule attributes on them
/// drive validation, and the rest are read-only pass-throughs to Model.
/// </summary>
public class WarehouseEditViewModel : EditViewModel<WarehouseDto>
{
	/// <summary>
	/// Loads, saves and searches warehouses, answers the uid uniqueness check, and reads and writes
	/// every notification settings record this editor handles.
	/// </summary>
	private readonly WarehouseService _warehouseService;
	/// <summary>
	/// Serves the user search behind Users and the mailbox list used to default each SenderMailbox
	/// during initialization.
	/// </summary>
	private readonly UserService _userService;
	private readonly TaxItemService _taxItemService;
	private readonly CompanySettingsProvider _companySettingsProvider;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly ZoneService _zoneService;
	private readonly VendorService _vendorService;
	private CompanySettingsDto _settings;
	/// <summary>
	/// These lookup lists back the searchable dropdowns. Each is replaced or appended to only by
	/// its search method and stays null until that method's first search.
	/// </summary>
	private ObservableRangeCollection<UserListItemDto> _users;
	private ObservableRangeCollection<TaxItemDto> _taxItems;
	private ObservableRangeCollection<WarehouseDto> _warehouses;
	private ObservableRangeCollection<WarehouseDto> _allocationWarehouses;
	private ObservableRangeCollection<WarehouseDto> _defaultDeliveryWarehouses;
	private ObservableRangeCollection<NameDto> _zones;
	private ObservableRangeCollection<VendorListDto> _vendors;
	/// <summary>
	/// Starts true so the ServerUniqueRule on WarehouseUid passes until ValidateWarehouseUidUnique
	/// stores the server's answer.
	/// </summary>
	private bool _isWarehouseUidUnique = true;
	/// <summary>
	/// The child editors are created in InitializeInternal. They stay null if initialization stops
	/// early, and CanSave then treats them as not valid.
	/// </summary>
	private WarehouseNotificationSettingsEditViewModel _notificationSettings;
	private ObservableRangeCollection<WarehouseDto> _defaultWorkorderTransferToWarehouses;
	private WarehouseSafetyStockDigestNotificationSettingsEditViewModel _safetyStockDigestNotificationSettings;
	private WarehouseCustomerOrderUpdatesNotificationSettingsEditViewModel _customerOrderUpdatesNotificationSettings;
	private WarehouseTagNotificationSettingsEditViewModel _tagNotificationSettings;

	public WarehouseEditViewModel(IValidationManager validationManager, ViewParams viewParams, 
		NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger, 
		WarehouseService warehouseService, UserService userService, TaxItemService taxItemService, 
		CompanySettingsProvider companySettingsProvider, UploadImageViewModel uploadImageViewModel, 
		NavigationExplorer navigationExplorer, ZoneService zoneService, VendorService vendorService) :
		base(validationManager, viewParams, navigationManager, messenger)
	{
		this._warehouseService = warehouseService;
		this._userService = userService;
		this._taxItemService = taxItemService;
		this._companySettingsProvider = companySettingsProvider;
		this._zoneService = zoneService;
		this._navigationExplorer = navigationExplorer;

		// The upload editor is kept for the view and is released in DestroyInternal.
		this.UploadImageViewModel = uploadImageViewModel;
		this._vendorService = vendorService;
	}
	/// <summary>
	/// Each search command hands the dropdown's SearchFilterModel (search text, Skip, Take and
	/// ordering) to the matching private method. Apart from the user search, the bool result says
	/// whether the page just fetched had rows.
	/// </summary>
	public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);
	public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);
	public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
	/// <summary>
	/// The string the command passes to AddZone becomes the new zone's search text in ViewParams.
	/// </summary>
	public DelegateCommand AddNewZoneCommand => GetCommand(() => AddNewZoneCommand, AddZone);
	public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand, SearchZones);
	public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
	public UploadImageViewModel UploadImageViewModel { get; set; }
	public AsyncDelegateCommand<SearchFilterModel> SearchAllocationWarehouseByNameCommand => GetAsyncCommand(() => SearchAllocationWarehouseByNameCommand, SearchAllocationWarehouseByName);
	public AsyncDelegateCommand<SearchFilterModel> SearchDeliveryWarehouseByNameCommand => GetAsyncCommand(() => SearchDeliveryWarehouseByNameCommand, SearchDeliveryWarehouseByName);
	public AsyncDelegateCommand<SearchFilterModel> SearchDefaultWorkorderTransferToWarehouseCommand => GetAsyncCommand(() => SearchDefaultWorkorderTransferToWarehouseCommand, SearchDefaultWorkorderTransferToWarehouse);
	/// <summary>
	/// ImageId has no setter here; it changes when ImageIdChanged copies a new id from the upload
	/// editor into Model.
	/// </summary>
	public long? ImageId => Model.ImageId;
	[RequiredRule]
	public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }
	public string CompanyName => Model.CompanyName;
	public CompanySettingsDto Settings => _settings;
	[EmailRule]
	public string Email { get => Model.Email; set => SetProperty(() => Email, () => Model.Email, Model, value); }
	public UserListItemDto User => Model.User;
	public string BillingAddressCountry => Model.BillingAddressCountry;
	public string BillingAddressState => Model.BillingAddressState;
	public string BillingAddressCity => Model.BillingAddressCity;
	public string BillingAddress => Model.BillingAddress;
	public string BillingAddressZipCode => Model.BillingAddressZipCode;
	public int? AutoLogoutInterval => Model.AutoLogoutInterval;
	[StringLengthRule(50)]
	public string Phone { get => Model.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }
	[StringLengthRule(100)]
	public string Website { get => Model.Website; set => SetProperty(() => Website, () => Model.Website, Model, value); }
	public int? Order => Model.Order;	
	public ObservableRangeCollection<TaxItemDto> TaxItems { get => _taxItems; set => SetProperty(() => TaxItems, ref _taxItems, value); }
	public string MirrorScreenCompanyName => Model.MirrorScreenCompanyName;
	public TaxItemDto SelectedTaxItem => Model.TaxItem;	
	public string ReceiptSpecialInstructions => Model.ReceiptSpecialInstructions;
	public bool IsDefault => Model.IsDefault;
	public WarehouseType Type => Model.Type;
	public WarehouseAllocationType WarehouseAllocationType => Model.WarehouseAllocationType;
	public decimal? DiscountPrice => Model.DiscountPrice;
	public DiscountType DiscountType => Model.DiscountPriceType;
	public DateTime? DiscountPriceFrom => Model.DiscountPriceFrom;
	public DateTime? DiscountPriceTo => Model.DiscountPriceTo;
	public ObservableRangeCollection<UserListItemDto> Users { get => _users; set => SetProperty(() => Users, ref _users, value); }
	public bool NotifyReadyToShip => Model.NotifyReadyToShip;
	public bool SupportMessaging => Model.SupportMessaging;
	public bool CompanySettingsNotifyReadyToShip { get; set; }
	public UserListItemDto UserToNotifyReadyToShip => Model.UserToNotifyReadyToShip;
	public bool? ForceDropShipMode => Model.ForceDropShipMode;
	public bool DoNotSendStockToECommerce => Model.DoNotSendStockToECommerce;
	public bool DefaultStoreForTransfers => Model.IsDefaultStoreForTransfers;
	public bool AutoOpenCashDrawerForCashs => Model.AutoOpenCashDrawerForCashs;
	public bool AutoOpenCashDrawerForCreditCard => Model.AutoOpenCashDrawerForCreditCards;
	public bool AutoOpenCashDrawerForChecks => Model.AutoOpenCashDrawerForChecks;
	public bool AutoOpenCashDrawerForGiftCards => Model.AutoOpenCashDrawerForGiftCards;
	public bool AutoOpenCashDrawerForVouchers => Model.AutoOpenCashDrawerForVouchers;
	public bool AutoOpenCashDrawerForAccounts => Model.AutoOpenCashDrawerForAccounts;
	public bool AutoOpenCashDrawerForCredits => Model.AutoOpenCashDrawerForCredits;
	public bool AutoOpenCashDrawerForEndOfTheDays => Model.AutoOpenCashDrawerForEndOfTheDays;
	public bool AutoOpenCashDrawerForPayouts => Model.AutoOpenCashDrawerForPayouts;
	public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
	public WarehouseDto DefaultWarehouseFrom => Model.DefaultWarehouseTransferFrom;
	public ObservableRangeCollection<WarehouseDto> AllocationWarehouses { get => _allocationWarehouses; set => SetProperty(() => AllocationWarehouses, ref _allocationWarehouses, value); }
	public WarehouseDto AllocationWarehouse => Model.AllocationWarehouse;
	public ObservableRangeCollection<WarehouseDto> DefaultDeliveryWarehouses { get => _defaultDeliveryWarehouses; set => SetProperty(() => DefaultDeliveryWarehouses, ref _defaultDeliveryWarehouses, value); }
	public WarehouseDto DefaultDeliveryWarehouse => Model.DefaultDeliveryWarehouse;
	public decimal? CashRegisterOpenBalance => Model.CashRegisterOpenBalance;
	/// <summary>
	/// Read by the ServerUniqueRule on WarehouseUid through the name given in IsUniqueProperty.
	/// </summary>
	public bool IsWarehouseUidUnique => _isWarehouseUidUnique;
	public bool PointOfSaleSkipDefaultAction => Model.PointOfSaleSkipDefaultAction;
	public PointOfSaleProcessingActionType DefaultActionTypeOnPointOfSale => Model.DefaultActionTypeOnPointOfSale;
	[StringLengthRule(3)]
	public string PalletNumberPrefix { get => Model.PalletNumberPrefix; set => SetProperty(() => PalletNumberPrefix, () => Model.PalletNumberPrefix, Model, value); }
	public bool IsInactive => Model.IsInactive;
	/// <summary>
	/// A value is required, the server must report it unique (rule Order = 1), and the length rule
	/// caps it at 2 characters.
	/// </summary>
	[RequiredRule]
	[ServerUniqueRule(IsUniqueProperty = nameof(IsWarehouseUidUnique), ErrorMessage = "Store uid is not unique", Order = 1)]
	[StringLengthRule(2, ErrorMessage = "Max field length is 2 characters")]
	public string WarehouseUid
	{
		get => Model.WarehouseUid;
		set
		{
			// The value is stored first so that ValidateWarehouseUidUnique reads the new uid. The
			// check is started with Forget instead of being awaited, so the setter returns before
			// the server replies and the uniqueness result is applied afterwards.
			SetProperty(() => WarehouseUid, () => Model.WarehouseUid, Model, value);
			ValidateWarehouseUidUnique().Forget();
		}
	}
	public bool FocusCustomerByDefaultOnPOS => Model.FocusCustomerByDefaultOnPOS;
	public bool FocusItemSearchByDefaultOnPOS => Model.FocusItemSearchByDefaultOnPOS;
	public bool ForceRequestDelivery => Model.ForceRequestDelivery;
	public bool ForceAddNewItemIntoExistingDropShipPO => Model.ForceAddNewItemIntoExistingDropShipPO;
	public bool OverrideDropShipVendor => Model.OverrideDropShipVendor;
	public bool IsDefaultForAllocation => Model.IsDefaultForAllocation;
	public bool IgnoreCustomItemTaxCodes => Model.IgnoreCustomItemTaxCodes;
	public bool VariableTax => Model.VariableTax;
	public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => SetProperty(() => Vendors, ref _vendors, value); }
	public VendorListDto DropShipVendor => Model.DropShipVendor;
	public ObservableRangeCollection<NameDto> Zones { get => _zones; set => SetProperty(() => Zones, ref _zones, value); }
	/// <summary>
	/// The setter writes Model directly and raises the change notice itself. AddZone uses it to
	/// push a newly created zone into the binding.
	/// </summary>
	public NameDto ShippingZone { get => Model.ShippingZone; set { Model.ShippingZone = value; RaisePropertyChanged(() => ShippingZone); } }
	public WarehouseDto DefaultWorkorderTransferToWarehouse => Model.DefaultWorkorderTransferToWarehouse;
	public ObservableRangeCollection<WarehouseDto> DefaultWorkorderTransferToWarehouses { get => _defaultWorkorderTransferToWarehouses; set => SetProperty(() => DefaultWorkorderTransferToWarehouses, ref _defaultWorkorderTransferToWarehouses, value); }
	public bool SplitTransferRequestPerPallet => Model.SplitTransferRequestPerPallet;
	public WarehouseNotificationSettingsEditViewModel NotificationSettings => _notificationSettings;
	public WarehouseSafetyStockDigestNotificationSettingsEditViewModel SafetyStockDigestNotificationSettings => _safetyStockDigestNotificationSettings;
	public WarehouseCustomerOrderUpdatesNotificationSettingsEditViewModel CustomerOrderUpdatesNotificationSettings => _customerOrderUpdatesNotificationSettings;
	public WarehouseTagNotificationSettingsEditViewModel TagNotificationSettings => _tagNotificationSettings;
	/// <summary>
	/// These five editors are assigned once in InitializeInternal, and the private setters keep
	/// that assignment inside this class.
	/// </summary>
	public WarehouseSaleOrderNotificationSettingsEditViewModel SaleOrderNotificationSettings { get; private set; }
	public WarehouseItemReceiptNotificationSettingsEditViewModel ItemReceiptNotificationSettings { get; private set; }
	public WarehousePickOrderNotificationSettingsEditViewModel PickOrderNotificationSettings { get; private set; }
	public WarehouseShipOrderNotificationSettingsEditViewModel ShipOrderNotificationSettings { get; private set; }
	public WarehousePaymentNotificationSettingsEditViewModel PaymentNotificationSettings { get; private set; }
	/// <summary>
	/// Id is read as a nullable long. When it is null, InitializeInternal fetches nothing and works
	/// on the Model already set.
	/// </summary>
	protected override void InitViewParamsInternal() => this.Id = ViewParams.Get<long?>(nameof(Id));
	/// <summary>
	/// The warehouse is loaded by Id and the base initialization runs first. Every settings call
	/// here reads Model.Id and Model.Email, so none of them can run before it.
	/// </summary>
	protected override async Task<bool> InitializeInternal()
	{
		// A missing Id skips the fetch, but the steps below still read Model.Id and Model.Email.
		if (Id.HasValue)
			Model = await _warehouseService.Get(Id.Value);

		// A false result from the base stops here, before any editor is built. All nine editors
		// then stay null, and CanSave blocks saving.
		if (!await base.InitializeInternal())
			return false;
		// Awaited here, unlike in the WarehouseUid setter, so the loaded uid's uniqueness is known
		// before the screen is used.
		await ValidateWarehouseUidUnique();
		var dto = await _warehouseService.GetNotificationSettingsAsync(Model.Id);
		// The mailbox list is fetched once and reused for every SenderMailbox default below.
		var users = await _userService.LoadAvailableSenderMailboxes();
		// ??= fills SenderMailbox only when the stored settings have none. It takes the first
		// mailbox whose OutboundEmail equals the warehouse Email, and it stays null when none
		// match. For example, if two mailboxes exist and only the second has the warehouse's
		// address, the second becomes the sender.
		dto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		_notificationSettings = await CreateNotificationSettings<WarehouseNotificationSettingsEditViewModel>(dto, x => x.ParentViewModel = this);

		// The same fetch, default and wrap steps repeat for each settings kind below, each keyed
		// by Model.Id.
		var warehouseSafetyStockDigestNotificationSettingsDto = await _warehouseService.GetSafetyStockDigestNotificationSettingsAsync(Model.Id);
		warehouseSafetyStockDigestNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		_safetyStockDigestNotificationSettings = await CreateNotificationSettings<WarehouseSafetyStockDigestNotificationSettingsEditViewModel>(warehouseSafetyStockDigestNotificationSettingsDto, x => x.ParentViewModel = this);

		var warehouseCustomerOrderUpdatesNotificationSettingsDto = await this._warehouseService.GetCustomerOrderUpdatesNotificationSettingsAsync(Model.Id);
		warehouseCustomerOrderUpdatesNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		_customerOrderUpdatesNotificationSettings = await CreateNotificationSettings<WarehouseCustomerOrderUpdatesNotificationSettingsEditViewModel>(warehouseCustomerOrderUpdatesNotificationSettingsDto, x => x.ParentViewModel = this);

		var saleOrderNotificationSettingsDto = await this._warehouseService.GetSaleOrderNotificationSettingsAsync(Model.Id);
		saleOrderNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		SaleOrderNotificationSettings = await CreateNotificationSettings<WarehouseSaleOrderNotificationSettingsEditViewModel>(saleOrderNotificationSettingsDto, x => x.ParentViewModel = this);

		var itemReceiptNotificationSettingsDto = await this._warehouseService.GetItemReceiptNotificationSettingsAsync(Model.Id);
		itemReceiptNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		ItemReceiptNotificationSettings = await CreateNotificationSettings<WarehouseItemReceiptNotificationSettingsEditViewModel>(itemReceiptNotificationSettingsDto, x => x.ParentViewModel = this);

		var pickOrderNotificationSettingsDto = await this._warehouseService.GetPickOrderNotificationSettingsAsync(Model.Id);
		pickOrderNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		PickOrderNotificationSettings = await CreateNotificationSettings<WarehousePickOrderNotificationSettingsEditViewModel>(pickOrderNotificationSettingsDto, x => x.ParentViewModel = this);

		var shipOrderNotificationSettingsDto = await this._warehouseService.GetShipOrderNotificationSettingsAsync(Model.Id);
		shipOrderNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		ShipOrderNotificationSettings = await CreateNotificationSettings<WarehouseShipOrderNotificationSettingsEditViewModel>(shipOrderNotificationSettingsDto, x => x.ParentViewModel = this);

		var paymentNotificationSettingsDto = await this._warehouseService.GetPaymentNotificationSettingsAsync(Model.Id);
		paymentNotificationSettingsDto.SenderMailbox ??= users.Where(x => x.OutboundEmail == Model.Email).FirstOrDefault();
		PaymentNotificationSettings = await CreateNotificationSettings<WarehousePaymentNotificationSettingsEditViewModel>(paymentNotificationSettingsDto, x => x.ParentViewModel = this);

		// The tag settings are wrapped directly, without the SenderMailbox default the other eight
		// records get.
		_tagNotificationSettings = await CreateNotificationSettings<WarehouseTagNotificationSettingsEditViewModel>(await _warehouseService.GetTagNotificationSettingsAsync(Model.Id), x => x.ParentViewModel = this);

		return true;
	}
	/// <summary>
	/// Resolves one notification-settings editor from the container, hands it this parent (the
	/// editors re-evaluate the parent's commands, also when the model is set) and the fetched
	/// settings, and initializes it.
	/// </summary>
	private async Task<T> CreateNotificationSettings<T>(WarehouseNotificationSettingsDto dto, Action<T> setParent) where T : EditViewModel<WarehouseNotificationSettingsDto>
	{
		// The where clause ties every editor to WarehouseNotificationSettingsDto, which lets this
		// one helper build all nine editors.
		var viewModel = DependencyLocatorBase.Resolve<T>();
		setParent(viewModel);
		viewModel.Model = dto;
		// Initialize runs after Model is assigned, so the editor's own setup sees the fetched
		// settings.
		await viewModel.Initialize();
		return viewModel;
	}
	protected override bool CanSave(BaseChildControl window)
	{
		// A null editor counts as invalid through ?? false. Saving therefore stays blocked until
		// InitializeInternal has built all nine editors and each one reports valid.
		return base.CanSave(window)
			&& (NotificationSettings?.IsValid() ?? false)
			&& (SafetyStockDigestNotificationSettings?.IsValid() ?? false)
			&& (CustomerOrderUpdatesNotificationSettings?.IsValid() ?? false)
			&& (SaleOrderNotificationSettings?.IsValid() ?? false)
			&& (ItemReceiptNotificationSettings?.IsValid() ?? false)
			&& (PickOrderNotificationSettings?.IsValid() ?? false)
			&& (ShipOrderNotificationSettings?.IsValid() ?? false)
			&& (PaymentNotificationSettings?.IsValid() ?? false)
			&& (TagNotificationSettings?.IsValid() ?? false);
	}
	protected override async Task<bool> Save(BaseChildControl window)
	{
		// The server returns the warehouse id. For a new warehouse this is the first id it has,
		// and it is copied to Model and to every settings record saved below.
		var id = await _warehouseService.Save(Model);
		Model.Id = id;
		// Navigation back happens right after the warehouse save, while the settings saves below
		// are still running. The caller gets the saved warehouse, with its id, even if a later
		// settings save throws.
		if (!await base.Save(window)) 
			return false;
		// The settings saves run one at a time in a fixed order, and if one throws, the ones after
		// it are not sent.
		if (NotificationSettings != null)
		{
			var notificationSettings = NotificationSettings.Model;
			notificationSettings.WarehouseId = id;
			await _warehouseService.SaveNotificationSettingsAsync(notificationSettings);
		}
		var warehouseSafetyStockDigestNotificationSettings = SafetyStockDigestNotificationSettings.Model;
		warehouseSafetyStockDigestNotificationSettings.WarehouseId = id;
		await _warehouseService.SaveSafetyStockDigestNotificationSettingsAsync(warehouseSafetyStockDigestNotificationSettings);

		var customerOrderUpdatesNotificationSettings = CustomerOrderUpdatesNotificationSettings.Model;
		customerOrderUpdatesNotificationSettings.WarehouseId = id;
		await this._warehouseService.SaveCustomerOrderUpdatesNotificationSettingsAsync(customerOrderUpdatesNotificationSettings);

		var saleOrderNotificationSettings = SaleOrderNotificationSettings.Model;
		saleOrderNotificationSettings.WarehouseId = id;
		await this._warehouseService.SaveSaleOrderNotificationSettingsAsync(saleOrderNotificationSettings);

		// ApplyNotificationSenderSettings is called before the model is read and sent, so what it
		// applies is in place for the request. The ship and payment editors follow the same order
		// below.
		ItemReceiptNotificationSettings.ApplyNotificationSenderSettings();
		var itemReceiptNotificationSettings = ItemReceiptNotificationSettings.Model;
		itemReceiptNotificationSettings.WarehouseId = id;
		await this._warehouseService.SaveItemReceiptNotificationSettingsAsync(itemReceiptNotificationSettings);

		// The pick-order editor applies its workflow settings at the same point, ahead of reading
		// and sending its model.
		PickOrderNotificationSettings.ApplyWorkflowSettings();
		var pickOrderNotificationSettings = PickOrderNotificationSettings.Model;
		pickOrderNotificationSettings.WarehouseId = id;
		await this._warehouseService.SavePickOrderNotificationSettingsAsync(pickOrderNotificationSettings);

		ShipOrderNotificationSettings.ApplyNotificationSenderSettings();
		var shipOrderNotificationSettings = ShipOrderNotificationSettings.Model;
		shipOrderNotificationSettings.WarehouseId = id;
		// ShippedOrdersSendActiveHours is overwritten with the editor's computed value just before
		// sending.
		shipOrderNotificationSettings.ShippedOrdersSendActiveHours = ShipOrderNotificationSettings.GetShipOrderEmailActiveHours();
		await this._warehouseService.SaveShipOrderNotificationSettingsAsync(shipOrderNotificationSettings);

		PaymentNotificationSettings.ApplyNotificationSenderSettings();
		var paymentNotificationSettings = PaymentNotificationSettings.Model;
		paymentNotificationSettings.WarehouseId = id;
		await this._warehouseService.SavePaymentNotificationSettingsAsync(paymentNotificationSettings);
		if (TagNotificationSettings != null)
		{
			var tagNotificationSettings = TagNotificationSettings.Model;
			tagNotificationSettings.WarehouseId = id;
			await _warehouseService.SaveTagNotificationSettingsAsync(tagNotificationSettings);
		}
		// Reached only after every save in the sequence has finished.
		return true;
	}
	protected override void DestroyInternal()
	{
		base.DestroyInternal();
		// The image handler is detached before the upload editor is destroyed. The reference is
		// then cleared, so a repeated destroy skips this block.
		if (UploadImageViewModel != null)
		{
			UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
			UploadImageViewModel.Destroy();
			UploadImageViewModel = null;
		}
	}
	private async Task<bool> SearchUsersByName(SearchFilterModel filter)
	{
		// Only the first page is fetched. Any later page returns true without querying, so the
		// users list never grows by paging; for example, Skip = 20 leaves Users unchanged and
		// returns true.
		if (filter.Skip != 0)
			return true;

		var dto = await _userService.SearchDtoByName(filter.Search, true);
		// Users is replaced, not appended, and the result reports whether the new list has any
		// entries.
		Users = new ObservableRangeCollection<UserListItemDto>(dto);
		return Users.Any();
	}
	private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
	{
		// Only active tax items of the item-tax-code type are searched, and the dropdown's paging
		// and ordering values pass straight through.
		var dto = await _taxItemService.Search(new TaxItemFilter
		{
			Name = filter.Search,
			OrderBy = filter.OrderBy,
			OrderDirection = filter.OrderDirection,
			UpdatedFrom = filter.UpdatedFrom,
			UpdatedTo = filter.UpdatedTo,
			ActiveState = Shared.Common.Enums.ActiveState.Active,
			TaxTypes = new List<Shared.Common.Enums.Dictionaries.TaxType> { Shared.Common.Enums.Dictionaries.TaxType.ItemTaxCode },
			Skip = filter.Skip,
			Take = filter.Take
		});

		// The first page (Skip = 0) replaces TaxItems and later pages append to it. A later page
		// therefore needs TaxItems to exist already from a first-page search.
		if (filter.Skip == 0)
		{
			TaxItems = new ObservableRangeCollection<TaxItemDto>(dto);
		}
		else
		{
			TaxItems.AddRange(dto);
		}
		// False when this page returned no rows.
		return dto.Any();
	}
	/// <summary>
	/// Keeps Model.ImageId in step with the id the upload editor reports.
	/// </summary>
	private void ImageIdChanged(object sender, long? e) => Model.ImageId = e;
	private async Task<bool> SearchWarehouses(SearchFilterModel filter)
	{
		var dto = await _warehouseService.Search(filter.GetNameFilter());
		// The warehouse being edited is removed from its own choices after paging, so a page can
		// hold fewer rows than requested. For example, with Take = 20, a page that includes this
		// warehouse yields 19.
		dto = dto.Where(x => x.Id != Model.Id).ToList();
		// The first page (Skip = 0) replaces the list and later pages append to it.
		if (filter.Skip == 0)
		{
			Warehouses = new ObservableRangeCollection<WarehouseDto>(dto);
		}
		else
		{
			Warehouses.AddRange(dto);
		}

		// False when the filtered page is empty. If the server's page held only this warehouse,
		// the result is false even though a row came back.
		return dto.Any();
	}
	/// <summary>
	/// Uses the same search, self-exclusion and paging as SearchWarehouses, but fills the
	/// allocation list.
	/// </summary>
	private async Task<bool> SearchAllocationWarehouseByName(SearchFilterModel filter)
	{
		var dto = await _warehouseService.Search(filter.GetNameFilter());
		dto = dto.Where(x => x.Id != Model.Id).ToList();
		if (filter.Skip == 0)
		{
			AllocationWarehouses = new ObservableRangeCollection<WarehouseDto>(dto);
		}
		else
		{
			AllocationWarehouses.AddRange(dto);
		}

		return dto.Any();
	}

	/// <summary>
	/// Same pattern as SearchWarehouses, filling the default delivery list.
	/// </summary>
	private async Task<bool> SearchDeliveryWarehouseByName(SearchFilterModel filter)
	{
		var dto = await _warehouseService.Search(filter.GetNameFilter());
		dto = dto.Where(x => x.Id != Model.Id).ToList();
		if (filter.Skip == 0)
		{
			DefaultDeliveryWarehouses = new ObservableRangeCollection<WarehouseDto>(dto);
		}
		else
		{
			DefaultDeliveryWarehouses.AddRange(dto);
		}

		return dto.Any();
	}

	/// <summary>
	/// Same pattern as SearchWarehouses, filling the workorder transfer-to list.
	/// </summary>
	private async Task<bool> SearchDefaultWorkorderTransferToWarehouse(SearchFilterModel filter)
	{
		var dto = await _warehouseService.Search(filter.GetNameFilter());
		dto = dto.Where(x => x.Id != Model.Id).ToList();
		if (filter.Skip == 0)
		{
			DefaultWorkorderTransferToWarehouses = new ObservableRangeCollection<WarehouseDto>(dto);
		}
		else
		{
			DefaultWorkorderTransferToWarehouses.AddRange(dto);
		}

		return dto.Any();
	}
	private async Task ValidateWarehouseUidUnique()
	{
		// An empty uid needs no server call. It counts as unique, and re-validation leaves
		// RequiredRule to report it.
		if (string.IsNullOrEmpty(WarehouseUid))
		{
			_isWarehouseUidUnique = true;
			Validate(() => WarehouseUid);
			return;
		}
		// Model.Id is sent along with the uid, and the answer is stored for the ServerUniqueRule
		// to read.
		_isWarehouseUidUnique = await _warehouseService.WarehouseUidUnique(Model.Id, WarehouseUid);
		// Validate re-runs the WarehouseUid rules against the new answer. RaiseCanExecuteChanged
		// then lets the commands re-check whether they can run.
		Validate(() => WarehouseUid);
		RaiseCanExecuteChanged();
	}
	private async Task<bool> SearchZones(SearchFilterModel filter)
	{
		// Only active zones are searched, using the dropdown's name filter, with the same
		// replace-or-append paging as the other lists.
		var dto = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));
		if (filter.Skip == 0)
		{
			Zones = new ObservableRangeCollection<NameDto>(dto);
		}
		else
		{
			Zones.AddRange(dto);
		}

		return dto.Any();
	}

	private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
	{
		// Only active vendors are searched, using a filter built from the dropdown's name filter.
		var dto = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));
		if (filter.Skip == 0)
		{
			Vendors = new ObservableRangeCollection<VendorListDto>(dto);
		}
		else
		{
			Vendors.AddRange(dto);
		}

		return dto.Any();
	}
	private void AddZone(string name)
	{
		// These keys are written to ViewParams before the dialog opens: Id is cleared to null and
		// the typed name is stored under AddNewSearch.
		ViewParams["Id"] = null;
		ViewParams["AddNewSearch"] = name;
		var dto = _navigationExplorer.ShowZoneEditDialog();
		// A null or false result leaves ShippingZone unchanged.
		if (dto.Result == null) 
			return;
		if (dto.Result.Value)
		{
			var zone = dto.GetOutputResult<ZoneDto>();
			// An inactive zone is not picked, in line with SearchZones offering active zones only.
			if (zone.Inactive) 
				return;
			// Only Id and Name are copied into a NameDto, the type the Zones list and ShippingZone
			// use. Assigning ShippingZone raises its change notice so the view shows the new zone.
			NameDto shippingZone = new NameDto();
			shippingZone.Id = zone.Id;
			shippingZone.Name = zone.Name;
			ShippingZone = shippingZone;
		}
	}
}
