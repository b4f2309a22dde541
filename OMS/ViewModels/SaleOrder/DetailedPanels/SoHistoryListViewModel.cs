/*
 * Lists customer order history rows fetched through the sale order service. The host panel sets
 * SelectedBrandIds, SelectedCustomerIds and InventoryOfferGroupId. ApplySearchParams copies them
 * into the filter, and each row can be opened as a sale order.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.DetailedPanels;

public class SoHistoryListViewModel : ListViewModel<CustomerOrderHistoryListItemDto,
    CustomerOrderHistoryFilter, CustomerOrderHistoryListItemDto>
{
    /// <summary>
    /// The command parameter is the id of the sale order to open.
    /// </summary>
    public DelegateCommand OpenSaleOrderCommand =>
        GetCommand<DelegateCommand, long>(() => OpenSaleOrderCommand, OpenSaleOrder);

    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    public SoHistoryListViewModel(
        ViewParams viewParams,
        SaleOrderService saleOrderService,
        NavigationManager navigationManager,
        Messenger messenger, 
        ITransactionNavigationHelper transactionNavigationHelper) :
        base(viewParams, saleOrderService, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public IList<long> SelectedBrandIds { get; set; }
    
    public IList<long> SelectedCustomerIds { get; set; }
    
    public Guid? InventoryOfferGroupId { get; set; }

    /// <summary>
    /// Search results and list rows share one type, so rows are shown exactly as returned.
    /// </summary>
    protected override IEnumerable<CustomerOrderHistoryListItemDto> MapSearchResultToItems(IEnumerable<CustomerOrderHistoryListItemDto> items)
    {
        return items;
    }

    private void OpenSaleOrder(long saleOrderId)
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, saleOrderId);
    }
    
    protected override void ApplySearchParams()
    {
        // Base parameters are applied first, then the three fields overwrite the filter, so a null
        // selection reaches the filter as null.
        base.ApplySearchParams();

        Filter.BrandIds = SelectedBrandIds;
        Filter.CustomerIds = SelectedCustomerIds;
        Filter.InventoryOfferGroupId = InventoryOfferGroupId;
    }
}
