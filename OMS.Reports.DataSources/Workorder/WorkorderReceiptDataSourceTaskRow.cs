/*
 * Describes one task under a receipt ticket: its name, a nullable quantity, and the name of its
 * unit of measure, for report binding.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkorderReceiptDataSourceTaskRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }
    }
}
