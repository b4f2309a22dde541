/*
 * Header record for one container load tracking report, holding shipping, warehouse and date
 * details, totals, notes and the array of item lines printed beneath it. It extends BaseReportRow
 * and adds display settings: an item name display mode, form builder fields, and custom column
 * names. The per-item values for those custom columns live in each item's CustomColumnValues.
 * Every property is a plain auto-property, so the totals hold whatever the filler sets and are not
 * summed from Items here.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Reports.DataSources.ContainerLoadTrackingReport
{
    [HighlightedClass]
    public class ContainerLoadTrackingDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public string Barcode { get; set; }

        [HighlightedMember]
        public string Booking { get; set; }

        [HighlightedMember]
        public string Number { get; set; }

        [HighlightedMember]
        public string FreightForwarder { get; set; }

        [HighlightedMember]
        public string Warehouse { get; set; }

        [HighlightedMember]
        public string WarehouseAddress { get; set; }

        [HighlightedMember]
        public DateTime? EstimateDepartureDate { get; set; }

        [HighlightedMember]
        public DateTime? ScheduledDeliveryDate { get; set; }

        [HighlightedMember]
        public DateTime? VesselArriveDate { get; set; }
        
        [HighlightedMember]
        public ContainerLoadTrackingDataSourceItemRow[] Items { get; set; }

        /// <summary>
        /// Total, TotalCbm and TotalCases are nullable and independent of Items, so they stay null
        /// unless they are set, even when Items has lines.
        /// </summary>
        [HighlightedMember]
        public decimal? Total { get; set; }
        
        [HighlightedMember]
        public decimal? TotalCbm { get; set; }
        
        [HighlightedMember]
        public decimal? TotalCases { get; set; }
        
        [HighlightedMember]
        public OrderNoteReportRow[] OrderNotes { get; set; }
        
        [HighlightedMember]
        public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

        [HighlightedMember]
        public string ContainerNumber { get; set; }

        [HighlightedMember] 
        public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }

        /// <summary>
        /// Nothing in these types makes this list's count match the length of each item's
        /// CustomColumnValues.
        /// </summary>
        [HighlightedMember]
        public IList<NameDto> CustomColumns { get; set; }

        [HighlightedMember]
        public string CustomDictionaries { get; set; }

        [HighlightedMember]
        public string CustomFields { get; set; }
    }
}
