/*
 * Lets a user lock a customer account against order entry, shipping or both, with a reason and a
 * scope over related accounts. InitData resets the form, loads the related-account rows and then
 * loads the current lock. A loaded lock's flags and scope overwrite the form defaults and then set
 * the row selection again. The apply command is enabled only while the lock flags and reason are
 * valid. ApplyLockAsync builds a request from the flags, scope and selected rows, sends it through
 * AccountLockService, broadcasts a change message and closes the panel; load and apply failures
 * are shown in an error dialog without closing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Customer.AccountLock;

public class AccountLockManagementDialogViewModel : DetailedPanelViewModel<CustomerAccountLockDto>
{
    /// <summary>
    /// Remote service used for every read and write of lock data; it is set once by the
    /// constructor.
    /// </summary>
    private readonly AccountLockService _accountLockService;

    /// <summary>
    /// Customer whose lock is managed, taken from the InitData parameter and used for every service
    /// call and as the request origin.
    /// </summary>
    private long _customerId;
    private string _customerName;
    private string _originLeafName;
    private string _originPath;

    /// <summary>
    /// Whether the last successful load returned a lock record; only ApplyState writes it, so user
    /// edits never change it.
    /// </summary>
    private bool _isLocked;
    private bool _lockOrderEntry = true;
    private bool _lockShipping = true;

    /// <summary>
    /// The three scope flags form one exclusive choice that RefreshRowSelection and BuildScopeType
    /// read. Only the customer-only flag has a setter; the other two change only when a loaded lock
    /// is applied.
    /// </summary>
    private bool _scopeCustomerOnly = true;
    private bool _scopeSelectedRelated;
    private bool _scopeAllRelated;
    private ObservableRangeCollection<AccountLockRelatedRowViewModel> _relatedAccounts;

    private string _reason;
    private string _validationMessage;

    public AccountLockManagementDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,
        AccountLockService accountLockService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _accountLockService = accountLockService;
    }

    /// <summary>
    /// CanApplyLock decides whether the command can run, so every setter that affects it calls
    /// RaiseCanExecuteChanged to refresh the button.
    /// </summary>
    public SimpleAsyncDelegateCommand ApplyLockCommand => GetAsyncCommand(() => ApplyLockCommand, ApplyLockAsync, CanApplyLock);

    public string CustomerName => _customerName;

    public string OriginLeafName
    {
        get => _originLeafName;
        set
        {
            _originLeafName = value;
            RaisePropertyChanged(() => OriginLeafName);
        }
    }

    public string OriginPath
    {
        get => _originPath;
        set
        {
            _originPath = value;
            RaisePropertyChanged(() => OriginPath);
        }
    }

    public bool IsLocked => _isLocked;

    /// <summary>
    /// Changing either lock flag alters both the summary text and the apply condition, so both are
    /// notified again here.
    /// </summary>
    public bool LockOrderEntry
    {
        get => _lockOrderEntry;
        set
        {
            _lockOrderEntry = value;
            RaisePropertyChanged(() => LockOrderEntry);
            RaisePropertyChanged(() => LockTypeSummary);
            RaiseCanExecuteChanged();
        }
    }

    public bool LockShipping
    {
        get => _lockShipping;
        set
        {
            _lockShipping = value;
            RaisePropertyChanged(() => LockShipping);
            RaisePropertyChanged(() => LockTypeSummary);
            RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Both flags set gives the both-locked text, and shipping alone gives the shipping-only text.
    /// Any other combination, including order entry alone or neither flag, gives the
    /// select-at-least-one text.
    /// </summary>
    public string LockTypeSummary
    {
        get
        {
            if (LockOrderEntry && LockShipping)
            {
                return Resources.Dictionary.l_bothOrderEntryAndShippingWillBeLocked;
            }

            if (LockShipping)
            {
                return Resources.Dictionary.l_shippingOnlySaleOrdersCanStillBeEnteredAndProcessed;
            }

            return Resources.Dictionary.v_selectAtLeastOneLockTypeOrderEntryOrShipping;
        }
    }

    public bool ScopeCustomerOnly
    {
        get => _scopeCustomerOnly;
        set
        {
            _scopeCustomerOnly = value;
            RaisePropertyChanged(() => ScopeCustomerOnly);
        }
    }

    public bool ScopeSelectedRelated => _scopeSelectedRelated;
    public bool ScopeAllRelated => _scopeAllRelated;

    /// <summary>
    /// True only with two or more rows; a single row or a null list counts as having no related
    /// accounts.
    /// </summary>
    public bool HasRelatedAccounts => RelatedAccounts is {Count: > 1};

    /// <summary>
    /// Editing the reason clears any shown validation message and re-evaluates CanApplyLock, which
    /// needs non-blank text.
    /// </summary>
    public string Reason
    {
        get => _reason;
        set
        {
            _reason = value;
            RaisePropertyChanged(() => Reason);
            ClearValidation();
            RaiseCanExecuteChanged();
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

    public ObservableRangeCollection<AccountLockRelatedRowViewModel> RelatedAccounts
    {
        get => _relatedAccounts;
        set
        {
            _relatedAccounts = value;
            RaisePropertyChanged(() => RelatedAccounts);
        }
    }

    /// <summary>
    /// Order matters: the rows must exist before LoadState runs, because a loaded lock applies its
    /// scope to those rows through RefreshRowSelection.
    /// </summary>
    protected override async Task InitData(object param)
    {
        // The parameter must be a boxed long; any other type makes this cast throw.
        _customerId = (long) param;

        ResetForm();
        await LoadRelatedAccounts();
        await LoadState();

        // ApplyState writes the lock flags through their fields, bypassing the setters, so the
        // command state is refreshed once at the end.
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Leaves an empty row list instead of null, so HasRelatedAccounts reads false and
    /// RefreshRowSelection has nothing to walk.
    /// </summary>
    protected override void ClearDataInternal()
    {
        ResetForm();
        RelatedAccounts = new ObservableRangeCollection<AccountLockRelatedRowViewModel>();
        RaisePropertyChanged(() => HasRelatedAccounts);
    }

    /// <summary>
    /// Uses the property setters, so each change is notified and the apply command is re-evaluated.
    /// Only the customer-only scope flag is set here; the other two scope fields keep their values.
    /// </summary>
    private void ResetForm()
    {
        LockShipping = true;
        LockOrderEntry = true;
        ScopeCustomerOnly = true;

        Reason = string.Empty;
        ValidationMessage = string.Empty;

        OriginLeafName = string.Empty;
        OriginPath = string.Empty;
    }

    /// <summary>
    /// On a failed read the error is shown and every field keeps its previous value. With no lock,
    /// the row selection stays as LoadRelatedAccounts set it.
    /// </summary>
    private async Task LoadState()
    {
        CustomerAccountLockDto state;
        try
        {
            state = await _accountLockService.GetCustomerAccountLock(_customerId);
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
            return;
        }

        _customerName = state.CustomerName;

        if (state.Lock == null)
        {
            ApplyState(state, null);
            return;
        }

        ApplyState(state, state.Lock);

        // Applies the selection rules again, because the stored scope may now be one of the
        // related-account scopes.
        RefreshRowSelection();
    }

    /// <summary>
    /// Writes the fields directly and then raises all notifications in one pass. Without a lock
    /// record both lock flags default to set; with one, each flag mirrors the record's bits.
    /// </summary>
    private void ApplyState(CustomerAccountLockDto state, AccountLockRecordDto lockRecord)
    {
        if (lockRecord == null)
        {
            _isLocked = false;
            _lockOrderEntry = true;
            _lockShipping = true;

            // The origin label falls back from the display leaf name to the customer name, then to
            // an empty string when both are null.
            _originLeafName = state.CustomerDisplayLeafName ?? state.CustomerName ?? string.Empty;
            _originPath = state.CustomerHierarchyPath ?? string.Empty;
        }
        else
        {
            _isLocked = true;

            _lockOrderEntry = lockRecord.IsLocked(AccountLockFlags.OrderEntry);
            _lockShipping = lockRecord.IsLocked(AccountLockFlags.Shipping);

            _originLeafName = state.CustomerDisplayLeafName ?? state.CustomerName ?? string.Empty;
            _originPath = state.CustomerHierarchyPath ?? string.Empty;
        }

        RaisePropertyChanged(() => CustomerName);
        RaisePropertyChanged(() => IsLocked);
        RaisePropertyChanged(() => LockShipping);
        RaisePropertyChanged(() => LockOrderEntry);
        RaisePropertyChanged(() => LockTypeSummary);
        RaisePropertyChanged(() => OriginLeafName);
        RaisePropertyChanged(() => OriginPath);

        // Without a lock record, the scope flags stay as the form had them.
        if (lockRecord != null)
        {
            // The scopes are written as one exclusive set; any scope type other than AllRelated or
            // SelectedRelated falls back to customer only.
            _scopeCustomerOnly = false;
            _scopeSelectedRelated = false;
            _scopeAllRelated = false;

            if (lockRecord.ScopeType == AccountLockScopeType.AllRelated)
            {
                _scopeAllRelated = true;
            }
            else if (lockRecord.ScopeType == AccountLockScopeType.SelectedRelated)
            {
                _scopeSelectedRelated = true;
            }
            else
            {
                _scopeCustomerOnly = true;
            }

            RaisePropertyChanged(() => ScopeAllRelated);
            RaisePropertyChanged(() => ScopeSelectedRelated);
            RaisePropertyChanged(() => ScopeCustomerOnly);
        }
    }

    /// <summary>
    /// A failed read shows the error and leaves the previous row list in place. Otherwise each DTO
    /// becomes a row resolved from the container, and the current scope rules decide which rows are
    /// selected and selectable.
    /// </summary>
    private async Task LoadRelatedAccounts()
    {
        IList<RelatedAccountDto> relatedAccounts;
        try
        {
            relatedAccounts = await _accountLockService.GetRelatedAccounts(_customerId);
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
            return;
        }

        RelatedAccounts = relatedAccounts
            .Select(BuildRelatedRowViewModel)
            .ToObservableRangeCollection();

        RefreshRowSelection();

        RaisePropertyChanged(() => HasRelatedAccounts);
    }

    /// <summary>
    /// Rules per scope: AllRelated selects every row and locks them; SelectedRelated keeps the origin row fixed
    /// and selected while the other rows stay toggleable; otherwise only the origin row is selected
    /// and no row can change.
    /// </summary>
    private void RefreshRowSelection()
    {
        if (RelatedAccounts == null) return;

        foreach (var row in RelatedAccounts)
        {
            if (ScopeAllRelated)
            {
                row.SetSelected(true);
                row.IsSelectable = false;
            }
            else if (ScopeSelectedRelated)
            {
                if (row.IsOrigin)
                {
                    row.SetSelected(true);
                    row.IsSelectable = false;
                }
                else
                {
                    // Non-origin rows keep whatever selection they had; only their selectability
                    // changes.
                    row.IsSelectable = true;
                }
            }
            else
            {
                // Selects the origin row and clears every other row.
                row.SetSelected(row.IsOrigin);
                row.IsSelectable = false;
            }
        }
    }

    /// <summary>
    /// Order entry pulls in shipping. For example, only LockOrderEntry set gives
    /// OrderEntry|Shipping, only LockShipping gives Shipping, and neither gives None.
    /// </summary>
    private AccountLockFlags BuildLockType()
    {
        var lockType = AccountLockFlags.None;
        if (LockOrderEntry) lockType |= AccountLockFlags.OrderEntry;
        if (LockShipping) lockType |= AccountLockFlags.Shipping;
        if (lockType.HasFlag(AccountLockFlags.OrderEntry)) lockType |= AccountLockFlags.Shipping;
        return lockType;
    }

    /// <summary>
    /// AllRelated takes precedence over SelectedRelated if both are set; with neither, the scope is
    /// customer only.
    /// </summary>
    private AccountLockScopeType BuildScopeType()
    {
        if (ScopeAllRelated) return AccountLockScopeType.AllRelated;
        if (ScopeSelectedRelated) return AccountLockScopeType.SelectedRelated;
        return AccountLockScopeType.CustomerOnly;
    }

    /// <summary>
    /// Requires a lock type other than None and a non-blank reason; ApplyLockAsync checks both
    /// again and shows a message when either fails.
    /// </summary>
    private bool CanApplyLock()
    {
        return BuildLockType() != AccountLockFlags.None &&
               !string.IsNullOrWhiteSpace(Reason);
    }

    private async Task ApplyLockAsync()
    {
        var lockType = BuildLockType();
        if (lockType == AccountLockFlags.None)
        {
            ValidationMessage = Resources.Dictionary.v_selectAtLeastOneLockTypeForTheLock;
            return;
        }

        if (string.IsNullOrWhiteSpace(Reason))
        {
            ValidationMessage = Resources.Dictionary.v_reasonRequiredToApplyTheLock;
            return;
        }

        // The request carries the trimmed reason and the ids of every row currently selected, as
        // RefreshRowSelection set them for the scope or the user ticked them.
        var payload = new ApplyAccountLockRequest
        {
            OriginCustomerId = _customerId,
            ScopeType = BuildScopeType(),
            LockType = lockType,
            Reason = Reason.Trim(),
            SelectedCustomerIds = RelatedAccounts
                .Where(r => r.Selected)
                .Select(r => r.CustomerId)
                .ToList()
        };

        try
        {
            await _accountLockService.ApplyLock(payload);
            // The customer list refreshes its lock icons on this message.
            Messenger.Send(EventMessageTypes.AccountLockChanged, _customerId);

            // This line is reached only after the lock call succeeds, so a failed apply leaves the
            // panel open.
            Close(this, new DialogResult {Result = true});
        }
        catch (Exception ex)
        {
            // On failure the message is shown both inline and in an error dialog.
            ValidationMessage = ex.Message;
            ShowError(ex.Message);
        }
    }

    private void ShowError(string message)
    {
        // Resolves the message dialog on each call and shows the text as an error.
        DependencyLocatorBase.Resolve<MessageDialog>().Show(message, MessageType.Error);
    }

    /// <summary>
    /// The dialog is shown as a detailed panel, so closing it closes the panel (which raises
    /// ClosePopup for the owner).
    /// </summary>
    private void Close(object sender, DialogResult result)
    {
        ClosePanel();
    }

    private void ClearValidation()
    {
        // Assigns only when a message is showing, which avoids a change notification on every
        // keystroke in the reason.
        if (!string.IsNullOrEmpty(ValidationMessage))
        {
            ValidationMessage = string.Empty;
        }
    }

    /// <summary>
    /// Each row gets the dialog as its parent, which the row holds only weakly, and the DTO as its
    /// model.
    /// </summary>
    private AccountLockRelatedRowViewModel BuildRelatedRowViewModel(RelatedAccountDto dto)
    {
        var vmo = DependencyLocatorBase.DependencyContainer.Resolve<AccountLockRelatedRowViewModel>();
        vmo.ParentViewModel = this;
        vmo.Model = dto;

        return vmo;
    }
}
