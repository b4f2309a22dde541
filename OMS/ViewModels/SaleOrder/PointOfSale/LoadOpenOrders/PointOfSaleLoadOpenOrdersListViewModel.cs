/*
 * Coordinates the open-orders screen of the point of sale as five child lists: all, pickup and
 * delivery sale orders, plus transfers to ship and incoming transfers. InitializeInternal resolves
 * each child from the container, gives it a fixed filter and subscribes a DataLoaded handler that
 * copies the list's total into a count property for the tab header. The search and clear-filter
 * commands act only on the list of SelectedTab. Refreshing happens either awaited, one list after
 * another, or fire-and-forget for all lists at once. DestroyInternal unsubscribes, destroys and
 * nulls each child, so every other member null-checks the lists before use.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.SaleOrders;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.TransferOrders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders;

public partial class PointOfSaleLoadOpenOrdersListViewModel : BaseViewModel
{
    /// <summary>
    /// Held through WeakReferenceEx and read back via its Target, so ParentViewModel is null until
    /// the setter has run.
    /// </summary>
    private WeakReferenceEx<PointOfSaleGeneralViewModel> _parentViewModel;
    /// <summary>
    /// Decides which child list the commands act on and which list gets focus in SetFocus.
    /// </summary>
    private PointOfSaleLoadOpenOrderType _selectedTab;
    /// <summary>
    /// The five count fields are filled only by the DataLoaded handlers below and stay 0 until a
    /// list reports data.
    /// </summary>
    private long _allSaleOrderCount;
    private long _pickupSaleOrderCount;
    private long _deliverySaleOrderCount;
    private long _toShipTransferOrderCount;
    private long _incomingTransferOrderCount;
    /// <summary>
    /// Set in SetFocus; it is true only while one of the three sale-order tabs is selected.
    /// </summary>
    private bool _showItemAvailabilityButton;

    public PointOfSaleLoadOpenOrdersListViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
    }

    /// <summary>
    /// Clears and reloads only the selected tab's list; the other tabs keep their filters.
    /// </summary>
    public DelegateCommand ClearFilterCommand => GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter);

    /// <summary>
    /// Reloads only the selected tab's list with the filter it already has.
    /// </summary>
    public DelegateCommand SearchDataCommand => GetCommand<DelegateCommand>(() => SearchDataCommand, SearchData);

    public PointOfSaleGeneralViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleGeneralViewModel>(value);
    }

    /// <summary>
    /// Each child list is null before InitializeInternal and again after DestroyInternal.
    /// </summary>
    public PointOfSaleLoadOpenSaleOrdersListViewModel AllSaleOrdersList { get; set; }

    public PointOfSaleLoadOpenSaleOrdersListViewModel PickUpSaleOrders { get; set; }

    public PointOfSaleLoadOpenSaleOrdersListViewModel DeliverySaleOrders { get; set; }

    public PointOfSaleLoadOpenTransferOrdersListViewModel TransfersToShip { get; set; }

    public PointOfSaleLoadOpenTransferOrdersListViewModel IncomingTransferOrders { get; set; }

    /// <summary>
    /// Changing the tab does not move focus or update ShowItemAvailabilityButton by itself;
    /// SetFocus does that, and it runs only on initialize and on an external refresh.
    /// </summary>
    public PointOfSaleLoadOpenOrderType SelectedTab
    {
        get => _selectedTab;
        set => SetProperty(() => SelectedTab, ref _selectedTab, value);
    }

    /// <summary>
    /// The setters of these counts raise the change notice every time, even when the value is the
    /// same.
    /// </summary>
    public long AllSaleOrderCount
    {
        get => _allSaleOrderCount;
        set
        {
            _allSaleOrderCount = value;
            RaisePropertyChanged(() => AllSaleOrderCount);
        }
    }

    public long PickupSaleOrderCount
    {
        get => _pickupSaleOrderCount;
        set
        {
            _pickupSaleOrderCount = value;
            RaisePropertyChanged(() => PickupSaleOrderCount);
        }
    }

    public long DeliverySaleOrderCount
    {
        get => _deliverySaleOrderCount;
        set
        {
            _deliverySaleOrderCount = value;
            RaisePropertyChanged(() => DeliverySaleOrderCount);
        }
    }

    public long ToShipTransferOrderCount
    {
        get => _toShipTransferOrderCount;
        set
        {
            _toShipTransferOrderCount = value;
            RaisePropertyChanged(() => ToShipTransferOrderCount);
        }
    }

    public long IncomingTransferOrderCount
    {
        get => _incomingTransferOrderCount;
        set
        {
            _incomingTransferOrderCount = value;
            RaisePropertyChanged(() => IncomingTransferOrderCount);
        }
    }

    public bool ShowItemAvailabilityButton
    {
        get => _showItemAvailabilityButton;
        set
        {
            _showItemAvailabilityButton = value;
            RaisePropertyChanged(() => ShowItemAvailabilityButton);
        }
    }

    /// <summary>
    /// Reloads the three sale-order lists in order, waiting for each one, and leaves the transfer
    /// lists alone. A missing list is skipped.
    /// </summary>
    public async Task RefreshSaleOrders()
    {
        if (AllSaleOrdersList != null)
        {
            await AllSaleOrdersList.RefreshData();
        }

        if (PickUpSaleOrders != null)
        {
            await PickUpSaleOrders.RefreshData();
        }

        if (DeliverySaleOrders != null)
        {
            await DeliverySaleOrders.RefreshData();
        }
    }

    /// <summary>
    /// Same pattern as RefreshSaleOrders, for the two transfer lists only.
    /// </summary>
    public async Task RefreshTransfers()
    {
        if (TransfersToShip != null)
        {
            await TransfersToShip.RefreshData();
        }

        if (IncomingTransferOrders != null)
        {
            await IncomingTransferOrders.RefreshData();
        }
    }

    /// <summary>
    /// Clears the filters of every tab and reloads them, one after the other, so callers can wait
    /// until all tabs show the current orders.
    /// </summary>
    public async Task ClearAndRefreshData()
    {
        // Runs in fixed order: the sale lists first, then the transfers. If one awaited call
        // throws, the lists after it are not reloaded.
        if (AllSaleOrdersList != null)
        {
            await AllSaleOrdersList.ClearAndRefreshData();
        }

        if (PickUpSaleOrders != null)
        {
            await PickUpSaleOrders.ClearAndRefreshData();
        }

        if (DeliverySaleOrders != null)
        {
            await DeliverySaleOrders.ClearAndRefreshData();
        }

        if (TransfersToShip != null)
        {
            await TransfersToShip.ClearAndRefreshData();
        }

        if (IncomingTransferOrders != null)
        {
            await IncomingTransferOrders.ClearAndRefreshData();
        }
    }

    /// <summary>
    /// Starts all five reloads at once without awaiting them, so the returned task is already
    /// complete before any data arrives. The counts catch up later through the DataLoaded handlers.
    /// </summary>
    protected override Task RefreshDataInternal(bool externalRefresh = false)
    {
        AllSaleOrdersList?.ClearAndRefreshData().Forget();
        PickUpSaleOrders?.ClearAndRefreshData().Forget();
        DeliverySaleOrders?.ClearAndRefreshData().Forget();
        TransfersToShip?.ClearAndRefreshData().Forget();
        IncomingTransferOrders?.ClearAndRefreshData().Forget();

        // Focus is restored only when the refresh comes from outside, so a reload started by the
        // screen itself leaves the cursor where it is.
        if (externalRefresh)
        {
            SetFocus(SelectedTab);
        }

        return Task.CompletedTask;
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Base initialization finishes before any child list is created.
        await base.InitializeInternal();

        // Only this first list is awaited. The other four start with Forget, so InitializeInternal
        // returns while they may still be loading. Each handler is subscribed before Initialize,
        // so the count from the first load is caught.
        AllSaleOrdersList = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenSaleOrdersListViewModel>();
        AllSaleOrdersList.ParentViewModel = this;
        AllSaleOrdersList.DataLoaded += AllSaleOrdersListOnDataLoaded;
        await AllSaleOrdersList.Initialize();

        PickUpSaleOrders = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenSaleOrdersListViewModel>();
        PickUpSaleOrders.ParentViewModel = this;
        // The pickup and delivery lists differ from the all-orders list by their flag and by
        // preselecting only the Pending and Ready statuses.
        PickUpSaleOrders.ShowOnlyPickupOrders = true;
        PickUpSaleOrders.SelectedSaleOrderStatuses = new List<PosSaleOrderStatus> { PosSaleOrderStatus.Pending, PosSaleOrderStatus.Ready };
        PickUpSaleOrders.DataLoaded += PickUpSaleOrdersOnDataLoaded;
        PickUpSaleOrders.Initialize().Forget();

        DeliverySaleOrders = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenSaleOrdersListViewModel>();
        DeliverySaleOrders.ParentViewModel = this;
        DeliverySaleOrders.ShowOnlyDeliveryOrders = true;
        DeliverySaleOrders.SelectedSaleOrderStatuses = new List<PosSaleOrderStatus> { PosSaleOrderStatus.Pending, PosSaleOrderStatus.Ready };
        DeliverySaleOrders.DataLoaded += DeliverySaleOrdersOnDataLoaded;
        DeliverySaleOrders.Initialize().Forget();

        TransfersToShip = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenTransferOrdersListViewModel>();
        TransfersToShip.ParentViewModel = this;
        TransfersToShip.IsShipToTransfers = true;
        // Transfers to ship cover Pending, Released and PartiallyInTransit. The incoming list
        // below drops Released and adds InTransit and PartiallyInReceived.
        TransfersToShip.AllTransferOrderStatuses = new List<TransferOrderStatus> { TransferOrderStatus.Pending, TransferOrderStatus.Released, TransferOrderStatus.PartiallyInTransit };
        TransfersToShip.DataLoaded += TransfersToShipOnDataLoaded;
        TransfersToShip.Initialize().Forget();

        IncomingTransferOrders = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenTransferOrdersListViewModel>();
        IncomingTransferOrders.ParentViewModel = this;
        IncomingTransferOrders.IsIncomingTransfers = true;
        IncomingTransferOrders.AllTransferOrderStatuses = new List<TransferOrderStatus> { TransferOrderStatus.Pending, TransferOrderStatus.InTransit, TransferOrderStatus.PartiallyInTransit, TransferOrderStatus.PartiallyInReceived };
        IncomingTransferOrders.DataLoaded += IncomingTransferOrdersOnDataLoaded;
        IncomingTransferOrders.Initialize().Forget();

        // Runs only after all five lists exist, because SetFocus uses the selected list without a
        // null check.
        SetFocus(SelectedTab);
        return true;
    }

    protected override void DestroyInternal()
    {
        // Each handler is removed before Destroy, and the property is then nulled. After that, a
        // late DataLoaded or a command finds null and does nothing.
        if (AllSaleOrdersList != null)
        {
            AllSaleOrdersList.DataLoaded -= AllSaleOrdersListOnDataLoaded;
            AllSaleOrdersList.Destroy();
            AllSaleOrdersList = null;
        }

        if (PickUpSaleOrders != null)
        {
            PickUpSaleOrders.DataLoaded -= PickUpSaleOrdersOnDataLoaded;
            PickUpSaleOrders.Destroy();
            PickUpSaleOrders = null;
        }

        if (DeliverySaleOrders != null)
        {
            DeliverySaleOrders.DataLoaded -= DeliverySaleOrdersOnDataLoaded;
            DeliverySaleOrders.Destroy();
            DeliverySaleOrders = null;
        }

        if (TransfersToShip != null)
        {
            TransfersToShip.DataLoaded -= TransfersToShipOnDataLoaded;
            TransfersToShip.Destroy();
            TransfersToShip = null;
        }

        if (IncomingTransferOrders != null)
        {
            IncomingTransferOrders.DataLoaded -= IncomingTransferOrdersOnDataLoaded;
            IncomingTransferOrders.Destroy();
            IncomingTransferOrders = null;
        }

        // The base class is torn down last, after all child lists are released.
        base.DestroyInternal();
    }

    private void AllSaleOrdersListOnDataLoaded(object sender, EventArgs e)
    {
        // The count is the first item's RowsCount, not the number of items loaded. If the list
        // holds 20 rows and the first has RowsCount 57, the header shows 57. An empty or missing
        // list gives 0.
        AllSaleOrderCount = AllSaleOrdersList?.Items?.FirstOrDefault()?.RowsCount ?? 0;
    }

    private void PickUpSaleOrdersOnDataLoaded(object sender, EventArgs e)
    {
        PickupSaleOrderCount = PickUpSaleOrders?.Items?.FirstOrDefault()?.RowsCount ?? 0;
    }

    private void DeliverySaleOrdersOnDataLoaded(object sender, EventArgs e)
    {
        DeliverySaleOrderCount = DeliverySaleOrders?.Items?.FirstOrDefault()?.RowsCount ?? 0;
    }

    private void TransfersToShipOnDataLoaded(object sender, EventArgs e)
    {
        ToShipTransferOrderCount = TransfersToShip?.Items?.FirstOrDefault()?.RowsCount ?? 0;
    }

    private void IncomingTransferOrdersOnDataLoaded(object sender, EventArgs e)
    {
        IncomingTransferOrderCount = IncomingTransferOrders?.Items?.FirstOrDefault()?.RowsCount ?? 0;
    }

    private void ClearFilter()
    {
        // A tab value not listed here does nothing.
        switch (SelectedTab)
        {
            case PointOfSaleLoadOpenOrderType.SaleOrders:
                AllSaleOrdersList?.ClearAndRefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.PickupSaleOrders:
                PickUpSaleOrders?.ClearAndRefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.DeliverySaleOrders:
                DeliverySaleOrders?.ClearAndRefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.TransfersToShip:
                TransfersToShip?.ClearAndRefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.IncomingTransfers:
                IncomingTransferOrders?.ClearAndRefreshData().Forget();
                break;
        }
    }

    private void SearchData()
    {
        // Only the list of the selected tab is searched again with its current filter; an unknown
        // tab value does nothing.
        switch (SelectedTab)
        {
            case PointOfSaleLoadOpenOrderType.SaleOrders:
                AllSaleOrdersList?.RefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.PickupSaleOrders:
                PickUpSaleOrders?.RefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.DeliverySaleOrders:
                DeliverySaleOrders?.RefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.TransfersToShip:
                TransfersToShip?.RefreshData().Forget();
                break;
            case PointOfSaleLoadOpenOrderType.IncomingTransfers:
                IncomingTransferOrders?.RefreshData().Forget();
                break;
        }
    }

    /// <summary>
    /// ShowItemAvailabilityButton is derived from SelectedTab, not from the tab argument. Both
    /// callers pass SelectedTab, so the two agree.
    /// </summary>
    private void SetFocus(PointOfSaleLoadOpenOrderType tab)
    {
        ShowItemAvailabilityButton = SelectedTab is PointOfSaleLoadOpenOrderType.SaleOrders
            or PointOfSaleLoadOpenOrderType.PickupSaleOrders
            or PointOfSaleLoadOpenOrderType.DeliverySaleOrders;

        // Expects the list for the given tab to exist; calling this before InitializeInternal or
        // after DestroyInternal throws.
        switch (tab)
        {
            case PointOfSaleLoadOpenOrderType.SaleOrders:
                AllSaleOrdersList.IsNumberFieldFocused = new SetFocusModel { Focus = true };
                break;
            case PointOfSaleLoadOpenOrderType.PickupSaleOrders:
                PickUpSaleOrders.IsNumberFieldFocused = new SetFocusModel { Focus = true };
                break;
            case PointOfSaleLoadOpenOrderType.DeliverySaleOrders:
                DeliverySaleOrders.IsNumberFieldFocused = new SetFocusModel { Focus = true };
                break;
            case PointOfSaleLoadOpenOrderType.TransfersToShip:
                TransfersToShip.IsNumberFieldFocused = new SetFocusModel { Focus = true };
                break;
            case PointOfSaleLoadOpenOrderType.IncomingTransfers:
                IncomingTransferOrders.IsNumberFieldFocused = new SetFocusModel { Focus = true };
                break;
        }
    }
}
