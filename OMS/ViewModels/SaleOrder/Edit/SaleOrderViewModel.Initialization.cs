/*
 * Loads and prepares the sale order edit view model. InitializeInternal runs the base
 * initialization, hooks the column display name handler and then calls InitViewModel.
 * InitViewModel loads the form builder settings, starts several lookups at once, and copies
 * company settings and user roles into the view model's flags. It then runs the sale order init
 * manager, loads the dictionaries and sets the panel validity. The rest of the file mirrors the
 * saved tag and attention reason into the header, reacts to the threaded assembly setting being
 * checked, and marks each line with whether its item has e-commerce channels.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using Nest;
using OMS.Controls;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Managers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Models.Shared.Settings;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Reports.Client;
using OMS.Reports.DataSources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Modules;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Enums.Item;

#endregion

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<global::OMS.Domain.Models.SaleOrders.SaleOrderModel, global::OMS.Domain.Models.SaleOrders.SaleOrderItemModel, SaleOrderItemViewModel>,
                                  ICustomerPaymentBasedViewModel,
                                  IDiscountableOrderModel,
                                  ICanAttachFileViewModel,
                                  ISaleOrderViewModel,
                                  ICustomerHoldOrder,
                                  IContainsMarkerDetailedPanel,
                                  ISyncEntityViewModel,
                                  ICalculateOrderTotal,
                                  IInvoiceDetailedPanelParent,
                                  IAddFreightParentViewModel,
                                  IHandleEscOrder
{
    /// <summary>
    /// Runs only while ThreadAssemblyItemAsInventoryIfHasStock is being turned on; if the selected
    /// assembly lacks stock the setting is switched back off. Change notifications from this view
    /// model are suppressed for the whole block.
    /// </summary>
    public async Task ThreadAssemblyItemAsInventoryIfHasStockChecked()
    {
        _suppressViewModelManager.AddSuppressedViewModel(this);
        try
        {
            // Only a threaded assembly line is checked; it is treated as inventory only while at
            // least one unit is in stock, the same rule that places it when the item is picked.
            var hasStock = SelectedOrderItem?.SelectedItemShortModel is { Type: ItemType.ThreadedAssembly } item
                           && item.InStock >= 1;

            // Reverts the setting for any other selection or an assembly without stock.
            if (!hasStock)
                ThreadAssemblyItemAsInventoryIfHasStock = false;
        }
        finally
        {
            // Release happens in finally, so an exception while checking stock cannot leave the
            // suppression registered.
            _suppressViewModelManager.ReleaseSuppressedViewModels();
        }

        // The body has no real asynchronous work, so the returned task is already complete when
        // the method returns.
        await Task.CompletedTask;
    }

    /// <summary>
    /// The base initialization is awaited first so the shared state it sets up exists before the
    /// settings below are read. The result is InitViewModel's, which is true unless it throws.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Add(ColumnSelector.RaiseDisplayNameEventHandler);

        return await InitViewModel();
    }

    /// <summary>
    /// InitViewModel registers this view model with the suppression manager for the whole
    /// initialization and releases it in finally. Every property set in between is therefore
    /// applied while suppressed, including the IsChanged resets.
    /// </summary>
    private async Task<bool> InitViewModel()
    {
        try
        {
            _suppressViewModelManager.AddSuppressedViewModel(this);

            // This is awaited because later lines read FormBuilderSettingsViewModel.SaleOrder
            // directly, without waiting.
            await PrepareInitialization();
            // These two loads are not awaited, so initialization continues while they run and
            // their completion is not tracked here.
            InitExpensesColumnPicker().Forget();
            InitLocationTags().Forget();

            // All three tasks are started before any is awaited, so the requests overlap. A new
            // order has no Id, so it cannot have pick orders and gets false without a service
            // call.
            var saleOrderEditAbilityManagerTask = _saleOrderEditAbilityManager.InitializeAsync();
            var taskCompanySettings = _companySettingsProvider.Get();
            var hasPickOrdersTask = Id is null ? Task.FromResult(false) : _saleOrderService.SaleOrderHasPickOrders(Id.Value);

            await saleOrderEditAbilityManagerTask;
            var companySettings = await taskCompanySettings;
            HasPickOrders = await hasPickOrdersTask;

            // These flags are read only after InitializeAsync has completed. The service exposes a
            // permission to edit, which is stored here inverted as CantEdit.
            CantEditSoWithLinkedPickOrder              = !_saleOrderEditAbilityManager.CanEditSoWithLinkedPickOrder;
            AllowEditSoIfDocumentsPrintOnTheShippingSchedule = _saleOrderEditAbilityManager.AllowEditSoIfDocumentsPrintOnTheShippingSchedule;
            AllowEditSoIfDocumentsPrintOnRoutes                                 = _saleOrderEditAbilityManager.AllowEditSoIfDocumentsPrintOnRoutes;

            ManagePiecePerUnitOnSaleOrder    = companySettings.ManagePiecePerUnitOnSaleOrder;
            ViewDiscountAsHorizontalLine     = companySettings.ViewDiscountAsHorizontalLine;
            ThreadAssemblyItemAsInventoryIfHasStock = companySettings.ThreadAssemblyItemAsInventoryIfHasStock;
            AutoAddItemToExistingPO   = companySettings.AutoAddItemToExistingPO;
            AutoAddItemToExistingPOAndMergeQty   = companySettings.AutoAddItemToExistingPOAndMergeQty;
            
            // The hours value is copied only when the setting is on; otherwise the property keeps
            // whatever value it already had.
            if (companySettings.SaleOrderDoNotReserveAfterHours)
                SaleOrderDoNotReserveAfterHoursValue = companySettings.SaleOrderDoNotReserveAfterHoursValue;
            
            // The company settings say which store types to show; the view model stores the
            // opposite as exclude flags.
            ExcludeWarehouseTypeStores       = !companySettings.ShowWarehouseTypeStoreInStoreDropdown;
            ExcludeSalesTypeInAllocationStores = !companySettings.ShowSalesTypeStoreInAllocationStoreDropdown;
            AddressValidationSettingsRule    = companySettings.SaleOrderShipToSettings;
            ContactCardRequiredOnAddressPopup   = companySettings.ContactCardRequiredOnSaleOrderAddressPopup;
            RequiredPaymentTerm              = companySettings.SaleOrderRequiredPaymentTerm;
            InsertHeaderLineOnSaleOrder      = companySettings.InsertHeaderLineOnSaleOrder;
            CustomerPoRequired               = companySettings.SaleOrderCustomerPoRequired;
            // The carrier is required only when the company setting is on and the form builder
            // shows the carrier field. A missing SaleOrder or Carrier section gives null, which
            // fails the == true test, so the result is false.
            CarrierIsRequired                = companySettings.CarrierIsRequiredOnSo && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Carrier?.DisplayOnUi == true;
            CarrierName                      = _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Carrier?.DisplayName;

            UseExpenses              = companySettings.UseExpensesForCustomerFlowOrders;
            TakeCustomerNameFromShipTo       = companySettings.TakeCustomerNameFromShipTo;
            UsePallets               = companySettings.CustomerUsePallets;
            UseCases                 = companySettings.CustomerUseCases;
            AssemblyItemsToBeCheckStockIfNoStock = companySettings.SaleOrderAssemblyItemsToBeCheckStockIfNoStock;
            AutomaticallyRoundUpQty  = companySettings.AutomaticallyRoundUpQty;
            RestrictEnterNotRoundUpSplitShippingQty = companySettings.RestrictEnterNotRoundUpSplitShippingQty;
            CanSkipAllocation         = companySettings.SaleOrderSkipAllocation;
            UseBrands                = companySettings.CustomerUseBrands;
            UseCategories            = companySettings.CustomerUseCategories;
            UseLabels                = companySettings.ShowLabelsForOrder;
            ShowUpdateItemValuesMessage = companySettings.ShowDoYouWantToUpdateItemValuesBasedOnNewItemMessage;
            ShowLabelNextToSoStatus  = companySettings.ShowLabelNextToSoStatus;
            UseItemSelector = companySettings.UseItemSelector;
            CanCombineAllInvoicesIntoOneReport  = companySettings.CombineAllInvoicesIntoOneReport;
            SupportBackOrder         = companySettings.SaleOrderSupportBackOrder;
            AllowSaveAndSentToPickOnTheSalesOrder = companySettings.AllowSaveAndSentToPickOnTheSalesOrder;
            SupportPickUpFlow          = companySettings.SaleOrderSupportVendorPickupFlow;
            ShowCustomerDisplayName     = companySettings.ShowCustomerDisplayNameOnOrders;
            SalesRepMandatory         = companySettings.SalesRepOnSalesOrderMandatory;
            HoldName                  = companySettings.HoldName;
            CanSetDropShip            = companySettings.DropShip;
            ShowRequestOrders         = companySettings.ShowRequestOrders;
            
            AllowAddDiscountWithAdminOverride = companySettings.SOAllowAddDiscountWithAdminOverride;
            AllowDropshipForFreightItem = companySettings.SOAllowDropshipForFreightItem;
            AllowDropshipForHeaderItem = companySettings.SOAllowDropshipForHeaderItem;
            AllowBulkAllocationForFreightItem = companySettings.SOAllowBulkAllocationForFreightItem;
            SOAllowBulkAllocationForHeaderItem = companySettings.SOAllowBulkAllocationForHeaderItem;
            
            // Item discounts are shown when the override setting allows them or when the current
            // user holds the company account administrator role.
            ShowItemsDiscount= AllowAddDiscountWithAdminOverride || _securityManager.CurrentUser.Roles.Contains(UserRoles.CompanyAccountAdministratorRole);
            HideCustomerNameOnShipToAddress = companySettings.HideCustomerNameOnShipTo;
            DontChangeShippingZoneAfterShippingAddressChangingOnSoSho    = companySettings.DontChangeShippingZoneAfterShippingAddressChangingOnSoSho;
            AutoOpenOptions           = companySettings.AutoOpenOptions;
            DefaultAllocationType     = companySettings.DefaultAllocationType;
            DropShipByDefault         = companySettings.ForceSaleOrderDropshipMode;
            SaleOrderDisplayCheckStockStatusForNonOrderableItems = companySettings.SaleOrderDisplayCheckStockStatusForNonOrderableItems;
            SupportTax                = companySettings.SupportTax;

            // When tax is not supported, any tax item already set is cleared so it cannot be
            // applied.
            if (!SupportTax)
                TaxItem = null;

            ShippingZoneRequired = companySettings.ShippingZoneRequired;

            // True only when inventory, non-inventory, group and assembly items are all hidden and
            // service items are not. For example, if assembly items are still shown, the pattern
            // fails and the result is false.
            CanSearchOnlyServiceItems = companySettings is
            {
                DontShowInventoryItemsOnSalesOrder   : true,
                DontShowNonInventoryItemsOnSalesOrder: true,
                DontShowGroupItemsOnSalesOrder       : true,
                DontShowAssemblyItemsOnSalesOrder    : true,
                DontShowServiceItemsOnSalesOrder     : false
            };
            
            // This is stored in a private field rather than a bindable property.
            _copyQtyAndUomForItem = companySettings.CopyQtyAndUomForItem;
            
            LinkItemDescriptionToCustomer = companySettings.LinkItemDescriptionToCustomer;
            AutomateLinkingItemDescriptionToCustomer = companySettings.AutomateLinkingItemDescriptionToCustomer;
            DontAutomaticallyAllocateFromStorageLocation = companySettings.DontAutomaticallyAllocateFromStorageLocation;
            
            ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo = companySettings.ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo;
            // The panel takes the customer selected at this point, before
            // _saleOrderInitManager.Init runs. Both values are null when no customer is selected.
            ItemSummaryPanel.CustomerId                      = SelectedCustomer?.Id;
            ItemSummaryPanel.CustomerName                    = SelectedCustomer?.Name;

            // The == true test turns a missing form builder section or field into false.
            CanShowSubtotalTitle       = _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Item?.DisplayOnUi == true;
            CanShowSubtotalDescription = _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Description?.DisplayOnUi == true;

            HideHeaderSubtotalForItemFromWizardPanel = companySettings.HideHeaderSubtotalForItemFromWizardPanel;
            OpenItemListTabByDefaultOnWizardPanel    = companySettings.OpenItemListTabByDefaultOnWizardPanel;
            AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder = companySettings.AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder;
            AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease = companySettings.AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease;

            // When brands or categories are off, their tasks are already-completed empty lists, so
            // the single Task.WhenAll below can wait on all six tasks the same way.
            var areasTask = _dynamicDictionaryService.Get(DynamicDictionaryType.Area);
            var brandsTask = UseBrands ? _brandService.GetAll() : Task.FromResult((IList<BrandDto>)[]);
            var categoriesTask = UseCategories ? _categoryService.GetAllShort() : Task.FromResult((IList<NameDescriptionDto>)[]);

            // Take of int.MaxValue asks for every sales representative in one page.
            var altSalesRepRequest = new SalesRepresentativeFilter { Skip = 0, Take = int.MaxValue };

            var altSalesRepsTask = _salesRepresentativeService.Search(altSalesRepRequest);
            var presetTimesTask = _companySettingsProvider.GetPresetTimesSettings();
            var presetDaysTask = _companySettingsProvider.GetFilteredPresetDaysSettings();

            // Labels are loaded without being awaited, and only when labels are enabled.
            if (UseLabels)
                RefreshLabels().Forget();

            // This receives the view model, the order Id and the requested item ids. The calls
            // after it read Model as Init left it.
            await _saleOrderInitManager.Init(this, Id, RequestedItemIds);
            PopulateInlineAssignmentSelections();
            InvoicedColumnName = GetInvoicedColumnName();

            if (ModulesViewModel is not null)
            {
                await ModulesViewModel.InitCoreModules();
                // Channels are shown only when ECommerce is among the enabled modules; a null
                // module list gives false. If ModulesViewModel is null, CanShowChannels is left as
                // it was.
                CanShowChannels = ModulesViewModel?.EnabledModules?.Where(x => x == ModuleType.ECommerce).Any() ?? false;
            }

            // This is not awaited. UpdateChannelsInfo returns at once when channels are not shown.
            UpdateChannelsInfo().Forget();
            
            // If any of the six tasks fails, WhenAll throws and the remaining assignments are
            // skipped, but the finally block still releases suppression. The awaits that follow
            // only unwrap results that are already complete.
            await Task.WhenAll(brandsTask, categoriesTask, altSalesRepsTask, presetTimesTask, presetDaysTask, areasTask);

            var areas = await areasTask;

            // The pattern fails for both a null result and an empty item list, so the area field
            // is shown only when the dictionary has at least one entry.
            if (areas is { Items.Count: > 0 })
            {
                ShowArea = true;
                AreaDictionaryName = areas.Name;
            }
            
            // Brands and Categories are assigned only when their feature is on; otherwise they
            // keep their previous values.
            if (UseBrands)
            {
                var brands = await brandsTask;
                Brands = new(brands);
            }

            if (UseCategories)
            {
                var categories = await categoriesTask;
                Categories = new List<NameDescriptionDto>(categories);
            }

            var altSalesReps = await altSalesRepsTask;
            AltSalesReps = altSalesReps.ToList();

            var presetTimeSettings = await presetTimesTask;
            PresetTimes = new ObservableCollection<PresetTimeSettingDto>(presetTimeSettings);

            var presetDaySettings = await presetDaysTask;
            PresetDays = new(presetDaySettings);

            // This reset keeps the values loaded so far from counting as user edits. It is
            // repeated later, after more properties are set.
            IsChanged = false;
            
            PaymentPanel?.Initialize().Forget();

            // Orders created from an estimate use the estimates tab name; all others use the sale
            // orders name.
            SaleOrderTypeTabName = Model.CreatedBasedOnEstimate
                ? Resources.Dictionary.t_Estimates
                : Resources.Dictionary.t_SaleOrders;
            ColumnSelector.Refresh();
            ExpensesColumnSelector.Refresh();
            UpdateUom();
            UpdateCanSplitItemsByAvailability();
            // The assigned user can be changed only while no line has an invoiced quantity other
            // than null or 0. An order with no lines passes, because All is true on an empty set.
            CanEditAssignedUser = OrderItems.All(x => x.InvoicedQty is null or 0);
            RaisePropertyChanged(() => CanEditAssignedUser);

            AutoSelectLtlCarrier = companySettings.AutoSelectLtlCarrier;
            NumCasesToSelectLtlCarrier = companySettings.NumCasesToSelectLtlCarrier;

            // The LTL carrier is looked up only when auto-selection is on and a case threshold is
            // set. Take 1 returns at most one LTL carrier, and FirstOrDefault gives null when
            // there is none.
            if (AutoSelectLtlCarrier && NumCasesToSelectLtlCarrier != null)
            {
                var carriers = await _carrierService.Search(new CarrierFilter
                {
                    CarrierTypes = new List<CarrierType> { CarrierType.LessThanTruckLoad },
                    Skip         = 0,
                    Take         = 1
                });

                LTLCarrier = carriers.FirstOrDefault();
            }

            // InitPanels is handed to DelayedCall and not awaited, so initialization finishes
            // before the panels are set up.
            DelayedCall(InitPanels, true, 500).Forget();
            
            // Every 3 seconds the timer calls OnTimerTick, which refreshes the item summary panel
            // while it is visible.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            _timer.Tick += OnTimerTick;
            _timer.Start();

            CalculateTotalAmount();

            // The info panel is valid only if all three checks pass. For example, if a sales rep
            // is mandatory and none is set, valid1 is false and so is IsValidInfoPanel. valid3
            // needs a unique customer PO, unless the model skips that check, and a non-empty PO
            // when one is required.
            bool valid1 = !SalesRepMandatory || SalesRepresentative != null;
            bool valid2 = !RequiredPaymentTerm || PaymentTerm != null;
            var  valid3 = (Model.NoNeedValidateCustomerPoNumber || IsCustomerPoNumberUnique) && (!CustomerPoRequired || !string.IsNullOrEmpty(CustomerPO));

            IsValidInfoPanel = valid1 && valid2 && valid3;

            // The null-conditional chain with == true makes a missing user or role list count as
            // lacking the role.
            var canCreateInvoice = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.CreditCardSalesRole) == true;
            var canCreatePayment = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PaymentCreateOnlyRole) == true;
            var canCreateShipping = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ShippingCreateOnlyRole) == true;

            // Estimates keep Model.CanCreateInvoice untouched. For other orders it is true only
            // when the CanCreateInvoice property is true and the user has both the credit card
            // sales role and the payment create role.
            if (!IsEstimate)
                Model.CanCreateInvoice = CanCreateInvoice && canCreateInvoice && canCreatePayment;

            CanShipAndInvoice = canCreateShipping;
            // IsChanged is reset again after the validity and invoice assignments above.
            IsChanged = false;

            RaiseRelatedOrderStateChanged();
        }
        finally
        {
            // Release happens in finally, so a failing service call cannot leave this view model
            // suppressed.
            _suppressViewModelManager.ReleaseSuppressedViewModels();
        }

        // True is reached only on normal completion; any exception from the steps above passes to
        // the caller instead.
        return true;
    }

    private void OnTimerTick(object? sender, EventArgs e)
    {
        // Property notifications are raised only while the panel is visible, so a hidden panel
        // costs nothing on each tick.
        if (ItemSummaryPanel.IsVisiblePanel)
            ItemSummaryPanel.RaisePropertiesChanged();
    }

    // Settings the initialisation reads without awaiting (the form builder layout) are loaded
    // before it starts.
    private async Task PrepareInitialization()
    {
        // The form builder settings are initialized only when not yet loaded, so a second
        // initialization reuses them.
        if (_formBuilderSettingsManager.FormBuilderSettingsViewModel == null)
        {
            await _formBuilderSettingsManager.Initialize();
        }
    }

    // Mirrors the saved tag and whole-order attention reason into the header selections without
    // writing to Model.
    private void PopulateInlineAssignmentSelections()
    {
        // The flag marks the change as not coming from the user, so nothing treats it as a new
        // tag pick.
        _suppressTagAssign = true;
        try
        {
            // A DTO is built from the model's tag fields so the selector shows the saved tag. No
            // TagId gives no selection.
            SelectedTag = Model.TagId is null
                ? null
                : new DocumentTagDto
                {
                    Id = Model.TagId,
                    Name = Model.TagName,
                    Color = Model.TagColor,
                    BusinessObjectType = BusinessObjectType.SaleOrder
                };
        }
        finally
        {
            // The flag is cleared in finally, so an exception from the SelectedTag setter cannot
            // leave tag assignment switched off.
            _suppressTagAssign = false;
        }

        // The attention reason uses the same guard pattern as the tag.
        _suppressAttentionNeededReasonAssign = true;
        try
        {
            SelectedAttentionNeededReason = Model.AttentionNeededReasonId is null
                ? null
                : new AttentionNeededReasonListItemDto
                {
                    Id = Model.AttentionNeededReasonId,
                    Name = Model.AttentionNeededReasonName,
                    Description = Model.AttentionNeededReasonDescription,
                    BusinessObjectType = BusinessObjectType.SaleOrder
                };
        }
        finally
        {
            _suppressAttentionNeededReasonAssign = false;
        }
    }

    public async Task UpdateChannelsInfo()
    {
        // Nothing is requested when channels are hidden or property change is suppressed.
        if (!CanShowChannels || SuppressPropertyChange)
        {
            return;
        }

        // Only lines bound to an item are sent; Distinct keeps a repeated item from being
        // requested twice.
        var ids = OrderItems.Where(x => x.Model?.Item?.Id != null).Select(x => x.Model.Item.Id.Value).Distinct().ToList();

        // An order with no item-bound lines makes no service call, and the lines' channel flags
        // are left as they are.
        if (ids.Count == 0)
        {
            return;
        }

        // The service receives the distinct item ids, and the Id of each entry it returns is
        // matched against the lines' item ids below.
        var channelsCountInfoList = await _eCommerceChannelService.GetChannelsCountByItem(new IdsModel { Ids = ids });

        // Each line whose item id appears in the result is marked as having channels, and every
        // other line is marked as not having them. Lines that share an item get the same flag.
        // Each line scans the whole result list, so the work grows with lines times results.
        OrderItems.Where(x => channelsCountInfoList.Any(c => c.Id == x.Model?.Item?.Id)).ToList().ForEach(SetHasChannelTrue);
        OrderItems.Where(x => !channelsCountInfoList.Any(c => c.Id == x.Model?.Item?.Id)).ToList().ForEach(SetHasChannelFalse);
    }
}
