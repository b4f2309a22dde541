/*
 * Carries one bill of lading for the DevExpress report: parties, carrier and shipment references,
 * total weight, and item and pallet arrays. It extends BaseReportRow.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.BillOfLadingReport
{
    [HighlightedClass]
    public class BillOfLadingDataSourceRow : BaseReportRow
    {        
        [HighlightedMember]
        public string CustomerName { get; set; }
        [HighlightedMember]
        public string Barcode { get; set; }
        [HighlightedMember]
        public string ShipOrderNumber { get; set; }
        [HighlightedMember]
        public string ShipFrom { get; set; }
        [HighlightedMember]
        public string ShipTo { get; set; }
        [HighlightedMember]
        public string BillTo { get; set; }
        /// <summary>
        /// Nullable, so a bill can be printed without a date.
        /// </summary>
        [HighlightedMember]
        public DateTime? Date { get; set; }
        [HighlightedMember]
        public string Scac { get; set; }
        [HighlightedMember]
        public string CarrierName { get; set; }
        [HighlightedMember]
        public string PickupNumber { get; set; }
        [HighlightedMember]
        public string TrailerNumber { get; set; }
        [HighlightedMember]
        public string SealNumber { get; set; }
        [HighlightedMember]
        public string SpecialInstructions { get; set; }
        [HighlightedMember]
        public string CustomerPoNumber { get; set; }
        [HighlightedMember]
        public string PaymentTerm { get; set; }
        [HighlightedMember]
        public string ProNumber { get; set; }
        /// <summary>
        /// Not nullable, so an unset weight reads as 0 rather than blank.
        /// </summary>
        [HighlightedMember]
        public decimal TotalWeight { get; set; }
        /// <summary>
        /// Items and Pallets are arrays, not lists, and stay null until assigned, so report code
        /// must handle null.
        /// </summary>
        [HighlightedMember]
        public BillOfLadingDataSourceItemRow[] Items { get; set; }
        [HighlightedMember]
        public BillOfLadingDataSourcePalletRow[] Pallets { get; set; }
        /// <summary>
        /// Nullable, unlike TotalWeight, so this pallet count can stay blank.
        /// </summary>
        [HighlightedMember]
        public decimal? LtlNumOfPallets { get; set; }
    }
}
