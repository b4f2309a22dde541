/*
 * Defines two flat row shapes for a bill of lading report: one for shipped item lines and one for
 * pallets. The DevExpress highlight attributes on every class and property make them stand out
 * when a report is bound to object data. Neither class holds logic or refers to the other.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;


namespace OMS.Reports.DataSources.BillOfLadingReport
{
    [HighlightedClass]
    public class BillOfLadingDataSourceItemRow
    {
        /// <summary>
        /// Non-nullable, so a row whose index is never set reports 0 rather than blank.
        /// </summary>
        [HighlightedMember]
        public int Index { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        [HighlightedMember]
        public decimal? ShippedQty { get; set; }

        [HighlightedMember]
        public string Uom { get; set; }

        [HighlightedMember]
        public bool IsHeader { get; set; }
    }

    [HighlightedClass]
    public class BillOfLadingDataSourcePalletRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string PalletName { get; set; }

        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public bool IsCased { get; set; }

        /// <summary>
        /// Nullable like the pallet quantity, so an unknown weight stays empty instead of showing
        /// 0.
        /// </summary>
        [HighlightedMember]
        public decimal? Weight { get; set; }
        
    }
}
