namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The permissions that approve shipping an order past a customer's credit hold.
    /// </summary>
    public static class CustomerCreditHoldApprovalPermission
    {
        /// <summary>
        /// Clearing a hold is overriding a held order.
        /// </summary>
        public const UserRoles CanUseClearHoldPermission = UserRoles.OverrideHoldOrder;
    }
}
