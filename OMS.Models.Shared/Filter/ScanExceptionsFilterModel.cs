/*
 * Criteria for scan log exceptions on top of BaseFilter: entities of one type with optional search
 * text and status, plus one order with its type and an optional work order ticket.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;

namespace OMS.Models.Shared.Filter
{
    public class ScanExceptionsFilterModel : BaseFilter
    {
        public long[] EntityIds { get; set; }
        public string Search { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public ScanLogExceptionStatus? Status { get; set; }
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public long? WorkOrderTicketId { get; set; }
    }
}
