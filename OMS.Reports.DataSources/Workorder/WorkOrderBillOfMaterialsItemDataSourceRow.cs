/*
 * Describes one component line of a bill of materials report: which item, how much and in what
 * unit. Qty is nullable, so an unknown quantity binds as blank rather than 0.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkOrderBillOfMaterialsItemDataSourceRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public string Description { get; set; }

        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public string UnitOfMeasure { get; set; }

        [HighlightedMember]
        public string Barcode { get; set; }
    }
}
