using OMS.ViewModels.SaleOrder.ContractLock.Models;

namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers
{
    /// <summary>
    /// Parameter order differs: the first two methods take current then locked, and the message
    /// builders take locked then current. All of them are decimal, so swapped arguments still
    /// compile.
    /// </summary>
    public interface IContractLockBalanceHelper
    {
        decimal CalculateDifference(decimal currentTotal, decimal lockedTotal);
        bool IsOutOfBalance(decimal currentTotal, decimal lockedTotal);
        string BuildValidationMessage(decimal lockedTotal, decimal currentTotal);
        string BuildInvoiceValidationMessage(decimal lockedTotal, decimal currentTotal);
        string FormatDifference(decimal difference);
        string BuildTooltip(
            bool isLocked,
            bool canViewDetails,
            decimal lockedTotal,
            decimal currentTotal,
            string lockedByName,
            System.DateTime? lockedOn);
        /// <summary>
        /// Only the count of changed lines goes into this message, not the lines themselves.
        /// </summary>
        string BuildBlockedWithoutDetailsMessage(int changedLineCount);

        string DescribeChange(ContractLockLineChange change);
    }
}
