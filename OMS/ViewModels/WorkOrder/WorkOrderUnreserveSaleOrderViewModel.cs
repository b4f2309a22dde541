/*
 * Represents one sale order line in the unreserve panel. It wraps a WorkOrderSaleOrderDto, holds
 * the quantity the user enters, and caps that quantity by a rule at allocated minus shipped. When
 * the quantity changes it tells the panel, which re-checks Save against all rows. It can also open
 * the transaction the line belongs to.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using System.Linq.Expressions;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.WorkOrder;

public class WorkOrderUnreserveSaleOrderViewModel : EditViewModel<WorkOrderSaleOrderDto>
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// The reference is weak, so a row does not keep the panel alive; the getter returns null when
    /// the parent was never set or has been collected.
    /// </summary>
    private WeakReferenceEx<WorkOrderUnreserveDetailedPanelViewModel> _parentViewModel;

    private decimal? _unreserveQty;

    public WorkOrderUnreserveSaleOrderViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,ITransactionNavigationHelper transactionNavigationHelper) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, Open);

    public WorkOrderUnreserveDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<WorkOrderUnreserveDetailedPanelViewModel>(value);
    }


    /// <summary>
    /// For example, 50 allocated and 20 shipped leave at most 30 to unreserve.
    /// </summary>
    public decimal MaxQty => Model.AllocatedQty - Model.ShippedQty;

    /// <summary>
    /// The rule checks this value against MaxQty; the panel's CanSave reads the result through
    /// Validate on each row.
    /// </summary>
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(MaxQty))]
    public decimal? UnreserveQty
    {
        get => _unreserveQty;
        set
        {
            // The panel's Save checks the quantities of all rows, so it is told of a change.
            if (SetProperty(() => UnreserveQty, ref _unreserveQty, value))
                ParentViewModel?.RaiseCanExecuteChanged();
        }
    }

    private void Open()
    {
        // Navigation starts without being awaited and uses the line's business object type and id.
        _transactionNavigationHelper.OpenTransaction(Model.BusinessObjectType, Model.Id).Forget();
    }
}
