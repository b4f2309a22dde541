/*
 * A request for an admin to override a held order for a customer: total, reason, admin id, login
 * and password, override type, and whether to override the hold and the deposit, with a deposit
 * amount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class HoldedOrderAdminOverrideInfoDto : BaseDto
    {
        public decimal? Total { get; set; }
        public string Reason { get; set; }
        public long? AdminUserId { get; set; }
        public string AdminLogin { get; set; }
        public string AdminPassword { get; set; }
        public long CustomerId { get; set; }
        public HoldedOrderAdminOverrideType Type { get; set; }
        /// <summary>
        /// Nullable, unlike OverrideDeposit, so the hold choice can be left unset.
        /// </summary>
        public bool? OverrideHold { get; set; }
        public bool OverrideDeposit { get; set; }
        public decimal? DepositAmount { get; set; }
    }
}
