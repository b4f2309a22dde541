/*
 * Shared fields for quoting management list rows: customer names, a delivery date or from/to
 * window with its time-frame type and message, and the message sent to vendors.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models.Enums;
using System;

namespace OMS.Quoting.Models.QuotingManagement
{
    public class QuotingManagementBaseModel : IdModel
    {
        #region Properties

        public string CustomerName { get; set; }

        public string CustomerDisplayName { get; set; }

        public DateTime? DeliveryDateTime { get; set; }

        public DateTime? DeliveryDateTimeFrom { get; set; }

        public DateTime? DeliveryDateTimeTo { get; set; }

        public string DeliveryDateMessage { get; set; }

        public TimeFrameType DeliveryDateTimeFrameType { get; set; }

        public string MessageToVendor { get; set; }


        #endregion
    }
}
