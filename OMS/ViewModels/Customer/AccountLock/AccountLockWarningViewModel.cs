/*
 * Shows the details of an existing account lock and lets the user continue or cancel, closing the
 * window with true or false as its result. Every displayed value is computed from the stored lock
 * record and customer id. Each value gives null or false when there is no record.
 * InitializeInternal raises a notification for each value before base initialisation, since none
 * of them has a setter to do so.
 */
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Customer.AccountLock;

public partial class AccountLockWarningViewModel : EditViewModel<CustomerAccountLockDto>
{
    private string _customerName;
    private AccountLockRecordDto _lock;
    private long _customerId;

    public AccountLockWarningViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand ContinueCommand =>
        GetCommand(() => ContinueCommand, (BaseChildControl window) => Close(window, true));

    public DelegateCommand CancelCommand =>
        GetCommand(() => CancelCommand, (BaseChildControl window) => Close(window, false));
    
    public string CustomerName => _customerName;

    public AccountLockRecordDto Lock => _lock;

    /// <summary>
    /// True only when a lock exists and its origin customer id differs from this customer's id.
    /// </summary>
    public bool IsInherited => _lock is not null && _lock.OriginCustomerId != _customerId;

    /// <summary>
    /// Prefers the origin's display leaf name, falling back to its customer name when the leaf name
    /// is blank.
    /// </summary>
    public string ParentName
    {
        get
        {
            if (_lock is null)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(_lock.OriginDisplayLeafName))
            {
                return _lock.OriginDisplayLeafName;
            }

            return _lock.OriginCustomerName;
        }
    }

    public bool LocksSaleOrders => _lock is not null && _lock.LockType.HasFlag(AccountLockFlags.OrderEntry);

    public bool LocksShipOrders => _lock is not null && _lock.LockType.HasFlag(AccountLockFlags.Shipping);

    /// <summary>
    /// For example, a lock type of Shipping alone gives true, while OrderEntry|Shipping gives
    /// false.
    /// </summary>
    public bool ShipOrdersOnly => LocksShipOrders && !LocksSaleOrders;

    public string Reason => _lock?.Reason;

    public bool HasReason => !string.IsNullOrWhiteSpace(Reason);

    public string LockedBy => _lock?.AppliedByUserName;

    public System.DateTime? LockedAt => _lock?.AppliedAt;

    protected override async Task<bool> InitializeInternal()
    {
        RaisePropertyChanged(() => CustomerName);
        RaisePropertyChanged(() => IsInherited);
        RaisePropertyChanged(() => ParentName);
        RaisePropertyChanged(() => LocksSaleOrders);
        RaisePropertyChanged(() => LocksShipOrders);
        RaisePropertyChanged(() => ShipOrdersOnly);
        RaisePropertyChanged(() => Reason);
        RaisePropertyChanged(() => HasReason);
        RaisePropertyChanged(() => LockedBy);
        RaisePropertyChanged(() => LockedAt);

        await base.InitializeInternal();
        return true;
    }

    private void Close(BaseChildControl window, bool proceed)
    {
        // The opener reads the bool result: true to proceed, false to cancel.
        NavigationManager.CloseWindow(window, new CloseParameter { Result = proceed });
    }
}
