/*
 * Read-side view of a tender order for the approval screen: its status, requested date and
 * delivery window, truck type and ship-to, the requested items, and each vendor's quote.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveTenderOrderDto
    {
        public long? SaleOrderId { get; set; }

        /// <summary>
        /// An unset Status reads as Pending, because Pending is the enum's zero value.
        /// </summary>
        public TenderOrderStatus Status { get; set; }

        public DateTime? RequestedDate { get; set; }

        public DateTime? RequestedDeliveryDateTimeFrom { get; set; }
        
        public DateTime? RequestedDeliveryDateTimeTo { get; set; }

        public string RequestedDeliveryDateMessage { get; set; }

        public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

        public string TruckType { get; set; }

        public string ShipTo { get; set; }

        public IList<ApproveTenderOrderItemDto> RequestedItems { get; set; }

        public IList<ApproveVendorQuoteDto> Vendors { get; set; }
    }
}
