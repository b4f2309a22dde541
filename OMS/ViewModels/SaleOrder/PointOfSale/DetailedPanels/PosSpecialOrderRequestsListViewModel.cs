/*
 * Backs a list of purchase order requests inside a point-of-sale special-orders panel, filtered by
 * an embedded item search, a source order number, a customer and a user. Each refresh first copies
 * those inputs into Filter, shows the wait state, lets the base list load and map rows, then
 * raises DataLoaded. Two messenger subscriptions made at initialization, for created requests and
 * for the purchase order creation dialog opening, only trigger another refresh. Selection state
 * lives on the row view models, and CheckSelectAll folds it back into SelectAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.PurchaseOrder.RequestsList;
using Locator = OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels;

public class PosSpecialOrderRequestsListViewModel
    : ListViewModel<PurchaseOrderRequestListItemModel, PurchaseOrderRequestFilter, PurchaseOrderRequestListItemViewModel
    >, ISelectableBaseViewModel
{
    #region Fields

    private readonly UserService _userService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private bool _selectAll;
    /// <summary>
    /// The getter returns null when no parent was ever assigned, so callers such as Cancel must
    /// tolerate a missing parent.
    /// </summary>
    private WeakReferenceEx<PosSpecialOrdersPanelViewModel> _parentViewModel;
    private ObservableRangeCollection<UserModel> _users;
    private UserModel _selectedUser;
    private CustomerShortDto _selectedCustomer;
    private string _sourceOrderNumber;

    #endregion
    #region Events

    /// <summary>
    /// Raised from ActionAfterLoad on every load, before the base post-load step runs.
    /// </summary>
    public event EventHandler DataLoaded;

    #endregion
    #region Constructors

    public PosSpecialOrderRequestsListViewModel(
        ViewParams viewParams,
        PurchaseOrderRequestService service,
        NavigationManager navigationManager,
        Messenger messenger,
        SearchItemViewModel searchItemViewModel,
        UserService userService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(viewParams, service, navigationManager, messenger)
    {
        _userService = userService;
        SearchItemViewModel = searchItemViewModel;
        // This back-reference is set to null again in DestroyInternal, before base teardown.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion
    #region Commands

    /// <summary>
    /// Pages user search results into Users for the user filter; see SearchUsersByName.
    /// </summary>
    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchUsersByNameCommand =>
        GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

    public DelegateCommand OpenSourceOrderCommand =>
        GetCommand(() => OpenSourceOrderCommand, OpenSourceOrder);

    #endregion
    #region Properties

    public PosSpecialOrdersPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PosSpecialOrdersPanelViewModel>(value);
    }

    /// <summary>
    /// Read-only for bindings, so CheckSelectAll and ClearFilter assign the field and raise the
    /// change themselves.
    /// </summary>
    public bool SelectAll => _selectAll;

    public SearchItemViewModel SearchItemViewModel { get; }

    public ObservableRangeCollection<UserModel> Users
    {
        get => _users;
        set => _users = value;
    }

    public UserModel SelectedUser
    {
        get => _selectedUser;
        set => _selectedUser = value;
    }

    public CustomerShortDto SelectedCustomer => _selectedCustomer;

    public string SourceOrderNumber
    {
        get => _sourceOrderNumber;
        set => _sourceOrderNumber = value;
    }


    public override string NoItemsMessage => Resources.Dictionary.l_purchaseOrderRequestsNotFound;

    #endregion
    #region Public methods

    /// <summary>
    /// On an empty list All returns true, so SelectAll shows checked; with rows [true, false] it
    /// becomes false. Commands are re-queried because their enabled state may depend on selection.
    /// </summary>
    public void CheckSelectAll()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Forwards cancellation to the parent's CancelCommand; nothing happens if there is no parent
    /// or it is not a BaseViewModel.
    /// </summary>
    protected override void Cancel(BaseChildControl window)
    {
        (ParentViewModel as BaseViewModel)?.CancelCommand?.Execute(null);
    }

    #endregion
    #region Helpers

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Filter must hold the current inputs before the base refresh builds its query from it.
        ApplySearchParams();

        Wait();

        await base.RefreshDataInternal(externalRefresh);

        Wait(false);
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Neither handler reads its payload; both messages just reload the list.
        Messenger.Register<IList<long>>(EventMessageTypes.PurchaseOrderRequestCreated,
            AddNewPurchaseOrderRequests, this);

        Messenger.Register<IList<PurchaseOrderRequestListItemViewModel>>(EventMessageTypes.OpenPoCreationDialog,
            RemoveRequests, this);

        return true;
    }

    protected override IEnumerable<PurchaseOrderRequestListItemViewModel> MapSearchResultToItems(
        IEnumerable<PurchaseOrderRequestListItemModel> items)
    {
        return items.Select(item =>
        {
            // Each row gets its own view model instance from the locator, and ToList runs the
            // mapping once rather than on every enumeration.
            var itemViewModel = Locator.Resolve<PurchaseOrderRequestListItemViewModel>();

            itemViewModel.SetModel(item);

            return itemViewModel;
        }).ToList();
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // A cleared selection (null) removes that criterion from the filter; GroupByItem is forced
        // to false on every refresh.
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.SourceNumber = SourceOrderNumber;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.GroupByItem = false;
        Filter.UserId = SelectedUser?.Id;
    }

    /// <summary>
    /// Resets the item search, user, source number and SelectAll, then reloads with the emptied
    /// filter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        SearchItemViewModel.Clear();
        SelectedUser = null;
        SourceOrderNumber = null;
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));

        await RefreshData();
    }

    protected override void DestroyInternal()
    {
        SearchItemViewModel.ParentViewModel = null;

        base.DestroyInternal();
    }

    protected override Task ActionAfterLoad(bool concat,
        IEnumerable<PurchaseOrderRequestListItemViewModel> concatItems)
    {
        DataLoaded?.Invoke(this, EventArgs.Empty);
        return base.ActionAfterLoad(concat, concatItems);
    }

    private async Task RemoveRequests(IList<PurchaseOrderRequestListItemViewModel> requests)
    {
        await RefreshData();
    }

    /// <summary>
    /// The messenger handler is synchronous, so the refresh is started and not awaited; Forget
    /// discards the task.
    /// </summary>
    private void AddNewPurchaseOrderRequests(IList<long> requests)
    {
        RefreshData().Forget();
    }

    public void SelectionChanged()
    {
    }

    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// A page with Skip 0 replaces Users with a new collection, which needs an explicit change
    /// notification because the setter raises none; later pages append to the existing collection.
    /// Returns false when the page came back empty.
    /// </summary>
    private async Task<bool> SearchUsersByName(Domain.Models.Filter.SearchFilterModel filter)
    {
        var nameFilter = filter.GetNameFilter();

        var result = await _userService.Search(
            new UserFilter
            {
                Name = nameFilter.Name,
                Skip = nameFilter.Skip,
                Take = nameFilter.Take
            }
        );

        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserModel>(result);
            RaisePropertyChanged(() => Users);
        }
        else
        {
            Users.AddRange(result);
        }

        return result.Any();
    }

    private void OpenSourceOrder(NameDto dto)
    {
        // Matches both a null dto and a dto whose Id is null, so only an identified transaction is
        // opened.
        if (dto is not {Id: not null})
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(dto.BusinessObjectType, dto.Id);
    }

    #endregion
}
