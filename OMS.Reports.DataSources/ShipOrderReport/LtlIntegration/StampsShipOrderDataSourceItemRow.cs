/*
 * Describes one line item on the Stamps ship order output, marked for the DevExpress wizard, with
 * both a raw nullable quantity and a preformatted quantity string.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShipOrderReport.LtlIntegration
{
    [HighlightedClass]
    public class StampsShipOrderDataSourceItemRow
    {
        [HighlightedMember]
        public string ItemName { get; set; }
        [HighlightedMember]
        public string Sku { get; set; }
        [HighlightedMember]
        public string ItemDescription { get; set; }
        [HighlightedMember]
        public string ManufacturerPartNumber { get; set; }
        /// <summary>
        /// Nullable, so an item with no ordered quantity stays null rather than 0.
        /// </summary>
        [HighlightedMember]
        public decimal? OrderedQty { get; set; }
        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }
        [HighlightedMember]
        public string OrderNote { get; set; }
        [HighlightedMember]
        public string Location { get; set; }
        /// <summary>
        /// Text kept alongside OrderedQty; this class does not derive one from the other.
        /// </summary>
        [HighlightedMember]
        public string FormattedQty { get; set; }
    }
}
