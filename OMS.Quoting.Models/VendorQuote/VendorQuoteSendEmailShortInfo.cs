/*
 * Short vendor quote summary with vendor, document number, shipping address, recipient emails, a
 * web link, requested delivery data and a truck type name.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteSendEmailShortInfo : BaseDto
    {
        public long VendorId { get; set; }

        public string VendorName { get; set; }

        public string DocumentNumber { get; set; }

        public string ShippingAddress { get; set; }

        /// <summary>
        /// A single string, unlike the string array in the vendor settings model, so several
        /// addresses must share one value.
        /// </summary>
        public string SendToEmails { get; set; }

        public string WebLink { get; set; }

        public DateTime? RequestedDeliveryDateTime { get; set; }

        public DateTime? RequestedDeliveryDateTimeFrom { get; set; }

        public DateTime? RequestedDeliveryDateTimeTo { get; set; }

        public string RequestedDeliveryDateMessage { get; set; }

        public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

        public string RequestedTruckTypeName { get; set; }
    }
}
