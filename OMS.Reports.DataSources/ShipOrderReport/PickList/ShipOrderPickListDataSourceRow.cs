/*
 * Holds a pick list report as a base report row plus a flat array of item rows, marked for the
 * DevExpress wizard. Each item row carries grouping keys, a continuation flag and every displayed
 * value as text. Quantities arrive as strings, so any number formatting is applied before a row is
 * filled.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShipOrderReport.PickList
{
    [HighlightedClass]
    public class ShipOrderPickListDataSourceRow: BaseReportRow
    {
        /// <summary>
        /// Array reference; stays null until assigned.
        /// </summary>
        [HighlightedMember]
        public ShipOrderPickListItemDataSourceRow[] Items { get; set; }
    }

    /// <summary>
    /// One printed pick list line, with identifiers, location, order and packing details all held
    /// as text.
    /// </summary>
    [HighlightedClass]
    public class ShipOrderPickListItemDataSourceRow
    {
        /// <summary>
        /// ItemKey, HeaderGroupKey and IsContinuation are carried alongside the display values;
        /// IsContinuation defaults to false.
        /// </summary>
        [HighlightedMember]
        public string ItemKey { get; set; }
        [HighlightedMember]
        public string HeaderGroupKey { get; set; }
        [HighlightedMember]
        public bool IsContinuation { get; set; }
        [HighlightedMember]
        public string ItemName { get; set; }
        [HighlightedMember]
        public string ItemDescription { get; set; }
        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }
        /// <summary>
        /// Held as a string, as are LocationQty, ShipOrderQty and CaseQty, so no arithmetic is done
        /// on these values here.
        /// </summary>
        [HighlightedMember]
        public string Qty { get; set; }
        [HighlightedMember]
        public string LocationName { get; set; }
        [HighlightedMember]
        public string LocationQty { get; set; }
        [HighlightedMember]
        public string CustomerName { get; set; }
        [HighlightedMember]
        public string ShipOrderNumber { get; set; }
        [HighlightedMember]
        public string ShipOrderQty { get; set; }
        [HighlightedMember]
        public string RouteNumber { get; set; }
        [HighlightedMember]
        public string StopNumber { get; set; }
        [HighlightedMember]
        public string ItemStatus { get; set; }
        [HighlightedMember]
        public string PickedStatus { get; set; }
        [HighlightedMember]
        public string CaseQty { get; set; }
        [HighlightedMember]
        public string BoxName { get; set; }
        [HighlightedMember]
        public string PalletName { get; set; }
        [HighlightedMember]
        public string OrderNote { get; set; }
    }
}
