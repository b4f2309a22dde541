using OMS.Models.Shared.Reports;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Report with options 
    /// </summary>
    public class TransferOrderWithRelatedDocumentsReportParameter : ReportRequestBaseModel
    {
        /// <summary>
        /// Transfer Order Id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// Indicate whether print “Transfer Order” report
        /// </summary>
        public bool PrintTransferOrderReport { get; set; }
        /// <summary>
        /// Indicate whether print “Ship Order” report
        /// </summary>
        public bool PrintShipOrderReport { get; set; }
        /// <summary>
        /// Indicate whether print “Item Receipt” report
        /// </summary>
        public bool PrintItemReceiptReport { get; set; }
    }
}
