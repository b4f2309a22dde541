/*
 * Holds the tender order shown for approval, filled by ApproveQuoteMapper. It carries the
 * requested delivery window, the ship-to and truck type, status, the vendor quotes and the
 * originally requested items.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveQuoteModel
    {
        public string ShipTo { get; set; }

        public string TruckType { get; set; }

        /// <summary>
        /// RequestedDate comes from the DTO's RequestedDate. The To and From bounds come from the
        /// DTO's delivery date-time fields.
        /// </summary>
        public DateTime? RequestedDate { get; set; }
        public DateTime? RequestedDateTimeTo { get; set; }
        public DateTime? RequestedDateTimeFrom { get; set; }

        public string RequestedDeliveryDateMessage { get; set; }
        public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

        public long? SaleOrderId { get; set; }

        public TenderOrderStatus Status { get; set; }

        /// <summary>
        /// This is null, not empty, when the DTO had no vendor list. The same holds for
        /// RequestedItems.
        /// </summary>
        public List<ApproveVendorQuoteModel> Vendors { get; set; }
        
        public List<ApproveTenderOrderItemModel> RequestedItems { get; set; }
    }
}
