/*
 * One line of a third-party logistics transfer order: destination store, SKU, description, and a
 * unit quantity with its unit of measure.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.TransferOrderReport
{
    [HighlightedClass]
    public class TransferOrder3PlDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }
        [HighlightedMember]
        public string StoreTo { get; set; }
        [HighlightedMember]
        public string Sku { get; set; }
        [HighlightedMember]
        public string Description { get; set; }
        /// <summary>
        /// UnitQty is non-nullable, so an unset value reads as zero.
        /// </summary>
        [HighlightedMember]
        public decimal UnitQty { get; set; }
        [HighlightedMember]
        public string Uom { get; set; }
    }
}
