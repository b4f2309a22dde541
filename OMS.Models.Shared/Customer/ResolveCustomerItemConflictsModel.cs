using System.Collections.Generic;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// A single decision from the user: keep the parent's price or keep local price for one item.
    /// </summary>
    public class ResolveChildItemPriceConflictModel
    {
        /// <summary>
        /// A child customer and item identify the conflict.
        /// </summary>
        public long ChildCustomerId { get; set; }
        public long ItemId { get; set; }
        /// <summary>
        /// False keeps the child's local price.
        /// </summary>
        public bool UseParentPrice { get; set; }
    }

    /// <summary>
    /// Resolve unresolved child-custom price duplicates on a child customer.
    /// Each decision either replaces the child row's custom price with the parent's or leaves it alone.
    /// </summary>
    public class ResolveChildItemPriceConflictsRequest
    {
        /// <summary>
        /// Not initialized, so a request without Decisions deserializes as null.
        /// </summary>
        public List<ResolveChildItemPriceConflictModel> Decisions { get; set; }
    }
}
