using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    // Result of deleting a single inventory count order or a whole batch of them by occurrence.
    // A batch delete is one call: excludes OncePatrol, blocks a user-future order,
    // deletes each included eligible order, releases the occurrence so the next refresh recreates a
    // same-day order, and leaves OMS settings untouched. A single-order delete rides the same
    // rule
    public class InventoryCountOrderBatchDeleteResult
    {
        /// <summary>
        /// DeletedOrderIds starts empty, so a call that deleted nothing reports an empty list
        /// rather than null.
        /// </summary>
        public InventoryCountOrderBatchDeleteResult()
        {
            DeletedOrderIds = new List<long>();
        }

        // whether the requested order (or a member of the requested batch) was actually deleted
        public bool Deleted { get; set; }

        // the orders this call deleted - more than one for a batch
        public IList<long> DeletedOrderIds { get; set; }

        // whether this call released an auto-run occurrence so the next refresh recreates it
        public bool OccurrenceReleased { get; set; }

        // human-readable reason when not deleted (OncePatrol excluded, user-generated, or in progress)
        public string Message { get; set; }
    }
}
