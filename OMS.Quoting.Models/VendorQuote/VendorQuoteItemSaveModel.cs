/*
 * Vendor quote line to save: quote request and item ids, delivery date data, available quantity,
 * vendor and special rates, status, an unassign request flag, notes, tags and descriptions.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Quoting.Models.Enums;
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteItemSaveModel : BaseDto, ITargetNotes , ITargetOrderDescription
    {
        /// <summary>
        /// Nullable, so a saved line need not point at a quote request item.
        /// </summary>
        public long? QuoteRequestItemId { get; set; }

        public long ItemId { get; set; }

        public DateTime? DeliveryDateTime { get; set; }

        public DateTime? DeliveryDateTimeFrom { get; set; }

        public DateTime? DeliveryDateTimeTo { get; set; }

        public string DeliveryDateMessage { get; set; }

        public TimeFrameType DeliveryDateTimeFrameType { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted quantity becomes zero rather than null.
        /// </summary>
        public decimal AvailableQty { get; set; }

        public decimal? VendorRate { get; set; }

        public decimal? SpecialRate { get; set; }

        public VendorQuoteItemStatus Status { get; set; }

        /// <summary>
        /// Plain flag stored with the line; the model does not act on it itself.
        /// </summary>
        public bool RequestedToBeUnassigned { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public IList<OrderTagDto> Tags { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
    }
}
