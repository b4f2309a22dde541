/*
 * Holds one generic item-receipt label row: item and barcode text, purchase-order data, lot data
 * and the label's position in a run. The caller sets every value, and no property depends on
 * another.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ItemReceipt
{
    [HighlightedClass]
    public class ItemReceiptGenericLabelDataSourceRow
    {
        [HighlightedMember]
        public string ItemBarcode { get; set; }
        [HighlightedMember]
        public string ItemName { get; set; }
        [HighlightedMember]
        public string Description { get; set; }
        [HighlightedMember]
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// A plain int, so it defaults to 0 when the caller does not set it.
        /// </summary>
        [HighlightedMember]
        public int PurchaseOrdersCount { get; set; }
        [HighlightedMember]
        public int Index { get; set; }
        /// <summary>
        /// The label's place in the run and the size of the run are stored separately, and nothing
        /// here checks that Index stays within LabelsCount.
        /// </summary>
        [HighlightedMember]
        public int LabelsCount { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity stays distinct from zero and can sit beside an optional
        /// custom unit name.
        /// </summary>
        [HighlightedMember]
        public decimal? UmQty { get; set; }
        [HighlightedMember]
        public string CustomUom { get; set; }
        [HighlightedMember]
        public string LotNumber { get; set; }
        [HighlightedMember]
        public string LotBarcode { get; set; }
    }
}
