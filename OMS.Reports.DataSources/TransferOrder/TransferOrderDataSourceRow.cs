/*
 * Header of a single transfer order document, extending BaseReportRow with barcode, numbers,
 * receive date, memo, source and destination warehouses and a total quantity, plus arrays of item
 * rows and order notes and a form-builder field set.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.TransferOrder
{
    [HighlightedClass(nameof(Items))]
    public class TransferOrderDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public string Barcode { get; set; }
        
        [HighlightedMember]
        public string Number { get; set; }

        [HighlightedMember]
        public string RefNumber { get; set; }

        [HighlightedMember]
        public DateTime? ReceiveDate { get; set; }

        [HighlightedMember]
        public string Memo { get; set; }

        [HighlightedMember]
        public string WarehouseFrom { get; set; }

        [HighlightedMember]
        public string WarehouseTo { get; set; }

        /// <summary>
        /// TotalTransferQty is a non-nullable decimal that defaults to zero; it is set directly,
        /// and this class does not sum it from Items.
        /// </summary>
        [HighlightedMember]
        public decimal TotalTransferQty { get; set; }

        [HighlightedMember] 
        public TransferOrderDataSourceItemRow[] Items { get; set; }

        [HighlightedMember] 
        public OrderNoteReportRow[] OrderNotes { get; set; }

        [HighlightedMember]
        public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }
    }

}
