/*
 * Error identifiers. The first two are readable texts about ids already present in MongoDB, and
 * the rest are codes equal to their own constant names.
 */
namespace OMS.Shared.Common.Constants
{
    public class ErrorConstants
    {
        public const string QbIdExistingInDb = "QB id existing in mongodb";
        public const string OmsIdExistingInDb = "Oms id existing in mongodb";
        public const string ContractLockBlocked = nameof(ContractLockBlocked);
        public const string CustomerCreditApprovedStatusConflict = nameof(CustomerCreditApprovedStatusConflict);
        public const string InvoiceStatusConflict = nameof(InvoiceStatusConflict);
        public const string CustomerPoRequired = nameof(CustomerPoRequired);
    }
}
