/*
 * Wraps one order allocation row for editing inside an OrderAllocationInfoGroupViewModel: most
 * properties pass DTO fields through, and ActionQty is the only editable value. A change to
 * ActionQty revalidates and refreshes every sibling row in the parent's Items, then asks the
 * parent to refresh QtyToAllocate, rerun its reserved-to-stock check and re-evaluate its commands.
 * The parent must be assigned through ParentViewModel before these group-wide effects happen.
 * OpenItemCommand hands the row's order type and id to the transaction navigation helper.
 */
using System;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Core.OrderAllocation;

public class OrderAllocationInfoItemViewModel : EditViewModel<OrderAllocationInfoItemDto>
{
    #region Constructor

    public OrderAllocationInfoItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion

    #region Properties

    public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, OrderAllocationInfoItemViewModel>(() => OpenItemCommand, OpenItem);
    public OrderAllocationInfoGroupViewModel ParentViewModel
    {
        // Yields null until the setter has run, because the wrapper field starts unset; callers
        // here use null checks for that reason.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<OrderAllocationInfoGroupViewModel>(value);
    }
    public bool DisableActionQtyLessThanValidation { get; set; }
    /// <summary>
    /// The rule with Order 0 caps ActionQty at RemainingQty unless
    /// DisableActionQtyLessThanValidation is true. The rule with Order 1 uses ValidateQtySum, also
    /// checks a null value, and writes its message into ActionQtyErrorMessage.
    /// </summary>
    [ActionRule(Order = 1, Action = nameof(ValidateQtySum), ErrorMessageProperty = nameof(ActionQtyErrorMessage), ValidateNullValue = true)]
    [LessThanOrEqualsNumericRule(Order = 0, OppositeProperty = nameof(RemainingQty), ErrorMessage = "Cannot enter more than location QTY", IsDisableValidationProperty = nameof(DisableActionQtyLessThanValidation))]
    public decimal? ActionQty
    {
        get => _actionQty;
        set
        {
            // Runs only when the value actually changed. Each row's sum check reads the whole
            // group, so every sibling, this row included, is revalidated and re-raised.
            if (SetProperty(() => ActionQty, ref _actionQty, value))
            {
                var parentViewModel = ParentViewModel;
                if (parentViewModel != null)
                {
                    foreach (var item in parentViewModel.Items)
                    {
                        item.Validate();
                        item.RaisePropertiesChanged();
                    }
                }

                // Runs after the siblings are refreshed, so the parent's total and
                // reserved-to-stock check see the new quantity.
                ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.QtyToAllocate, false, true);
                ParentViewModel?.ValidateReservedToStockQty();
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }
    public string ActionQtyErrorMessage { get; set; }
    public string ItemName => Model.ItemName;
    public bool HasLinkedExpenses => Model.HasLinkedExpenses;
    public DateTime? Date => Model.Date;
    public string Description => Model.Description;
    public decimal Qty => Model.Qty;
    public decimal ReceivedQty => Model.RequestReceivedQty;    
    /// <summary>
    /// Never negative. For example, Qty 10 with 4 received gives 6, and Qty 10 with 12 received
    /// gives 0.
    /// </summary>
    public decimal RemainingQty => Qty - ReceivedQty > 0 ? Qty - ReceivedQty : 0;
    public string UnitOfMeasure => Model.UnitOfMeasureAbbreviation;
    public string WarehouseName => Model.WarehouseName;
    public string Number => Model.Number;
    public long? OrderId => Model.OrderId;
    public BusinessObjectType OrderType => Model.OrderType;
    public string CustomerName => Model.CustomerName;
    public string FullCustomerName => Model.FullCustomerName;

    /// <summary>
    /// A null ActionQty counts as 0. For example, ActionQty 8 with RemainingQty 6 gives 2, and
    /// ActionQty 5 gives 0.
    /// </summary>
    public decimal OverLocationQty => ActionQty.GetValueOrDefault() - RemainingQty > 0
        ? ActionQty.GetValueOrDefault() - RemainingQty
        : 0;

    public PurchaseOrderItemStatus? PurchaseOrderItemStatus => Model.PurchaseOrderItemStatus;
        
    #endregion      

    #region Protected methods

    /// <summary>
    /// Both overrides tell the parent to re-evaluate its commands after any successful change,
    /// unless skipCanExecuteRaise is set.
    /// </summary>
    protected override bool SetProperty(
        System.Linq.Expressions.Expression<Func<object>> firstExpression,
        System.Linq.Expressions.Expression<Func<object>>? secondExpression,
        object obj,
        object? value,
        bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

        if (result && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return result;
    }

    protected override bool SetProperty<T>(System.Linq.Expressions.Expression<Func<T?>> property, ref T? prop, T? value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false) where T : default
    {
        var result = base.SetProperty(property, ref prop, value, skipPropertyRaise, skipCanExecuteRaise);

        if (result && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return result;
    }

    #endregion

    #region Privates

    /// <summary>
    /// Relies on the group's own sum check, so ParentViewModel has to be assigned before validation
    /// runs.
    /// </summary>
    private bool ValidateQtySum() => ParentViewModel.SumLocationQtyIsValid;
    private void OpenItem(OrderAllocationInfoItemViewModel model)
    {
        // Navigates only when the argument and its Model are present, using this row's OrderType
        // and OrderId.
        if (model?.Model!= null)
        {
            _transactionNavigationHelper.OpenTransaction(OrderType, OrderId);
        }
    }

    #endregion

    #region Fields

    private decimal? _actionQty;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private WeakReferenceEx<OrderAllocationInfoGroupViewModel> _parentViewModel;

    #endregion
}
