/*
 * Shared quote line fields: item identity and description, available and original quantities,
 * delivery date data, units of measure, vendor rates, amount and a header flag. Derived types add
 * status, notes and rates.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Models
{
    public class QuoteItemBaseDto : BaseDto
    {
        public string ItemName { get; set; }

        public string ItemSku { get; set; }

        /// <summary>
        /// Marked nullable with the nullable reference annotation, unlike the other strings here.
        /// </summary>
        public string? Description { get; set; }

        public decimal AvailableQty { get; set; }

        public decimal OriginalQty { get; set; }

        /// <summary>
        /// A single date, a From/To pair and a message sit side by side with a frame type; nothing
        /// in this class keeps them consistent.
        /// </summary>
        public DateTime? DeliveryDateTime { get; set; }

        public DateTime? DeliveryDateTimeFrom { get; set; }

        public DateTime? DeliveryDateTimeTo { get; set; }

        public string DeliveryDateMessage { get; set; }

        public TimeFrameType DeliveryDateTimeFrameType { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Stored as given; this class derives no rate or quantity from it.
        /// </summary>
        public decimal UnitOfMeasureCoef { get; set; }

        public decimal? VendorRate { get; set; }

        /// <summary>
        /// Independent of VendorRate here; nothing recalculates one from the other.
        /// </summary>
        public decimal? VendorRateDefaultUOM { get; set; }

        public string DefaultUnitOfMeasureAbbreviation { get; set; }

        public long? SaleOrderItemId { get; set; }

        public decimal? Amount { get; set; }

        public bool IsHeader { get; set; }
    }
}
