/*
 * Collects the reason and, when offered, the removal scope for taking a lock off, and returns them
 * to the window's opener as an AccountLockRemoveResult. The lock record, whether excluding only
 * this customer is offered, and the viewed customer's name come from view parameters.
 * InitializeInternal then clears the reason, message and scope. The remove command validates the
 * input and closes the window with the result, while cancel closes it with a null result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Customer.AccountLock.Enums;
using OMS.ViewModels.Customer.AccountLock.Models;

namespace OMS.ViewModels.Customer.AccountLock;

public class AccountLockRemoveViewModel : EditViewModel<AccountLockRemoveResult>
{
    private AccountLockRecordDto _lock;
    private string _reason;
    private string _validationMessage;
    private bool _canExcludeThisCustomer;
    private string _viewedCustomerName;
    /// <summary>
    /// Null until the user picks a scope; a scope is required only when CanExcludeThisCustomer is
    /// true.
    /// </summary>
    private AccountLockRemoveScope? _selectedScope;

    public AccountLockRemoveViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand RemoveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => RemoveCommand, Confirm);

    public DelegateCommand CancelCommand =>
        GetCommand(() => CancelCommand, (BaseChildControl window) => Close(window, null));

    public AccountLockRecordDto Lock => _lock;

    public string Reason
    {
        get => _reason;
        set
        {
            _reason = value;
            RaisePropertyChanged(() => Reason);
            RaisePropertyChanged(() => CanRemove);
        }
    }

    /// <summary>
    /// For example, when exclusion is offered and no scope is picked, the button stays disabled
    /// even with a reason; when exclusion is not offered, only the reason counts.
    /// </summary>
    public bool CanRemove => !string.IsNullOrWhiteSpace(Reason)
                             && (!CanExcludeThisCustomer || _selectedScope.HasValue);

    public bool CanExcludeThisCustomer => _canExcludeThisCustomer;

    public string ViewedCustomerName => _viewedCustomerName;

    public AccountLockRemoveScope? SelectedScope
    {
        get => _selectedScope;
        // IsRemoveAll, IsExcludeThis and CanRemove all derive from the scope, so all three are
        // notified again.
        set
        {
            _selectedScope = value;
            RaisePropertyChanged(() => SelectedScope);
            RaisePropertyChanged(() => IsRemoveAll);
            RaisePropertyChanged(() => IsExcludeThis);
            RaisePropertyChanged(() => CanRemove);
        }
    }

    public bool IsRemoveAll
    {
        get => _selectedScope == AccountLockRemoveScope.All;
        // A false value is ignored, so unchecking one option never clears the scope; only checking
        // the other option changes it.
        set
        {
            if (value)
            {
                SelectedScope = AccountLockRemoveScope.All;
            }
        }
    }

    public bool IsExcludeThis
    {
        get => _selectedScope == AccountLockRemoveScope.ThisAccountOnly;
        set
        {
            if (value)
            {
                SelectedScope = AccountLockRemoveScope.ThisAccountOnly;
            }
        }
    }

    public string ValidationMessage
    {
        get => _validationMessage;
        set
        {
            _validationMessage = value;
            RaisePropertyChanged(() => ValidationMessage);
        }
    }

    protected override void InitViewParamsInternal()
    {
        // The lock comes under the InputParameter key, and the other two values under their
        // property names.
        _lock = ViewParams.Get<AccountLockRecordDto>("InputParameter");
        _canExcludeThisCustomer = ViewParams.Get<bool>(nameof(CanExcludeThisCustomer));
        _viewedCustomerName = ViewParams.Get<string>(nameof(ViewedCustomerName));
    }

    /// <summary>
    /// Clears the form before base initialisation, so a reused instance starts with no reason,
    /// message or scope.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        Reason = string.Empty;
        ValidationMessage = string.Empty;
        SelectedScope = null;

        await base.InitializeInternal();
        return true;
    }

    /// <summary>
    /// Checks the same rules as CanRemove, reporting a missing scope before a missing reason, and
    /// closes the window only when both pass.
    /// </summary>
    private void Confirm(BaseChildControl window)
    {
        if (CanExcludeThisCustomer && !SelectedScope.HasValue)
        {
            ValidationMessage = Resources.Dictionary.v_selectWhatToRemove;
            return;
        }

        if (string.IsNullOrWhiteSpace(Reason))
        {
            ValidationMessage = Resources.Dictionary.v_reasonRequiredToRemoveTheLock;
            return;
        }

        Close(window,
            new AccountLockRemoveResult
            {
                Reason = Reason.Trim(),
                ExcludeOnlyThisCustomer = CanExcludeThisCustomer && SelectedScope == AccountLockRemoveScope.ThisAccountOnly
            });
    }

    private void Close(BaseChildControl window, AccountLockRemoveResult result)
    {
        // The opener reads the result from the close parameter, where a null result marks a
        // cancel.
        NavigationManager.CloseWindow(window, new CloseParameter {Result = result});
    }
}
