/*
 * Describes a vendor quote tied to a recent transaction: vendor, amount, discount, availability
 * and truck details, and a confirmed delivery date given as a point, a from-to range, a time frame
 * type and a message.
 */
namespace OMS.Domain.Models.RecentTransaction
{
    using System;

    using OMS.Models.Shared.Base;
    using OMS.Shared.Common.Helpers;
    using OMS.Shared.Common.Models.Enums;

    public class RecentTransactionQuoteModel : IdModel
    {
        public string VendorName { get; set; }

        public DateTime? ConfirmedDeliveryDateTime { get; set; }

        public DateTime? ConfirmedDeliveryDateTimeFrom { get; set; }

        public DateTime? ConfirmedDeliveryDateTimeTo { get; set; }

        public string ConfirmedDeliveryDateMessage { get; set; }

        public TimeFrameType ConfirmedDeliveryDateTimeFrameType { get; set; }

        public decimal Amount { get; set; }

        public decimal? Discount { get; set; }

        public int? ItemsUnAvailable { get; set; }

        public int? DeliveryDateChangedCount { get; set; }

        public string TruckType { get; set; }

        public bool IsSameTruck { get; set; }

        public bool IsSameShippingDateTime { get; set; }

        /// <summary>
        /// Recomputed on every read by passing the date, both range bounds, the time frame type and
        /// the message to DateFromToHelper.GetDateAndTime; a null result becomes an empty string,
        /// so this property never returns null.
        /// </summary>
        public string DisplayConfirmedDeliveryDateTime =>
            DateFromToHelper.GetDateAndTime(this.ConfirmedDeliveryDateTime, this.ConfirmedDeliveryDateTimeFrom,
                this.ConfirmedDeliveryDateTimeTo, this.ConfirmedDeliveryDateTimeFrameType,
                this.ConfirmedDeliveryDateMessage) ?? string.Empty;
    }
}
