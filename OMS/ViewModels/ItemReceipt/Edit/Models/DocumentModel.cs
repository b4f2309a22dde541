using OMS.Domain.Enums;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// A document the item receipt e-mails: which document, its kind, its file (empty: the report
    /// is made when the e-mail is prepared), the sending user and the subject.
    /// </summary>
    public class DocumentModel
    {
        public long? DocumentId { get; set; }

        public DocumentType DocumentType { get; set; }

        public string DocumentPath { get; set; }

        public long? SenderId { get; set; }

        public string Subject { get; set; }
    }

    /// <summary>
    /// The purchase order the receipt's price history is compared against.
    /// </summary>
    public class LastPurchaseOrderInfo
    {
        public long? Id { get; set; }

        public System.DateTime? PurchaseOrderDate { get; set; }
    }
}
