/*
 * Base for documents that keep requested and confirmed delivery data side by side: a document
 * number, then for each side a date, a From/To pair, a message, a time frame type and a truck type
 * id and name.
 */
using OMS.Models.Shared.Base;
using System;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Models
{
    public class RequestedConfirmedBaseDto : BaseDto
    {
        public string DocumentNumber { get; set; }

        public DateTime? RequestedDeliveryDateTime { get; set; }

        public DateTime? RequestedDeliveryDateTimeFrom { get; set; }

        public DateTime? RequestedDeliveryDateTimeTo { get; set; }

        public string RequestedDeliveryDateMessage { get; set; }

        /// <summary>
        /// The frame types are non-nullable and take the enum's default value when not set, even
        /// when every date is null.
        /// </summary>
        public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

        /// <summary>
        /// The three confirmed date properties are virtual, so derived types may override them; the
        /// requested ones are not virtual.
        /// </summary>
        public virtual DateTime? ConfirmedDeliveryDateTime { get; set; }

        public virtual DateTime? ConfirmedDeliveryDateTimeFrom { get; set; }

        public virtual DateTime? ConfirmedDeliveryDateTimeTo { get; set; }

        public string ConfirmedDeliveryDateMessage { get; set; }

        public TimeFrameType ConfirmedDeliveryDateTimeFrameType { get; set; }

        /// <summary>
        /// Truck id and name are separate values, and nothing here keeps the name in step with the
        /// id.
        /// </summary>
        public long? RequestedTruckTypeId { get; set; }

        public string RequestedTruckTypeName { get; set; }

        public long? ConfirmedTruckTypeId { get; set; }

        public string ConfirmedTruckTypeName { get; set; }
    }
}
