using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    /// <summary>
    /// The active, approved version of a customer's account lock: its order reference tiers and
    /// who approved it when.
    /// </summary>
    public class CustomerAccountLockVersionDto
    {
        public string ApprovedFrom { get; set; }

        public DateTime? ApprovedFromDate { get; set; }

        public IList<AccountLockOrderReferenceDto> OrderReferenceNumbers { get; set; } = new List<AccountLockOrderReferenceDto>();
    }

    /// <summary>
    /// One tier of an account lock: a range of order reference numbers with its order budget.
    /// </summary>
    public class AccountLockOrderReferenceDto
    {
        /// <summary>
        /// The width of the range; wider tiers are checked first.
        /// </summary>
        public decimal ReferenceRange { get; set; }

        public string ReferenceNumberFrom { get; set; }

        public string ReferenceNumberTo { get; set; }

        public AccountLockReferenceNumberRange ReferenceNumber => new AccountLockReferenceNumberRange(ReferenceNumberFrom, ReferenceNumberTo);

        public AccountLockOrderBudgetDto OrderBudgetAmount { get; set; } = new AccountLockOrderBudgetDto();

        public decimal? MaterialsCapApprovedAmount { get; set; }
    }

    /// <summary>
    /// The order budget of a tier: what it locks on and the amounts it compares.
    /// </summary>
    public class AccountLockOrderBudgetDto
    {
        public bool InheritsFromTemplate { get; set; }

        public AccountLockReferenceOption AccountLockReferenceOption { get; set; }

        public decimal OrderBudgetAmount { get; set; }

        public decimal? RequiredMaterialCostsAmount { get; set; }
    }

    /// <summary>
    /// A range of order reference numbers, both ends included. Numbers compare as numbers when both
    /// are numeric and as text (ignoring case) otherwise; an open end is unbounded.
    /// </summary>
    public class AccountLockReferenceNumberRange
    {
        public AccountLockReferenceNumberRange(string from, string to)
        {
            From = from;
            To = to;
        }

        public string From { get; }

        public string To { get; }

        public bool IsInRange(string reference)
        {
            if (string.IsNullOrWhiteSpace(reference))
            {
                return false;
            }

            return (string.IsNullOrWhiteSpace(From) || Compare(From, reference) <= 0)
                   && (string.IsNullOrWhiteSpace(To) || Compare(reference, To) <= 0);
        }

        private static int Compare(string left, string right)
        {
            if (decimal.TryParse(left, out var leftNumber) && decimal.TryParse(right, out var rightNumber))
            {
                return leftNumber.CompareTo(rightNumber);
            }

            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
        }
    }
}
