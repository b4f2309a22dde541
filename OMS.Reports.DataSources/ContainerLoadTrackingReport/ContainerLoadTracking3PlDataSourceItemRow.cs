/*
 * Flat record for one item line of a container's 3PL load listing, exposing order, container,
 * arrival date, SKU and quantity fields to a DevExpress object data source. It holds no logic, and
 * every member is a nullable or reference-typed auto-property, so a value that is never set
 * reaches the report as null.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ContainerLoadTrackingReport
{
    [HighlightedClass]
    public class ContainerLoadTracking3PlDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }
        
        [HighlightedMember]
        public string OrderNumber { get; set; }
        
        [HighlightedMember]
        public string ContainerNumber { get; set; }
        
        [HighlightedMember]
        public DateTime? EstArriveDate { get; set; }
        
        [HighlightedMember]
        public string Sku { get; set; }
        
        [HighlightedMember]
        public string Description { get; set; }
        
        /// <summary>
        /// CartonQty, QtyInCarton and UnitQty are stored separately, and nothing here derives one
        /// from the others.
        /// </summary>
        [HighlightedMember]
        public decimal? CartonQty { get; set; }
        
        [HighlightedMember]
        public decimal? QtyInCarton { get; set; }
        
        [HighlightedMember]
        public decimal? UnitQty { get; set; }
        
        [HighlightedMember]
        public string Uom { get; set; }
    }
}
