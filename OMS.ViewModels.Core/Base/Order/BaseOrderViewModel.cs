using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Data;
using OMS.Domain.Models.Filter;
using OMS.Shared.Common.Enums.Item;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Event;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Core.Base.Order;

public partial class BaseOrderViewModel<TModel, TChildModel, TChildViewModel> :
    EditViewModel<TModel>,
    IBaseOrderViewModel,
    IOrderViewModel
    where TModel : IBaseOrderModel<TChildModel>
    where TChildModel : IBaseOrderItemModel
    where TChildViewModel : IBaseOrderItemViewModel
{
    /// <summary>
    /// Raised by SelectMenu so a view can switch the order edit tab; handlers are held weakly, so a
    /// subscriber does not keep this view model alive.
    /// </summary>
    public FastSmartWeakEvent<EventHandler<OrderEditTabMenuEventArgs>> SelectedMenuChanged { get; } = new();

    /// <summary>
    /// Size of each batch of blank rows that CheckAddNewEmptyOrderItem appends once the last row
    /// stops being blank.
    /// </summary>
    protected const int NewItemsToAdd = 10;

    private ObservableRangeCollection<TChildViewModel> _orderItems;
    private TChildViewModel _selectedOrderItem;
    private IList<string> _viewingUserNames;
    private bool _canAddPayment;
    private bool _hidePaymentsTotalBlock;
    /// <summary>
    /// Defaults to true, so the amount due is shown until a derived screen turns it off.
    /// </summary>
    private bool _сanViewAmountDue = true;

    protected readonly IUpdateOrderItemRowNumberHelper UpdateOrderItemRowNumberHelper;
    private readonly UserOrderActivityService _userOrderActivityService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private ColumnSelectorViewModel _columnSelector;

    public BaseOrderViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        UserOrderActivityService userOrderActivityService,
        ITransactionNavigationHelper transactionNavigationHelper,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _userOrderActivityService = userOrderActivityService;
        _transactionNavigationHelper = transactionNavigationHelper;
        UpdateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;
    }

    public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand(() => SendOpenCommand, SendOpen);

    public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand(() => SendCloseCommand, SendClose);

    public AsyncDelegateCommand<long> LoadViewingUsersCommand => GetAsyncCommand(() => LoadViewingUsersCommand, LoadViewingUsers);

    public virtual DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, BaseChildControl>(() => OpenItemCommand, OpenItem);

    public ColumnSelectorViewModel ColumnSelector
    {
        get => _columnSelector;
        set => SetProperty(() => ColumnSelector, ref _columnSelector, value);
    }

    public virtual string Number
    {
        get => Model.Number;
        set => SetProperty(() => Number, () => Model.Number, Model, value);
    }

    public virtual decimal Total
    {
        // Falls back to zero while no model is loaded, so bindings can read Total before the order
        // arrives.
        get => Model?.Total ?? decimal.Zero;
        set => SetProperty(() => Total, () => Model.Total, Model, value);
    }

    public virtual bool IsChanged { get; set; }

    public bool CanViewAmountDue
    {
        get => _сanViewAmountDue;
        set => SetProperty(() => CanViewAmountDue, ref _сanViewAmountDue, value);
    }

    public bool CanAddPayment
    {
        get => _canAddPayment;
        set => SetProperty(() => CanAddPayment, ref _canAddPayment, value);
    }

    public bool HidePaymentsTotalBlock
    {
        get => _hidePaymentsTotalBlock;
        set => SetProperty(() => HidePaymentsTotalBlock, ref _hidePaymentsTotalBlock, value);
    }

    public virtual ObservableRangeCollection<TChildViewModel> OrderItems
    {
        get => _orderItems;
        set => SetProperty(() => OrderItems, ref _orderItems, value);
    }

    public virtual TChildViewModel SelectedOrderItem
    {
        get => _selectedOrderItem;
        set
        {
            // SelectedItemChanged runs only when the reference actually changes; setting the same
            // row again does nothing.
            var previous = _selectedOrderItem;
            if (SetProperty(() => SelectedOrderItem, ref _selectedOrderItem, value))
            {
                // The selected row is the one being edited.
                if (previous != null)
                {
                    previous.IsInEditMode = false;
                }

                if (value != null)
                {
                    value.IsInEditMode = true;
                }

                SelectedItemChanged();
            }
        }
    }

    public IList<string> ViewingUserNames
    {
        get => _viewingUserNames;
        set => SetProperty(() => ViewingUserNames, ref _viewingUserNames, value);
    }

    public void SelectMenu(OrderEditTabMenu selectMenu)
    {
        SelectedMenuChanged?.Raise(this, new OrderEditTabMenuEventArgs(selectMenu));
    }

    /// <summary>
    /// Keeps a trailing block of blank rows for typing new lines: when the last row is filled in,
    /// ten more are built and added in a single range call.
    /// </summary>
    /// <summary>
    /// Saves the order through the screen's own save; the result type when the save went through,
    /// null when it did not. The screens print after their save themselves, so quickPrint is theirs to
    /// act on.
    /// </summary>
    protected async Task<TResult> SaveOrderAsync<TResult>(bool quickPrint = false) where TResult : class, new()
    {
        return await Save(null) ? new TResult() : null;
    }

    public virtual void CheckAddNewEmptyOrderItem()
    {
        // An empty collection yields no last row; a missing or null last row counts as not blank
        // and triggers a batch.
        var lastItem = OrderItems.LastOrDefault();

        if (lastItem?.IsEmptyItem != true)
        {
            var newItems = new List<TChildViewModel>();

            for (var i = 0; i < NewItemsToAdd; i++)
            {
                // needAdd false only creates each row, so the whole batch is inserted together
                // below instead of raising one change per row.
                newItems.Add(AddNewEmptyOrderItem(false));
            }

            AddNewEmptyOrderItemInternal(newItems);
        }
    }

    public TChildViewModel AddNewEmptyOrderItem(bool needAdd = true)
    {
        return AddNewEmptyOrderItemInternal(needAdd);
    }

    /// <summary>
    /// Creates a blank row (and adds it when needAdd is set); each order screen makes its own row type.
    /// </summary>
    protected virtual TChildViewModel AddNewEmptyOrderItemInternal(bool needAdd)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Inserts a batch of rows at once; the first batch creates the collection.
    /// </summary>
    protected virtual void AddNewEmptyOrderItemInternal(IList<TChildViewModel> list)
    {
        if (OrderItems == null)
        {
            OrderItems = new ObservableRangeCollection<TChildViewModel>(list);
        }
        else
        {
            OrderItems.AddRange(list);
        }
    }

    /// <summary>
    /// The id of the item chosen on the selected row; the rows of each screen keep it differently, so
    /// the base knows none.
    /// </summary>
    protected virtual long? GetSelectedItemId()
    {
        return null;
    }

    protected override async Task<bool> InitializeInternal()
    {
        var res = await base.InitializeInternal();
        // The column picker loads in the background and is not awaited, so initialization can
        // finish before it does and any exception it throws is not seen here.
        InitColumnPicker().Forget();
        return res;
    }

    protected virtual Task<bool> InitColumnPicker()
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Does nothing before OrderItems is assigned; otherwise passes a snapshot of every row to the
    /// helper to renumber.
    /// </summary>
    public virtual void UpdateRowNumbers()
    {
        if (OrderItems == null)
        {
            return;
        }

        // Cast throws if a row view model does not implement IOrderItemRowNumber.
        UpdateOrderItemRowNumberHelper.Recalculate(OrderItems.Cast<IOrderItemRowNumber>().ToList());
    }

    public virtual void SetSearchItem(SellingItemModel model)
    {
    }

    public SearchFilterModel Search { get; } = new();

    public ICollectionView ItemsView => OrderItems == null ? null : CollectionViewSource.GetDefaultView(OrderItems);

    /// <summary>
    /// The new row is made the way each screen makes its blank rows; it goes after the given row,
    /// or after the last filled row when none is given.
    /// </summary>
    public virtual Task<object> InsertItemAfter(object item)
    {
        var newItem = AddNewEmptyOrderItem(false);
        if (OrderItems == null)
        {
            AddNewEmptyOrderItemInternal(new List<TChildViewModel> { newItem });
        }
        else
        {
            var index = item is TChildViewModel row && OrderItems.Contains(row)
                ? OrderItems.IndexOf(row) + 1
                : OrderItems.Count(x => !x.IsEmptyItem);
            OrderItems.Insert(index, newItem);
        }

        UpdateRowNumbers();
        return Task.FromResult<object>(newItem);
    }

    /// <summary>
    /// Keeps the item's name as the search text and shows the item in the screen's search.
    /// </summary>
    public virtual Task SetItemLookUpValue(long id, string name, ItemSearchType searchType)
    {
        Search.Search = name;
        SetSearchItem(new SellingItemModel { Id = id, Name = name });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns null both when there are no rows and when no row is blank.
    /// </summary>
    public virtual object FindFirstEmptyOrderItem()
    {
        if (OrderItems == null)
        {
            return null;
        }

        return OrderItems.FirstOrDefault(x => x.IsEmptyItem);
    }

    protected virtual void SelectedItemChanged()
    {
    }

    /// <summary>
    /// Records the current user as viewing this order, so others see the name through
    /// LoadViewingUsers; SendClose removes the record.
    /// </summary>
    protected virtual async Task<bool> SendOpen(long id)
    {
        await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);
        return true;
    }

    protected virtual async Task<bool> SendClose(long id)
    {
        await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);
        return true;
    }

    protected virtual async Task<bool> LoadViewingUsers(long id)
    {
        ViewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id);
        return true;
    }

    /// <summary>
    /// Does nothing when no row is selected; the transaction is always opened as an inventory
    /// transfer, whatever BusinessObjectType this screen has.
    /// </summary>
    protected virtual void OpenItem(BaseChildControl window)
    {
        var selectedItemId = GetSelectedItemId();
        if (selectedItemId is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryTransfer, selectedItemId);
    }
}
