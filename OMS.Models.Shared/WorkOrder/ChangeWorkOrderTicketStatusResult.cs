/*
 * Carries the outcome of a work order ticket status change: ids of the pallets created, closed and
 * still active, the new log entry id and the refreshed ticket row. Resort tidies the three pallet
 * lists in place before the result is used.
 */
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.WorkOrder
{
    public class ChangeWorkOrderTicketStatusResult
    {
        public IList<Int64>? CreatedPalletIds {get;set;}
        public IList<Int64>? ClosedPalletIds {get;set;}
        public IList<Int64>? ActivePalletIds {get;set;}
        public Int64? TicketLogId {get;set;}
        public WorkOrderTicketWebListItemDto? Ticket {get;set;}

        /// <summary>
        /// Replaces each non-null pallet list with a new List that has duplicates removed and ids
        /// in ascending order, e.g. [7, 3, 7] becomes [3, 7]. A null list stays null, and an empty
        /// list becomes a new empty list.
        /// </summary>
        public void Resort()
        {
            if (this.CreatedPalletIds is not null)
            {
                var ids = this.CreatedPalletIds.Distinct().ToList();
                ids.Sort();
                this.CreatedPalletIds = ids;
            }
            if (this.ClosedPalletIds is not null)
            {
                var ids = this.ClosedPalletIds.Distinct().ToList();
                ids.Sort();
                this.ClosedPalletIds = ids;
            }
            if (this.ActivePalletIds is not null)
            {
                var ids = this.ActivePalletIds.Distinct().ToList();
                ids.Sort();
                this.ActivePalletIds = ids;
            }
        }
    }
}
