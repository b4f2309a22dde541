/*
 * Loads a customer's account-lock state and flattens it into a single audit list, newest action
 * first. InitData takes the customer id and name as a key/value pair, fetches the state from
 * AccountLockService and rebuilds Entries through BuildEntries. BuildEntries turns each lock
 * record into an Applied entry and adds a Removed entry for each history record that has a removal
 * time. HasEntries and HasNoEntries are computed, so each place that replaces Entries raises them
 * explicitly.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock.Enums;
using OMS.ViewModels.Customer.AccountLock.Models;

namespace OMS.ViewModels.Customer.AccountLock;

public class AccountLockHistoryPanelViewModel : DetailedPanelViewModel
{
    private readonly AccountLockService _accountLockService;

    private long _customerId;

    private string? _customerName;

    private ObservableRangeCollection<AccountLockAuditEntry>? _entries;

    public AccountLockHistoryPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        AccountLockService accountLockService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _accountLockService = accountLockService;
    }

    public string? CustomerName
    {
        get => _customerName;
        set => SetProperty(() => CustomerName, ref _customerName, value);
    }

    public ObservableRangeCollection<AccountLockAuditEntry>? Entries
    {
        get => _entries;
        set => SetProperty(() => Entries, ref _entries, value);
    }

    public bool HasEntries => Entries is { Count: > 0 };

    public bool HasNoEntries => !HasEntries;

    protected override async Task InitData(object? param)
    {
        // Any other parameter type, or a pair without a customer id, returns before loading and
        // leaves whatever the panel already shows.
        if (param is not KeyValuePair<long?, string?> keyValuePair || keyValuePair.Key == null)
        {
            return;
        }

        _customerId = keyValuePair.Key.Value;
        CustomerName = keyValuePair.Value;

        var state = await _accountLockService.GetCustomerAccountLock(_customerId);
        Entries = new ObservableRangeCollection<AccountLockAuditEntry>(BuildEntries(state));
        // The Entries setter notifies only Entries, so the two derived flags are raised here.
        RaisePropertyChanged(() => HasEntries);
        RaisePropertyChanged(() => HasNoEntries);
    }

    protected override void ClearDataInternal()
    {
        CustomerName = null;
        // An empty collection rather than null keeps HasNoEntries true after clearing.
        Entries = new ObservableRangeCollection<AccountLockAuditEntry>();
        RaisePropertyChanged(() => HasEntries);
        RaisePropertyChanged(() => HasNoEntries);
    }

    private IEnumerable<AccountLockAuditEntry> BuildEntries(CustomerAccountLockDto state)
    {
        var entries = new List<AccountLockAuditEntry>();

        // A missing list counts as empty. Active locks have no removal yet, so each one gives only
        // an Applied entry.
        foreach (var record in state.ActiveLocks ?? [])
        {
            entries.Add(AppliedEntry(record));
        }

        foreach (var record in state.History ?? [])
        {
            // A record applied at T1 and removed at a later T2 yields two entries, and after
            // sorting the Removed one (T2) appears above the Applied one (T1).
            if (record.RemovedAt.HasValue)
            {
                entries.Add(new AccountLockAuditEntry
                {
                    ActionType = AccountLockAuditActionType.Removed,
                    ActionDate = record.RemovedAt.Value,
                    Detail = BuildDetail(record),
                    Reason = record.RemovedReason,
                    UserName = record.RemovedByUserName,
                });
            }

            entries.Add(AppliedEntry(record));
        }

        // Active and historical entries are sorted together, newest first.
        return entries.OrderByDescending(e => e.ActionDate).ToList();
    }

    private AccountLockAuditEntry AppliedEntry(AccountLockRecordDto record)
    {
        return new AccountLockAuditEntry
        {
            ActionType = AccountLockAuditActionType.Applied,
            ActionDate = record.AppliedAt,
            Detail = BuildDetail(record),
            Reason = record.Reason,
            UserName = record.AppliedByUserName,
        };
    }

    private string? BuildDetail(AccountLockRecordDto record)
    {
        // A blank scope gives just the lock type label. Otherwise the two labels are joined with a
        // middle dot, as in "<type> · <scope>".
        if (string.IsNullOrWhiteSpace(record.ScopeLabel))
        {
            return record.LockTypeLabel;
        }

        return $"{record.LockTypeLabel} · {record.ScopeLabel}";
    }
}
