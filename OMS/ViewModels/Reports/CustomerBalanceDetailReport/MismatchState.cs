using System.Windows;

namespace OMS.ViewModels.Reports.CustomerBalanceDetailReport;

/// <summary>
/// Three-state status from the Balance Sheet modal:
/// - <see cref="Mismatch"/> : app's running balance doesn't match
///   BD's Running Balance — red flag for the accountant.
/// - <see cref="Fixed"/>    : row got an Force Sync run and now matches.
/// - <see cref="StillMismatch"/> : tried to fix but still off (probably
///   refund/CreditMemo/Deposit type the API can't classify).
/// </summary>
public enum MismatchState
{
    /// <summary>
    /// Zero means no status is shown for the row.
    /// </summary>
    None = 0,
    Mismatch = 1,
    Fixed = 2,
    /// <summary>
    /// A row can only be StillMismatch after a Force Sync has run on it.
    /// </summary>
    StillMismatch = 3,
    /// <summary>
    /// Has a paymentId but no matching Payment record in our DB.
    /// Same root cause as BD's "RESOURCE NOT FOUND" — sync the
    /// missing transaction via the Force Sync popup.
    /// </summary>
    MissingTransaction = 4,

    /// <summary>
    /// The header's difference is explained by its documents' missing transactions.
    /// </summary>
    DocDetailBalanceMismatch = 5,
}
