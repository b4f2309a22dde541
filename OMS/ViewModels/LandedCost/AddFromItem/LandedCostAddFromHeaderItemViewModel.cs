/*
 * Backs a collapsible header row in the list of order lines that landed cost can be taken from. It
 * adds three things to the line view model it extends: a child collection of line view models, a
 * hidden/shown flag for those children, and a command that opens the header's order through the
 * transaction navigation helper. Flipping the flag is done by CollapseItemsCommand.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.LandedCost;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.LandedCost.AddFromItem;

public class LandedCostAddFromHeaderItemViewModel : LandedCostAddFromOrderItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    
    private bool _isItemsHidden;
    private ObservableRangeCollection<LandedCostAddFromOrderItemViewModel> _orderItems;
    
    public LandedCostAddFromHeaderItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(validationManager, viewParams, messenger, navigationManager)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        OrderItems = new ObservableRangeCollection<LandedCostAddFromOrderItemViewModel>();
    }

    #region Commands

    public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);
    
    public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);
    

    #endregion

    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        set
        {
            _isItemsHidden = value;
            RaisePropertyChanged(() => IsItemsHidden);
        }
    }

    public string Memo => Model.Memo;

    public ObservableRangeCollection<LandedCostAddFromOrderItemViewModel> OrderItems
    {
        get => _orderItems;
        set => _orderItems = value;
    }

    #region Private functions

    /// <summary>
    /// Opens the transaction with the type and id of the inherited Order, which reads Model.Order.
    /// </summary>
    private void OpenOrder()
    {
        _transactionNavigationHelper.OpenTransaction(Order.BusinessObjectType, Order.Id);
    }

    #endregion
    
    private void ChangeItemsVisibility(bool isVisible) => IsItemsHidden = !isVisible;

    /// <summary>
    /// Toggles: with IsItemsHidden false, ChangeItemsVisibility(false) sets IsItemsHidden to true,
    /// and calling it again sets it back to false.
    /// </summary>
    private void CollapseItems() => ChangeItemsVisibility(IsItemsHidden);

    /// <summary>
    /// Falls back to the base text when the model has no order.
    /// </summary>
    public override string ToString() => Order?.Name ?? base.ToString();
}
