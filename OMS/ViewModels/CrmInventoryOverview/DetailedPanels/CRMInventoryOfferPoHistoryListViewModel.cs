/*
 * Lists purchase-order history rows fetched through the CRM inventory service, narrowed by the
 * offer group id and customer ids copied from Params, and opens a chosen purchase order.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Crm;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using System.Collections.Generic;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels;

public class CRMInventoryOfferPoHistoryListViewModel(
    ViewParams viewParams,
    CRMInventoryService crmInventoryService,
    NavigationManager navigationManager,
    Messenger messenger,
    ITransactionNavigationHelper transactionNavigationHelper)
    : ListViewModel<PurchaseOrderHistoryListItemDto, CRMInventoryOfferPoHistoryFilter, PurchaseOrderHistoryListItemDto>(
        viewParams, crmInventoryService, navigationManager, messenger)
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper = transactionNavigationHelper;

    public DelegateCommand OpenPurchaseOrderCommand => GetCommand<long>(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);

    public CRMInventoryOfferPoHistoryFilter Params { get; set; }

    /// <summary>
    /// Rows come back already in display form, so they pass through unchanged.
    /// </summary>
    protected override IEnumerable<PurchaseOrderHistoryListItemDto> MapSearchResultToItems(IEnumerable<PurchaseOrderHistoryListItemDto> items)
    {
        return items;
    }

    /// <summary>
    /// Base search settings are applied first, then the group id and customer ids from Params are
    /// copied over them; Params must be set beforehand or this throws.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.InventoryOfferGroupId = Params.InventoryOfferGroupId;
        Filter.CustomerIds = Params.CustomerIds;
    }

    /// <summary>
    /// The command parameter is the purchase order id, and it is always opened as a PurchaseOrder
    /// transaction.
    /// </summary>
    private void OpenPurchaseOrder(long purchaseOrderId)
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, purchaseOrderId);
    }
}
