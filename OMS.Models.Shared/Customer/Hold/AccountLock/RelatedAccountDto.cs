namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    /// <summary>
    /// One account in a customer's hierarchy, listed when picking lock targets.
    /// </summary>
    public class RelatedAccountDto
    {
        public long CustomerId { get; set; }

        public string CustomerName { get; set; }

        // Display label of the account.
        public string DisplayLeafName { get; set; }

        // Expanded "Parent:Child:Leaf" account name.
        public string CustomerAccountName { get; set; }

        // Full ancestral chain ending with the account itself.
        public string HierarchyPath { get; set; }

        public string CustomerNumber { get; set; }

        /// <summary>
        /// Null for a top-level account.
        /// </summary>
        public long? ParentId { get; set; }

        /// <summary>
        /// Depth in the hierarchy; nullable when it isn't known.
        /// </summary>
        public int? Level { get; set; }

        public bool IsParent { get; set; }

        /// <summary>
        /// Marks the account the lock is being applied from.
        /// </summary>
        public bool IsOrigin { get; set; }
    }
}
