/*
 * Input for creating a tender order: optional sale order link, a comparison-only flag, requested
 * truck and delivery date data, a general vendor message, the request type, and arrays of quoted
 * items and vendors.
 */
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.TenderOrder.Create;
using OMS.Shared.Common.Models.Enums;
using System;

namespace OMS.Quoting.Models.QuoteRequest.Create
{
    public class CreateTenderOrderServerModel
    {
        public long? SaleOrderId { get; set; }

        /// <summary>
        /// Independent boolean; this class does not change other fields based on it.
        /// </summary>
        public bool JustComparison { get; set; }

        public long? TruckTypeId { get; set; }

        public DateTime? RequestedDeliveryDateTime { get; set; }

        public DateTime? RequestedDeliveryDateTimeFrom { get; set; }

        public DateTime? RequestedDeliveryDateTimeTo { get; set; }

        public string RequestedDeliveryDateMessage { get; set; }

        /// <summary>
        /// Non-nullable, so it takes the enum's default value when not supplied.
        /// </summary>
        public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

        public string GeneralMessageToVendor { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        public bool HideSpecialRate { get; set; }

        /// <summary>
        /// Arrays are not initialised here and stay null unless provided.
        /// </summary>
        public TenderOrderItemVendorsSaveServerModel[] QuotedItems { get; set; }

        public QuotingVendorServerModel[] Vendors { get; set; }
    }
}
