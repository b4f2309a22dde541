/*
 * Display payload for a pick order workflow notification. Each optional section has a Show flag
 * that defaults to true. A new instance therefore shows every section until a flag is cleared.
 */
using System;

namespace OMS.Models.Shared.Notification
{
    public class PickOrderWorkflowNotificationDto
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string SubtitleUserName { get; set; }
        public bool ShowPcNumber { get; set; } = true;

        public long PickOrderId { get; set; }

        public string PickOrderNumber { get; set; }

        public bool ShowCustomerName { get; set; } = true;

        public string CustomerName { get; set; }
        public bool ShowShipOrderNumber { get; set; } = true;

        public string ShipOrderNumber { get; set; }

        /// <summary>
        /// All ship order ids travel as one string; FirstShipOrderId keeps the first one as a
        /// number.
        /// </summary>
        public string ShipOrderIdsString { get; set; }

        public long? FirstShipOrderId { get; set; }

        public bool ShowZone { get; set; } = true;

        public string ZoneName { get; set; }

        public bool ShowPallets { get; set; } = true;

        public decimal? Pallets { get; set; }

        public bool ShowLines { get; set; } = true;

        /// <summary>
        /// Totals are non-nullable, while the picked and checked counts are nullable. A missing
        /// progress count is therefore null rather than zero, and a real zero stays distinct.
        /// </summary>
        public int TotalLines { get; set; }

        public int? PickedLines { get; set; }

        public int? CheckedLines { get; set; }

        public bool ShowQty { get; set; } = true;

        public decimal TotalQty { get; set; }

        public decimal? PickedQty { get; set; }

        public DateTime Timestamp { get; set; }
        public bool ShowFollowUp { get; set; } = true;

        public string FollowUpPickOrderNumber { get; set; }

        public string PopupColor { get; set; }
        public bool ShowFulfillmentSummary { get; set; } = true;

        /// <summary>
        /// Both counts are nullable, so a summary can omit either one without reporting zero.
        /// </summary>
        public int? NotFoundLineCount { get; set; }

        public int? ShortPickedLineCount { get; set; }

        /// <summary>
        /// Has no initializer, so it is false unless set, unlike the Show flags above.
        /// </summary>
        public bool PoRequestCreated { get; set; }
    }
}
