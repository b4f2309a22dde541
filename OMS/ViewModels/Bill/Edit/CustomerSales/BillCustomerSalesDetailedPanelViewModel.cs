/*
 * Drives a bill's customer-sales panel with two tabs, a customer list and a by-item group list,
 * and loads each tab the first time it is shown. InitData points both lists at the bill, selects
 * the Customers tab and starts that load. Switching tabs cancels the search of the tab being left
 * and loads the new tab if it has not been requested yet. Both loads share a counter, so
 * IsDataLoading stays on until every running load has ended. Clearing or closing cancels the
 * searches, empties both lists and resets the request flags, so the next open loads again.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Bill;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.Edit.CustomerSales.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSalesDetailedPanelViewModel : DetailedPanelViewModel<long>
{
    private bool _canViewProfitAndLoss;
    private bool _hasLoaded;
    /// <summary>
    /// Set when the group load finishes, even if it fails; it feeds AreGroupsEmpty.
    /// </summary>
    private bool _hasLoadedGroups;
    /// <summary>
    /// The request flags limit each tab to one load per open; ClearBothTabs resets them.
    /// </summary>
    private bool _customersRequested;
    private bool _groupsRequested;
    /// <summary>
    /// Number of loads currently running across both tabs.
    /// </summary>
    private int _pendingLoads;
    private long _customerCount;
    private BillCustomerSalesPanelTab _selectedTab;

    #region Events

    public FastSmartWeakEvent<EventHandler<EventArgs>> ViewProfitAndLossRequested { get; } = new();

    #endregion

    public BillCustomerSalesDetailedPanelViewModel(IValidationManager validationManager,
                                                   ViewParams viewParams,
                                                   NavigationManager navigationManager,
                                                   Messenger messenger,
                                                   BillCustomerSalesListViewModel customers,
                                                   BillCustomerSaleGroupListViewModel groups) : base(validationManager, viewParams, navigationManager, messenger)
    {
        Customers = customers;
        Groups = groups;
    }

    public DelegateCommand ViewProfitAndLossCommand
        => GetCommand(() => ViewProfitAndLossCommand, ViewProfitAndLoss, CanViewProfitAndLossExecute);

    public BillCustomerSalesListViewModel Customers { get; }

    public BillCustomerSaleGroupListViewModel Groups { get; }

    /// <summary>
    /// OnTabChanged runs only when the setter reports a change, and it receives the tab being left.
    /// </summary>
    public BillCustomerSalesPanelTab SelectedTab { get => _selectedTab; set { var previous = _selectedTab; if (SetProperty(() => SelectedTab, ref _selectedTab, value)) OnTabChanged(previous); } }

    public long CustomerCount { get => _customerCount; set { _customerCount = value; RaisePropertyChanged(() => CustomerCount); } }

    public bool CanViewProfitAndLoss { get => _canViewProfitAndLoss; set { _canViewProfitAndLoss = value; RaisePropertyChanged(() => CanViewProfitAndLoss); } }

    public bool HasLoaded { get => _hasLoaded; set => SetProperty(() => HasLoaded, ref _hasLoaded, value); }

    /// <summary>
    /// Stays false until the customer load has finished, so a panel that has not loaded yet is not
    /// shown as empty.
    /// </summary>
    public bool IsEmpty => HasLoaded && Customers.Items?.Count == 0;

    public bool AreGroupsEmpty => _hasLoadedGroups && Groups.Items?.Count == 0;

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        await Customers.Initialize();
        await Groups.Initialize();

        return true;
    }

    protected override void InitData(long param)
    {
        InitModel(param);
        Customers.BillId = param;
        Groups.BillId = param;
        // If this changes the tab, OnTabChanged already requests the customer load and the call
        // below returns early; otherwise the call below starts the load.
        SelectedTab = BillCustomerSalesPanelTab.Customers;
        EnsureCustomersLoaded();
    }

    protected override void DestroyInternal()
    {
        CancelBothTabs();
        Customers?.Destroy();
        Groups?.Destroy();
        base.DestroyInternal();
    }

    protected override void ClearDataInternal()
    {
        ClearBothTabs();
    }

    protected override void ClosePanel()
    {
        base.ClosePanel();
        ClearBothTabs();
    }

    private void EnsureCustomersLoaded()
    {
        if (_customersRequested)
        {
            return;
        }
        _customersRequested = true;
        // The load is started without awaiting, so InitData and the tab setter return at once.
        LoadCustomersAsync().Forget();
    }

    private void EnsureGroupsLoaded()
    {
        if (_groupsRequested)
        {
            return;
        }
        _groupsRequested = true;
        LoadGroupsAsync().Forget();
    }

    private async Task LoadCustomersAsync()
    {
        _pendingLoads++;
        IsDataLoading = true;
        try
        {
            await Customers.Search(true);
        }
        finally
        {
            // Example: when customers and groups both run, the counter reaches 2. The first to
            // finish drops it to 1 and loading stays on; the second drops it to 0 and turns
            // loading off. HasLoaded is set even if the search throws.
            IsDataLoading = --_pendingLoads > 0;
            HasLoaded = true;
            RaisePropertyChanged(() => IsEmpty);
        }
    }

    private async Task LoadGroupsAsync()
    {
        _pendingLoads++;
        IsDataLoading = true;
        try
        {
            await Groups.Search(true);
        }
        finally
        {
            IsDataLoading = --_pendingLoads > 0;
            _hasLoadedGroups = true;
            RaisePropertyChanged(() => AreGroupsEmpty);
        }
    }

    private void OnTabChanged(BillCustomerSalesPanelTab previous)
    {
        // Any tab other than Customers is treated as the group tab when cancelling.
        if (previous == BillCustomerSalesPanelTab.Customers)
        {
            Customers.CancelPendingSearch();
        }
        else
        {
            Groups.CancelPendingSearch();
        }

        // The new tab is loaded only if it has not already been requested since the last clear.
        if (_selectedTab == BillCustomerSalesPanelTab.ByItem)
        {
            EnsureGroupsLoaded();
        }
        else
        {
            EnsureCustomersLoaded();
        }
    }

    private void ClearBothTabs()
    {
        // Searches are cancelled before the lists are emptied, and the request flags are reset so
        // that the next InitData or tab change loads again.
        CancelBothTabs();
        Customers.ClearRows();
        Groups.ClearAll();
        HasLoaded = false;
        _hasLoadedGroups = false;
        _customersRequested = false;
        _groupsRequested = false;
    }

    private void CancelBothTabs()
    {
        Customers.CancelPendingSearch();
        Groups.CancelPendingSearch();
    }

    private void ViewProfitAndLoss()
    {
        // Closing the panel clears both tabs first, and then ViewProfitAndLossRequested is raised.
        ClosePanel();
        ViewProfitAndLossRequested?.Raise(this, EventArgs.Empty);
    }

    private bool CanViewProfitAndLossExecute() => CanViewProfitAndLoss;
}
