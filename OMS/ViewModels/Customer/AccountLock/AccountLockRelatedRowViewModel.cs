/*
 * Wraps one related-account record for the lock dialog's list. Its read-only properties pass
 * through the record's fields, with null-safe defaults while no record is set. Its two flags hold
 * selection and selectability, which the parent dialog sets from its scope rules. The parent is
 * held through a weak reference, so ParentViewModel can return null once the dialog is gone.
 */
using System;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core;

namespace OMS.ViewModels.Customer.AccountLock;

public partial class AccountLockRelatedRowViewModel : EditViewModel<RelatedAccountDto>
{
    /// <summary>
    /// Row in the related-accounts list; selection is changed through SetSelected, by the user's
    /// tick or by the parent dialog's scope rules.
    /// </summary>
    private bool _selected;
    private bool _isSelectable;
    private WeakReferenceEx<AccountLockManagementDialogViewModel> _parent;


    /// <summary>
    /// Reads 0 while no record is set.
    /// </summary>
    public long CustomerId => Model?.CustomerId ?? 0;
    public string CustomerName => Model?.CustomerName;
    public string DisplayLeafName => Model?.DisplayLeafName;

    /// <summary>
    /// Null when the account name is blank or matches the leaf name after trimming and ignoring
    /// case. For example, an account name of 'North Store ' with a leaf name of 'north store' gives
    /// null, so only a different name is shown.
    /// </summary>
    public string DistinctCustomerName
    {
        get
        {
            if (string.IsNullOrWhiteSpace(Model?.CustomerAccountName) ||
                string.Equals(Model.CustomerAccountName.Trim(), DisplayLeafName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return Model.CustomerAccountName;
        }
    }

    /// <summary>
    /// Fills the resource format with the leaf name and the distinct name when one exists;
    /// otherwise shows the leaf name alone.
    /// </summary>
    public string NameWithCustomerName
    {
        get
        {
            if (DistinctCustomerName != null)
            {
                return string.Format(Resources.Dictionary.l_displayNameWithCustomerNameFormat, DisplayLeafName, DistinctCustomerName);
            }

            return DisplayLeafName;
        }
    }

    public string HierarchyPath => Model?.HierarchyPath;
    public string CustomerNumber => Model?.CustomerNumber;
    public bool IsOrigin => Model?.IsOrigin ?? false;
    public int? Level => Model?.Level;
    public bool IsParent => Model?.IsParent ?? false;

    public AccountLockManagementDialogViewModel ParentViewModel
    {
        get => _parent?.Target;
        set => _parent = new WeakReferenceEx<AccountLockManagementDialogViewModel>(value);
    }

    /// <summary>
    /// The setter goes through SetSelected, so a bound tick and a scope rule raise the same
    /// notification.
    /// </summary>
    public bool Selected { get => _selected; set => SetSelected(value); }

    public bool IsSelectable
    {
        get => _isSelectable;
        set
        {
            _isSelectable = value;
            RaisePropertyChanged(() => IsSelectable);
        }
    }

    public AccountLockRelatedRowViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// The parent applies scope rules through this method; the user's tick goes through Selected.
    /// </summary>
    public void SetSelected(bool value)
    {
        // Raises the change even when the value is unchanged.
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
