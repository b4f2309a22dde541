/*
 * Drives a point-of-sale panel that lists special-order sale orders for one customer. InitData
 * passes the customer to a child list view model. On first use it creates that child from the
 * dependency container, and on later calls it reuses the child and refreshes it. Once the child
 * raises Initialized, a weak handler watches its OrderItemsView, and every collection change
 * recounts the visible orders and selects the first one. DestroyInternal detaches both handlers
 * before destroying the child.
 */
using System;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.Enums;
using OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using System.Windows;
using System.ComponentModel;
using OMS.ViewModels.Core.Locators;
using System.Collections.Specialized;
using System.Linq;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels;

public class PosSpecialOrdersPanelViewModel : DetailedPanelViewModel<PosSpecialOrdersPanelModel>
{
    private PointOfSaleSpecialOrdersTab _selectedTab;
    private long _allSaleOrdersCount;
    public PosSpecialOrdersPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {}

    public PosSpecialOrderSaleOrderListViewModel SaleOrders { get; set; }

    /// <summary>
    /// Number of items currently in the list's view; it is set only by UpdateSaleOrdersCounter,
    /// which also raises the change notification.
    /// </summary>
    public long AllSaleOrdersCount
    {
        get => _allSaleOrdersCount;
        private set
        {
            _allSaleOrdersCount = value;
            RaisePropertyChanged(() => AllSaleOrdersCount);
        }
    }

    public PointOfSaleSpecialOrdersTab SelectedTab => _selectedTab;

    public void UpdateSaleOrdersCounter()
    {
        // Both the count and the selection enumerate the view, so an empty view gives a count of 0
        // and sets SelectedModel to null.
        AllSaleOrdersCount = SaleOrders.OrderItemsView.Cast<PosSpecialOrderSaleOrderListItemViewModel>().Count();
        SaleOrders.SelectedModel = SaleOrders.OrderItemsView.Cast<PosSpecialOrderSaleOrderListItemViewModel>().FirstOrDefault();
    }
    
    protected override void ClearDataInternal()
    {
        _allSaleOrdersCount = 0;
        _selectedTab = PointOfSaleSpecialOrdersTab.SaleOrders;
        SaleOrders?.Clear();
    }

    protected override void InitData(PosSpecialOrdersPanelModel param)
    {
        // Reuse path: the existing child keeps its Initialized and collection handlers, so only
        // the customer changes and the reload starts without being awaited.
        if (SaleOrders != null)
        {
            SaleOrders.SelectedCustomer = param.Customer;
            SaleOrders.Clear();
            SaleOrders.RefreshData().Forget();
        }
        else
        {
            SaleOrders = DependencyLocatorBase.DependencyContainer.Resolve<PosSpecialOrderSaleOrderListViewModel>();
            SaleOrders.SelectedCustomer = param.Customer;
            SaleOrders.ParentViewModel = this;
            // Subscribed before Initialize is started, so the Initialized signal that attaches the
            // collection handler is not missed.
            SaleOrders.Initialized.Add(SaleOrders_Initialized);
            SaleOrders.Clear();
            SaleOrders.Initialize().Forget();
        }

        RaisePropertyChanged(() => SaleOrders);
    }

    protected override void DestroyInternal()
    {
        if (SaleOrders != null)
        {
            SaleOrders.Initialized.Remove(SaleOrders_Initialized);
            // Detached before Destroy and nulling, while OrderItemsView can still be reached.
            WeakEventManager<ICollectionView, NotifyCollectionChangedEventArgs>.RemoveHandler(SaleOrders.OrderItemsView, nameof(SaleOrders.OrderItemsView.CollectionChanged), OrderItemsView_CollectionChanged);
            SaleOrders.Destroy();
            SaleOrders = null;
        }

        base.DestroyInternal();
    }

    private void SaleOrders_Initialized(object sender, EventArgs e)
    {
        // A weak subscription keeps the view's event from holding this panel alive.
        WeakEventManager<ICollectionView, NotifyCollectionChangedEventArgs>.AddHandler(SaleOrders.OrderItemsView, nameof(SaleOrders.OrderItemsView.CollectionChanged), OrderItemsView_CollectionChanged);
    }

    private void OrderItemsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateSaleOrdersCounter();
    }
}
