/*
 * Prepares the ship-order schedule list before it is first shown. Each child detail panel is
 * initialized first. Company settings and enabled modules then set the display flags, the default
 * filters and the QC sub-status options. Lookup data for carriers, SCAC codes, tags, pickers and
 * vendors is loaded, plus brands, categories and labels when their settings allow. Messenger
 * events and the panels' Saved events are wired to this view model's handlers. The base
 * InitializeInternal runs in the middle, after flags, filters and subscriptions are in place and
 * before the setting-dependent lookups load.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DevExpress.Xpf.Scheduling;
using DevExpress.XtraPrinting;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Domain.Helpers;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Modules;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using DevExpress.Xpf.Core;
using OMS.Core;
using OMS.Models.Schedule;
using OMS.Models.Shared.Auth;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Reports.Client;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ECommerce.Models;
using OMS.Models.Shared.Enums;
using DevExpress.Data;
using System.Collections.Concurrent;
using OMS.Remote.Services.Customer;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
    {
        /// <summary>
        /// Returns true only after every step has completed; an exception from any awaited call
        /// propagates and leaves the later steps undone.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // Panels are initialized one at a time in this order, before their Saved events are
            // subscribed further down.
            await _pickOrderQuickViewDetailedPanel.Initialize();
            await TrackingInfoPanel.Initialize();
            await ShipOrderScheduleViewItemsDetailedPanelViewModel.Initialize();
            await SaleOrderListViewItemsPanelViewModel.Initialize();
            await SplitShipOrderListByItemsDetailedPanelViewModel.Initialize();
            await ScheduleOrderDetailedPanel.Initialize();
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await ShipOrderQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await PurchaseOrderQuickViewDetailedPanel.Initialize();
            await VendorCreditQuickViewDetailedPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();
            await TransferOrderQuickViewPanel.Initialize();
            await SendEmailToTrackingCompaniesPanel.Initialize();
            await TransferOrderActionsManagerPanelViewModel.Initialize();
            // The public property is assigned only after the panel behind the field has finished
            // initializing, so anything bound to it sees an initialized panel.
            PickOrderQuickViewDetailedPanel = _pickOrderQuickViewDetailedPanel;

            // SelectedBucket here still holds its prior value because SetDefaultBucket runs later.
            // For any bucket except Finished, HoldOrder becomes false and UnholdOrder true; in
            // Finished both keep whatever they held.
            if (SelectedBucket != ShipOrderSchedulingBucket.Finished)
            {
                HoldOrder = false;
                UnholdOrder = true;
            }

            // The scheduler opens in month view with no appointments selected.
            SelectedSchedulerType = ViewType.Month;
            SelectedAppointments = new List<ShipOrderScheduleListAppointmentModel>();
            _warehouse = await _warehouseService.GetDefaultByUser();
            // Company settings are read here, again before UpdateRoutingDocumentAvailability, and
            // a third time inside FinanceSettingsInitialize.
            var settings = await _companySettingsProvider.Get();
            var enabledModules = await _modulesSettingsStorage.GetEnabledModules();
            // ShowAllCarriers is the inverse of the LTL-only setting, so turning that setting on
            // hides non-LTL carriers.
            ShowAllCarriers = !settings.ShowOnlyLtlOnShippingSchedule;
            OpenPickOrderQuickViewByClickingOnPickOrderStatus = settings.OpenPickOrderQuickViewByClickingOnPickOrderStatus;
            RouteToActivePickOrderFromShippingSchedule = settings.RouteToActivePickOrderFromShippingSchedule;
            // The till-today and till-tomorrow defaults are kept separately for the unscheduled
            // and scheduled tabs, giving four independent flags.
            _filterShippingScheduleTillTodayOnUnscheduledTab = settings.FilterShippingScheduleTillTodayByDefault;
            _filterShippingScheduleTillTomorrowOnUnscheduledTab = settings.FilterShippingScheduleTillTomorrowByDefault;
            _filterShippingScheduleTillTodayOnScheduledTab = settings.FilterShippingScheduleTillTodayByDefaultOnScheduledTab;
            _filterShippingScheduleTillTomorrowOnScheduledTab = settings.FilterShippingScheduleTillTomorrowByDefaultOnScheduledTab;
            _timeOfEndDay = settings.ShippingScheduleTimeOfEndDay;
            ExcludeSalesTypeInAllocationStores = !settings.ShowSalesTypeStoreInAllocationStoreDropdown;
            PrintWithoutPackingSlipByDefault = settings.PickAndGenerateLabelDoNotPrintPackingSlip;
            SupportNegativeInventory = settings.SupportNegativeInventory;
            // Inventory statuses depend on both the company settings and the enabled modules.
            InitInventoryStatuses(settings, enabledModules);
            InitAccountStatuses();
            // The same default customer type seeds both the stored default and the current
            // CustomerType filter.
            DefaultFilterCustomerType = await _customerTypeService.GetDefaultFilterCustomerType();
            CustomerType = DefaultFilterCustomerType;

            // Channel orders are excluded when the user lacks the ECommerceAdmin role or when the
            // setting forces channel-only display. For example, an ECommerceAdmin with that
            // setting off leaves ExcludeChannels unchanged.
            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.ECommerceAdmin) || settings.ECommerceShippingScheduleShowOnlyChannelOrders)
            {
                ExcludeChannels = true;
                RaisePropertyChanged(() => ExcludeChannels);
            }

            // After the default bucket is chosen, an explicit change notification is raised for
            // SelectedBucket.
            SetDefaultBucket();
            RaisePropertyChanged(nameof(SelectedBucket));
            // An empty search filter loads the carrier list without narrowing it.
            await SearchCarriersByName(new SearchFilterModel());
            await SearchScacCodesByName();
            DefaultCompanySizes = new List<CompanySize>();
            
            // When no prefilled sizes are configured, DefaultCompanySizes stays empty; otherwise
            // each stored value is cast to CompanySize.
            if (settings.PrefilledCustomerCompanySizes != null)
            {
                foreach (var item in settings.PrefilledCustomerCompanySizes)
                {
                    DefaultCompanySizes.Add((CompanySize)item);
                }
            }

            // The selected company sizes start from the defaults, while the order, picked and QC
            // sub-status selections start empty.
            _selectedCompanySizes = new ObservableRangeCollection<CompanySize>(DefaultCompanySizes);
            _selectedOrderStatuses = new ObservableRangeCollection<ShipOrderStatus>();
            _selectedPickedStatuses = new ObservableRangeCollection<PickedStatus>();
            _selectedQcSubStatuses = new ObservableRangeCollection<NameValueModel<QcSubStatus>>();
            // Form-builder settings may be absent. Each QC option name then falls back to the
            // enum's description when no display name is configured.
            var formBuilderSettingsItem = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ShippingSchedule;
            QcSubStatusOptions = new List<NameValueModel<QcSubStatus>>
            {
                new()
                {
                    Name = formBuilderSettingsItem?.AwaitingVerificationFilterName?.DisplayName ?? QcSubStatus.AwaitingVerification.GetEnumDescription(),
                    Value = QcSubStatus.AwaitingVerification
                },
                new()
                {
                    Name = formBuilderSettingsItem?.InCheckingFilterName?.DisplayName ?? QcSubStatus.InChecking.GetEnumDescription(),
                    Value = QcSubStatus.InChecking
                },
                new()
                {
                    Name = formBuilderSettingsItem?.VerifiedFilterName?.DisplayName ?? QcSubStatus.Verified.GetEnumDescription(),
                    Value = QcSubStatus.Verified
                }
            };
            // F3 is bound to SendToPickCommand for this view model.
            _hotKeysService.Register(this, SendToPickCommand, Key.F3);
            // Each flag copied from settings is followed by its own change notification.
            UseBrands = settings.CustomerUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = settings.CustomerUseCategories;
            RaisePropertyChanged(() => UseCategories);
            UseLabels = settings.ShowLabelsForOrder;
            RaisePropertyChanged(() => UseLabels);
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);
            SupportVendorPickupFlow = settings.SaleOrderSupportVendorPickupFlow;
            RaisePropertyChanged(() => SupportVendorPickupFlow);
            HoldName = settings.HoldName;
            RaisePropertyChanged(() => HoldName);
            UnholdName = settings.UnholdName;
            RaisePropertyChanged(() => UnholdName);
            UseCases = settings.CustomerUseCases;
            RaisePropertyChanged(() => UseCases);
            // ShowCreateInvoice is the inverse of the hide setting.
            ShowCreateInvoice = !settings.ShippingScheduleHideCreateInvoiceButton;
            RaisePropertyChanged(() => ShowCreateInvoice);

            // A sales rep gets their own rep as both the selected filter and the default one.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.SalesRep))
            {
                SelectedSalesRep = _securityManager.CurrentSalesRep;
                DefaultSalesRep = _securityManager.CurrentSalesRep;
            }

            InitShipOrderNumber(false);
            InitRoutingTags();
            // The settings are fetched again here and used to decide whether routing documents are
            // available.
            var companySettings = await _companySettingsProvider.Get();
            UpdateRoutingDocumentAvailability(companySettings);
            await FinanceSettingsInitialize();
            // This view model is the recipient for each messenger registration.
            Messenger.Register<long?>(EventMessageTypes.RepackingAllocationProcessed, UpdateShipOrder, this);
            Messenger.Register<CompanySettingsDto>(EventMessageTypes.CompanySettingsSaved, CompanySettingsUpdated, this);
            Messenger.Register<long>(EventMessageTypes.InvoiceDeleted, InvoiceDeleted, this);
            // The four quick-view panels registered after the first four lines all share the
            // ShipOrderQuickViewSaved handler.
            ShipOrderScheduleViewItemsDetailedPanelViewModel.Saved += ShipOrderScheduleViewItemsDetailedPanelViewModel_Saved;
            ScheduleOrderDetailedPanel.Saved += ScheduleOrderDetailedPanel_Saved;
            SplitShipOrderListByItemsDetailedPanelViewModel.Saved += SplitShipOrderListByItemsDetailedPanelViewModel_Saved;
            SaleOrderListViewItemsPanelViewModel.Saved += SaleOrderListViewItemsPanelViewModelOnSaved;
            ShipOrderQuickViewDetailedPanel.Saved += ShipOrderQuickViewSaved;
            CustomerCreditQuickViewDetailedPanel.Saved += ShipOrderQuickViewSaved;
            PurchaseOrderQuickViewDetailedPanel.Saved += ShipOrderQuickViewSaved;
            VendorCreditQuickViewDetailedPanel.Saved += ShipOrderQuickViewSaved;
            SaleOrderListViewItemsPanelViewModel.OrderListViewItemsPageType = OrderListViewItemsPageType.ShipOrderScheduled;

            // The base initialization runs only after the filters, flags and event subscriptions
            // above are set.
            await base.InitializeInternal();

            // Brands, categories and labels are loaded only when their settings flags are on;
            // otherwise those collections keep their previous values.
            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAllShort(false);
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }

            if (UseLabels)
            {
                // Skip 0 with Take int.MaxValue requests every matching label in a single page.
                var labels = await _labelService.Search(new LabelFilter()
                {
                    Skip = 0,
                    Take = int.MaxValue
                });
                Labels = new ObservableCollection<LabelDto>(labels);
            }

            await LoadShipOrderTags();
            await LoadAttentionNeededReasons();
            // Both counter refreshes are started without being awaited, so this method can return
            // before they finish.
            RefreshTagCounters().Forget();
            RefreshAttentionNeededReasonCounters().Forget();
            // ColumnSelector may be null, in which case nothing is refreshed.
            ColumnSelector?.Refresh();
            // Passing an empty property name subscribes the handler to changes of any property on
            // _userSettings.
            PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            // The scheduler starts on today's date at midnight.
            SchedulerDate = DateTime.Now.Date;
            
            // A single resource with Id 1 and an empty name is set up for appointments.
            AppointmentsResources = new List<AppointmentsBaseResource>()
            {
                new()
                {
                    Id = 1,
                    Name = string.Empty
                }
            };
            
            // Pickers are users holding the Picker company role; both pickers and vendors are
            // materialized into lists.
            Pickers = (await _userService.LoadByCompanyRoles([UserCompanyRole.Picker])).ToList();
            Vendors = (await _vendorService.LoadVendorsAwaitingPo()).ToList();

            return true;
        }

        /// <summary>
        /// The debt-hold check the list's shipping runs through; null while the company does not
        /// track past-due orders, so no customer counts as held for debt.
        /// </summary>
        public DebtHoldService DebtHoldService { get; private set; }

        /// <summary>
        /// Applies the company's finance settings to the list: the debt-hold check is used only
        /// while the company tracks past-due orders.
        /// </summary>
        private async Task FinanceSettingsInitialize()
        {
            // The settings are read again here rather than passed in by the caller.
            var settings = await _companySettingsProvider.Get();
            DebtHoldService = settings.DoNotTrackPastDueOrder ? null : _debtHoldService;
        }
    }
}
