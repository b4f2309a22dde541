/*
 * Vendor quote to save: status, confirmed delivery data and truck, reject reason, quoted lines,
 * notes and a received-from-vendor flag.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Quoting.Models.Enums;
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteSaveModel: BaseDto, ITargetNotes
    {
        public VendorQuoteStatus Status { get; set; }

        public DateTime? ConfirmedDeliveryDateTime { get; set; }

        public DateTime? ConfirmedDeliveryDateTimeFrom { get; set; }

        public DateTime? ConfirmedDeliveryDateTimeTo { get; set; }

        public string ConfirmedDeliveryDateMessage { get; set; }

        public TimeFrameType ConfirmedDeliveryDateTimeFrameType { get; set; }

        public long? ConfirmedTruckTypeId { get; set; }

        public string RejectReason { get; set; }

        /// <summary>
        /// Array not initialised here, so it is null unless provided.
        /// </summary>
        public VendorQuoteItemSaveModel[] QuotedItems { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public bool ReceivedFromVendor { get; set; }
    }
}
