/*
 * Holds the settings for customer order update notifications. These include an on switch, a send
 * time, daily summary and instant message choices, which changes to leave out, an optional email
 * template and the recipient list.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Settings
{
    public class CustomerOrderUpdatesSettingsDto
    {
        public bool Enabled { get; set; }
        public TimeSpan SendTime { get; set; }
        public bool ChangedOrdersOnly { get; set; }
        public bool EnableDailySummary { get; set; }
        public bool EnableInstantNotifications { get; set; }
        public long? EmailTemplateId { get; set; }
        public bool ExcludeChangesByOrderCreator { get; set; }
        public bool ExcludeChangesByAssignedSalesRep { get; set; }
        /// <summary>
        /// Starts empty rather than null. Nothing here removes duplicate recipients.
        /// </summary>
        public List<CustomerOrderUpdatesRecipientDto> Recipients { get; set; } = new List<CustomerOrderUpdatesRecipientDto>();
    }
}
