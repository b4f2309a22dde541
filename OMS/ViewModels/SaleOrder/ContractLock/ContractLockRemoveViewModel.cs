/*
 * Runs the dialog that asks for a reason before a contract lock is removed, showing the locked
 * total passed in as the input parameter. Remove succeeds only with a non-blank reason and closes
 * the window with that reason trimmed; Cancel closes it with a null result.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.ContractLock.Models;

namespace OMS.ViewModels.SaleOrder.ContractLock;

public class ContractLockRemoveViewModel : EditViewModel<ContractLockRemoveResult>
{
    private decimal _lockedTotal;

    private string? _reason;

    /// <summary>
    /// Assigned through SetProperty so the view is notified; only a failed Remove attempt sets it.
    /// </summary>
    private string? _validationMessage;

    public ContractLockRemoveViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand RemoveCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => RemoveCommand, Confirm);

    public DelegateCommand CancelCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => CancelCommand, window => Close(window, null));

    public decimal LockedTotal => _lockedTotal;

    public string? Reason { get => _reason; set => _reason = value; }

    public string? ValidationMessage
    {
        get => _validationMessage;
        private set => SetProperty(() => ValidationMessage, ref _validationMessage, value);
    }

    /// <summary>
    /// Applies the same non-blank test as Confirm, so text made only of spaces counts as no reason.
    /// </summary>
    public bool CanRemove => !string.IsNullOrWhiteSpace(Reason);

    protected override void InitViewParamsInternal()
    {
        _lockedTotal = ViewParams.Get<decimal>(ViewParams.InputParameter);
    }

    private void Confirm(BaseChildControl window)
    {
        // A blank reason keeps the window open and shows the required-reason message instead of
        // closing.
        if (string.IsNullOrWhiteSpace(Reason))
        {
            ValidationMessage = Resources.Dictionary.v_contractLockRemoveReasonRequired;
            return;
        }

        // Leading and trailing spaces are dropped before the reason is returned.
        Close(window, new ContractLockRemoveResult
        {
            Reason = Reason.Trim()
        });
    }

    private void Close(BaseChildControl window, ContractLockRemoveResult? result)
    {
        NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
    }
}
