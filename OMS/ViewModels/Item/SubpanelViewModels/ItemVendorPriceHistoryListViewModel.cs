/*
 * Lists the price history of one item, filtered by item, vendor, excluded vendor, unit of measure,
 * and the vendor class types the current user's roles allow. The filter is rebuilt in
 * ApplySearchParams each time the base class applies search parameters, and results pass through
 * unmapped. It also opens the list cost history screen by placing an input model in the shared
 * ViewParams before navigating, and opens linked transactions from rows. The parent view model is
 * held through a WeakReferenceEx.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.Interfaces;
using System.Collections.Generic;
using OMS.Core.Base.Security;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Item.SubpanelViewModels;

public class ItemVendorPriceHistoryListViewModel : ListViewModel<ItemPriceHistoryListItemModel, ItemPriceHistoryFilterModel, ItemPriceHistoryListItemModel>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly SecurityManager _securityManager;
    /// <summary>
    /// Held weakly, so this list does not itself keep the parent alive. The getter returns null
    /// when no parent has been set.
    /// </summary>
    private WeakReferenceEx<IItemSalesHistoryViewModel> _parentViewModel;
    public ItemVendorPriceHistoryListViewModel(ViewParams viewParams, ItemService service, NavigationManager navigationManager,
        Messenger messenger, NavigationExplorer navigationExplorer, ITransactionNavigationHelper transactionNavigationHelper,
        SecurityManager securityManager)
        : base(viewParams, service, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _transactionNavigationHelper = transactionNavigationHelper;
        _securityManager = securityManager;
    }

    #region Commands

    public DelegateCommand OpenListCostHistoryCommand => GetCommand(() => OpenListCostHistoryCommand, OpenListCostHistory);
    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
    #endregion

    #region Properties

    public long ItemId { get; set; }
    public long? VendorId { get; set; }
    public long? ExcludeVendorId { get; set; }
    public long? UnitOfMeasureId { get; set; }

    /// <summary>
    /// The empty-list message reuses the l_noOrders resource string.
    /// </summary>
    public override string NoItemsMessage => OMS.Resources.Dictionary.l_noOrders;

    public IItemSalesHistoryViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IItemSalesHistoryViewModel>(value);
    }
    #endregion
               
    #region Methods
    /// <summary>
    /// The input model is written into ViewParams under "InputModel" before ShowListCostHistory
    /// runs, so it is already in place when that screen opens. UniOfMeasureId is the model's own
    /// property name.
    /// </summary>
    private void OpenListCostHistory()
    {
        ViewParams["InputModel"] = new ItemListCostHistoryInputModel
        {
            ItemId = ItemId,
            UniOfMeasureId = UnitOfMeasureId,
        };
        _navigationExplorer.ShowListCostHistory();
    }

    private void OpenLinkedDocument(INameModel model)
    {
        // Rows that are null or have no Id are ignored.
        if (model?.Id == null) return;

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
    }

    /// <summary>
    /// List items and search results are the same type, so the results are returned as they are.
    /// </summary>
    protected override IEnumerable<ItemPriceHistoryListItemModel> MapSearchResultToItems(IEnumerable<ItemPriceHistoryListItemModel> items)
    {
        return items;
    }

    /// <summary>
    /// Runs after the base parameters are applied and overwrites the item, vendor and unit fields
    /// from this view model's properties.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.ItemId = ItemId;
        Filter.VendorId = VendorId;
        Filter.ExcludeVendorId = ExcludeVendorId;
        Filter.UnitOfMeasureId = UnitOfMeasureId;
        // ClassTypes is recreated on every call, so class types from an earlier search never
        // accumulate.
        Filter.ClassTypes = new List<Shared.Common.Enums.VendorClassType>();

        var userRoles = _securityManager.CurrentUser.Roles;

        // Administrators get all four class types and return early; Regular is added only on this
        // path. A user holding TemporaryVendors and FactoryVendors gets [Temporary, Factory], and
        // a user holding none of these roles gets an empty list.
        if (userRoles.Contains(UserRoles.Administrator))
        {
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Regular);
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Temporary);
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Consignment);
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Factory);
            return;
        }

        if (userRoles.Contains(UserRoles.TemporaryVendors))
        {
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Temporary);
        }

        if (userRoles.Contains(UserRoles.ConsignmentVendors))
        {
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Consignment);
        }

        if (userRoles.Contains(UserRoles.FactoryVendors))
        {
            Filter.ClassTypes.Add(Shared.Common.Enums.VendorClassType.Factory);
        }
    }

    /// <summary>
    /// Completes immediately and leaves Filter unchanged.
    /// </summary>
    protected override System.Threading.Tasks.Task ClearFilter()
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
    #endregion
}
