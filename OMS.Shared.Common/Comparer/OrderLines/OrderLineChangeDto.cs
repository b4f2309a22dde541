namespace OMS.Shared.Common.Comparer.OrderLines
{
    /// <summary>
    /// One line change for display; which fields are set depends on ChangeType.
    /// </summary>
    public class OrderLineChangeDto
    {
        /// <summary>
        /// Type of change (QuantityChanged, Added, Removed, Substituted)
        /// </summary>
        public OrderLineChangeType ChangeType { get; set; }

        /// <summary>
        /// Global index for display ordering
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Document line ID. Null for added line.
        /// </summary>
        public long? LineId { get; set; }

        /// <summary>
        /// Current item number. Null for removed line.
        /// </summary>
        public string ItemNumber { get; set; }

        /// <summary>
        /// Current item description. Null for removed line.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Previous item number. Only set for Substituted.
        /// </summary>
        public string PreviousItemNumber { get; set; }

        /// <summary>
        /// Previous item description. Only set for Substituted.
        /// </summary>
        public string PreviousDescription { get; set; }

        /// <summary>
        /// Previous quantity. Set for QuantityChanged, Removed, and Substituted (when qty changed).
        /// </summary>
        public decimal? PreviousQty { get; set; }

        /// <summary>
        /// Current quantity. Set for QuantityChanged, Added, and Substituted (when qty changed).
        /// </summary>
        public decimal? Qty { get; set; }
    }
}
