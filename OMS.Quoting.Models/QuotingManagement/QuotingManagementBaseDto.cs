/*
 * Base row for quoting lists, with delivery date data in several forms and a message.
 */
using OMS.Models.Shared.Base;
using System;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Models.QuotingManagement
{
    public class QuotingManagementBaseDto : BaseDto
    {
        public DateTime? DeliveryDateTime { get; set; }

        public DateTime? DeliveryDateTimeFrom { get; set; }

        public DateTime? DeliveryDateTimeTo { get; set; }

        public string DeliveryDateMessage { get; set; }

        /// <summary>
        /// Non-nullable, so a row with no frame set carries the enum's default value.
        /// </summary>
        public TimeFrameType DeliveryDateTimeFrameType { get; set; }

        public string Message { get; set; }
    }
}
