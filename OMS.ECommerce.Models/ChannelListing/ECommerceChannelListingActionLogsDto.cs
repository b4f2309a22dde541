/*
 * Groups action log entries under one sub-type, pairing an ActionLogSubType with its list of
 * ActionLogDto records.
 */
using OMS.Models.Shared;
using OMS.Shared.Common.Enums.Logs;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceChannelListingActionLogsDto
    {
        public ActionLogSubType SubType { get; set; }

        public IList<ActionLogDto> Logs { get; set; }
    }
}
