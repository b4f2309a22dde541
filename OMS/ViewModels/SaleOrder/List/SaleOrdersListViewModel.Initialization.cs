/*
 * Prepares the sale orders list before it is shown by loading its detail panels, company settings,
 * the current user's role flags, lookup lists and event subscriptions. InitializeInternal hands
 * off to InitializeDataAsync, which awaits most steps one after another. Flags taken from settings
 * and roles are set before LoadParamsAsync and base initialization run, and the lookup collections
 * are filled after that. Request labels and the tag and attention counters load in the background
 * without being awaited. Once all handlers are registered, every item already in the list gets
 * this view model as its parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Modules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses
{
    /// <summary>
    /// The task completes with true when InitializeDataAsync finishes; if any awaited step throws,
    /// the task faults instead.
    /// </summary>
    protected override Task<bool> InitializeInternal() => InitializeDataAsync();

    private async Task<bool> InitializeDataAsync()
    {
        // The four quick-view and schedule panels are initialized one at a time, before any
        // settings are read.
        await ScheduleOrderDetailedPanel.Initialize();
        await SaleOrderQuickViewDetailedPanel.Initialize();
        await PurchaseOrderQuickViewDetailedPanel.Initialize();
        await CustomerQuickViewDetailedPanel.Initialize();
        // Settings are fetched once, and this single value feeds every setting-driven flag below.
        CompanySettingsDto val = await _companySettingsProvider.Get();
        ShowBuckets = val.ShowBucketsAsTabs;
        RaisePropertyChanged(() => ShowBuckets, false, true);
        InitInventoryStatuses(val);
        InitStatuses();
        InitAccountStatuses();
        ShowSoInProcess = _securityManager.CurrentUser.Roles.Contains(UserRoles.CanViewSaleOrderSOIPTab);
        ShowDraftSo = _securityManager.CurrentUser.Roles.Contains(UserRoles.CanViewDraftSOTab);
        CanViewAll = _securityManager.CurrentUser.Roles.Contains(UserRoles.CanViewAllEmployeesSO);
        // A missing department role sets ExcludeChannels, but having the role does not reset the
        // flag to false here.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.CanViewDepartmentSO))
        {
            ExcludeChannels = true;
        }
        // Writing the backing field _selectedTab skips the SelectedTab setter, so
        // InitAvailableStatuses is called by hand and the change is raised afterwards.
        if (!ShowDraftSo)
        {
            _selectedTab = SaleOrderListTab.All;
            InitAvailableStatuses();
            RaisePropertyChanged(() => SelectedTab, false, true);
        }
        DefaultCompanySizes = new List<CompanySize>();
        // A null setting leaves DefaultCompanySizes empty; otherwise each stored int is cast
        // straight to CompanySize, so [1, 3] gives two entries.
        if (val.PrefilledCustomerCompanySizes != null)
        {
            foreach (int companySize in val.PrefilledCustomerCompanySizes)
            {
                DefaultCompanySizes.Add((CompanySize)companySize);
            }
        }
        // Seeding the backing field sets the selection to the defaults without raising a change
        // notification.
        _selectedCompanySizes = new ObservableRangeCollection<CompanySize>(DefaultCompanySizes);
        ShowDepositDue = await _modulesSettingsStorage.CanUseModuleAsync(ModuleType.DepositDue);
        ExcludeWarehouseTypeStores = !val.ShowWarehouseTypeStoreInStoreDropdown;
        UseBrands = val.CustomerUseBrands;
        RaisePropertyChanged(() => UseBrands, false, true);
        UseCategories = val.CustomerUseCategories;
        RaisePropertyChanged(() => UseCategories, false, true);
        UseLabels = val.ShowLabelsForOrder;
        RaisePropertyChanged(() => UseLabels, false, true);
        ShowCustomerDisplayName = val.ShowCustomerDisplayNameOnOrders;
        RaisePropertyChanged(() => ShowCustomerDisplayName, false, true);
        ShowEstimates = val.ShowEstimates;
        RaisePropertyChanged(() => ShowEstimates, false, true);
        ShowRequestOrders = val.ShowRequestOrders;
        RaisePropertyChanged(() => ShowRequestOrders, false, true);
        RenameDraftBucketToEstimates = val.RenameDraftBucketToEstimates;
        RaisePropertyChanged(() => RenameDraftBucketToEstimates, false, true);
        HoldName = val.HoldName;
        RaisePropertyChanged(() => HoldName, false, true);
        SupportTax = val.SupportTax;
        // A dashboard-opened list keeps its preselected warehouse; in both cases SelectedWarehouse
        // is raised so bindings refresh.
        if (!_openedFromDashboard)
        {
            _selectedWarehouse = await _warehouseService.GetDefaultByUser();
        }
        RaisePropertyChanged(() => SelectedWarehouse, false, true);
        // LoadParamsAsync runs after the warehouse and the setting flags are in place and before
        // base initialization.
        await LoadParamsAsync();
        // Only users holding CanCheckInventory get themselves as the default selected user; for
        // everyone else _selectedUser is left unchanged.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.CanCheckInventory))
        {
            UserModel val2 = await _userService.Get(_securityManager?.CurrentUser?.Id);
            DefaultUser = val2;
            _selectedUser = DefaultUser;
            RaisePropertyChanged(() => SelectedUser, false, true);
        }
        // Base initialization runs only after params and user defaults are set; the column
        // selector is refreshed afterwards if one exists.
        await base.InitializeInternal();
        ColumnSelector?.Refresh();
        if (UseBrands)
        {
            IList<BrandDto> val4 = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(val4);
        }
        if (UseCategories)
        {
            IList<NameDescriptionDto> val5 = await _categoryService.GetAllShort(false);
            Categories = new ObservableCollection<NameDescriptionDto>(val5);
        }
        // Skip 0 with Take int.MaxValue asks for every channel in one page; channels are loaded
        // whatever the flags say.
        IList<ECommerceChannelListItemDto> val7 = await _eCommerceChannelService.Search(new SearchFilterModel
        {
            Skip = 0L,
            Take = int.MaxValue
        });
        Channels = new ObservableCollection<ECommerceChannelListItemDto>(val7);
        if (UseLabels)
        {
            // Inactive labels are included, so labels that are no longer active can still be
            // shown.
            IList<LabelDto> val8 = await _labelService.Search(new LabelFilter
            {
                ShowInactive = true,
                Skip = 0L,
                Take = int.MaxValue
            });
            Labels = new ObservableCollection<LabelDto>(val8);
            // Request labels load without being awaited, so initialization carries on while they
            // arrive.
            LoadRequestLabelsAsync(false).Forget();
        }
        IList<NameDto> val9 = await _zoneService.LoadUsedBySaleOrders();
        Zones = new ObservableRangeCollection<NameDto>(val9);
        IList<PaymentTermDto> val10 = await _paymentTermService.GetAll();
        PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(val10);
        await LoadSaleOrderTags();
        await LoadAttentionNeededReasons();
        // Tags and reasons are awaited first so the counters that are refreshed in the background
        // have data to count.
        RefreshTagCounters().Forget();
        RefreshAttentionNeededReasonCounters().Forget();
        _hotKeysService.Register(this, ApplyTagsCommand, Key.T, ModifierKeys.Control);
        // Three order-related message types all lead to the same UpdateSaleOrder handler.
        base.Messenger.Register<CompanySettingsDto>(EventMessageTypes.CompanySettingsSaved, CompanySettingsUpdated, this);
        base.Messenger.Register<long?>(EventMessageTypes.UpdateSaleOrderStatus, UpdateSaleOrder, this);
        base.Messenger.Register<long?>(EventMessageTypes.RefreshSaleOrderList, UpdateSaleOrder, this);
        base.Messenger.Register<long?>(EventMessageTypes.RemoveSaleOrder, UpdateSaleOrder, this);
        // An empty property name makes the handler listen for changes to any user setting.
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_userSettings, UserSettings_PropertyChanged, string.Empty);
        // Both panels are optional, and a null panel simply gets no Saved handler.
        if (SaleOrderListViewItemsPanelViewModel != null)
        {
            SaleOrderListViewItemsPanelViewModel.Saved.Add(SaleOrderListViewItemsPanelViewModel_Saved);
            SaleOrderListViewItemsPanelViewModel.OrderListViewItemsPageType = OrderListViewItemsPageType.SaleOrder;
        }
        if (UpdateSaleOrderItemsStatusPanelViewModel != null)
        {
            UpdateSaleOrderItemsStatusPanelViewModel.Saved.Add(UpdateSaleOrderItemsStatusPanelViewModel_Saved);
        }
        // The items seen here are those present once base initialization has finished.
        foreach (SaleOrderListItemViewModel item in base.Items)
        {
            item.ParentViewModel = this;
        }
        return true;
    }
}
