/*
 * List item view model for one customer in a customer list. It exposes read-only fields of the
 * CustomerDto, a sync status, a selection flag and an account lock state with tooltip text.
 * Changing Selected asks the parent list to refresh its commands; SelectInternal changes the
 * selection without that call. SetAccountLock fills the lock fields from a summary, and
 * ClearAccountLock resets them.
 */
using MireDex.Client.Utils;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.CustomerTransaction;

public class CustomerTransactionTabItemViewModel : EditViewModel<CustomerDto>, IBaseListItemModel, ISyncEntityViewModel, ISelectableItemViewModel
{
    private EntitySyncStatus _syncStatus;

    private DateTime? _lastSyncDate;

    /// <summary>
    /// A weak reference, so that an item does not keep its list alive; ParentViewModel returns null
    /// when the list is gone or was never set.
    /// </summary>
    private WeakReferenceEx<CustomerListViewModel> _parentViewModel;

    private bool _selected;

    private bool _isAccountLocked;
    private string _accountLockTooltip;    
    
    public BusinessObjectType BusinessObjectType { get; set; } = BusinessObjectType.Customer;

    public CustomerTransactionTabItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

    public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

    public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }

    public CustomerListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerListViewModel>(value);
    }
    
    /// <summary>
    /// After the value is stored, the parent is asked to re-evaluate its commands; nothing happens
    /// when there is no parent.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

    public string MainPhone => Model.MainPhone;
    public bool IsParent => Model.IsParent;

    public string BillingAddress => Model.BillingAddress;

    public string CustomerName => Model.CustomerName;

    public string CompanyName => Model.CompanyName;

    public string DisplayName => Model.DisplayName;

    public int NestedLevel => Model.Level;

    public decimal OpenBalance => Model.CurrentBalance;

    public bool IsInactive => Model.IsInactive;

    /// <summary>
    /// Both lock properties have private setters and raise no notification. They change only
    /// through SetAccountLock and ClearAccountLock.
    /// </summary>
    public bool IsAccountLocked { get => _isAccountLocked; private set => _isAccountLocked = value; }
    public string AccountLockTooltip { get => _accountLockTooltip; private set => _accountLockTooltip = value; }

    /// <summary>
    /// A null summary, or one that is not locked, clears both lock fields instead of leaving the
    /// previous values.
    /// </summary>
    public void SetAccountLock(CustomerAccountLockSummaryDto summary)
    {
        if (summary is null || !summary.IsLocked)
        {
            ClearAccountLock();
            return;
        }

        IsAccountLocked    = true;
        AccountLockTooltip = BuildAccountLockTooltip(summary);
    }

    public void ClearAccountLock()
    {
        IsAccountLocked    = false;
        AccountLockTooltip = null;
    }

    /// <summary>
    /// Builds tooltip lines joined by new lines, in this order: the locked title, then the scope
    /// when a label exists, then the origin line, then the reason when one is given. An inherited
    /// lock with a blank origin name gets the locked-directly line instead of the inherited-from
    /// line.
    /// </summary>
    private string BuildAccountLockTooltip(CustomerAccountLockSummaryDto s)
    {
        var parts = new List<string> { Resources.Dictionary.t_accountLocked };

        if (!string.IsNullOrWhiteSpace(s.LockTypeLabel))
            parts.Add(string.Format(Resources.Dictionary.l_scopeFormat, s.LockTypeLabel));

        parts.Add(s.IsInherited && !string.IsNullOrWhiteSpace(s.OriginName)
            ? string.Format(Resources.Dictionary.l_InheritedFromFormat, s.OriginName)
            : Resources.Dictionary.l_lockedDirectlyOnThisAccount);

        if (!string.IsNullOrWhiteSpace(s.Reason))
            parts.Add(string.Format(Resources.Dictionary.l_reasonFormat, s.Reason));

        return string.Join(Environment.NewLine, parts);
    }

    /// <summary>
    /// Sets the field directly and raises the change, so the parent is not asked to refresh its
    /// commands as the Selected setter would.
    /// </summary>
    public void SelectInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
