/*
 * Carries what a bulk approve-and-print dialog shows: a message, an in-transit flag, the can-ship
 * result for each ship order, and the print types to offer.
 */
using System.Collections.Generic;
using OMS.Domain.Enums.Orders;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Domain.Models.Orders
{
    public class BulkApproveAndPrintDialogModel
    {
        public string Message { get; set; }
        public bool InTransit { get; set; }
        public IList<CanShipShipOrderResult> CanShipShipOrderResults { get; set; }
        public IEnumerable<OrderPrintDialogTypes> PrintTypes { get; set; }
    }
}
