/*
 * Holds one invoice row of the AR dashboard. It carries the number, dates, total, open balance,
 * days past due and status. It also holds the current collection activity's type, due date and
 * creator.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Json;
using OMS.Shared.Common.Enums.CollectionActivities;

namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardInvoiceDto : BaseDto {
        public long CustomerId { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime InvoiceDate { get; set; }

        /// <summary>
        /// Read and written through CalendarDateJsonConverter, while the other dates in this type
        /// use default DateTime handling.
        /// </summary>
        [JsonConverter(typeof(CalendarDateJsonConverter))]
        public DateTime? DueDate { get; set; }

        public decimal InvoiceTotal { get; set; }

        public decimal OpenBalance { get; set; }

        public int DaysPastDue { get; set; }

        public string Status { get; set; }

        public CollectionActivityType? CurrentActivityType { get; set; }

        public DateTime? CurrentActivityDueDate { get; set; }

        public long? CurrentActivityCreatedByUserId { get; set; }
    }
}
