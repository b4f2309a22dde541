/*
 * Lists purchase-order history items limited to the brands and customers chosen by a host panel,
 * and opens a chosen order as a transaction. The host sets SelectedBrandIds and
 * SelectedCustomerIds. ApplySearchParams copies them onto the filter after the base class has
 * applied its own parameters. Search results are shown as the returned DTOs, with no mapping.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Crm.DetailedPanels;

public class BrandCustomerPoHistoryListViewModel : ListViewModel<PurchaseOrderHistoryListItemDto, BrandCustomerPoHistoryFilter, PurchaseOrderHistoryListItemDto>
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    public BrandCustomerPoHistoryListViewModel(ViewParams viewParams, BrandService brandService, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams, brandService, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }


    #region Commands

    /// <summary>
    /// The command's long parameter is the purchase order id, which is passed straight to
    /// OpenPurchaseOrder.
    /// </summary>
    public DelegateCommand OpenPurchaseOrderCommand => GetCommand<DelegateCommand, long>(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);

    #endregion Commands



    #region Properties

    /// <summary>
    /// Gets or sets the IDs of the selected brands.
    /// </summary>
    public IList<long> SelectedBrandIds { get; set; }

    /// <summary>
    /// Gets or sets the IDs of the selected customers.
    /// </summary>
    public IList<long> SelectedCustomerIds { get; set; }

    #endregion Properties

    #region Base ListViewModel abstract class members

    protected override IEnumerable<PurchaseOrderHistoryListItemDto> MapSearchResultToItems(IEnumerable<PurchaseOrderHistoryListItemDto> items)
    {
        // Items pass through unchanged because the list item type and the search result type are
        // the same DTO.
        return items;
    }

    protected override void ApplySearchParams()
    {
        // Base parameters go first, so these two assignments are the final values for the brand
        // and customer filter fields.
        base.ApplySearchParams();

        // The selected lists are assigned by reference, and a null selection reaches the filter as
        // null.
        Filter.BrandIds = SelectedBrandIds;
        Filter.CustomerIds = SelectedCustomerIds;
    }

    #endregion Base ListViewModel abstract class members


    #region Private methods

    private void OpenPurchaseOrder(long purchaseOrderId)
    {
        // Opening goes through the shared transaction helper, tagged with the PurchaseOrder object
        // type.
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, purchaseOrderId);
    }

    #endregion Private methods
}
