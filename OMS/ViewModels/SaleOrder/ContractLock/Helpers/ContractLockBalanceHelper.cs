namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers
{
    using OMS.Resources;
    using OMS.Shared.Common;
    using OMS.Shared.Common.Helpers;

    /// <summary>
    /// Calculates the contract lock balance (current total vs. attested total) and formats it for the user.
    /// </summary>
    public class ContractLockBalanceHelper : IContractLockBalanceHelper
    {
        /// <summary>
        /// Returns the difference between the current total and the attested total (positive = over the contract).
        /// </summary>
        public decimal CalculateDifference(decimal currentTotal, decimal lockedTotal)
        {
            // Both sides are rounded before subtracting, so differences below total precision
            // never count as out of balance. A positive result means the order is over the
            // contract.
            return RoundHelper.RoundTotal(currentTotal) - RoundHelper.RoundTotal(lockedTotal);
        }

        /// <summary>
        /// Returns true when the sale order is not in balance with its contract.
        /// </summary>
        public bool IsOutOfBalance(decimal currentTotal, decimal lockedTotal)
        {
            return this.CalculateDifference(currentTotal, lockedTotal) != 0;
        }

        /// <summary>
        /// Builds the confirmation message shown when an order is out of balance; returns null when in balance.
        /// </summary>
        public string BuildValidationMessage(decimal lockedTotal, decimal currentTotal)
        {
            // A null result means in balance, so callers can skip the confirmation entirely.
            if (!this.IsOutOfBalance(currentTotal, lockedTotal))
            {
                return null;
            }

            // The difference is passed as a signed currency value here, unlike the invoice
            // message, which uses the worded FormatDifference text.
            return string.Format(
                Dictionary.v_contractLockOutOfBalance,
                this.Money(lockedTotal),
                this.Money(currentTotal),
                this.Money(this.CalculateDifference(currentTotal, lockedTotal)));
        }

        /// <summary>
        /// Builds the message shown when generating an Invoice on a contract-locked order that no longer matches the
        /// contract; returns null when the order is still in balance.
        /// </summary>
        public string BuildInvoiceValidationMessage(decimal lockedTotal, decimal currentTotal)
        {
            if (!this.IsOutOfBalance(currentTotal, lockedTotal))
            {
                return null;
            }

            return string.Format(
                Dictionary.v_contractLockInvoiceOutOfBalance,
                this.Money(lockedTotal),
                this.Money(currentTotal),
                this.FormatDifference(this.CalculateDifference(currentTotal, lockedTotal)));
        }

        /// <summary>
        /// Formats a contract-lock difference value for display: "{N} under contract", "{N} balanced" or "+{N} over contract",
        /// where N is the difference formatted as currency.
        /// </summary>
        public string FormatDifference(decimal difference)
        {
            // The difference is rounded again so that a value that rounds to zero shows as
            // balanced and not as "-$0.00 under contract".
            var contractLockDifference = RoundHelper.RoundTotal(difference);

            if (contractLockDifference == 0m)
            {
                return $"{this.Money(0m)} balanced";
            }

            // A negative amount already carries its minus sign from Money, so only the
            // over-contract branch adds a sign ("+").
            return contractLockDifference > 0m
                ? $"+{this.Money(contractLockDifference)} over contract"
                : $"{this.Money(contractLockDifference)} under contract";
        }

        /// <summary>
        /// Builds the tooltip for the locked badge; returns null when the order is not locked. When the viewing user
        /// lacks permission, only a restricted message is shown.
        /// </summary>
        public string BuildTooltip(
            bool isLocked,
            bool canViewDetails,
            decimal lockedTotal,
            decimal currentTotal,
            string lockedByName,
            DateTime? lockedOn)
        {
            if (!isLocked)
            {
                return null;
            }

            // A user without detail permission sees only the restricted message, never the totals.
            if (!canViewDetails)
            {
                return Dictionary.m_contractLockNoViewPermission;
            }

            var lines = new List<string>
            {
                "Locked Total: " + this.Money(lockedTotal),
                "Current Total: " + this.Money(currentTotal),
                "Difference: " + this.FormatDifference(this.CalculateDifference(currentTotal, lockedTotal))
            };

            if (!string.IsNullOrWhiteSpace(lockedByName))
            {
                lines.Add("Locked By: " + lockedByName);
            }

            if (lockedOn != null)
            {
                // The fixed pattern still takes AM/PM and separators from the current culture,
                // because no culture is passed.
                lines.Add("Locked On: " + lockedOn.Value.ToString("MM/dd/yyyy h:mm tt"));
            }

            if (this.IsOutOfBalance(currentTotal, lockedTotal))
            {
                lines.Add(Dictionary.m_contractLockReviewChangedLines);
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Builds the message shown when changes are blocked without line details, pluralized by the changed line count.
        /// </summary>
        public string BuildBlockedWithoutDetailsMessage(int changedLineCount)
        {
            // The second placeholder is the plural suffix, empty for exactly one line, so 1 gives
            // "line" and 3 gives "lines".
            return string.Format(Dictionary.v_contractLockBlockedWithoutDetails, changedLineCount, changedLineCount == 1 ? string.Empty : "s");
        }

        /// <summary>
        /// Builds one readable diff line for a changed line.
        /// </summary>
        public string DescribeChange(Models.ContractLockLineChange change)
        {
            if (change == null)
            {
                return string.Empty;
            }

            // The item segment is dropped when there is no code, so the line never shows an empty
            // "Item".
            var item = string.IsNullOrWhiteSpace(change.ItemCode) ? string.Empty : $" — Item {change.ItemCode}";
            return $"Line {change.LineNumber}{item} — {change.Description}";
        }

        /// <summary>
        /// Formats a value as currency while preserving the sign.
        /// </summary>
        private string Money(decimal value)
        {
            // Formatting the absolute value and prefixing "-" keeps the sign in front of the
            // currency symbol whatever the format string does with negatives, e.g. -12.5 becomes
            // "-" plus the formatted 12.5.
            var formatted = string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, Math.Abs(value));
            return value < 0m ? "-" + formatted : formatted;
        }
    }
}
