/*
 * Criteria for sync log exceptions on top of BaseFilter: an optional entity type, order id, QbId
 * text, error code, status array and date range, each null when not given.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Filter
{
    public class SyncLogExceptionFilter : BaseFilter
    {
        public BusinessObjectType? EntityType { get; set; }

        public long? OrderId { get; set; }

        public string QbId { get; set; }

        public int? ErrorCode { get; set; }

        public SyncLogExceptionStatus[] Statuses { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }
    }
}
