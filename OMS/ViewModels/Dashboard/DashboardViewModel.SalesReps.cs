/*
 * Handles the sales-rep side of the dashboard and its shipping-status summary. It loads the rep
 * list once and adds a "NO Rep" entry. It then applies the current user's permissions and
 * restrictions to the main and alternate rep selections. Next it builds one group block per
 * selected rep, copies the dashboard filters into each block and initializes all blocks at once.
 * The rep selection is checked and saved to the user's settings. Delivery-status counts load under
 * a cancellation source that each reload replaces, and clicking a status opens the shipping
 * schedule filtered to that status and date range.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.ECommerce.Models.EcommerceShippingSchedule.Filters;
using OMS.Helpers.Security;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Domain.Extensions;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Schedule;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard.SalesReps;
using OMS.ViewModels.Dashboard.Sales;
using OMS.ViewModels.Reports;

namespace OMS.ViewModels.Dashboard;

public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
{
    /// <summary>
    /// Copies every dashboard filter onto the block before loading, so the first load and every
    /// refresh see the current filters. Without this step, a refresh would keep the values from the
    /// block's previous load.
    /// </summary>
    private async Task InitSalesByItemDictionariesBlock(DashboardSalesByItemDictionariesViewModel block, DateTime currentDateFrom, DateTime currentDateTo, GroupByReports groupBy)
    {
        block.DateFrom = currentDateFrom;
        block.DateTo = currentDateTo;
        block.GroupBy = groupBy;
        block.DateRange = this.DateRange;
        block.SelectedFilterWarehousesId = this.SelectedFilterWarehouse?.Id;
        block.ParentCustomerId = this.SelectedCustomer?.Id;
        block.SelectedCustomerIds = this.CustomerIds;
        // Customer types with a null Id are dropped. When nothing is selected the block gets null,
        // not an empty list.
        block.SelectedCustomerTypesIds = this.SelectedCustomerTypes?
            .Where((CustomerTypeDto x) => x.Id.HasValue)
            .Select((CustomerTypeDto x) => x.Id.Value)
            .ToList();
        // Only reps with an Id pass, and the "NO Rep" entry is one of them because its Id is -1. A
        // null selection gives null, not an empty list.
        block.SalesRepIds = SelectedSalesReps
            ?.Where((SalesRepresentativeDto x) => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        block.AltSalesRepIds = SelectedAltSalesReps
            ?.Where((SalesRepresentativeDto x) => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        
        block.ViewAll = this.ViewAll;
        block.HideExcludeItems = HideExcludeItems;
        block.ShowCost = this.ShowCost;
        block.IncludeProformaInvoices = this.IncludeProformaInvoices;
        block.ExcludeInReviewInvoices = this.ExcludeInReviewInvoices;

        // The first call runs the block's full initialization, and every later call only reloads
        // its data.
        if (!block.IsInitialized)
        {
            await block.Initialize();
        }
        else
        {
            await block.RefreshData();
        }
    }

    /// <summary>
    /// Returns true when at least one of these four filters is set. Only a null value counts as
    /// unset.
    /// </summary>
    private bool IsSearching()
    {
        return DateRange != null || SelectedFilterWarehouse != null || SelectedCustomer != null ||
               SelectedCustomerTypes != null;
    }

    public ObservableCollection<DashboardSalesRepGroupBlockViewModel> SalesRepBlocks
    {
        get => _salesRepBlocks;
        private set
        {
            _salesRepBlocks = value;
            RaisePropertyChanged(nameof(SalesRepBlocks));
        }
    }

    public SalesRepresentativeDto DefaultSalesRep { get; set; }

    public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
    {
        get => _salesReps;
        private set
        {
            _salesReps = value;
            RaisePropertyChanged(nameof(SalesReps));
        }
    }

    public ObservableRangeCollection<SalesRepresentativeDto> SelectedSalesReps
    {
        get => _selectedSalesReps;
        set
        {
            _selectedSalesReps = value;
            RaisePropertyChanged(nameof(SelectedSalesReps));
        }
    }

    public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps
    {
        get => _altSalesReps;
        private set
        {
            _altSalesReps = value;
            RaisePropertyChanged(nameof(AltSalesReps));
        }
    }

    public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps
    {
        get => _selectedAltSalesReps;
        set
        {
            _selectedAltSalesReps = value;
            RaisePropertyChanged(nameof(SelectedAltSalesReps));
        }
    }

    public bool CanChangeAltSalesRep
    {
        get => _canChangeAltSalesRep;
        private set
        {
            _canChangeAltSalesRep = value;
            RaisePropertyChanged(nameof(CanChangeAltSalesRep));
        }
    }

    public bool CanChangeSalesRep
    {
        get => _canChangeSalesRep;
        private set
        {
            _canChangeSalesRep = value;
            RaisePropertyChanged(nameof(CanChangeSalesRep));
        }
    }

    public bool CanCheckSalesRepsSelection
    {
        get => _canCheckSalesRepsSelection;
        private set
        {
            _canCheckSalesRepsSelection = value;
            RaisePropertyChanged(nameof(CanCheckSalesRepsSelection));
        }
    }

    /// <summary>
    /// Builds the rep lists and the selection rules. Pass init false on a reload to keep the user's
    /// current main selection and the CanChangeSalesRep flag.
    /// </summary>
    private async Task InitSalesReps(bool init = true)
    {
        // Stays false for the whole setup and is set back to true only at the end. If an awaited
        // call in between throws, it stays false.
        CanCheckSalesRepsSelection = false;

        // The service is searched only the first time, and later calls reuse the lists already
        // built.
        if (this.SalesReps == null)
        {
            this.SalesReps =
                new ObservableRangeCollection<SalesRepresentativeDto>(await _salesRepService.Search(
                    new NameFilter(), false));
            // The -1 entry goes in at index 0 before the copy, so both the main and the alternate
            // list start with it.
            var noRep = new SalesRepresentativeDto
            {
                Id = -1,
                Name = "NO Rep",
            };
            this.SalesReps.Insert(0, noRep);
            AltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(this.SalesReps);
        }

        if (SelectedAltSalesReps == null)
        {
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
        }

        var salesRepId = _securityManager.CurrentSalesRep?.Id;
        // Holds the entries whose Id equals the signed-in user's rep Id, and it may be empty.
        var currentSalesRep = this.SalesReps.Where(x => x.Id == salesRepId).ToList();
        
        if (init)
        {
            // check if the user can view all sales reps, if not, select the current sales rep and leave the combo box disabled
            if (this.ViewOnlyBySalesRep || !this.CanViewOtherSalesRepsDashboard)
            {
                // Users limited to their own data get a selection of just their rep. The selection
                // is empty if that rep is not in the list.
                this.SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(currentSalesRep);
            }
            CanChangeSalesRep = this.CanViewOtherSalesRepsDashboard;
        }
        
        // Runs on every call, reloads included, so the alternate-rep rules always reflect the
        // current security state.
        ApplySalesRepRestrictions();

        RaisePropertyChanged(nameof(this.SelectedWarehouses), false, true);
        CanCheckSalesRepsSelection = true;
    }

    /// <summary>
    /// Asks the helper for the current user's restriction. Only when the alternate rep is
    /// restricted does it replace the alternate selection with the enforced subset of AltSalesReps.
    /// CanChangeAltSalesRep is updated in every case.
    /// </summary>
    private void ApplySalesRepRestrictions()
    {
        var restriction = _salesRepFilterRestrictionHelper.Resolve(_securityManager);
        if (restriction.RestrictAltSalesRep)
        {
            this.SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(
                restriction.EnforcedAltSelection(this.AltSalesReps));
        }

        CanChangeAltSalesRep = restriction.CanChangeAltSalesRep;
    }
    private async Task LoadSalesRepsData(bool init = true)
    {
        // The tab is marked as initialized before any await, so it is already flagged while the
        // load is still running.
        _initializeTabState[DashboardTabMenu.SalesByRep] = true;
        
        await InitSalesReps(init);

        var salesRepBlocks = new List<DashboardSalesRepGroupBlockViewModel>();

        // With no rep selected, a block is built for every rep in the list, the "NO Rep" entry
        // included.
        var salesRepList = SelectedSalesReps != null && SelectedSalesReps.Any() ? SelectedSalesReps : this.SalesReps;

        foreach (var salesRep in salesRepList)
        {
            // Reps without an Id get no block.
            if (salesRep.Id != null)
            {
                var block = DependencyLocatorBase.Resolve<DashboardSalesRepGroupBlockViewModel>();

                block.SalesRepId = salesRep.Id.Value;
                block.SalesRepName = salesRep.Name;
                block.VendorName = salesRep.VendorName;
                block.CustomerName = this.SelectedCustomer?.Name;
                // Blocks use SalesRepDateRange rather than the general DateRange that the by-item
                // blocks receive.
                block.SetDateRangeInternal(this.SalesRepDateRange);
                block.SelectedFilterWarehousesId = this.SelectedFilterWarehouse?.Id;
                block.ParentCustomerId = this.SelectedCustomer?.Id;
                block.SelectedCustomerIds = CustomerIds;
                block.HideExcludeItems = HideExcludeItems;
                block.SelectedCustomerTypesIds = this.SelectedCustomerTypes?
                    .Where((CustomerTypeDto x) => x.Id.HasValue)
                    .Select((CustomerTypeDto x) => x.Id.Value)
                    .ToList();
                block.IncludeProformaInvoices = this.IncludeProformaInvoices;
                block.ExcludeInReviewInvoices = this.ExcludeInReviewInvoices;

                salesRepBlocks.Add(block);
            }
        }

        // The collection is published before the blocks load. Each block then starts its own
        // initialization without waiting for the others.
        SalesRepBlocks = new ObservableRangeCollection<DashboardSalesRepGroupBlockViewModel>(salesRepBlocks);

        var tasks = new List<Task>();
        foreach (var block in SalesRepBlocks)
        {
            var task = block.Initialize();
            tasks.Add(task);
        }

        // Waits for every block. If any initialization fails, the exception surfaces here after
        // all tasks have finished.
        await Task.WhenAll(tasks);
        // Raised again so bindings read the collection after all blocks have their data.
        RaisePropertyChanged(nameof(SalesRepBlocks));
    }

    /// <summary>
    /// Replaces the stored rep Ids with the current selection's non-null Ids, then saves the user
    /// settings.
    /// </summary>
    private async Task SaveSelectedSaleReps()
    {
        _securityManager.CurrentUserSettings.DashboardSelectedSalesReps =
            SelectedSalesReps.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        await _securityManager.SaveCurrentUserSettings();
    }

    private readonly OMS.Shared.Common.Helpers.LoggerFactory _loggerFactory = new(nameof(DashboardViewModel));

    /// <summary>
    /// Tells the user that at least one sales rep stays selected and the selection goes back to
    /// the default one.
    /// </summary>
    private Task ShowDefaultSalesRepAlert()
    {
        return _dialogHelper.ShowAlert($"At least one sales rep must be selected. The selection is set back to {DefaultSalesRep?.Name}.");
    }

    /// <summary>
    /// An empty selection triggers the alert, and the selection is then reset to a single
    /// DefaultSalesRep. Otherwise the settings are saved only when the selection holds an Id that
    /// is not stored. For example, selected {3, 5} against stored {3} gives {5} and saves, while
    /// selected {3} against stored {3, 5} gives nothing and does not save.
    /// </summary>
    private async Task CheckSalesRepsSelection()
    {
        if (SelectedSalesReps.Count < 1)
        {
            await ShowDefaultSalesRepAlert();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(new[] { DefaultSalesRep });
        }
        else if (SalesReps != null)
        {
            var difference = SelectedSalesReps.Where(x => x.Id != null)
                .Select(x => x.Id.Value).Except(
                    _securityManager.CurrentUserSettings.DashboardSelectedSalesReps).ToList();
            if (difference.Count > 0)
            {
                await SaveSelectedSaleReps();
            }
        }
    }

    /// <summary>
    /// The command passes the clicked status row to OpenStatusInfo.
    /// </summary>
    public DelegateCommand OpenStatusInfoCommand =>
        GetCommand<DelegateCommand, DeliveryStatusDashboardModel>(() => OpenStatusInfoCommand, OpenStatusInfo, null);
    public DateRange StatusInfoDateRange { get => _statusInfoDateRange; set { _statusInfoDateRange = value; RaisePropertyChanged(nameof(StatusInfoDateRange)); } }

    public ObservableRangeCollection<DeliveryStatusDashboardModel> ShippingStatusesInfo
    {
        get => _shippingStatusesInfo;
        private set
        {
            _shippingStatusesInfo = value;
            RaisePropertyChanged(nameof(ShippingStatusesInfo));
        }
    }

    /// <summary>
    /// Cancels the pending shipping load if it is not already cancelled, then clears the source so
    /// the next reload creates a new one.
    /// </summary>
    public async Task CancelShippingToken()
    {
        if (ShippingCancellationTokenSource is { IsCancellationRequested: false })
        {
            await ShippingCancellationTokenSource.CancelAsync();
        }

        ShippingCancellationTokenSource = null;
    }

    private async Task ReloadShippingData()
    {
        // Cancels the previous request before a new source is made, so only the newest load stays
        // active.
        var cancellationTokenSource = ShippingCancellationTokenSource;
        if (cancellationTokenSource is { IsCancellationRequested: false })
        {
            await ShippingCancellationTokenSource.CancelAsync();
        }

        ShippingCancellationTokenSource = new CancellationTokenSource();

        try
        {
            // The filter takes both dates from the backing field, and either is null when no range
            // is set.
            ShippingStatusesInfo = new ObservableRangeCollection<DeliveryStatusDashboardModel>(await _dashboardService.LoadDeliveryStatusDashboard(
                new DeliveryStatusDashboardFilterModel
                {
                    DateFrom = _statusInfoDateRange?.StartDate,
                    DateTo = _statusInfoDateRange?.EndDate
                },
                ShippingCancellationTokenSource));

            // Fills each row's display title from its delivery status once the list has loaded.
            foreach (var data in ShippingStatusesInfo)
            {
                data.DescriptionTitle = data.DeliveryStatus.GetDescription();
            }
        }
        catch (Exception e)
        {
            #region Log

            // Every failure, cancellation included, is only logged. ShippingStatusesInfo then
            // keeps its previous contents.
            _loggerFactory.Logger.Error(e);

            #endregion Log
        }
    }

    private void OpenStatusInfo(DeliveryStatusDashboardModel model)
    {
        // The filter is stored under this key before the navigation call, so it is already in
        // ViewParams when the shipping schedule is shown. It carries the status range and only the
        // clicked delivery status.
        ViewParams["InputFilterParams"] = new EcommerceShippingScheduleFilter()
        {
            OrderDateFrom = this.StatusInfoDateRange?.StartDate,
            OrderDateTo = this.StatusInfoDateRange?.EndDate,
            DeliveryStatuses = new List<ShipOrderItemPackageDeliveryStatus>
            {
                model.DeliveryStatus,
            }
        };

        _navigationExplorer.ShowEcommerceShippingSchedule();
    }
}
