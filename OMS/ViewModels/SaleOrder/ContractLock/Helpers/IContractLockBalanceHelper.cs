using OMS.ViewModels.SaleOrder.ContractLock.Models;
using System;

namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers;

/// <summary>
/// Renders the balance comparison shown in the SO header tooltip, the balance
/// card in the locked-order popup, and the save-time validation message.
/// </summary>
public interface IContractLockBalanceHelper
{
    /// <summary>
    /// Signed difference between the current and locked totals. For example, a current total of
    /// 120.00 against a locked 100.00 gives 20.00 under current minus locked.
    /// </summary>
    decimal CalculateDifference(decimal currentTotal, decimal lockedTotal);

    /// <summary>
    /// There is no tolerance, not even for rounding. A zero difference saves
    /// silently, anything else makes the reason mandatory.
    /// </summary>
    bool IsOutOfBalance(decimal currentTotal, decimal lockedTotal);

    /// <summary>
    /// The "Current total $X does not match the locked contract total $Y"
    /// sentence shown above the reason box.
    /// </summary>
    string BuildValidationMessage(decimal lockedTotal, decimal currentTotal);

    /// <summary>
    /// The ERP-gate variant of the message. It names ERP as the source of the
    /// locked amount. OMS reports whatever ERP returned, good or bad.
    /// </summary>
    string BuildInvoiceValidationMessage(decimal lockedTotal, decimal currentTotal);

    /// <summary>
    /// A difference always carries its sign, including zero. The repository's
    /// money pattern is an unsigned "$" +, so this has to sign explicitly.
    /// </summary>
    string FormatDifference(decimal difference);

    /// <summary>
    /// Builds the header tooltip from the lock state and the viewer's rights. lockedOn may be null.
    /// </summary>
    string BuildTooltip(bool isLocked, bool canViewDetails, decimal lockedTotal, decimal currentTotal, string lockedByName, DateTime? lockedOn);

    /// <summary>
    /// Fallback notice for a viewer without the View Details right. Total
    /// figures may still be shown there, but the line level detail is not.
    /// </summary>
    string BuildBlockedWithoutDetailsMessage(int changedLineCount);

    /// <summary>
    /// Produces the popup line, e.g. Qty 100 to 120 or Old Price 20.00 to 25.00.
    /// An added line reads like this, an Old Price of "-" and a New Price of
    /// "20.00", while a removed line does not.
    /// </summary>
    string DescribeChange(ContractLockLineChange change);
}
