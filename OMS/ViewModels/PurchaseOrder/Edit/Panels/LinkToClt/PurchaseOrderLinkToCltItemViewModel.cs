using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders.LinkToClt;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;

namespace OMS.ViewModels.PurchaseOrder.Edit.Panels.LinkToClt;

using Model = PurchaseOrderLinkToCltItemModel;

/// <summary>
/// Represents the view model for a purchase order link to clt item.
/// </summary>
public class PurchaseOrderLinkToCltItemViewModel : NotificationObject<Model>, ISelectableItemViewModel
{
    #region Binding Properties

    /// <summary>
    /// Gets the search orders command.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchOrdersCommand =>
        GetAsyncCommand(() => SearchOrdersCommand, SearchOrders);

    /// <summary>
    /// Gets the list of orders.
    /// </summary>
    public ObservableRangeCollection<ContainerLoadWithQtyDto> Orders
    {
        get => _orders;
        private set
        {
            _orders = value;
            RaisePropertyChanged(() => Orders);
        }
    }

    /// <summary>
    /// Gets or sets the parent view model.
    /// </summary>
    public PurchaseOrderLinkToCltViewModel ParentViewModel
    {
        // The parent is held weakly so the line does not keep the panel alive, and it reads as
        // null once the panel has been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PurchaseOrderLinkToCltViewModel>(value);
    }

    /// <summary>
    /// Gets a value indicating whether the item is selected.
    /// </summary>
    public bool Selected => _selected;
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    /// <summary>
    /// Gets or sets the order.
    /// </summary>
    public ContainerLoadWithQtyDto Order
    {
        get => Model.Order;
        set
        {
            // The selection is copied to the other selected lines only when the value actually
            // changed, which keeps the copy from running again when those lines raise their own
            // change notifications.
            if (SetProperty(() => Order, () => Model.Order, Model, value))
                ParentViewModel.ChangeItemOrders(this);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="PurchaseOrderLinkToCltItemViewModel"/> class.
    /// </summary>
    /// <param name="containerLoadOrderService">The container load order service.</param>
    public PurchaseOrderLinkToCltItemViewModel(ContainerLoadOrderService containerLoadOrderService)
    {
        _containerLoadOrderService = containerLoadOrderService;
    }

    #endregion

    #region ISelectableItemViewModel implement
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Searches for orders.
    /// </summary>
    private async Task<bool> SearchOrders(SearchFilterModel filter)
    {
        // Only the first page triggers a query, because one call already returns every candidate
        // load, so later paging requests are ignored and still report more data.
        if (filter.Skip != 0)
        {
            return true;
        }

        // The search is scoped by both the parent purchase order and this line's model id, so each
        // line gets its own candidate loads.
        var list = await _containerLoadOrderService.SearchForLink(ParentViewModel.Model.PurchaseOrderId, Model.Id);
        // A new collection is assigned rather than filled in place, so the setter raises a single
        // Orders change for the whole result.
        Orders = new ObservableRangeCollection<ContainerLoadWithQtyDto>(list);

        // An empty result returns false, which is what tells the search command there is nothing
        // to show.
        return list.Any();
    }

    #endregion

    #region Variables

    private readonly ContainerLoadOrderService _containerLoadOrderService;
    /// <summary>
    /// Weak reference to the owning panel, so that lines and panel never hold each other alive.
    /// </summary>
    private WeakReferenceEx<PurchaseOrderLinkToCltViewModel> _parentViewModel;
    private bool _selected;
    private ObservableRangeCollection<ContainerLoadWithQtyDto> _orders;

    #endregion
}
