/*
 * Common route stop contract: nullable id, read-only object type, decimal stop, label and integer
 * order.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources
{
    public interface IRouteDataSource
    {
        public long? Id { get; set; }
        public BusinessObjectType ObjectType { get; }
        public decimal? Stop { get; set; }
        public string StopLabel { get; set; }
        public int StopSequence { get; set; }
    }
}
