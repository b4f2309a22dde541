/*
 * Lists scan logs to mark unresolved for one order, with the order type telling which kind of
 * order OrderId means. The id list starts empty rather than null.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.ScanLogHistory
{
    public class UnResolveLogsContract
    {
        public UnResolveLogsContract()
        {
            ScanLogIds = new List<long>();
        }
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public IList<long> ScanLogIds { get; set; }
    }
}
