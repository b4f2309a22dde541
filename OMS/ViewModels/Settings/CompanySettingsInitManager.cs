/*
 * Loads the company settings record and builds the whole editing state of
 * CompanySettingsEditViewModel around it: option lists, child view models for times, number
 * generation, shipping, store allocation and address rules, customer defaults, and lookups of
 * referenced vendors, items, role groups and labels. Init is the single entry point. It assigns
 * the fetched model first, because almost every later step reads viewModel.Model, then fills the
 * view model step by step and awaits each direct service call in sequence. Several child
 * initializations are started with Forget and not awaited, so they may still be running when Init
 * returns. The public Init* helpers each rebuild one option list from the view model's current
 * flags and fall back to a default when the current choice is not in that list.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.Settings;

public class CompanySettingsInitManager : BaseViewModelManager<CompanySettingsEditViewModel>
{
	/// <summary>
	/// All collaborators arrive through the constructor and are only read afterwards. Init is the
	/// only method that uses them; the Init* helpers work purely from the view model passed in.
	/// </summary>
	private readonly ISettingsService _settingsService;
	private readonly VendorService _vendorService;
	private readonly CustomerTypeService _customerTypeService;
	private readonly VendorTypeService _vendorTypeService;
	private readonly ItemService _itemService;
	private readonly SecurityManager _securityManager;
	private readonly RoleGroupsService _roleGroupsService;
	private readonly TimeZoneHelper _timeZoneHelper;
	private readonly LabelService _labelService;
	private readonly UserService _userService;

	public CompanySettingsInitManager(ISettingsService settingsService, VendorService vendorService, CustomerTypeService customerTypeService,
		VendorTypeService vendorTypeService, SecurityManager securityManager, ItemService itemService, RoleGroupsService roleGroupsService, TimeZoneHelper timeZoneHelper,
		LabelService labelService, UserService userService
	)
	{
		_settingsService = settingsService;
		_vendorService = vendorService;
		_customerTypeService = customerTypeService;
		_vendorTypeService = vendorTypeService;
		_securityManager = securityManager;
		_itemService = itemService;
		_roleGroupsService = roleGroupsService;
		_timeZoneHelper = timeZoneHelper;
		_labelService = labelService;
		_userService = userService;
	}

	/// <summary>
	/// Returns true once every awaited step has finished. There is no try/catch, so if any awaited
	/// call throws, the exception reaches the caller and IsInitialized stays false. Steps run in a
	/// fixed order, and later ones depend on Model and on values set by earlier ones.
	/// </summary>
	public async Task<bool> Init(CompanySettingsEditViewModel viewModel)
	{
		// Cleared first so that anything watching IsInitialized sees the view model as not ready
		// while it is rebuilt. It is set back to true only at the very end.
		viewModel.IsInitialized = false;

		var companySettings = await _settingsService.Get();
		// Model must be assigned before anything else, because the helpers and almost every later
		// step read viewModel.Model or flags on the view model.
		viewModel.Model = companySettings;

		viewModel.AvailableMailboxes = await _userService.LoadAvailableSenderMailboxes();

		// These helpers build the dropdown option lists from the view model's flags, such as skip
		// allocation, back order and negative inventory support. Each one then resets the stored
		// default if it is not among the options just built.
		InitAllocationTypes(viewModel);
		InitSaleOrderItemReserveItemActions(viewModel);
		InitPickOrderUnReserveOrderItemActionTypes(viewModel);

		InitPickOrderDefaultActionOnReserveInventoryActions(viewModel);
		InitSaleOrderDefaultSaveOptionsOnMobile(viewModel);
		InitCompanySizes(viewModel);
		InitCompanyDefaultNotReserveTypes(viewModel);

		// Started without awaiting, using the Forget extension from
		// Microsoft.VisualStudio.Threading. Init carries on at once, this load may finish after
		// IsInitialized becomes true, and its exceptions do not reach Init's caller.
		viewModel.InitDepositToChartOfAccounts().Forget();

		viewModel.TimeZones = _timeZoneHelper.GetSystemTimeZones();
		// Matches the stored time zone title case-insensitively against the system list. If no
		// title matches, CurrentTimeZone is null.
		viewModel.CurrentTimeZone = viewModel.TimeZones.FirstOrDefault(x => x.Title.Equals(viewModel.Model.CurrentTimeZoneTitle, StringComparison.InvariantCultureIgnoreCase));

		await viewModel.SetGlobalShippingType();

		// Each of the eight time pickers below follows the same sequence: a fresh instance is
		// resolved, linked to the parent, seeded from the matching Model value with SetValue(...,
		// true), and only then initialized. The pickers are awaited one after another.
		viewModel.DailyReminderAlertsAt = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.DailyReminderAlertsAt.ParentViewModel = viewModel;
		viewModel.DailyReminderAlertsAt.SetValue(viewModel.Model.DailyReminderAlertsAt, true);
		await viewModel.DailyReminderAlertsAt.Initialize();

		viewModel.RemindersWorkingHoursFrom = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.RemindersWorkingHoursFrom.ParentViewModel = viewModel;
		viewModel.RemindersWorkingHoursFrom.SetValue(viewModel.Model.RemindersWorkingHoursFrom, true);
		await viewModel.RemindersWorkingHoursFrom.Initialize();

		viewModel.RemindersWorkingHoursTo = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.RemindersWorkingHoursTo.ParentViewModel = viewModel;
		viewModel.RemindersWorkingHoursTo.SetValue(viewModel.Model.RemindersWorkingHoursTo, true);
		await viewModel.RemindersWorkingHoursTo.Initialize();

		viewModel.ScheduleRouteForTomorrowTime = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.ScheduleRouteForTomorrowTime.ParentViewModel = viewModel;
		viewModel.ScheduleRouteForTomorrowTime.SetValue(viewModel.Model.ScheduleRouteForTomorrowTime, true);
		await viewModel.ScheduleRouteForTomorrowTime.Initialize();

		viewModel.ShippingScheduleTimeOfEndDay = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.ShippingScheduleTimeOfEndDay.ParentViewModel = viewModel;
		viewModel.ShippingScheduleTimeOfEndDay.SetValue(viewModel.Model.ShippingScheduleTimeOfEndDay, true);
		await viewModel.ShippingScheduleTimeOfEndDay.Initialize();

		viewModel.BulkPurchasingDateFilterTimeOfEndDay = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.BulkPurchasingDateFilterTimeOfEndDay.ParentViewModel = viewModel;
		viewModel.BulkPurchasingDateFilterTimeOfEndDay.SetValue(viewModel.Model.BulkPurchasingDateFilterTimeOfEndDay, true);
		await viewModel.BulkPurchasingDateFilterTimeOfEndDay.Initialize();

		viewModel.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue.ParentViewModel = viewModel;
		viewModel.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue.SetValue(viewModel.Model.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue, true);
		await viewModel.SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue.Initialize();

		viewModel.InvoiceCutOffTime = DependencyLocatorBase.Resolve<TimeViewModel>();
		viewModel.InvoiceCutOffTime.ParentViewModel = viewModel;
		viewModel.InvoiceCutOffTime.SetValue(viewModel.Model.InvoiceCutOffTime, true);
		await viewModel.InvoiceCutOffTime.Initialize();

		// ReminderPeriod and TaskDuePeriod are stored as seconds. A stored 5400 becomes TimeSpan
		// 01:30:00, and a missing value gives an interval view model built from null.
		viewModel.ReminderPeriod = new TimeIntervalViewModel(viewModel.Model.ReminderPeriod.HasValue ? TimeSpan.FromSeconds(viewModel.Model.ReminderPeriod.Value) : null);
		viewModel.TaskDuePeriod = new TimeIntervalViewModel(viewModel.Model.TaskDuePeriod.HasValue ? TimeSpan.FromSeconds(viewModel.Model.TaskDuePeriod.Value) : null);

		// Shipping settings are awaited one by one, and TryLoadPackageTypes runs only after that
		// item's Initialize, using the package type number from its model. The items are gathered
		// in a plain list so the bound collection is replaced once at the end.
		var shippingSettingsViewModels = new List<ShippingSettingItemViewModel>();
		foreach (var settingModel in viewModel.Model.ShippingSettings)
		{
			var settingsItemViewModel = DependencyLocatorBase.Resolve<ShippingSettingItemViewModel>();
			settingsItemViewModel.ParentViewModel = viewModel;
			settingsItemViewModel.Model = settingModel;
			await settingsItemViewModel.Initialize();
			settingsItemViewModel.TryLoadPackageTypes(settingModel.PackageTypeNumber);
			shippingSettingsViewModels.Add(settingsItemViewModel);
		}

		// Only the hour and minute of DeliveryBufferTime's time-of-day are passed on. For example,
		// a value at 02:45 passes 2 and 45; a null value passes null for both.
		viewModel.SetDeliveryBufferTime(viewModel.Model.DeliveryBufferTime?.TimeOfDay.Hours, viewModel.Model.DeliveryBufferTime?.TimeOfDay.Minutes);

		viewModel.ShippingSettings = new ObservableCollection<ShippingSettingItemViewModel>(shippingSettingsViewModels);
		// The default collection view is taken after ShippingSettings holds its final instance. A
		// view taken from an earlier collection would not see these items, and
		// FilterShippingSettings applies only to this view.
		viewModel.ShippingSettingsView = System.Windows.Data.CollectionViewSource.GetDefaultView(viewModel.ShippingSettings);
		viewModel.ShippingSettingsView.Filter = viewModel.FilterShippingSettings;
		viewModel.RefreshShippingSettingsView().Forget();

		// A user whose Roles is null counts as non-admin.
		var isAdmin = _securityManager.CurrentUser.Roles?.Contains(UserRoles.Admin) ?? false;
		// Option order: None, then PackComplete for admins only, then PackAndReceive and
		// LeavePack. For a non-admin, a default of PackComplete is reset to None because that
		// option is left out of the list.
		viewModel.DefaultShipButtonHeaderActionsList = new([DefaultShipButtonAction.None]);

		if (isAdmin)
		{
			viewModel.DefaultShipButtonHeaderActionsList.Add(DefaultShipButtonAction.PackComplete);
		}
		else if (viewModel.DefaultDefaultShipButtonHeaderAction == DefaultShipButtonAction.PackComplete)
		{
			viewModel.DefaultDefaultShipButtonHeaderAction = DefaultShipButtonAction.None;
		}

		viewModel.DefaultShipButtonHeaderActionsList.Add(DefaultShipButtonAction.PackAndReceive);
		viewModel.DefaultShipButtonHeaderActionsList.Add(DefaultShipButtonAction.LeavePack);

		// The draft-transfer list starts with Save, while the process-transfer list starts with
		// None. Both then offer AddLines and ProcessTransfer.
		viewModel.DefaultDraftTransferHeaderButtonActionList = [DefaultTransferHeaderButtonAction.Save, DefaultTransferHeaderButtonAction.AddLines, DefaultTransferHeaderButtonAction.ProcessTransfer];
		viewModel.DefaultProcessTransferHeaderButtonActionList = [DefaultTransferHeaderButtonAction.None, DefaultTransferHeaderButtonAction.AddLines, DefaultTransferHeaderButtonAction.ProcessTransfer];

		// Select is lazy, so the lambda runs only when the ObservableCollection constructor below
		// enumerates it. Each item's Initialize is started and not awaited, so the awaited view
		// refresh can complete before the items finish initializing.
		var storeAllocateSettings = viewModel.Model.StoreAllocateSettings.Select(x =>
		{
			var vm = DependencyLocatorBase.Resolve<StoreAllocateSettingItemViewModel>();
			vm.ParentViewModel = viewModel;
			vm.Model = x;
			vm.Initialize().Forget();
			return vm;
		});
		viewModel.StoreAllocateSettings = new ObservableCollection<StoreAllocateSettingItemViewModel>(storeAllocateSettings);
		viewModel.StoreAllocateSettingsView = System.Windows.Data.CollectionViewSource.GetDefaultView(viewModel.StoreAllocateSettings);
		await viewModel.RefreshStoreAllocateSettingsView();

		// Same lazy pattern as the store allocation settings: each rule view model is created when
		// the collection is built, and its Initialize is not awaited. No collection view is
		// created for these rules.
		var orderPaymentTermRules = viewModel.Model.OrderPaymentTermRules.Select(x =>
		{
			var vm = DependencyLocatorBase.Resolve<CompanySettingsOrderPaymentTermRuleViewModel>();
			vm.ParentViewModel = viewModel;
			vm.Model = x;
			vm.Initialize().Forget();
			return vm;
		});
		viewModel.OrderPaymentTermRules = new ObservableCollection<CompanySettingsOrderPaymentTermRuleViewModel>(orderPaymentTermRules);

		// The default selections are copied from the model onto view-model properties, so later
		// edits go through those properties rather than the model fields.
		viewModel.SelectedTaxItem = viewModel.Model.DefaultTaxItem;
		viewModel.SelectedWarehouse = viewModel.Model.DefaultWarehouse;
		viewModel.DebitJournalChartOfAccount = viewModel.Model.DebitJournalChartOfAccount;
		viewModel.CreditJournalChartOfAccount = viewModel.Model.CreditJournalChartOfAccount;
		viewModel.DebitInvoiceLandedCostJournalChartOfAccount = viewModel.Model.DebitInvoiceLandedCostJournalChartOfAccount;
		viewModel.CreditInvoiceLandedCostJournalChartOfAccount = viewModel.Model.CreditInvoiceLandedCostJournalChartOfAccount;

		InitPresetData(viewModel);

		// SourceType must be set before Initialize so the upload control works against the logo
		// storage source. The delete button is hidden on this screen.
		viewModel.UploadImageViewModel.SourceType = StorageSourceType.Logo;
		viewModel.UploadImageViewModel.ShowDeleteButton = false;
		await viewModel.UploadImageViewModel.Initialize();

		viewModel.IsSystemUsesUom = viewModel.Model.IsSystemUsesUom;
		// Units of measure can only be switched on here, never off. If either the current
		// view-model flag or the system flag is true, the result is true.
		viewModel.UseUnitsOfMeasure = viewModel.UseUnitsOfMeasure || viewModel.IsSystemUsesUom;
		viewModel.SystemHasNegativeInventories = await _settingsService.SystemHasNegativeInventories();

		// The child receives the AddCustomerSettings sub-object as its Model. Many
		// customer-related flags are top-level properties of the company model, so they are copied
		// across one by one below.
		viewModel.AddCustomerSettingsViewModel = DependencyLocatorBase.DependencyContainer.Resolve<AddCustomerSettingsViewModel>();
		viewModel.AddCustomerSettingsViewModel.Model = viewModel.Model.AddCustomerSettings;
		viewModel.AddCustomerSettingsViewModel.CustomerCreditLimit = viewModel.Model.CustomerCreditLimit;
		viewModel.AddCustomerSettingsViewModel.AcknowledgementType = viewModel.Model.AcknowledgementType;
		viewModel.AddCustomerSettingsViewModel.AssociateParentCustomerWithChildInformation = viewModel.Model.AssociateParentCustomerWithChildInformation;
		viewModel.AddCustomerSettingsViewModel.AssociateChildCustomerWithParentInformation = viewModel.Model.AssociateChildCustomerWithParentInformation;
		viewModel.AddCustomerSettingsViewModel.ShareParentCustomerCreditLimitToChild = viewModel.Model.ShareParentCustomerCreditLimitToChild;
		viewModel.AddCustomerSettingsViewModel.ShareParentCustomerCreditCardToChild = viewModel.Model.ShareParentCustomerCreditCardToChild;
		viewModel.AddCustomerSettingsViewModel.ShareParentCustomerAchAccountToChild = viewModel.Model.ShareParentCustomerAchAccountToChild;
		viewModel.AddCustomerSettingsViewModel.CreateOrderForParentCustomers = viewModel.Model.CreateOrderForParentCustomers;
		viewModel.AddCustomerSettingsViewModel.ShareSellingPriceFromChildToParentCustomer = viewModel.Model.ShareSellingPriceFromChildToParentCustomer;
		viewModel.AddCustomerSettingsViewModel.CopyDisplayNameFromParentToChildCustomer = viewModel.Model.CopyDisplayNameFromParentToChildCustomer;
		viewModel.AddCustomerSettingsViewModel.CopyParentCreditControlSettingsToNewChildCustomers = viewModel.Model.CopyParentCreditControlSettingsToNewChildCustomers;
		viewModel.AddCustomerSettingsViewModel.ShareTaxBetweenParentAndChildCustomer = viewModel.Model.ShareTaxBetweenParentAndChildCustomer;
		viewModel.AddCustomerSettingsViewModel.ShowParentCustomerWithCustomerNameOnLists = viewModel.Model.ShowParentCustomerWithCustomerNameOnLists;
		viewModel.AddCustomerSettingsViewModel.ShareSellingPriceFromParentToChildCustomer = viewModel.Model.ShareSellingPriceFromParentToChildCustomer;
		viewModel.AddCustomerSettingsViewModel.UseCustomerAddressOnPo = viewModel.Model.UseCustomerAddressOnPo;
		viewModel.AddCustomerSettingsViewModel.HideCustomerNameOnShipTo = viewModel.Model.HideCustomerNameOnShipTo;
		viewModel.AddCustomerSettingsViewModel.UseAddressLine1AsAddressName = viewModel.Model.UseAddressLine1AsAddressName;
		viewModel.AddCustomerSettingsViewModel.TakeCustomerNameFromShipTo = viewModel.Model.TakeCustomerNameFromShipTo;
		viewModel.AddCustomerSettingsViewModel.ShowCustomerDisplayNameOnCustomerList = viewModel.Model.ShowCustomerDisplayNameOnCustomerList;

		viewModel.AddCustomerSettingsViewModel.RequiredCustomerPhone = viewModel.Model.RequiredCustomerPhone;
		viewModel.AddCustomerSettingsViewModel.RequiredCustomerStop = viewModel.Model.RequiredCustomerStop;
		viewModel.AddCustomerSettingsViewModel.RequiredCustomerStopOnMobile = viewModel.Model.RequiredCustomerStopOnMobile;
		viewModel.AddCustomerSettingsViewModel.ShowCustomerDisplayNameOnOrders = viewModel.Model.ShowCustomerDisplayNameOnOrders;
		viewModel.AddCustomerSettingsViewModel.ShowCustomerDisplayNameOnReports = viewModel.Model.ShowCustomerDisplayNameOnReports;
		viewModel.AddCustomerSettingsViewModel.ShowCustomerWithParentsOnReports = viewModel.Model.ShowCustomerWithParentsOnReports;
		viewModel.AddCustomerSettingsViewModel.RequireVendorAcknowledgment = viewModel.Model.RequireVendorAcknowledgment;
		viewModel.AddCustomerSettingsViewModel.LinkItemDescriptionToCustomer = viewModel.Model.LinkItemDescriptionToCustomer;
		viewModel.AddCustomerSettingsViewModel.AutomateLinkingItemDescriptionToCustomer = viewModel.Model.AutomateLinkingItemDescriptionToCustomer;

		viewModel.AddCustomerSettingsViewModel.AutomaticallySaveCustomPrice = viewModel.Model.AutomaticallySaveCustomPrice;
		viewModel.AddCustomerSettingsViewModel.AutoSetWalkInCustomerOnMobile = viewModel.Model.AutoSetWalkInCustomerOnMobile;
		viewModel.AddCustomerSettingsViewModel.CustomerPaymentTermRequiredOnMobile = viewModel.Model.CustomerPaymentTermRequiredOnMobile;
		viewModel.AddCustomerSettingsViewModel.CustomerSalesRepRequiredOnMobile = viewModel.Model.CustomerSalesRepRequiredOnMobile;
		viewModel.AddCustomerSettingsViewModel.CustomerEmailRequiredOnMobile = viewModel.Model.CustomerEmailRequiredOnMobile;
		viewModel.AddCustomerSettingsViewModel.CustomerPhoneRequiredOnMobile = viewModel.Model.CustomerPhoneRequiredOnMobile;
		viewModel.AddCustomerSettingsViewModel.SubCustomerRequiredOnMobile = viewModel.Model.SubCustomerRequiredOnMobile;

		// Take = int.MaxValue with Skip = 0 requests every role group in a single search. The
		// default marketplace role is then chosen from that result.
		var roleGroups = await _roleGroupsService.Search(new OMS.Models.Shared.Filter.Security.RoleGroupFilter { Skip = 0, Take = int.MaxValue });
		viewModel.AddCustomerSettingsViewModel.RoleGroups = roleGroups.ToList();
		// If InviteCustomerToMarketplaceDefaultRoleId is null or matches no loaded group, the
		// default role is null.
		viewModel.AddCustomerSettingsViewModel.InviteCustomerToMarketplaceDefaultRole = roleGroups.FirstOrDefault(x => x.Id == viewModel.Model.InviteCustomerToMarketplaceDefaultRoleId);
		viewModel.AddCustomerSettingsViewModel.ParentViewModel = viewModel;

		// Initialize is awaited only after the child's RoleGroups, default role and parent are
		// set, so it starts with all of these in place.
		await viewModel.AddCustomerSettingsViewModel.Initialize();

		viewModel.SelectedShippingMethod = viewModel.Model.DefaultShippingMethod;
		viewModel.SelectedCustomerShippingMethod = viewModel.Model.DefaultCustomerShippingMethod;
		viewModel.SelectedVendorShippingMethod = viewModel.Model.DefaultVendorShippingMethod;

		// The notification, email, tag and price level loads run in sequence. Only
		// InitializeOutgoingEmailSettings is synchronous.
		await viewModel.InitializeInternalNotifications();

		await viewModel.InitializeInternalUserTaskNotifications();
		viewModel.InitializeOutgoingEmailSettings();
		await viewModel.LoadTagNotificationSettings();
		await viewModel.LoadPriceLevels();

		InitializeReturnTerms(viewModel);
		InitMobileSaleOrderPartialAllocationTypes(viewModel);

		// Each optional reference is fetched only when its id is set. Otherwise the matching
		// view-model property is left as it was before Init.
		if (viewModel.Model.DefaultDropShipVendorId != null)
			viewModel.DefaultDropShipVendor = await _vendorService.LoadById(viewModel.Model.DefaultDropShipVendorId.Value);

		if (viewModel.Model.DefaultFilterCustomerTypeId != null)
			viewModel.DefaultFilterCustomerType = await _customerTypeService.Get(viewModel.Model.DefaultFilterCustomerTypeId.Value);

		// The credit card fee item and the replace-on-sync item are both loaded through the same
		// single-item call, each with a one-element id list.
		if (viewModel.Model.CreditCardFeeItemId != null)
			viewModel.SelectedCreditCardFeeItem = await _itemService.LoadSingleSellingItemById(new() { Ids = new List<long>() { viewModel.Model.CreditCardFeeItemId.Value } });

		if (viewModel.Model.DefaultReplaceOnSyncItemId != null)
			viewModel.SelectedReplaceOnSyncItem = await _itemService.LoadSingleSellingItemById(new() { Ids = new List<long>() { viewModel.Model.DefaultReplaceOnSyncItemId.Value } });


		// Both vendor types are collected into one id list so they can be fetched in a single
		// call, and the call is skipped when neither id is set. If both ids are equal, both
		// properties receive the same entity; an id missing from the result gives null.
		var vendorTypeIds = new List<long>();
		if (viewModel.Model.ForwarderVendorTypeId.HasValue)
		{
			vendorTypeIds.Add(viewModel.Model.ForwarderVendorTypeId.Value);
		}
		if (viewModel.Model.FreightCompanyVendorTypeId.HasValue)
		{
			vendorTypeIds.Add(viewModel.Model.FreightCompanyVendorTypeId.Value);
		}
		if (vendorTypeIds.Count > 0)
		{
			var vendorTypes = await _vendorTypeService.LoadByIds(vendorTypeIds);
			viewModel.ForwarderVendorType = vendorTypes.FirstOrDefault(x => x.Id == viewModel.Model.ForwarderVendorTypeId);
			viewModel.FreightCompanyVendorType = vendorTypes.FirstOrDefault(x => x.Id == viewModel.Model.FreightCompanyVendorTypeId);
		}

		// ToList forces the Select at once, so every vendor and customer numbering view model
		// exists right away. Their Initialize calls are still not awaited.
		viewModel.VendorNumberGenerationSettings = viewModel.Model.VendorNumberGenerationSettings.Select(x =>
		{
			var vm = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
			vm.Model = x;
			vm.ParentViewModel = viewModel;
			vm.Initialize().Forget();
			return vm;
		}).ToList();

		viewModel.CustomerNumberGenerationSettings = viewModel.Model.CustomerNumberGenerationSettings.Select(x =>
		{
			var vm = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
			vm.Model = x;
			vm.ParentViewModel = viewModel;
			vm.Initialize().Forget();
			return vm;
		}).ToList();

		// When the barcode setting is missing or has BusinessObjectType.None, a replacement is
		// written back into the company model itself, not just into the child. The validation
		// flags are set after Initialize, so Initialize runs with the defaults the resolved
		// instance already had; CheckDisableRequiredValidation then applies the new flags.
		viewModel.ItemBarcodeNumberGenerationSetting = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
		if (viewModel.Model.ItemBarcodeGenerationSetting == null || viewModel.Model.ItemBarcodeGenerationSetting.BusinessObjectType == BusinessObjectType.None)
		{
			viewModel.Model.ItemBarcodeGenerationSetting = new() { BusinessObjectType = BusinessObjectType.ItemBarcode };
		}
		viewModel.ItemBarcodeNumberGenerationSetting.Model = viewModel.Model.ItemBarcodeGenerationSetting;
		viewModel.ItemBarcodeNumberGenerationSetting.ParentViewModel = viewModel;
		await viewModel.ItemBarcodeNumberGenerationSetting.Initialize();
		viewModel.ItemBarcodeNumberGenerationSetting.DisableRequiredValidation = true;
		viewModel.ItemBarcodeNumberGenerationSetting.DisableStringLengthValidation = false;
		viewModel.ItemBarcodeNumberGenerationSetting.CheckDisableRequiredValidation();

		viewModel.PalletNumberGenerationSetting = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
		viewModel.PalletNumberGenerationSetting.ParentViewModel = viewModel;
		// Unlike the barcode case, the pallet fallback is given only to the child view model, and
		// Model.PalletNumberGenerationSetting stays null. Prefix validation is set before
		// Initialize and is on only when the pallet prefix is not taken from the store.
		viewModel.PalletNumberGenerationSetting.Model = viewModel.Model.PalletNumberGenerationSetting ?? new() { BusinessObjectType = BusinessObjectType.StoreUnit, SubType = (int)StoreUnitType.Pallet };
		viewModel.PalletNumberGenerationSetting.EnablePrefixRequireValidation = !viewModel.ShowPalletPrefixFromStore;
		await viewModel.PalletNumberGenerationSetting.Initialize();
		viewModel.PalletNumberGenerationSetting.CheckDisableRequiredValidation();

		viewModel.BoxNumberGenerationSetting = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
		viewModel.BoxNumberGenerationSetting.ParentViewModel = viewModel;
		// Same pattern as pallets, with the StoreUnit sub type set to Box and the prefix
		// requirement tied to ShowBoxPrefixFromStore.
		viewModel.BoxNumberGenerationSetting.Model = viewModel.Model.BoxNumberGenerationSetting ?? new() { BusinessObjectType = BusinessObjectType.StoreUnit, SubType = (int)StoreUnitType.Box };
		viewModel.BoxNumberGenerationSetting.EnablePrefixRequireValidation = !viewModel.ShowBoxPrefixFromStore;
		await viewModel.BoxNumberGenerationSetting.Initialize();
		viewModel.BoxNumberGenerationSetting.CheckDisableRequiredValidation();

		viewModel.ItemReceiptUniqueIdNumberGenerationSetting = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
		viewModel.ItemReceiptUniqueIdNumberGenerationSetting.ParentViewModel = viewModel;
		// The item receipt unique id setting never requires a prefix. The fallback object is not
		// written back to the model.
		viewModel.ItemReceiptUniqueIdNumberGenerationSetting.Model = viewModel.Model.ItemReceiptUniqueIdNumberGenerationSetting ?? new() { BusinessObjectType = BusinessObjectType.PalletBox };
		viewModel.ItemReceiptUniqueIdNumberGenerationSetting.EnablePrefixRequireValidation = false;
		await viewModel.ItemReceiptUniqueIdNumberGenerationSetting.Initialize();
		viewModel.ItemReceiptUniqueIdNumberGenerationSetting.CheckDisableRequiredValidation();

		viewModel.InventoryAdjustmentNumberGenerationSetting = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
		viewModel.InventoryAdjustmentNumberGenerationSetting.ParentViewModel = viewModel;
		// Inventory adjustment numbering always requires a prefix. The same fallback and
		// CheckDisableRequiredValidation sequence as the other store numbering settings applies.
		viewModel.InventoryAdjustmentNumberGenerationSetting.Model = viewModel.Model.InventoryAdjustmentNumberGenerationSetting ?? new() { BusinessObjectType = BusinessObjectType.InventoryAdjustment };
		viewModel.InventoryAdjustmentNumberGenerationSetting.EnablePrefixRequireValidation = true;
		await viewModel.InventoryAdjustmentNumberGenerationSetting.Initialize();
		viewModel.InventoryAdjustmentNumberGenerationSetting.CheckDisableRequiredValidation();

		viewModel.ItemAutoNumberingSetting = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
		// As with barcodes, a missing or None setting is replaced in the company model. The child
		// view model is resolved here but only receives its Model after the production line item
		// types are set.
		if (viewModel.Model.ItemAutoNumberingSetting == null || viewModel.Model.ItemAutoNumberingSetting.BusinessObjectType == BusinessObjectType.None)
		{
			viewModel.Model.ItemAutoNumberingSetting = new() { BusinessObjectType = BusinessObjectType.Item };
		}

		// Stored integers are cast straight to ItemType. C# enum casts do not check the value, so
		// an undefined number passes through unchanged. A null or empty source gives an empty
		// collection.
		var productionLineItemTypes = viewModel.Model.ProductionLineItemTypes?.Select(x => (ItemType)x).ToList();
		viewModel.SelectedProductionLineItemTypes = productionLineItemTypes?.Count > 0
			? new ObservableRangeCollection<ItemType>(productionLineItemTypes)
			: new ObservableRangeCollection<ItemType>();

		// Validation flags are set after Initialize, as for barcodes. No
		// CheckDisableRequiredValidation call follows for this setting.
		viewModel.ItemAutoNumberingSetting.Model = viewModel.Model.ItemAutoNumberingSetting;
		viewModel.ItemAutoNumberingSetting.ParentViewModel = viewModel;
		await viewModel.ItemAutoNumberingSetting.Initialize();
		viewModel.ItemAutoNumberingSetting.DisableRequiredValidation = true;
		viewModel.ItemAutoNumberingSetting.DisableStringLengthValidation = false;

		// These two child view models already exist on the parent and are not resolved here. They
		// are only initialized.
		await viewModel.VendorCompanyDataViewModel.Initialize();
		await viewModel.CustomerCompanyDataViewModel.Initialize();

		// Each of the six address rule settings uses the stored ship-to settings or a new empty
		// object. A new object stays only on the child and is not written back to the company
		// model.
		viewModel.SaleOrderAddressRuleSettings.Model = viewModel.Model.SaleOrderShipToSettings ?? new();
		await viewModel.SaleOrderAddressRuleSettings.Initialize();

		viewModel.InvoiceAddressRuleSettings.Model = viewModel.Model.InvoiceShipToSettings ?? new();
		await viewModel.InvoiceAddressRuleSettings.Initialize();

		viewModel.PurchaseOrderAddressRuleSettings.Model = viewModel.Model.PurchaseOrderShipToSettings ?? new();
		await viewModel.PurchaseOrderAddressRuleSettings.Initialize();

		viewModel.CustomerCreditAddressRuleSettings.Model = viewModel.Model.CustomerCreditShipToSettings ?? new();
		await viewModel.CustomerCreditAddressRuleSettings.Initialize();

		viewModel.VendorCreditAddressRuleSettings.Model = viewModel.Model.VendorCreditShipToSettings ?? new();
		await viewModel.VendorCreditAddressRuleSettings.Initialize();

		viewModel.ItemReceiptAddressRuleSettings.Model = viewModel.Model.ItemReceiptShipToSettings ?? new();
		await viewModel.ItemReceiptAddressRuleSettings.Initialize();

		var labels = await _labelService.GetAll();
		// Labels are loaded last, so a failure here still leaves IsInitialized false.
		viewModel.Labels = new ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Label.LabelDto>(labels);

		viewModel.IsInitialized = true;

		return true;
	}

	/// <summary>
	/// Builds the allocation options: Auto and Manual always, NotReserved when skip allocation is
	/// on, BackOrder when back orders are supported. For example, with skip allocation on and back
	/// order off, a stored default of BackOrder is not offered and becomes Auto.
	/// </summary>
	public void InitAllocationTypes(CompanySettingsEditViewModel viewModel)
	{
		var allocationTypes = new List<CompanySettingsAllocationType>() { CompanySettingsAllocationType.Auto, CompanySettingsAllocationType.Manual };
		if (viewModel.SaleOrderSkipAllocation)
		{
			allocationTypes.Add(CompanySettingsAllocationType.NotReserved);
		}
		if (viewModel.SaleOrderSupportBackOrder)
		{
			allocationTypes.Add(CompanySettingsAllocationType.BackOrder);
		}

		viewModel.AllocationTypes = new ObservableRangeCollection<CompanySettingsAllocationType>(allocationTypes);

		if (!viewModel.AllocationTypes.Contains(viewModel.DefaultAllocationType))
		{
			viewModel.DefaultAllocationType = CompanySettingsAllocationType.Auto;
		}
	}

	/// <summary>
	/// NotReserve and NotAutoReserve always come first, and ZeroAllocation is always last, with
	/// BackOrder placed before it when back orders are supported. A default outside the list falls
	/// back to NotReserve.
	/// </summary>
	public void InitCompanyDefaultNotReserveTypes(CompanySettingsEditViewModel viewModel)
	{
		var allocationTypes = new List<NotReserveAllocationSubType> { NotReserveAllocationSubType.NotReserve, NotReserveAllocationSubType.NotAutoReserve };

		if (viewModel.SaleOrderSupportBackOrder)
			allocationTypes.Add(NotReserveAllocationSubType.BackOrder);

		allocationTypes.Add(NotReserveAllocationSubType.ZeroAllocation);

		viewModel.CompanyDefaultNotReserveTypes = new ObservableRangeCollection<NotReserveAllocationSubType>(allocationTypes);

		if (!viewModel.CompanyDefaultNotReserveTypes.Contains(viewModel.CompanyDefaultNotReserveType))
		{
			viewModel.CompanyDefaultNotReserveType = NotReserveAllocationSubType.NotReserve;
		}
	}

	/// <summary>
	/// Reserve options: four base actions, then skip actions, then FreshestInventory and
	/// FreezeCurrentAllocation. With skip allocation and back order on there are 10 options, with
	/// skip allocation only there are 8, and without skip allocation there are 6. The value checked
	/// against this list and reset to ReserveAllByAutoAssign is
	/// PickOrderDefaultActionOnReserveInventoryForPartialPick.
	/// </summary>
	public void InitSaleOrderItemReserveItemActions(CompanySettingsEditViewModel viewModel)
	{
		var itemReserveActions = new List<OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction>
			{
				OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.ReserveAllByAutoAssign,
				OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.ReserveAllByFifo,
				OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.ReserveAllByFefo,
				OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.ReserveAllByAssignedWarehouse
			};

		if (viewModel.SaleOrderSkipAllocation)
		{
			if (viewModel.SaleOrderSupportBackOrder)
			{
				itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.SkipReserverAllocationNotAutoReserve);
				itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.SkipReserverToBackOrder);
				itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.SkipReserverAllocationNotReserved);
				itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.SkipReserverAsZeroAllocation);
			}
			else
			{
				itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.SkipReserverAllocationNotAutoReserve);
				itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.SkipReserverAllocationNotReserved);
			}
		}

		itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.ReserveAllByFreshestInventory);
		itemReserveActions.Add(OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.FreezeCurrentAllocation);

		viewModel.SaleOrderItemReserveItemActions = new ObservableRangeCollection<OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction>(itemReserveActions);

		if (!viewModel.SaleOrderItemReserveItemActions.Contains(viewModel.PickOrderDefaultActionOnReserveInventoryForPartialPick))
		{
			viewModel.PickOrderDefaultActionOnReserveInventoryForPartialPick = OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction.ReserveAllByAutoAssign;
		}
	}

	/// <summary>
	/// The two separate skip allocation checks place BackOrder between NotAutoReserve and
	/// ZeroAllocation. For example, with both flags off the list is NotReserved,
	/// FreezeCurrentAllocation, CancelOrderLine. A default outside the list falls back to
	/// NotReserved.
	/// </summary>
	public void InitPickOrderUnReserveOrderItemActionTypes(CompanySettingsEditViewModel viewModel)
	{
		var unReserveOrderItemActionTypes = new List<UnreserveOrderItemActionType> { UnreserveOrderItemActionType.NotReserved };
		if (viewModel.SaleOrderSkipAllocation)
		{
			unReserveOrderItemActionTypes.Add(UnreserveOrderItemActionType.NotAutoReserve);
		}
		if (viewModel.SaleOrderSupportBackOrder)
		{
			unReserveOrderItemActionTypes.Add(UnreserveOrderItemActionType.BackOrder);
		}
		if (viewModel.SaleOrderSkipAllocation)
		{
			unReserveOrderItemActionTypes.Add(UnreserveOrderItemActionType.ZeroAllocation);
		}
		unReserveOrderItemActionTypes.Add(UnreserveOrderItemActionType.FreezeCurrentAllocation);
		unReserveOrderItemActionTypes.Add(UnreserveOrderItemActionType.CancelOrderLine);

		viewModel.PickOrderUnReserveOrderItemActionTypes = new ObservableRangeCollection<UnreserveOrderItemActionType>(unReserveOrderItemActionTypes);
		if (!viewModel.PickOrderUnReserveOrderItemActionTypes.Contains(viewModel.PickOderDefaultActionOnTheUnReserve))
		{
			viewModel.PickOderDefaultActionOnTheUnReserve = UnreserveOrderItemActionType.NotReserved;
		}
	}

	public void InitPickOrderDefaultActionOnReserveInventoryActions(CompanySettingsEditViewModel viewModel)
	{
		// The list always has five entries. Exactly one of the two missing-inventory variants
		// appears, depending on SupportNegativeInventory.
		var unReserveOrderItemActionTypes = new List<PickOrderDefaultActionOnReserveInventory> { PickOrderDefaultActionOnReserveInventory.PrintLabels };

		// if company setting support negative inventory
		//     add to list ReserveAllMissingNegativeInventory
		// if company setting do not support negative inventory
		// add to list ReserveAllMissingZeroInventory
		if (viewModel.SupportNegativeInventory)
		{
			unReserveOrderItemActionTypes.Add(PickOrderDefaultActionOnReserveInventory.ReserveAllMissingNegativeInventory);
		}
		else
		{
			unReserveOrderItemActionTypes.Add(PickOrderDefaultActionOnReserveInventory.ReserveAllMissingZeroInventory);
		}

		unReserveOrderItemActionTypes.Add(PickOrderDefaultActionOnReserveInventory.ReserveAllByAutoAssign);
		unReserveOrderItemActionTypes.Add(PickOrderDefaultActionOnReserveInventory.ReserveAllByFifo);
		unReserveOrderItemActionTypes.Add(PickOrderDefaultActionOnReserveInventory.ReserveAllByFefo);

		viewModel.PickOrderDefaultActionOnReserveInventoryActions = new ObservableRangeCollection<PickOrderDefaultActionOnReserveInventory>(unReserveOrderItemActionTypes);

		// Switch to the negative inventory action only if previous was ReserveAllMissingZeroInventory but now unavailable
		if (viewModel.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.ReserveAllMissingZeroInventory && viewModel.SupportNegativeInventory)
		{
			viewModel.PickOrderDefaultActionOnReserveInventory = PickOrderDefaultActionOnReserveInventory.ReserveAllMissingNegativeInventory;
		}

		// Switch to the zero inventory action only if previous was ReserveAllMissingNegativeInventory but now unavailable
		if (viewModel.PickOrderDefaultActionOnReserveInventory == PickOrderDefaultActionOnReserveInventory.ReserveAllMissingNegativeInventory && !viewModel.SupportNegativeInventory)
		{
			viewModel.PickOrderDefaultActionOnReserveInventory = PickOrderDefaultActionOnReserveInventory.ReserveAllMissingZeroInventory;
		}

		// After the two swaps above, a missing-inventory default always matches the variant in the
		// list. This fallback to PrintLabels therefore only catches other values that are not
		// offered.
		if (!viewModel.PickOrderDefaultActionOnReserveInventoryActions.Contains(viewModel.PickOrderDefaultActionOnReserveInventory))
		{
			viewModel.PickOrderDefaultActionOnReserveInventory = PickOrderDefaultActionOnReserveInventory.PrintLabels;
		}
	}

	private void InitCompanySizes(CompanySettingsEditViewModel viewModel)
	{
		// Reset to empty first so that a null stored list leaves an empty selection rather than
		// values from an earlier load.
		viewModel.PrefilledCustomerCompanySizes = [];

		if (viewModel.Model.PrefilledCustomerCompanySizes == null)
		{
			return;
		}

		var companySizes = new List<OMS.Models.Shared.Customer.CompanySize>();
		foreach (var companySize in viewModel.Model.PrefilledCustomerCompanySizes)
		{
			// Each stored value is cast straight to CompanySize, with no check that the value is
			// defined in the enum.
			companySizes.Add((OMS.Models.Shared.Customer.CompanySize)companySize);
		}

		viewModel.PrefilledCustomerCompanySizes = new ObservableRangeCollection<OMS.Models.Shared.Customer.CompanySize>(companySizes);
	}

	private void InitSaleOrderDefaultSaveOptionsOnMobile(CompanySettingsEditViewModel viewModel)
	{
		// Reset first for the same reason as company sizes. Note that the result is assigned as a
		// plain List, not an observable collection.
		viewModel.SaleOrderDefaultSaveOptionsOnMobile = [];

		if (viewModel.Model.SaleOrderDefaultSaveOptionsOnMobile == null)
		{
			return;
		}

		var options = new List<OMS.Models.Shared.Settings.SaleOrderDefaultSaveOptionOnMobile>();
		foreach (var option in viewModel.Model.SaleOrderDefaultSaveOptionsOnMobile)
		{
			options.Add((OMS.Models.Shared.Settings.SaleOrderDefaultSaveOptionOnMobile)option);
		}

		viewModel.SaleOrderDefaultSaveOptionsOnMobile = options;
	}

	private void InitPresetData(CompanySettingsEditViewModel viewModel)
	{
		// There is no null check here, so Model.PresetDays and Model.PresetTimes must both be
		// non-null.
		viewModel.PresetDays = new ObservableCollection<OMS.Models.Shared.PresetSettings.PresetDaySettingDto>(viewModel.Model.PresetDays);

		var presetTimesViewModels = new List<PresetTimeSettingViewModel>();
		foreach (var presetTime in viewModel.Model.PresetTimes)
		{
			var viewModelEntity = DependencyLocatorBase.DependencyContainer.Resolve<PresetTimeSettingViewModel>();
			viewModelEntity.Model = presetTime;
			viewModelEntity.ParentViewModel = viewModel;
			// ParentViewModel is set before Initialize is called. Initialize is called inside the
			// loop and its result is not awaited.
			viewModelEntity.Initialize();

			presetTimesViewModels.Add(viewModelEntity);
		}

		viewModel.PresetTimes = new ObservableCollection<PresetTimeSettingViewModel>(presetTimesViewModels);
	}

	private void InitializeReturnTerms(CompanySettingsEditViewModel viewModel)
	{
		var returnTerms = new List<ReturnTermSettingViewModel>();
		foreach (var returnTerm in viewModel.Model.ReturnTerms)
		{
			// Unlike most child view models in Init, the return term view models are not given a
			// ParentViewModel.
			var viewModelEntity = DependencyLocatorBase.Resolve<ReturnTermSettingViewModel>();
			viewModelEntity.Model = returnTerm;
			viewModelEntity.Initialize();

			returnTerms.Add(viewModelEntity);
		}

		viewModel.ReturnTerms = new(returnTerms);
	}
	#region Init Mobile allocation types
	/// <summary>
	/// Offers a fixed set of five options whatever the skip allocation and back order flags are. A
	/// stored choice outside the set falls back to Auto.
	/// </summary>
	public void InitMobileSaleOrderPartialAllocationTypes(CompanySettingsEditViewModel viewModel)
	{
		var allocationTypes = new List<MobileSaleOrderPartialAllocationType>() {
			MobileSaleOrderPartialAllocationType.Auto,
			MobileSaleOrderPartialAllocationType.Manual,
			MobileSaleOrderPartialAllocationType.NotReserved,
			MobileSaleOrderPartialAllocationType.NotAutoReserve,
			MobileSaleOrderPartialAllocationType.BackOrder
		};

		viewModel.MobileSaleOrderPartialAllocationTypes = new ObservableRangeCollection<MobileSaleOrderPartialAllocationType>(allocationTypes);

		if (!viewModel.MobileSaleOrderPartialAllocationTypes.Contains(viewModel.SelectedMobileSaleOrderPartialAllocationType))
		{
			viewModel.SelectedMobileSaleOrderPartialAllocationType = MobileSaleOrderPartialAllocationType.Auto;
		}
	}
	#endregion
}
